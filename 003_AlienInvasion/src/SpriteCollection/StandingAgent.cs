/*
 * Drives a stationary enemy that aims at the nearest live player: each active frame it zeroes its
 * X speed, faces the player, picks an up, level or down aiming state from the angle between them,
 * and may fire a shot aimed straight at the player. The player position comes from closestPlayer,
 * which the inherited CollisionTest fills and this update resets at the end of each frame. Hit box
 * resync, flash, despawn and death handling follow the same steps as the walking agent, without
 * the walk sound.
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
    using AlienInvasion.GameCore;
    
    class StandingAgent : BaseAgent
    {

        public StandingAgent(Vector2 spritePosition, Vector2 spriteSpeed, float spriteHealth,
            SpriteSheet? spriteSheet, SpriteAnimationSequence[] spriteAnimationSequences, int spritePriority)
            : base(spritePosition, spriteSpeed, spriteHealth, spriteSheet, spriteAnimationSequences, spritePriority)
        {
            // Same 1.5 second minimum as the base default.
            this.shotFrequency = 1.5;
        }

        public override void UpdateSprite(GameTime gameTime, List<Sprite> spriteList,
            Vector2 cameraPos, Vector2 screenDimensions)
        {
            Rectangle levelBounds = new Rectangle((int)cameraPos.X - (64 / 2),
                (int)cameraPos.Y - (64 / 2),
                (int)(cameraPos.X +
                screenDimensions.X) + (64 / 2),
                (int)(cameraPos.Y +
                screenDimensions.Y) + (64 / 2));

            CollisionRectangle refinedHitBox = (CollisionRectangle)this.spriteHitBox;

            // Unlike the walking agents, activation ignores direction: any overlap of the hit box
            // with the padded camera view turns the agent on.
            if (!this.spriteActivated && (refinedHitBox.levelPos.X + refinedHitBox.boxSize.X) >= levelBounds.X &&
                (refinedHitBox.levelPos.Y + refinedHitBox.boxSize.Y) >= levelBounds.Y
            && refinedHitBox.levelPos.X <= levelBounds.Width &&
            refinedHitBox.levelPos.Y <= levelBounds.Height)
            {
                this.spriteActivated = true;
            }


            if (this.spriteActivated && !this.enemyDying)
            {
                // X speed is forced to 0 every frame, so only gravity moves the agent.
                this.spriteSpeed.X = 0;
                // Faces right when the player's point lies right of the hit box centre (levelPos.X
                // + 16). With no tracked player, the sentinel X of -10000 turns it left.
                if (this.closestPlayer.X > this.spriteHitBox.levelPos.X + ((CollisionRectangle)this.spriteHitBox).boxSize.X / 2.0f)
                {
                    this.flipHorizontally = SpriteEffects.None;
                }
                else
                {
                    this.flipHorizontally = SpriteEffects.FlipHorizontally;
                }

                Vector2 pos = this.spriteHitBox.levelPos;
                Vector2 playerPos = this.closestPlayer;

                // Both points are truncated to whole pixels before the angle and the aim are
                // computed.
                pos = new Vector2((int)pos.X, (int)pos.Y);
                playerPos = new Vector2((int)playerPos.X, (int)playerPos.Y);

                // Angle from straight up to the direction of the player: 0° means the player is
                // directly above, 90° level, 180° directly below. Agent at (500, 300) and player
                // at (600, 200): 100 / 141.4 = 0.707, which is 45°, so state 3. If the points
                // coincide the division yields NaN, every comparison is false and state 2 is
                // chosen.
                double angle = Math.Acos((pos.Y - playerPos.Y) / (pos - playerPos).Length());
                double deg = angle * 180.0 / Math.PI;
                // Below 70° uses state 3, 70° to 110° state 2, and above 110° state 4; the two
                // state 4 branches differ only in the muzzle offsets used when firing.
                if (deg < 70)
                {
                    this.SetState(3, true);
                }
                else if (deg > 110 && deg <= 160)
                {
                    this.SetState(4, true);
                }
                else if (deg > 160)
                {
                    this.SetState(4, true);
                }
                else
                {
                    this.SetState(2, true);
                }

                // Gravity keeps acting on the Y speed even though X is fixed.
                this.spriteSpeed.Y = this.ApplyGravity(this.spriteSpeed.Y, LuaDebug.spriteGravity);

                // Enemy Firing           
                if ((!this.playersDead) && this.spawnDelay <= 0)
                {
                    // Same gate as the walking agent: a live player seen, spawn delay over,
                    // shotFrequency seconds elapsed, then a 9 in 81 roll each frame.
                    if ((gameTime.TotalGameTime.TotalSeconds - this.previousShot) >= this.shotFrequency)
                    {
                        if (Sprite.randomGenerator.Next(0, 81) <= 8)
                        {
                            Vector2 projPosition = this.spritePosition;
                            // The shot flies at enemyProjSpeed along the line from the agent's hit
                            // box corner to the player's point, so it can travel at any angle, not
                            // only horizontally.
                            Vector2 projSpeed = playerPos - pos;
                            projSpeed.Normalize();
                            projSpeed *= LuaDebug.enemyProjSpeed;
                            // Muzzle position follows the aiming band: up keeps the origin height,
                            // diagonal down adds 105 in Y and level adds 45, each with X +130
                            // facing right or -5 facing left; straight down (above 160°) adds 120
                            // in Y and 60 in X whichever way the agent faces.
                            if (deg < 70)
                            {
                                switch (this.flipHorizontally)
                                {
                                    case SpriteEffects.None:
                                        projPosition.X += 130;
                                        break;
                                    case SpriteEffects.FlipHorizontally:
                                        projPosition.X -= 5;
                                        break;
                                }
                            }
                            else if (deg > 110 && deg <= 160)
                            {
                                projPosition.Y += 105;
                                switch (this.flipHorizontally)
                                {
                                    case SpriteEffects.None:
                                        projPosition.X += 130;
                                        break;
                                    case SpriteEffects.FlipHorizontally:
                                        projPosition.X -= 5;
                                        break;
                                }
                            }
                            else if (deg > 160)
                            {
                                projPosition.Y += 120;
                                projPosition.X += 60;
                            }
                            else
                            {
                                projPosition.Y += 45;
                                switch (this.flipHorizontally)
                                {
                                    case SpriteEffects.None:
                                        projPosition.X += 130;
                                        break;
                                    case SpriteEffects.FlipHorizontally:
                                        projPosition.X -= 5;
                                        break;
                                }
                            }

                            this.previousShot = gameTime.TotalGameTime.TotalSeconds;
                            spriteList.Add(new Projectile(projPosition, projSpeed,
                                this.spriteSheet, this.spriteAnimationSequences,
                                null, this.projDamageLow, false, this.spritePriority + 1));
                            // The spent casing is thrown backward from the facing, as for the
                            // walking agent, regardless of the aim.
                            spriteList.Add(new BulletRemain(projPosition,
                                new Vector2(flipHorizontally == SpriteEffects.FlipHorizontally ? 400 : -400, -175),
                                this.spriteSheet, this.spriteAnimationSequences, this.spritePriority - 1));

                            Game1.soundBankSFX.PlayCue("EnemyPlasmaShot");
                        }
                    }
                }

                // Move, then place the hit box at the 80, 50 offset from the new position.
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

                // Resets the target for the next frame; facing and angle read whatever the
                // collision pass leaves in closestPlayer.
                this.deadPlayer = this.closestPlayer;
                if (!this.playersDead)
                {
                    this.closestPlayer = new Vector2(-10000, -10000);
                }
                this.playersDead = true;
            }

            else
            {
                if (this.enemyDying)
                {
                    this.spriteHitBox.oldPos = this.oldPosition + new Vector2(80, 50);
                    this.spriteHitBox.levelPos = this.spritePosition + new Vector2(80, 50);
                    // Same death physics as the walking agents: state 24 stays frozen, other
                    // deaths slow on the ground and fall with the hit box 100 below the origin,
                    // and removal waits for the animation to finish.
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
