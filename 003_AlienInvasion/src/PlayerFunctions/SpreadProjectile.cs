using Microsoft.Xna.Framework;
using AlienInvasion.SpriteFunctions;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;
using AlienInvasion.SpriteCollection;
using AlienInvasion.GameCore;
using AlienInvasion.CollisionPhysics;

namespace AlienInvasion.PlayerFunctions
{
    /// <summary>
    /// Projectile for use with the spread weapon
    /// Simpler textures and explosion
    /// </summary>
    class SpreadProjectile : Projectile
    {
        public SpreadProjectile(Vector2 spritePosition, Vector2 spriteSpeed,
            SpriteSheet? spriteSheet, SpriteAnimationSequence[] spriteAnimationSequences,
            Player playerSprite, float hitDamage, bool isFriendly, int spritePriority) :
            base(spritePosition, spriteSpeed, spriteSheet, spriteAnimationSequences,
            playerSprite, hitDamage, isFriendly, spritePriority)
        {
            addBlend = true;
            // Spread shots start in state 18, replacing the base launch state 6.
            SetState(18, true);

            // Spread glow uses state 21, and 23 while exploding.
            glowState = 21;

            spriteScale = new Vector2(LuaDebug.spreadProjScale, LuaDebug.spreadProjScale);
         }

        /// <summary>
        /// Overriden to check if animation has probably ended
        /// </summary>
        public override void UpdateSprite(GameTime gameTime, List<Sprite> spriteList,
            Vector2 cameraPos, Vector2 screenDimensions)
        {
            base.UpdateSprite(gameTime, spriteList, cameraPos, screenDimensions);

            // Moves from the spread launch (18) to the spread flight loop (17), and from 16
            // should the base class have switched to it.
            if ((spriteState == 18 && animationDone) || spriteState == 16)
            {
                SetState(17, true);
            }
        }

        /// <summary>
        /// Overriden to set proper animation
        /// </summary>
        public override void ProjectileKilled()
        {
            hitTarget = true;
            spriteCollides = false;
            // State 19 is the spread explosion. The base draw code picks the matching glow for it.
            SetState(19, true);

            Game1.soundBankSFX.PlayCue("SpreadExplode");
        }

        /// <summary>
        /// Overriden function for spread projectile hitting sprites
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
        /// Overriden to remove collision behaviour
        /// </summary>
        public override void CollisionTest(CollisionObject levelTile)
        {
            // Level tiles never stop spread shots, so they fly until they hit a sprite or leave
            // the screen.
            if (spriteHitBox != null)
            {
                Vector2 calcVector = Vector2.Zero;
            }
        }
    }
}
