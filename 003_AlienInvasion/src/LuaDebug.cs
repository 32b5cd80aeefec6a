/*
 * Holds gameplay tuning values as public static fields that the weapon classes read, so they can
 * be reassigned while the game runs. Weapons read their ammo, refill, fire-interval and damage
 * values in field initializers and constructors, so a change reaches only weapons built
 * afterwards. projSpeed, by contrast, is read on every shot.
 */
using Microsoft.Xna.Framework;

namespace AlienInvasion
{
    static class LuaDebug
    {
        public static float playerSpeed = 500.0f;
        public static float playerJump = 215.0f;
        public static int spriteGravity = 70;

        public static float weaponDamage = 1.0f;
        public static float weaponFrequency = 0.15f;
        public static float spreadDamage = 0.39f;
        public static float spreadFrequency = 0.15f;
        public static float laserDamage = 0.175f;
        /// <summary>
        /// Speed per axis for straight shots; diagonal shots use sqrt(1250² / 2) ≈ 883.9 on each
        /// axis, which keeps the total speed at 1250.
        /// </summary>
        public static float projSpeed = 1250.0f;

        public static float enemyHealth = 2.0f;
        public static float standingEnemyHealth = 2.5f;
        public static float runningEnemyHealth = 2.5f;
        public static float jetpackEnemyHealth = 2.0f;
        public static float enemySpeed = 150.0f;
        public static float enemyProjDamage = 12.0f;
        public static float enemyTouchDamage = 12.0f;
        public static float enemyProjSpeed = 825.0f;

        public static int musicOff = 0;
        public static int titleMusicOff = 0;

        public static float powerupHealthRefill = 0.25f;

        public static int powerupHealthCost = 400;
        public static int powerupAmmoCost = 300;
        public static int powerupLaserCost = 3000;
        public static int powerupSpreadCost = 2000;
        public static int powerupRocketCost = 3500;

        public static int spreadNumProjectiles = 5;
        public static float spreadDegree = 9.0f;

        public static float projScale = 1f;
        public static float spreadProjScale = 1f;
        public static float playerScale = 1f;
        public static float agentScale = 1f;
        public static int agentScore = 125;

        /// <summary>
        /// Ammo counts are whole shots. Refill amounts are added on each UpdateWeapon call while
        /// not firing, so at 0.04 the plasma gun regains one shot in 25 calls.
        /// </summary>
        public static int plasmaAmmo = 6;
        public static float plasmaRefill = 0.04f;
        public static int spreadAmmo = 8;
        public static float spreadRefill = 0.03f;
        public static int laserAmmo = 50;
        public static float laserRefill = 0.5f;

        //lua debug function
        public static void LuaDebugInit() //Lua debug will run
        {
        }
    }
}
