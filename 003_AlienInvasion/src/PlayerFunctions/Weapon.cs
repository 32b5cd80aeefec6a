/*
 * Base weapon and the plasma gun. It tracks fractional ammo, refills it while idle, and on a fresh
 * press of fire adds a projectile plus a dust sprite to the shared sprite list. The facing picks a
 * muzzle offset from drawPos and a velocity, and a fixed shift is then applied to the offset.
 * Shots are limited both by ammo and by a minimum interval since previousShot. Subclasses override
 * UpdateWeapon with their own firing rules but reuse the ammo, damage and timing fields.
 */
using System;
using Microsoft.Xna.Framework;
using AlienInvasion.SpriteFunctions;
using AlienInvasion.LevelFunctions;
using Microsoft.Xna.Framework.Graphics;

namespace AlienInvasion.PlayerFunctions
{
    class Weapon : Sprite
    {
        /// <summary>
        /// Game clock seconds of the last shot; starting at 0, the first shot is allowed once total
        /// game time reaches shotFrequency.
        /// </summary>
        public double previousShot = 0.0;

        public int maxAmmo = LuaDebug.plasmaAmmo;
        /// <summary>
        /// Float so the per-call refill can build up fractions; a shot needs at least 1, costs
        /// exactly 1, and the refill caps the value at maxAmmo.
        /// </summary>
        public float currentAmmo = LuaDebug.plasmaAmmo;
        public float reloadFrequency = LuaDebug.plasmaRefill;
        /// <summary>
        /// Minimum seconds between shots, checked against previousShot.
        /// </summary>
        public double shotFrequency = LuaDebug.weaponFrequency;
        public float hitDamage = LuaDebug.weaponDamage;
        public Player playerSprite;

        protected GraphicsDevice gfxDevice;

        public Weapon(Vector2 spritePosition, Vector2 spriteSpeed, SpriteSheet? spriteSheet, SpriteAnimationSequence[] spriteAnimationSequences, Player playerSprite, GraphicsDevice gfxDevice, int spritePriority) :
            base(spritePosition, spriteSpeed, 0, spriteSheet, spriteAnimationSequences, spritePriority)
        {
            this.gfxDevice = gfxDevice;
            spriteActivated = true;
            spriteCollides = false;
            this.playerSprite = playerSprite;
        }

        /*
         * This function adjusts the weapon.
         */
        public virtual void AdjustWeapon(Vector2 newPos)
        {
            spritePosition = newPos;
        }

        /*
         * This function refills the weapon.
         */
        public virtual void RefillWeapon()
        {
            // Restores full ammo in one step, unlike the gradual refill in UpdateWeapon.
            currentAmmo = maxAmmo;
        }

        /*
         * This function allows the weapon to update.
         */
        public virtual void UpdateWeapon(GameTime gameTime, Vector2 drawPos, SpriteFacing weaponFacing, int inputTimer, System.Collections.Generic.List<Sprite> spriteList, Vector2 cameraPos, Vector2 screenDimensions, LevelFunctions.TileType[,] collisionMap)
        {
            // Determine if we have any bullets to shoot.
            if (inputTimer != KeyStatus.JustPressed || currentAmmo < 1)
            {
                // Play the ammo failed sound when we don't have ammo but are still holding down the shooting button.
                if (inputTimer == KeyStatus.JustPressed)
                    GameCore.Game1.soundBankSFX.PlayCue("AmmoFail");

                // Charge the weapon back up if we aren't shooting.
                currentAmmo += reloadFrequency;
                // The refill runs on every call without a fresh press, including while fire is
                // held and on a press that fails for lack of ammo; the cap then holds ammo at
                // maxAmmo.
                if (currentAmmo > maxAmmo)
                {
                    currentAmmo = maxAmmo;
                }
                return;
            }

            // Update the sprite position.
            this.spritePosition = drawPos;

            // The switch adds offsets to drawPos, and then the fixed shift is applied; for Right
            // the muzzle ends at drawPos + (100 - 10, 0 - 18) = drawPos + (90, -18).
            Vector2 newPosition = drawPos;
            Vector2 speed = Vector2.Zero;
            
            // Position the proper spot on the player sprite to fire.
            switch(weaponFacing)
            {
                case SpriteFacing.Right :
                    newPosition.X += 100;
                    speed.X += LuaDebug.projSpeed;
                    break;
                case SpriteFacing.Left :
                    newPosition.X += 10;
                    speed.X += -LuaDebug.projSpeed;
                    break;
                case SpriteFacing.Up :
                    newPosition.X += 55;
                    newPosition.Y += -45;
                    speed.Y = -LuaDebug.projSpeed;
                    break;
                case SpriteFacing.Down :
                    newPosition.X += 50;
                    newPosition.Y += 60;
                    speed.Y = LuaDebug.projSpeed;
                    break;
                case SpriteFacing.UpRight :
                    newPosition.X += 95;
                    newPosition.Y += -20;
                    // Both axes get sqrt(v² / 2), so the diagonal velocity has magnitude v; for
                    // 1250, each axis is about 883.9.
                    speed.X = (float)Math.Sqrt(LuaDebug.projSpeed * LuaDebug.projSpeed / 2);
                    speed.Y = -(float)Math.Sqrt(LuaDebug.projSpeed * LuaDebug.projSpeed / 2);
                    break;
                case SpriteFacing.UpLeft :
                    newPosition.X += 25;
                    newPosition.Y += -20;
                    speed.X = -(float)Math.Sqrt(LuaDebug.projSpeed * LuaDebug.projSpeed / 2);
                    speed.Y = -(float)Math.Sqrt(LuaDebug.projSpeed * LuaDebug.projSpeed / 2);
                    break;
                case SpriteFacing.DownRight :
                    newPosition.X += 85;
                    newPosition.Y += 40;
                    speed.X = (float)Math.Sqrt(LuaDebug.projSpeed * LuaDebug.projSpeed / 2);
                    speed.Y = (float)Math.Sqrt(LuaDebug.projSpeed * LuaDebug.projSpeed / 2);
                    break;
                case SpriteFacing.DownLeft :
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
            

            // Add projectiles.
            if (inputTimer == KeyStatus.JustPressed && currentAmmo >= 1)
            {
                // A press within shotFrequency of the last shot is dropped: no shot is fired, and
                // because the early return was skipped, no refill happens on that call either.
                if (gameTime.TotalGameTime.TotalSeconds - previousShot >= shotFrequency)
                {
                    previousShot = gameTime.TotalGameTime.TotalSeconds;


                    currentAmmo -= 1;
                    // Both sprites spawn at the same position and speed, one priority step below
                    // the weapon.
                    spriteList.Add(new Projectile(newPosition, speed, spriteSheet, spriteAnimationSequences, playerSprite, hitDamage, true, this.spritePriority - 1));
                    spriteList.Add(new DustSprite(newPosition, speed, spriteSheet, spriteAnimationSequences, playerSprite, this.spritePriority - 1));

                    GameCore.Game1.soundBankSFX.PlayCue("PlasmaShot");
                }
            }
        }
    }
}
