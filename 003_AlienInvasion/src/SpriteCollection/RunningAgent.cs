/*
 * Runs the same per-frame cycle as the walking agent it extends, with two differences: it never
 * fires, and its walk animation (state 0) plays at a rate scaled to its walking speed. Activation,
 * wall turning, gravity, hit box resync, flash and despawn rules, walk sound, nearest-player
 * bookkeeping and death physics follow the same steps, and because the whole update is overridden,
 * a change to those steps in one class is not picked up by the other.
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
    using Microsoft.Xna.Framework.Input;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Audio;
    using AlienInvasion.GameCore;

    class RunningAgent : BaseAgent
    {

        public RunningAgent(Vector2 spritePosition, Vector2 spriteSpeed, float spriteHealth,
            SpriteSheet? spriteSheet, SpriteAnimationSequence[] spriteAnimationSequences, int spritePriority)
            : base(spritePosition, spriteSpeed, spriteHealth, spriteSheet, spriteAnimationSequences, spritePriority)
        {
        }

        /// <summary>
        /// Replaces the base update entirely and never calls base.UpdateSprite, so the firing step
        /// is absent.
        /// </summary>
        public override void UpdateSprite(GameTime gameTime, List<Sprite> spriteList,
            Vector2 cameraPos, Vector2 screenDimensions)
        {
            // Padded camera bounds, with the right and bottom edges stored in Width and Height as
            // in the base class.
            Rectangle levelBounds = new Rectangle((int)cameraPos.X - (64 / 2),
                (int)cameraPos.Y - (64 / 2),
                (int)(cameraPos.X +
                screenDimensions.X) + (64 / 2),
                (int)(cameraPos.Y +
                screenDimensions.Y) + (64 / 2));

            CollisionRectangle refinedHitBox = (CollisionRectangle)this.spriteHitBox;

            // Left-walking or still agents activate on any overlap; right-walking ones only while
            // their box straddles the left edge of the padded view.
            if(this.baseSpeed.X <= 0)
            {
                if (!this.spriteActivated && (refinedHitBox.levelPos.X + refinedHitBox.boxSize.X) >= levelBounds.X &&
                    (refinedHitBox.levelPos.Y + refinedHitBox.boxSize.Y) >= levelBounds.Y
                && refinedHitBox.levelPos.X <= levelBounds.Width &&
                refinedHitBox.levelPos.Y <= levelBounds.Height)
                {
                    this.spriteActivated = true;
                }
            }
            else
            {
                if (!this.spriteActivated && (refinedHitBox.levelPos.X + refinedHitBox.boxSize.X) >= levelBounds.X &&
                    (refinedHitBox.levelPos.Y + refinedHitBox.boxSize.Y) >= levelBounds.Y
                && refinedHitBox.levelPos.X <= levelBounds.X &&
                refinedHitBox.levelPos.Y <= levelBounds.Height)
                {
                    this.spriteActivated = true;
                }
            }
                       
            
            if (this.spriteActivated && !this.enemyDying)
            {
                // Animation rate tracks walking speed: an absolute baseSpeed.X of 150 gives 1.0,
                // 225 gives 1.5 and 75 gives 0.5; a turn at a wall flips only the sign, so the
                // rate stays the same.
                this.AdjustAnimationSpeed(Math.Abs(this.baseSpeed.X / 150.0f));
                this.SetState(0, true);

                // Wall contact nudges the sprite back 2 pixels, lifts it 2 and turns baseSpeed away
                // from the wall. Normalize is applied to baseSpeed when stopped to avoid zero.
                if (blockSettings.blockedLeft || blockSettings.blockedRight)
                {
                    Vector2 reverseSpeed = this.spriteSpeed;
                    if (this.spriteSpeed != Vector2.Zero)
                    {
                        reverseSpeed.Normalize();
                        reverseSpeed = reverseSpeed * 2.0f;
                        reverseSpeed.Y = 2;
                    }
                    else
                    {
                        reverseSpeed = this.baseSpeed;
                        reverseSpeed.Normalize();
                        reverseSpeed = reverseSpeed * 2.0f;
                        reverseSpeed.Y = 2;
                    }
                    this.spritePosition -= reverseSpeed;
                    // Blocked on the left makes X positive, on the right negative, and the new
                    // speed applies at once.
                    this.baseSpeed.X = blockSettings.blockedLeft ? Math.Abs(this.baseSpeed.X) : -Math.Abs(this.baseSpeed.X);
                    this.spriteSpeed.X = this.baseSpeed.X;
                }

                if (this.spriteSpeed.X > 0)
                {
                    this.flipHorizontally = SpriteEffects.None;
                }
                else if (this.spriteSpeed.X < 0)
                {
                    this.flipHorizontally = SpriteEffects.FlipHorizontally;
                }

                this.spriteSpeed.Y = this.ApplyGravity(this.spriteSpeed.Y, LuaDebug.spriteGravity);

                // Read before the move; decides whether the walk sound starts or stops.
                bool spriteOnGround = blockSettings.blockedDown;

                // Unlike the base class, no firing step sits between gravity and the move.
                this.UpdateSpritePosition(gameTime);
                

                this.spriteHitBox.oldPos = this.oldPosition + new Vector2(80, 50);
                this.spriteHitBox.levelPos = this.spritePosition + new Vector2(80, 50);

                if (this.spawnDelay > 0)
                {
                    this.spawnDelay--;
                }

                if (this.flashTimer > 0)
                {
                    this.spriteTint = this.tintColor;
                    this.flashTimer--;
                }
                else
                {
                    this.spriteTint = Color.White;
                }


                // Despawn once the moved hit box lies fully outside the padded view.
                if ((refinedHitBox.levelPos.X + refinedHitBox.boxSize.X) < levelBounds.X ||
                   (refinedHitBox.levelPos.Y + refinedHitBox.boxSize.Y) < levelBounds.Y
                    || refinedHitBox.levelPos.X > levelBounds.Width ||
                    refinedHitBox.levelPos.Y > levelBounds.Height)
                {
                    this.spriteKilled = true;
                }

                //Enemy Noises
                if (spriteOnGround && this.spriteSpeed.X != 0 &&
                    (this.soundEffectWalk == null || !this.soundEffectWalk.IsPlaying))
                {
                    // Starts a new walking cue whenever the agent is grounded, moving and the
                    // previous cue has ended.
                    this.soundEffectWalk = Game1.soundBankSFX.GetCue("EnemyWalking");
                    this.soundEffectWalk.Play();
                }
                else if ((!spriteOnGround || this.spriteSpeed.X == 0 || this.spriteKilled) && this.soundEffectWalk != null)
                {
                    if (this.soundEffectWalk.IsPlaying)
                    {
                        this.soundEffectWalk.Stop(AudioStopOptions.Immediate);
                    }
                }
                // Same nearest-player bookkeeping as the base class, although this class does not
                // use the target for aiming or firing.
                this.deadPlayer = this.closestPlayer;
                if (!this.playersDead)
                {
                    this.closestPlayer = new Vector2(-10000, -10000);
                }
                this.playersDead = true;
            }
            
            else
            {
                // Death physics: unless frozen in state 24, friction on the ground and gravity
                // apply, with the hit box 100 below the origin; removal waits for the death
                // animation.
                if (this.enemyDying)
                {
                    this.spriteHitBox.oldPos = this.oldPosition + new Vector2(80, 50);
                    this.spriteHitBox.levelPos = this.spritePosition + new Vector2(80, 50);
                    if (this.spriteState != 24)
                    {
                        if (blockSettings.blockedDown)
                        {
                            this.spriteSpeed.X = this.AccelerateSprite(this.spriteSpeed.X, 0.0f, 0.10f, 0.55f);
                        }

                        this.spriteSpeed.Y = this.ApplyGravity(this.spriteSpeed.Y, LuaDebug.spriteGravity);

                        this.spriteHitBox.oldPos = this.oldPosition + new Vector2(80, 100);
                        this.spriteHitBox.levelPos = this.spritePosition + new Vector2(80, 100);
                    }
                    this.UpdateSpritePosition(gameTime);
                    if (this.animationDone)
                    {
                        this.spriteKilled = true;
                    }
                }
            }

        }
    }
}
