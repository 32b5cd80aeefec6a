using AlienInvasion.SpriteFunctions;
using AlienInvasion.LevelFunctions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace AlienInvasion.PlayerFunctions
{
     /// <summary>
     /// Fires a continuous beam for as long as the button is held. It spends one ammo on each
     /// update while the beam is on.
     /// </summary>
     class LaserWeapon : Weapon
     {
        private double animationStart = 0.0;

        /// <summary>
        /// This holds the cue from the most recent press so it can be stopped, paused or resumed
        /// later.
        /// </summary>
        Cue soundEffect = null;

        /// <summary>
        /// Set when ammo runs out while the button is still held. It stops the beam until the
        /// button is released, even if ammo has refilled by then.
        /// </summary>
        private bool buttonHold = false;

        public LaserWeapon(Vector2 spritePosition, Vector2 spriteSpeed, SpriteSheet? spriteSheet, SpriteAnimationSequence[] spriteAnimationSequences, Player playerSprite, GraphicsDevice gfxDevice, int spritePriority) : 
            base(spritePosition, spriteSpeed, spriteSheet, spriteAnimationSequences, playerSprite, gfxDevice, spritePriority)
        {
            spriteActivated = true;
            spriteCollides = false;
            this.playerSprite = playerSprite;

            // The laser keeps the base gun's shotFrequency, but this class never checks it.
            maxAmmo = LuaDebug.laserAmmo;
            currentAmmo = maxAmmo;
            reloadFrequency = LuaDebug.laserRefill;

            hitDamage = LuaDebug.laserDamage;
        }

        /*
         * This function allows the laser weapon to update.
         */
        public override void UpdateWeapon(GameTime gameTime, Vector2 drawPos, SpriteFacing weaponFacing, int inputTimer, System.Collections.Generic.List<Sprite> spriteList, Vector2 cameraPos, Vector2 screenDimensions, LevelFunctions.TileType[,] collisionMap)
        {
            // Check if we are holding down the fire button.
            if (inputTimer == 0 || buttonHold || currentAmmo < 1)
            {
                // Releasing the button clears the lockout. Holding with less than the one whole
                // unit of ammo a beam update costs sets it; the idle refill can leave a fraction.
                if (inputTimer == 0)
                    buttonHold = false;
                else if (currentAmmo < 1)
                    buttonHold = true;

                // Charge the weapon back up if we aren't shooting.
                currentAmmo += reloadFrequency;
                if (currentAmmo > maxAmmo)
                {
                    currentAmmo = maxAmmo;
                }

                // The start sound is cut whenever the beam is not firing.
                if (soundEffect != null && soundEffect.IsPlaying)
                {
                    soundEffect.Stop(AudioStopOptions.AsAuthored);
                }

                return;
            }

            // Update the animation start time
            if (inputTimer == KeyStatus.JustPressed)
            {
                // The press time is passed to every LaserRay so each beam segment runs its
                // animation from the same start point.
                animationStart = gameTime.TotalGameTime.TotalSeconds;
                // A new cue is fetched and played on each new press. The old cue is simply
                // replaced.
                soundEffect = GameCore.Game1.soundBankSFX.GetCue("LaserStart");
                soundEffect.Play();
            }

            // Update the sprite position.
            this.spritePosition = drawPos;

            Vector2 newPosition = drawPos;
            Vector2 speed = Vector2.Zero;

            // Position the proper spot on the player sprite to fire.
            switch (weaponFacing)
            {
                case SpriteFacing.Right:
                    newPosition.X += 110;
                    newPosition.Y += 30;
                    // Diagonal directions are (±1, ±1) and are not normalized. They are only
                    // handed to LaserRay here.
                    speed.X = 1f;
                    break;
                case SpriteFacing.Left:
                    newPosition.X += -15;
                    newPosition.Y += 30;
                    speed.X = -1f;
                    break;
                case SpriteFacing.Up:
                    newPosition.X += 65;
                    newPosition.Y += -25;
                    speed.Y = -1f;
                    break;
                case SpriteFacing.Down:
                    newPosition.X += 70;
                    newPosition.Y += 80;
                    speed.Y = 1f;
                    break;
                case SpriteFacing.UpRight:
                    newPosition.X += 80;
                    newPosition.Y += -10;
                    speed.X = 1f;
                    speed.Y = -1f;
                    break;
                case SpriteFacing.UpLeft:
                    newPosition.X += 25;
                    newPosition.Y += -10;
                    speed.X = -1f;
                    speed.Y = -1f;
                    break;
                case SpriteFacing.DownRight:
                    newPosition.X += 100;
                    newPosition.Y += 55;
                    speed.X = 1f;
                    speed.Y = 1f;
                    break;
                case SpriteFacing.DownLeft:
                    newPosition.X += 5;
                    newPosition.Y += 55;
                    speed.X = -1f;
                    speed.Y = 1f;
                    break;
            }

            // Height minus 18 so bullet comes from the center-right of the gun
            newPosition.Y -= 18;
            // Shift the bullet a little more to the left so it attatches to the right side 
            // of the gun instead of at the end of the gun.
            newPosition.X -= 10;

            // Add projectiles
            if (inputTimer > 0 && currentAmmo >= 1 && !buttonHold)
            {
                    // Each update while the beam is on makes a new LaserRay and costs one ammo.
                    // With laserAmmo 50, a full charge lasts 50 updates.
                    currentAmmo -= 1;
                    spriteList.Add(new LaserRay(newPosition, speed, spriteSheet, spriteAnimationSequences,
                                                playerSprite, hitDamage, true,
                                                cameraPos, screenDimensions, collisionMap, animationStart, gfxDevice,
                                                this.spritePriority - 1));
                    
                    // The sound stops as soon as the last whole unit of ammo is used.
                    if (currentAmmo < 1 && soundEffect != null && soundEffect.IsPlaying)
                    {
                        soundEffect.Stop(AudioStopOptions.AsAuthored);
                    }
            }
        }

        /*
         * Stop all sounds coming from the weapon.
         */
        public override void StopAllSounds()
        {
            if (soundEffect != null)
            {
                if (soundEffect.IsPlaying || soundEffect.IsPaused)
                {
                    soundEffect.Stop(AudioStopOptions.AsAuthored);
                }
            }
        }

        /*
         * Pause all sounds going from the weapon.
         */
        public override void PauseAllSounds()
        {
            if (soundEffect != null)
            {
                if (soundEffect.IsPlaying)
                {
                    soundEffect.Pause();
                }
            }
        }

        /*
         * Resume all sounds coming from the weapon.
         */
        public override void ResumeAllSounds()
        {
            if (soundEffect != null)
            {
                if (soundEffect.IsPaused)
                {
                    soundEffect.Resume();
                }
            }
        }
     }
}
