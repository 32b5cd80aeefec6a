using System;
using AlienInvasion.SpriteFunctions;
using AlienInvasion.LevelFunctions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AlienInvasion.PlayerFunctions
{
    /// <summary>
    /// Fires a fan of numProjectiles shots spread shotDegree apart, and each trigger pull costs one
    /// ammo.
    /// </summary>
    class SpreadGunWeapon : Weapon
    {
        // Projectile spread.
        private int numProjectiles = LuaDebug.spreadNumProjectiles;
        /// <summary>
        /// This is the angle between neighbouring shots, not the total width of the fan.
        /// </summary>
        private float shotDegree = LuaDebug.spreadDegree;

        /// <summary>
        /// The base constructor has already filled in the plasma stats, so they are replaced below.
        /// </summary>
        public SpreadGunWeapon(Vector2 spritePosition, Vector2 spriteSpeed, SpriteSheet? spriteSheet, SpriteAnimationSequence[] spriteAnimationSequences, Player playerSprite, GraphicsDevice gfxDevice, int spritePriority) : 
            base(spritePosition, spriteSpeed, spriteSheet, spriteAnimationSequences, playerSprite, gfxDevice, spritePriority)
        {
            spriteActivated = true;
            spriteCollides = false;
            this.playerSprite = playerSprite;

            // Set the proper stats for a spread shot gun.
            maxAmmo = LuaDebug.spreadAmmo;
            currentAmmo = maxAmmo;
            reloadFrequency = LuaDebug.spreadRefill;
            shotFrequency = LuaDebug.spreadFrequency;
            hitDamage = LuaDebug.spreadDamage;
        }

        // Rotate a Vector2 in degrees.
        public static Vector2 RotateVector2(Vector2 rotateVector, float rotationDegree)
        {
            // Converts degrees to radians and applies the usual 2D rotation. In screen
            // coordinates, where Y points down, a positive angle turns the vector clockwise on
            // screen.
            float angle = (float)(Math.PI / 180.0 * rotationDegree);
            float cosAngle = (float)Math.Cos(angle);
            float sinAngle = (float)Math.Sin(angle);

            return new Vector2(rotateVector.X * cosAngle - rotateVector.Y * sinAngle,
                               rotateVector.X * sinAngle + rotateVector.Y * cosAngle);
        }

        /*
         * This function allows the weapon to update.
         */
        public override void UpdateWeapon(GameTime gameTime, Vector2 drawPos, SpriteFacing weaponFacing, int inputTimer, System.Collections.Generic.List<Sprite> spriteList, Vector2 cameraPos, Vector2 screenDimensions, LevelFunctions.TileType[,] collisionMap)
        {
            // Determine if we have any bullets to shoot.
            if (inputTimer != KeyStatus.JustPressed || currentAmmo < 1)
            {
                // Play the ammo failed sound when we don't have ammo but are still holding down the shooting button.
                if (inputTimer == KeyStatus.JustPressed)
                    GameCore.Game1.soundBankSFX.PlayCue("AmmoFail");

                // Charge the weapon back up if we aren't shooting.
                currentAmmo += reloadFrequency;
                // Idle refill works the same way as the base gun. At spreadRefill 0.03 it takes
                // about 34 updates to regain one shot.
                if (currentAmmo > maxAmmo)
                {
                    currentAmmo = maxAmmo;
                }
                return;
            }

            // Update the sprite position.
            this.spritePosition = drawPos;

            Vector2 newPosition = drawPos;
            Vector2 speed = Vector2.Zero;
            float shotRotation;
            int i;

            // Position the proper spot on the player sprite to fire.
            switch (weaponFacing)
            {
                case SpriteFacing.Right:
                    newPosition.X += 100;
                    // The offsets differ from the base gun's, so the fan starts at the spread
                    // gun's own muzzle.
                    newPosition.Y += 15;
                    speed.X += LuaDebug.projSpeed;
                    break;
                case SpriteFacing.Left:
                    newPosition.X += 10;
                    newPosition.Y += 15;
                    speed.X += -LuaDebug.projSpeed;
                    break;
                case SpriteFacing.Up:
                    newPosition.X += 55;
                    newPosition.Y += -65;
                    speed.Y = -LuaDebug.projSpeed;
                    break;
                case SpriteFacing.Down:
                    newPosition.X += 50;
                    newPosition.Y += 70;
                    speed.Y = LuaDebug.projSpeed;
                    break;
                case SpriteFacing.UpRight:
                    newPosition.X += 95;
                    newPosition.Y += -30;
                    speed.X = (float)Math.Sqrt(LuaDebug.projSpeed * LuaDebug.projSpeed / 2);
                    speed.Y = -(float)Math.Sqrt(LuaDebug.projSpeed * LuaDebug.projSpeed / 2);
                    break;
                case SpriteFacing.UpLeft:
                    newPosition.X += 25;
                    newPosition.Y += -30;
                    speed.X = -(float)Math.Sqrt(LuaDebug.projSpeed * LuaDebug.projSpeed / 2);
                    speed.Y = -(float)Math.Sqrt(LuaDebug.projSpeed * LuaDebug.projSpeed / 2);
                    break;
                case SpriteFacing.DownRight:
                    newPosition.X += 85;
                    newPosition.Y += 40;
                    speed.X = (float)Math.Sqrt(LuaDebug.projSpeed * LuaDebug.projSpeed / 2);
                    speed.Y = (float)Math.Sqrt(LuaDebug.projSpeed * LuaDebug.projSpeed / 2);
                    break;
                case SpriteFacing.DownLeft:
                    newPosition.X += 25.0f;
                    newPosition.Y += 40;
                    speed.X = -(float)Math.Sqrt(LuaDebug.projSpeed * LuaDebug.projSpeed / 2);
                    speed.Y = (float)Math.Sqrt(LuaDebug.projSpeed * LuaDebug.projSpeed / 2);
                    break;
            }

            // Height minus 18 so bullet comes from the center-right of the gun
            newPosition.Y -= 18;
            // Shift the bullet a little more to the left so it attatches to the right side 
            // of the gun instead of at the end of the gun.
            newPosition.X -= 10; 

            // Add projectiles
            if (inputTimer == KeyStatus.JustPressed && currentAmmo >= 1)
            {
                if (gameTime.TotalGameTime.TotalSeconds - previousShot >= shotFrequency)
                {
                    previousShot = gameTime.TotalGameTime.TotalSeconds;

                    currentAmmo -= 1;
                    // Starts at the outermost angle so the fan is centred on the aim direction.
                    // With 5 shots at 9 degrees it starts at -18, giving -18, -9, 0, 9 and 18. An
                    // even count leaves no shot on the centre line.
                    shotRotation = (numProjectiles / 2f - 0.5f) * shotDegree * -1;

                    // Create the correct number of projectiles.
                    for (i = numProjectiles; i > 0; i--)
                    {                    
                        // Each projectile gets a rotated copy of speed. speed itself is never
                        // changed, so every rotation starts from the unrotated aim.
                        spriteList.Add(new SpreadProjectile(newPosition, RotateVector2(speed, shotRotation), spriteSheet, 
                                                            spriteAnimationSequences, playerSprite, 
                                                            hitDamage, true, this.spritePriority - 1));
                        // Update the shot rotation.
                        shotRotation += shotDegree;
                    }

                    GameCore.Game1.soundBankSFX.PlayCue("SpreadShot");
                }
            }
        }
    }
}
