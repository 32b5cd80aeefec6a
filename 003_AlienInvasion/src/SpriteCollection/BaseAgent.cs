/*
 * Implements a walking, shooting enemy: the constructor places a 32 by 160 hit box 80 right and 50
 * down from the sprite, UpdateSprite runs each frame to activate, walk, turn at walls, fire and
 * tick timers, and CollisionTest is called per other sprite to track the nearest live player and
 * take damage from friendly projectiles and lasers. The nearest-player search spans both methods:
 * UpdateSprite ends by saving closestPlayer into deadPlayer and setting playersDead, and a
 * CollisionTest against any live player clears that flag, which in turn gates firing. When health
 * reaches zero, EnemyKilled switches to a death state that UpdateSprite plays out until the
 * animation finishes.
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

    class BaseAgent : EnemySprite
    {
        /// <summary>
        /// Game time in seconds of the last shot fired; compared with TotalGameTime so shots are at
        /// least shotFrequency seconds apart.
        /// </summary>
        public double previousShot;
        /// <summary>
        /// Minimum seconds between shots; once it has passed, each frame rolls a 9 in 81 chance to
        /// fire, so the real gap is usually longer.
        /// </summary>
        public double shotFrequency = 1.5;

        /// <summary>
        /// Frames the agent must be active before it may fire; UpdateSprite counts it down by one
        /// per active frame, so 60 is one second if the game runs at 60 frames per second.
        /// </summary>
        public int spawnDelay = 60;
        /// <summary>
        /// Damage carried by each shot this agent fires, read from LuaDebug when the instance is
        /// created.
        /// </summary>
        public float projDamageLow = LuaDebug.enemyProjDamage;
        public float projDamageHigh = 25;

        protected int enemyScore = LuaDebug.agentScore;
        protected Cue soundEffectWalk;

        /// <summary>
        /// Position of the nearest live player's hit box, or the far sentinel (-10000, -10000) so
        /// any real player measured against it is closer.
        /// </summary>
        protected Vector2 closestPlayer = new Vector2(-10000, -10000);
        /// <summary>
        /// Snapshot of closestPlayer taken at the end of each active frame, restored by
        /// CollisionTest when no live player has cleared playersDead.
        /// </summary>
        protected Vector2 deadPlayer = Vector2.Zero;
        /// <summary>
        /// Set true at the end of each active UpdateSprite and cleared by CollisionTest when it
        /// meets a live player; while true the agent does not fire.
        /// </summary>
        protected bool playersDead;

        public BaseAgent(Vector2 spritePosition, Vector2 spriteSpeed, float spriteHealth,
            SpriteSheet? spriteSheet, SpriteAnimationSequence[] spriteAnimationSequences, int spritePriority)
            : base(spritePosition, spriteSpeed, spriteHealth, spriteSheet, spriteAnimationSequences, spritePriority)
        {
            // The agent stays idle until UpdateSprite sees its hit box reach the padded camera
            // area.
            this.spriteActivated = false;

            this.spriteHitBox = new CollisionRectangle(
                new Rectangle(0, 0,
                32,
                160
            ));
            // The hit box sits 80 pixels right and 50 down from the sprite origin; UpdateSprite
            // reapplies this offset after every move.
            this.spriteHitBox.oldPos = this.oldPosition + new Vector2(80, 50);
            this.spriteHitBox.levelPos = spritePosition + new Vector2(80, 50);
            this.touchDamage = LuaDebug.enemyTouchDamage;

            // baseSpeed keeps the walking speed; its sign flips at walls and selects which
            // activation test UpdateSprite uses.
            this.baseSpeed = spriteSpeed;
        }


        /// <summary>
        /// Starts the death sequence for the projectile that dealt the final hit. Score is granted
        /// only on the first call, while enemyDying is still false. The exact runtime type name
        /// picks the reaction: a plain Projectile freezes the agent in state 24, a SpreadProjectile
        /// uses state 26, and any other type, such as a LaserRay, uses state 25; every type other
        /// than plain Projectile also gets the knockback below.
        /// </summary>
        protected virtual void EnemyKilled(Projectile projSprite)
        {
            if (!this.enemyDying && projSprite != null)
            {
                projSprite.playerSprite.GetScore(this.enemyScore);
            }
            this.enemyDying = true;

            // Knockback: an X speed of 300 pushes the agent opposite its facing (facing right,
            // flip None, gives -300) and -800 in Y launches it upward.
            if (projSprite.GetType().Name != "Projectile")
            {
                if (this.flipHorizontally == SpriteEffects.None)
                {
                    this.spriteSpeed.X = -300.0f;
                }
                if (this.flipHorizontally == SpriteEffects.FlipHorizontally)
                {
                    this.spriteSpeed.X = 300.0f;
                }
                this.spriteSpeed.Y = -800.0f;

                // Sprite and both hit box positions are raised by the same 5 pixels so the box
                // keeps its offset from the sprite; the box then shrinks to 60 high.
                this.spritePosition.Y -= 5.0f;
                this.spriteHitBox.levelPos.Y -= 5.0f;
                this.spriteHitBox.oldPos.Y -= 5.0f;

                this.spriteHitBox.blockSettings.blockedLeft = false;
                this.spriteHitBox.blockSettings.blockedRight = false;
                this.blockSettings.blockedLeft = false;
                this.blockSettings.blockedRight = false;
                ((CollisionRectangle)this.spriteHitBox).boxSize.Y = 60;
            }
            else
            {
                // A plain Projectile kill stops all motion, with maxMove zeroed on both the sprite
                // and its hit box.
                this.spriteSpeed = Vector2.Zero;
                this.maxMove = Vector2.Zero;
                this.spriteHitBox.maxMove = Vector2.Zero;
            }

            // The flash countdown only runs while alive, so the tint is reset here or the death
            // animation would keep the hit color.
            this.spriteTint = Color.White;
            this.noFlipOffsets = true;

            if (projSprite.GetType().Name == "Projectile")
            {
                this.SetState(24, true);
            }
            else if (projSprite.GetType().Name == "SpreadProjectile")
            {
                this.SetState(26, true);
            }
            else
            {
                this.SetState(25, true);
            }
            // Resets the animation speed factor to 1.0, replacing the walking-speed factor that
            // RunningAgent sets.
            this.AdjustAnimationSpeed(1.0f);

            Game1.soundBankSFX.PlayCue("EnemyDefeated");

            // The walking cue would otherwise keep playing after death; it is stopped whether
            // playing or paused.
            if (this.soundEffectWalk != null)
            {
                if (this.soundEffectWalk.IsPlaying || this.soundEffectWalk.IsPaused)
                {
                    this.soundEffectWalk.Stop(AudioStopOptions.Immediate);
                }
            }
        }


        /// <summary>
        /// Called with each other sprite. Players feed the nearest-player search, a LaserRay is
        /// tested against both of its rays, and any other sprite is tested against the hit box
        /// using this frame's movement (spriteSpeed / 60, one frame at 60 frames per second); only
        /// a friendly Projectile then deals damage.
        /// </summary>
        public override void CollisionTest(Sprite otherSprite)
        {
            // Without a hit box there is nothing to test, so both collision and player tracking
            // are skipped.
            if (this.spriteHitBox == null)
            {
                return;
            }

            Vector2 levelPos = Vector2.Zero;

            #region playerCheck
            if (otherSprite is AlienInvasion.PlayerFunctions.Player)
            {
                if (otherSprite.spriteHitBox != null)
                {
                    // Dying players are ignored; a live one clears playersDead and replaces
                    // closestPlayer when its squared distance is smaller, so across all players
                    // the nearest wins. Squared lengths skip the square root and keep the same
                    // order.
                    if (!((Player)otherSprite).playerDying)
                    {
                        this.playersDead = false;
                        Vector2 playerPos = otherSprite.spriteHitBox.levelPos;
                        Vector2 distance = playerPos - this.spriteHitBox.levelPos;
                        Vector2 closeDistance = this.closestPlayer - this.spriteHitBox.levelPos;

                        if (distance.LengthSquared() < closeDistance.LengthSquared())
                        {
                            this.closestPlayer = playerPos;
                        }
                    }
                }
                // No live player has cleared the flag yet this cycle, so the target falls back to
                // the position saved at the end of the last update.
                if (this.playersDead)
                {
                    this.closestPlayer.X = this.deadPlayer.X;
                    this.closestPlayer.Y = this.deadPlayer.Y;
                    return;
                }
            }
            #endregion
            #region laserCheck
            else if (otherSprite is AlienInvasion.PlayerFunctions.LaserRay)
            {
                // LaserRay is checked before the generic branch because it is also a Projectile
                // (EnemyKilled accepts it); otherwise it would take the single-box path.
                LaserRay otherRay = (LaserRay)otherSprite;

                Vector2 levelPosOne = Vector2.Zero;
                Vector2 levelPosTwo = Vector2.Zero;
                // The non-short-circuit | runs both tests so both contact points get filled; it
                // binds tighter than &&, so the friendly and not-dying checks apply to a hit by
                // either ray.
                if ((this.spriteHitBox.CollisionTest(otherRay.spriteHitBox, this.spriteSpeed / 60.0f, this.oldSpeed, false, ref levelPosOne))
                |
                (this.spriteHitBox.CollisionTest(otherRay.secondRay, this.spriteSpeed / 60.0f, this.oldSpeed, false, ref levelPosTwo))
                    && otherRay.isFriendly && !this.enemyDying)
                {
                    this.tintColor = new Color(70, 70, 255);

                    // A point left at zero means that ray missed, so the other ray's point is
                    // reported; when both hit, the midpoint is used, e.g. (100, 200) and (140,
                    // 200) give (120, 200).
                    if (levelPosTwo == Vector2.Zero)
                    {
                        otherRay.feedbackList.Add(levelPosOne);
                    }

                    else if (levelPosOne == Vector2.Zero)
                    {
                        otherRay.feedbackList.Add(levelPosTwo);
                    }

                    else
                    {
                        otherRay.feedbackList.Add(levelPosOne + 0.5f * (levelPosTwo - levelPosOne));
                    }

                    // Laser damage is applied on every call while the rays overlap and restarts
                    // the hit flash of flashDefault × 60 frames; unlike projectiles it plays no
                    // hurt sound.
                    this.spriteHealth -= otherRay.hitDamage;
                    this.flashTimer = (int)(EnemySprite.flashDefault * 60);
                    if (this.spriteHealth <= 0.0f)
                    {
                        this.EnemyKilled(otherRay);
                    }
                }
            }
            #endregion
            #region projCheck
            else if (this.spriteHitBox.CollisionTest(otherSprite.spriteHitBox, this.spriteSpeed / 60.0f,
                this.oldSpeed, false, ref levelPos))
            {
                // Only a friendly projectile that has not already hit a target damages a living
                // agent, and ProjectileKilled is then called on it.
                if (otherSprite is Projectile)
                {
                    Projectile projSprite = (Projectile)otherSprite;

                    if (!projSprite.hitTarget && projSprite.isFriendly && !this.enemyDying)
                    {
                        // Spread shots flash yellow, other projectiles green.
                        if (otherSprite is SpreadProjectile)
                        {
                            this.tintColor = new Color(255, 201, 14);
                        }
                        else
                        {
                            this.tintColor = new Color(0, 255, 0);
                        }
                        this.spriteHealth -= projSprite.hitDamage;
                        projSprite.ProjectileKilled();
                        this.flashTimer = (int)(EnemySprite.flashDefault * 60);

                        Game1.soundBankSFX.PlayCue("EnemyHurt");

                        if (this.spriteHealth <= 0.0f)
                        {
                            this.EnemyKilled(projSprite);
                        }
                    }
                }
            }
            #endregion
        }


        public override void StopAllSounds()
        {
            if (this.soundEffectWalk != null)
            {
                if (this.soundEffectWalk.IsPlaying || this.soundEffectWalk.IsPaused)
                {
                    this.soundEffectWalk.Stop(AudioStopOptions.Immediate);
                }
            }
        }

        /// <summary>
        /// Pause only acts on a playing cue and Resume only on a paused one, so a pause and resume
        /// pair returns the cue to the state it had.
        /// </summary>
        public override void PauseAllSounds()
        {
            if (this.soundEffectWalk != null)
            {
                if (this.soundEffectWalk.IsPlaying)
                {
                    this.soundEffectWalk.Pause();
                }
            }
        }

        public override void ResumeAllSounds()
        {
            if (this.soundEffectWalk != null)
            {
                if (this.soundEffectWalk.IsPaused)
                {
                    this.soundEffectWalk.Resume();
                }
            }
        }




        /// <summary>
        /// Per-frame update. An inactive agent checks whether it has reached the padded camera
        /// area; an active, living agent walks, turns at walls, may fire, moves, resyncs its hit
        /// box, ticks its timers, despawns when it leaves the area and manages its walk sound; a
        /// dying agent runs its death physics until the animation ends. An agent that is neither
        /// active nor dying does nothing.
        /// </summary>
        public override void UpdateSprite(GameTime gameTime, List<Sprite> spriteList,
            Vector2 cameraPos, Vector2 screenDimensions)
        {
            // Camera view padded by 32 on each side. Width and Height hold the right and bottom
            // edges, not sizes: camera (1000, 0) with a 1280×720 screen gives X 968, Y -32, Width
            // 2312, Height 752.
            Rectangle levelBounds = new Rectangle((int)cameraPos.X - (64 / 2),
                (int)cameraPos.Y - (64 / 2),
                (int)(cameraPos.X +
                screenDimensions.X) + (64 / 2),
                (int)(cameraPos.Y +
                screenDimensions.Y) + (64 / 2));

            CollisionRectangle refinedHitBox = (CollisionRectangle)this.spriteHitBox;

            // Agents walking left or standing still activate as soon as their hit box overlaps the
            // padded view. Agents walking right activate only while the box straddles the left
            // edge: with X at 968 and a 32-wide box, levelPos.X must lie between 936 and 968.
            if (this.baseSpeed.X <= 0)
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
                this.SetState(1, true);

                // Touching a wall nudges the sprite 2 pixels back along its motion and 2 up.
                // baseSpeed then turns away from the wall, and the sprite walks back at it.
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
                    // blockedLeft makes the X speed positive, blockedRight negative: walking at
                    // -120 into a left wall sets baseSpeed.X and spriteSpeed.X to 120.
                    this.baseSpeed.X = blockSettings.blockedLeft ? Math.Abs(this.baseSpeed.X) : -Math.Abs(this.baseSpeed.X);
                    this.spriteSpeed.X = this.baseSpeed.X;
                }

                // At an X speed of 0 the previous facing is kept.
                if (this.spriteSpeed.X > 0)
                {
                    this.flipHorizontally = SpriteEffects.None;
                }
                else if (this.spriteSpeed.X < 0)
                {
                    this.flipHorizontally = SpriteEffects.FlipHorizontally;
                }

                this.spriteSpeed.Y = this.ApplyGravity(this.spriteSpeed.Y, LuaDebug.spriteGravity);

                // Ground contact is read before moving, from the blocked flags of the last
                // collision pass, and decides the walk sound below.
                bool spriteOnGround = blockSettings.blockedDown;

                // Enemy Firing           
                if ((!this.playersDead) && this.spawnDelay <= 0)
                {
                    // Firing needs a live player seen since the last update and an elapsed
                    // spawnDelay. After shotFrequency seconds, each frame fires with probability 9
                    // in 81 (Next(0, 81) returns 0 to 80 and 0 to 8 pass); previousShot only
                    // updates on a shot, so the agent keeps rolling each frame until one succeeds.
                    if ((gameTime.TotalGameTime.TotalSeconds - this.previousShot) >= this.shotFrequency)
                    {
                        if (Sprite.randomGenerator.Next(0, 81) <= 8)
                        {
                            // The muzzle is 45 below the sprite origin and either 130 ahead when
                            // facing right or 5 behind the origin when facing left; the shot flies
                            // horizontally in the facing direction.
                            Vector2 projPosition = this.spritePosition;
                            projPosition.Y += 45;
                            Vector2 projSpeed = Vector2.Zero;

                            switch (this.flipHorizontally)
                            {
                                case SpriteEffects.None:
                                    projPosition.X += 130;
                                    projSpeed.X = LuaDebug.enemyProjSpeed;
                                    break;
                                case SpriteEffects.FlipHorizontally:
                                    projPosition.X -= 5;
                                    projSpeed.X = -LuaDebug.enemyProjSpeed;
                                    break;
                            }

                            this.previousShot = gameTime.TotalGameTime.TotalSeconds;
                            // The shot is drawn one priority above the agent and carries
                            // projDamageLow; the BulletRemain is drawn one below and thrown
                            // backward from the facing with -175 vertical speed.
                            spriteList.Add(new Projectile(projPosition, projSpeed,
                                this.spriteSheet, this.spriteAnimationSequences,
                                null, this.projDamageLow, false, this.spritePriority + 1));
                            spriteList.Add(new BulletRemain(projPosition,
                                new Vector2(flipHorizontally == SpriteEffects.FlipHorizontally ? 400 : -400, -175),
                                this.spriteSheet, this.spriteAnimationSequences, this.spritePriority - 1));

                            Game1.soundBankSFX.PlayCue("EnemyPlasmaShot");
                        }
                    }
                }

                // Moving comes after speeds and any shot are set, and the hit box is resynced
                // right after so later collision tests see the new position.
                this.UpdateSpritePosition(gameTime);


                this.spriteHitBox.oldPos = this.oldPosition + new Vector2(80, 50);
                this.spriteHitBox.levelPos = this.spritePosition + new Vector2(80, 50);

                if (this.spawnDelay > 0)
                {
                    // spawnDelay only counts down while active, so the firing delay starts at
                    // activation.
                    this.spawnDelay--;
                }

                // flashTimer counts frames; while it runs, the hit color chosen by CollisionTest
                // is shown.
                if (this.flashTimer > 0)
                {
                    this.spriteTint = this.tintColor;
                    this.flashTimer--;
                }
                else
                {
                    this.spriteTint = Color.White;
                }


                // refinedHitBox is the same object as spriteHitBox, so this tests the box after
                // the move: once it lies fully outside the padded view, the agent is marked
                // killed.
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
                    // A fresh cue is fetched each time the previous one has finished, so walking
                    // keeps restarting the sound; it is stopped when airborne, standing still or
                    // killed.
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
                // Arms the next nearest-player search: the current target is saved, the target
                // resets to the sentinel only if a live player was seen this cycle (otherwise the
                // last known position is kept), and playersDead stays set until CollisionTest
                // clears it.
                this.deadPlayer = this.closestPlayer;
                if (!this.playersDead)
                {
                    this.closestPlayer = new Vector2(-10000, -10000);
                }
                this.playersDead = true;
            }

            else
            {
                // Dying agents not killed by a plain Projectile (state 24 holds them still) slow
                // toward zero X speed on the ground and fall under gravity; their shrunken hit box
                // sits 100 rather than 50 below the sprite origin.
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
                    // spriteKilled is set only after the death animation reports it is done.
                    if (this.animationDone)
                    {
                        this.spriteKilled = true;
                    }
                }
            }

        }
    }
}
