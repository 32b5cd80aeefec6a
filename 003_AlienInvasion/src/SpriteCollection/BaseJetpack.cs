/*
 * Each update first checks whether the hit box overlaps the camera view widened by 32 pixels on
 * every side; spriteActivated is only ever set here, never cleared. While active and not dying,
 * the jetpack steers toward closestPlayer, moves, keeps its hit box at a fixed offset, shows any
 * hit flash, is removed once the box leaves those same bounds, and keeps its engine cue going.
 * Each such update ends by moving closestPlayer far away and setting playersDead, so it chases
 * only a player whose position is written into closestPlayer before the next update.
 */
using System;
using System.Collections.Generic;

namespace AlienInvasion.SpriteCollection
{
    using AlienInvasion.SpriteFunctions;
    using AlienInvasion.CollisionPhysics;
    using AlienInvasion.PlayerFunctions;

    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Audio;
    using AlienInvasion.GameCore;

    /// <summary>
    /// Flying enemy that never fires. Once in view it flies without gravity toward the closest
    /// living player at enemySpeed and hurts by touch, with its engine sound looping; killed, it
    /// explodes and falls.
    /// </summary>
    class BaseJetpack : BaseAgent
    {

        public BaseJetpack(Vector2 spritePosition, Vector2 spriteSpeed, float spriteHealth,
            SpriteSheet? spriteSheet, SpriteAnimationSequence[] spriteAnimationSequences, int spritePriority)
            : base(spritePosition, spriteSpeed, spriteHealth, spriteSheet, spriteAnimationSequences, spritePriority)
        {
        }

        /// <summary>
        /// The explosion cue plays only while enemyDying is still false, so later calls on a dying
        /// jetpack reach the base without replaying it.
        /// </summary>
        protected override void EnemyKilled(Projectile projSprite)
        {
            if (!this.enemyDying)
            {
                Game1.soundBankSFX.PlayCue("JetPackXPlosion");
            }
            base.EnemyKilled(projSprite);
        }

        public override void UpdateSprite(GameTime gameTime, List<Sprite> spriteList,
            Vector2 cameraPos, Vector2 screenDimensions)
        {
            // Width and Height hold the right and bottom edges, not sizes: with the camera at (0,
            // 0) and a 640 by 480 screen, the bounds run from -32 to 672 across and from -32 to
            // 512 down.
            Rectangle levelBounds = new Rectangle((int)cameraPos.X - (64 / 2),
                (int)cameraPos.Y - (64 / 2),
                (int)(cameraPos.X +
                screenDimensions.X) + (64 / 2),
                (int)(cameraPos.Y +
                screenDimensions.Y) + (64 / 2));

            CollisionRectangle refinedHitBox = (CollisionRectangle)this.spriteHitBox;

            // Any overlap with those bounds activates it; until then, and unless it is dying, the
            // update does nothing else.
            if (!this.spriteActivated && (refinedHitBox.levelPos.X + refinedHitBox.boxSize.X) >= levelBounds.X &&
                (refinedHitBox.levelPos.Y + refinedHitBox.boxSize.Y) >= levelBounds.Y
            && refinedHitBox.levelPos.X <= levelBounds.Width &&
            refinedHitBox.levelPos.Y <= levelBounds.Height)
            {
                this.spriteActivated = true;
            }


            if (this.spriteActivated && !this.enemyDying)
            {
                this.SetState(1, true);

                // Heads for the player's hit box at enemySpeed, easing into each new direction;
                // with no living player seen it slows to a hover.
                Vector2 flySpeed = Vector2.Zero;
                // Skipped when no player was reported or the target sits exactly on the box; that
                // case would give a zero vector, which Normalize turns into NaN, so flySpeed stays
                // zero.
                if (!this.playersDead && this.closestPlayer != this.spriteHitBox.levelPos)
                {
                    // With the box at (80, 50) and a player at (600, -200), the offset is (520,
                    // -250), about 577 long, giving the direction (0.90, -0.43) before scaling.
                    flySpeed = this.closestPlayer - this.spriteHitBox.levelPos;
                    flySpeed.Normalize();
                    flySpeed *= LuaDebug.enemySpeed;
                }
                this.spriteSpeed.X = this.AccelerateSprite(this.spriteSpeed.X, flySpeed.X, 1.0f, 0.05f);
                this.spriteSpeed.Y = this.AccelerateSprite(this.spriteSpeed.Y, flySpeed.Y, 1.0f, 0.05f);

                // At an X speed of exactly zero the previous facing is kept.
                if (this.spriteSpeed.X > 0)
                {
                    this.flipHorizontally = SpriteEffects.None;
                }
                else if (this.spriteSpeed.X < 0)
                {
                    this.flipHorizontally = SpriteEffects.FlipHorizontally;
                }

                this.UpdateSpritePosition(gameTime);

                // Old and new positions get the same (80, 50) offset, so the box keeps the
                // sprite's motion from this update.
                this.spriteHitBox.oldPos = this.oldPosition + new Vector2(80, 50);
                this.spriteHitBox.levelPos = this.spritePosition + new Vector2(80, 50);

                // A flashTimer of n shows tintColor for n updates, then White.
                if (this.flashTimer > 0)
                {
                    this.spriteTint = this.tintColor;
                    this.flashTimer--;
                }
                else
                {
                    this.spriteTint = Color.White;
                }


                // The bounds that activated it remove it once the box lies wholly outside them.
                if ((refinedHitBox.levelPos.X + refinedHitBox.boxSize.X) < levelBounds.X ||
                   (refinedHitBox.levelPos.Y + refinedHitBox.boxSize.Y) < levelBounds.Y
                    || refinedHitBox.levelPos.X > levelBounds.Width ||
                    refinedHitBox.levelPos.Y > levelBounds.Height)
                {
                    this.spriteKilled = true;
                }

                //Engine Noise, kept in the walking cue so BaseAgent stops, pauses and resumes it
                if (!this.spriteKilled && (this.soundEffectWalk == null || !this.soundEffectWalk.IsPlaying))
                {
                    this.soundEffectWalk = Game1.soundBankSFX.GetCue("JetPackEngine");
                    this.soundEffectWalk.Play();
                }
                else if (this.spriteKilled && this.soundEffectWalk != null && this.soundEffectWalk.IsPlaying)
                {
                    this.soundEffectWalk.Stop(AudioStopOptions.Immediate);
                }

                // deadPlayer keeps this update's target before closestPlayer is moved out to
                // (-10000, -10000).
                this.deadPlayer = this.closestPlayer;
                if (!this.playersDead)
                {
                    this.closestPlayer = new Vector2(-10000, -10000);
                }
                this.playersDead = true;
            }

            else
            {
                // Without its engine the body falls for the whole death animation.
                if (this.enemyDying)
                {
                    this.spriteSpeed.Y = this.ApplyGravity(this.spriteSpeed.Y, LuaDebug.spriteGravity);
                    this.UpdateSpritePosition(gameTime);
                    // While dying, the box sits 100 below the sprite's position, except in state
                    // 24, where it keeps the flying offset of 50.
                    this.spriteHitBox.oldPos = this.oldPosition + new Vector2(80, this.spriteState != 24 ? 100 : 50);
                    this.spriteHitBox.levelPos = this.spritePosition + new Vector2(80, this.spriteState != 24 ? 100 : 50);
                    // Removal waits for the death animation to finish, however far the body has
                    // fallen.
                    if (this.animationDone)
                    {
                        this.spriteKilled = true;
                    }
                }
            }

        }
    }
}
