using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using AlienInvasion.SpriteFunctions;
using AlienInvasion.SpriteCollection;
using AlienInvasion.LevelFunctions;
using AlienInvasion.CollisionPhysics;
using AlienInvasion.GameCore;

namespace AlienInvasion.PlayerFunctions
{
    /// <summary>
    /// Projectile object to fire Player class as weapon
    /// </summary>
    class Projectile : Sprite
    {
        /// <summary>
        /// A boolean for whether the object is a friendly object (not an enemy projectile)
        /// </summary>
        public bool isFriendly = true;

        /// <summary>
        /// A boolean for whether the object has hit its target
        /// </summary>
        public bool hitTarget;

        /// <summary>
        /// The value of which object receives when it hits another object
        /// </summary>
        public float hitDamage;

        /// <summary>
        /// Which animation to use when drawing glow
        /// </summary>
        protected int glowState = 20;

        /// <summary>
        /// The player sprite as source
        /// </summary>
        public Player playerSprite;

        /// <summary>
        /// Creates the Sprite object.
        /// The spritePriority is independant of the level passed to this function.
        /// Please set appropriately.
        /// spritePriority > 0 = in front of everything
        /// spritePriority = 0 = the level itself
        /// spritePriority < 0 = behind the level itself
        /// </summary>
        /// <param name="spritePosition">The starting position of the object</param>
        /// <param name="spriteSpeed">The velocity of the projectile</param>
        /// <param name="spriteSheet">The spritesheet to read from</param>
        /// <param name="spriteAnimationSequences">The whole standard animations set</param>
        public Projectile(Vector2 spritePosition, Vector2 spriteSpeed,
            SpriteSheet? spriteSheet,
            SpriteAnimationSequence[] spriteAnimationSequences, Player playerSprite,
            float hitDamage, bool isFriendly, int spritePriority) :
            base(spritePosition, spriteSpeed, 0f, spriteSheet, spriteAnimationSequences, spritePriority)
        {
            // Projectiles are live and colliding from the first frame; ProjectileKilled turns
            // collision off when the explosion starts.
            spriteActivated = true;
            spriteCollides = true;

            if (isFriendly)
            {
                spriteHitBox = new CollisionRectangle(new Rectangle(0, 0, 60, 60));
            }
            else
            {
                spriteHitBox = new CollisionRectangle(new Rectangle(0, 0, 100, 100));
            }

            this.hitDamage = hitDamage;
            this.isFriendly = isFriendly;

            this.playerSprite = playerSprite;

            addBlend = true;

            if (isFriendly)
            {
                // Pulls the spawn point back by about half the hitbox so the shot is centred on
                // the weapon muzzle. Enemy shots use a larger box, so they get a larger offset.
                this.spritePosition -= new Vector2(18f, 18f);
            }
            else
            {
                this.spritePosition -= new Vector2(27f, 30f);
            }

            //Calculate rotation
            Vector2 calcPos = spritePosition;
            Vector2 newPos = (spritePosition + spriteSpeed);

            // Truncating both points to whole pixels keeps the angle on the same grid the
            // positions are drawn on.
            calcPos = new Vector2((int)calcPos.X, (int)calcPos.Y);
            newPos = new Vector2((int)newPos.X, (int)newPos.Y);

            // Angle from straight up, taken from the integer-truncated start and one step ahead.
            // If the speed truncates to no movement, the length is zero and the division gives
            // NaN.
            double rotation = Math.Acos((calcPos.Y - newPos.Y) / (calcPos - newPos).Length());
            // Shifting by a quarter turn measures the angle from the +X axis, so a rightward shot
            // gets rotation 0. Acos alone cannot tell left from right, so the X test below mirrors
            // the sprite and negates the angle.
            rotation -= Math.PI / 2.0;

            if (newPos.X < spritePosition.X)
            {
                flipHorizontally = SpriteEffects.FlipHorizontally;
                spriteRotation = (float)(-1f * rotation);
            }
            else
            {
                flipHorizontally = SpriteEffects.None;
                spriteRotation = (float)(rotation);
            }

            spriteScale = new Vector2(LuaDebug.projScale, LuaDebug.projScale);

            // State 6 is the launch animation. UpdateSprite moves it to state 16 once that
            // animation is done.
            SetState(6, true);
        }

        /// <summary>
        /// Hits target and does damage
        /// </summary>
        public virtual void ProjectileKilled()
        {
            // hitTarget stops movement in UpdateSprite and keeps the sprite alive until the
            // explosion animation ends. Turning off spriteCollides stops the same hit from firing
            // again.
            hitTarget = true;
            spriteCollides = false;
            SetState(7, true);

            if (isFriendly)
            {
                Game1.soundBankSFX.PlayCue("PlasmaExplode");
            }
            else
            {
                Game1.soundBankSFX.PlayCue("EnemyPlasmaExplode");
            }
        }

        /// <summary>
        /// Overriden function for projectile hitting enemy
        /// </summary>
        /// <param name="otherSprite"></param>
        public override void CollisionTest(Sprite otherSprite)
        {
            if (spriteHitBox != null)
            {
                Vector2 calcVector = Vector2.Zero;

                //Check the other sprite
                if (spriteHitBox.CollisionTest(otherSprite.spriteHitBox,
                    spriteSpeed / 60f, oldSpeed, false, ref calcVector))
                {
                    //Collision test for enemies
                    if (otherSprite is EnemySprite && isFriendly)
                    {
                        // Enemies that are already dying do not consume the shot.
                        if (!((EnemySprite)otherSprite).enemyDying)
                        {
                            ProjectileKilled();
                        }
                    }
                    //Collision test for Player
                    if (otherSprite is Player && !isFriendly)
                    {
                        if (!((Player)otherSprite).playerDying)
                        {
                            // Player hits count only when the flash timer is not running or is
                            // still at its starting value, so shots pass through during
                            // invulnerability.
                            if (((Player)otherSprite).flashTimer <= 0 ||
                                ((Player)otherSprite).flashTimer >=
                                (int)(Player.flashDefault * 60d))
                            {
                                ProjectileKilled();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Overriden function for projectile hitting level object
        /// </summary>
        /// <param name="levelTile"></param>
        public override void CollisionTest(CollisionObject levelTile)
        {
            if (spriteHitBox != null)
            {
                Vector2 calcVector = Vector2.Zero;

                if (spriteHitBox.CollisionTest(levelTile, spriteSpeed / 60f, oldSpeed, spriteCollides, ref calcVector))
                {
                    // CollisionAbove tiles do not stop the shot, so it flies through them. Every
                    // other solid tile detonates it.
                    if (!(levelTile is CollisionAbove))
                    {
                        ProjectileKilled();
                    }
                }
            }
        }

        /// <summary>
        /// Overriden function to update sprite
        /// </summary>
        public override void UpdateSprite(GameTime gameTime,
            List<Sprite> spriteList, Vector2 cameraPos, Vector2 screenDimensions)
        {
            // Moves from the launch animation to the flight loop.
            if (spriteState == 6 && animationDone)
            {
                SetState(16, true);
            }

            if (!hitTarget)
            {
                //Update the positions
                UpdateSpritePosition(gameTime);

                // The hitbox is offset 6px from the sprite position, and it is also used as the
                // draw anchor in DrawSpriteCalculations.
                spriteHitBox.oldPos = oldPosition + new Vector2(6f, 6f);
                spriteHitBox.levelPos = spritePosition + new Vector2(6f, 6f);
            }
            else
            {
                if (animationDone)
                {
                    // The sprite is removed only after the explosion animation finishes.
                    spriteKilled = true;
                }
            }

            //Check the bounds
            Rectangle tileBounds = new Rectangle((int)cameraPos.X - 32, (int)cameraPos.Y - 32, (int)(cameraPos.X + screenDimensions.X) + 32,
                    (int)(cameraPos.Y + screenDimensions.Y) + 32);

            CollisionRectangle tempHitbox = (CollisionRectangle)spriteHitBox;

            // Kills the shot once its hitbox is more than 32px outside the camera view.
            // tileBounds.Width and Height hold right and bottom edges, not sizes.
            if (tempHitbox.levelPos.X + tempHitbox.boxSize.X < tileBounds.X ||
                tempHitbox.levelPos.Y + tempHitbox.boxSize.Y < tileBounds.Y ||
                tempHitbox.levelPos.X > tileBounds.Width ||
                tempHitbox.levelPos.Y > tileBounds.Height)
            {
                spriteKilled = true;
            }
        }

        /// <summary>
        /// Does sprite calculations.
        /// Override this for each type of behavior you want.
        /// Handles all the animation and drawing.
        /// </summary>
        /// <param name="gameTime">The game time</param>
        /// <param name="spriteBatch">The spritebatch from which to draw from</param>
        /// <param name="cameraPos">Camera position</param>
        /// <param name="screenDimensions">The dimensions of screen</param>
        protected override void DrawSpriteCalculations(GameTime gameTime, SpriteBatch spriteBatch,
            Vector2 cameraPos, Vector2 screenDimensions)
        {
            if (!spriteInvisible && spriteSheet.spriteTextures != null && spriteSheet.spriteOffsets != null &&
                spriteSheet.spriteOffsets.Length > 0 && spriteAnimationSequences != null &&
                spriteAnimationSequences.Length > spriteState)
            {
                double animationTimer = (gameTime.TotalGameTime.TotalSeconds - lastSpriteUpdate);
                // Saves the animation clock so that working out the glow frame does not advance it
                // twice in one frame.
                double lastAnimationTime = elapsedAnimationTime;

                int animationIndex = GetAnimationIndex(animationTimer);

                spriteOrigin = new Vector2(spriteSheet.spriteOffsets[animationIndex].Width / 2,
                            spriteSheet.spriteOffsets[animationIndex].Height / 2);

                // Drawn centred on the hitbox, not on spritePosition.
                Vector2 spritePos = spriteHitBox.levelPos + ((CollisionRectangle)spriteHitBox).boxSize / 2f - cameraPos;

                DrawSpriteGraphic(spriteBatch, spritePos,
                    screenDimensions, animationIndex);

                elapsedAnimationTime = lastAnimationTime;

                int oldState = spriteState;

                spriteState = glowState;

                // Explosion states (7, 19) use the glow state two higher, giving the explosion its
                // own glow.
                switch (oldState)
                {
                    case 7:
                        spriteState += 2;
                        break;
                    case 19:
                        spriteState += 2;
                        break;
                }

                int glowAnimationIndex = GetAnimationIndex(animationTimer);

                // Restores the real state; spriteState was borrowed only to choose the glow frame.
                spriteState = oldState;

                spriteOrigin = new Vector2(spriteSheet.spriteOffsets[glowAnimationIndex].Width / 2,
                            spriteSheet.spriteOffsets[glowAnimationIndex].Height / 2);

                DrawSpriteGraphic(spriteBatch, spritePos,
                    screenDimensions, glowAnimationIndex);
            }
        }
    }
}
