using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using AlienInvasion.SpriteFunctions;
using System.Collections.Generic;

namespace AlienInvasion.PlayerFunctions
{
    /// <summary>
    /// Dust sprite for ground weapon
    /// </summary>
    class DustSprite : Sprite
    {
        /// <summary>
        /// The player sprite as source
        /// </summary>
        protected Player playerSprite;

        public DustSprite(Vector2 spritePosition, Vector2 spriteSpeed,
            SpriteSheet? spriteSheet, SpriteAnimationSequence[] spriteAnimationSequences,
            Player playerSprite, int spritePriority)
            : base(spritePosition, spriteSpeed, 0f, spriteSheet, spriteAnimationSequences, spritePriority)
        {
            spriteActivated = true;
            spriteCollides = false;

            SetState(56, true);

            // Origin is taken from the first frame of state 56, so rotation pivots about the
            // sprite centre.
            int animationIndex = spriteAnimationSequences[56].animationData[0].animationFrame;

            spriteOrigin = new Vector2(spriteSheet.Value.spriteOffsets[animationIndex].Width / 2,
                spriteSheet.Value.spriteOffsets[animationIndex].Height / 2);

            this.playerSprite = playerSprite;

            UpdatePosition();
        }

        /// <summary>
        /// Overriden to constantly update position and delete dust when animation is done
        /// </summary>
        public override void UpdateSprite(GameTime gameTime,
            List<Sprite> spriteList, Vector2 cameraPos, Vector2 screenDimensions)
        {
            // Runs the base movement so the animation advances, then snaps back to the weapon.
            UpdateSpritePosition(gameTime);

            UpdatePosition();

            if (animationDone)
            {
                spriteKilled = true;
            }
        }

        /// <summary>
        /// Updates the position of the dust so it is always 'underneath' the sprite
        /// </summary>
        public virtual void UpdatePosition()
        {
            bool dustKilled = false;

            SpriteFacing directionFacing = SpriteFacing.Up;
            SpriteEffects spriteEffect = SpriteEffects.None;

            // dustKilled is set by the player, for example when the player has died, and the dust
            // is then removed at once.
            Vector2 weaponPos = playerSprite.GetWeaponPos(ref directionFacing, ref spriteEffect, ref dustKilled);

            //Kill the sprite, we don't need to draw dust if player is dead
            if (dustKilled)
            {
                spriteKilled = true;
                return;
            }

            //Update position of the dust
            spritePosition = weaponPos;

            //Dust points in one direction based on weapon direction
            spriteSpeed = Vector2.Zero;
            // The numbers are hand-placed offsets from the weapon position toward the jet for each
            // facing. Speed here is used only to get the rotation.
            switch (directionFacing)
            {
                case SpriteFacing.Right:
                    spritePosition.X += 100; //Forward for dust propulsion

                    spriteSpeed.X = LuaDebug.projSpeed;
                    break;
                case SpriteFacing.Left:
                    spritePosition.X += 10; //Backward for dust propulsion

                    spriteSpeed.X = -LuaDebug.projSpeed;
                    break;
                case SpriteFacing.Up:
                    spritePosition.X += 55; //Middle of jet
                    spritePosition.Y += -45; //Above the jet

                    spriteSpeed.Y = -LuaDebug.projSpeed;
                    break;
                case SpriteFacing.Down:
                    spritePosition.X += 50; //Middle of the jet
                    spritePosition.Y += 60; //Below the jet

                    spriteSpeed.Y = LuaDebug.projSpeed;
                    break;
                case SpriteFacing.UpRight:
                    spritePosition.X += 90; //Right of the jet
                    spritePosition.Y += -20; //Above the jet

                    // Diagonal components are speed divided by the square root of 2, so the vector
                    // keeps length projSpeed. For speed 10 each axis is about 7.07.
                    spriteSpeed.X = (float)Math.Sqrt(LuaDebug.projSpeed * LuaDebug.projSpeed / 2f);
                    spriteSpeed.Y = -(float)Math.Sqrt(LuaDebug.projSpeed * LuaDebug.projSpeed / 2f);
                    break;
                case SpriteFacing.UpLeft:
                    spritePosition.X += 25; //Left of the jet
                    spritePosition.Y += -20; //Above the jet

                    spriteSpeed.X = -(float)Math.Sqrt(LuaDebug.projSpeed * LuaDebug.projSpeed / 2f);
                    spriteSpeed.Y = -(float)Math.Sqrt(LuaDebug.projSpeed * LuaDebug.projSpeed / 2f);
                    break;
                case SpriteFacing.DownRight:
                    spritePosition.X += 90; //Right of jet
                    spritePosition.Y += 40; //Below of jet

                    spriteSpeed.X = (float)Math.Sqrt(LuaDebug.projSpeed * LuaDebug.projSpeed / 2f);
                    spriteSpeed.Y = (float)Math.Sqrt(LuaDebug.projSpeed * LuaDebug.projSpeed / 2f);
                    break;
                case SpriteFacing.DownLeft:
                    spritePosition.X += 25; //Left of jet
                    spritePosition.Y += 40; //Below of jet

                    spriteSpeed.X = -(float)Math.Sqrt(LuaDebug.projSpeed * LuaDebug.projSpeed / 2f);
                    spriteSpeed.Y = (float)Math.Sqrt(LuaDebug.projSpeed * LuaDebug.projSpeed / 2f);
                    break;
            }

            //Offset the dust sprite Y coordinate
            spritePosition.Y -= 18;

            //Offset the dust sprite X coordinate
            spritePosition.X -= 10;

            //Calculate rotation
            Vector2 calcPos = spritePosition;
            Vector2 newPos = (spritePosition + spriteSpeed);

            calcPos = new Vector2((int)calcPos.X, (int)calcPos.Y);
            newPos = new Vector2((int)newPos.X, (int)newPos.Y);

            // The same angle maths as Projectile. It needs projSpeed of at least 1, or the
            // truncated step has zero length and gives NaN.
            double rotation = Math.Acos((calcPos.Y - newPos.Y) / (calcPos - newPos).Length());
            rotation -= Math.PI / 2.0;

            flipHorizontally = spriteEffect;

            if (flipHorizontally == SpriteEffects.FlipHorizontally)
            {
                spriteRotation = (float)(-1f * rotation);
            }
            else
            {
                spriteRotation = (float)(rotation);
            }

            //Make the sprite always be outside the sprite box
            spritePosition += new Vector2(18f, 18f);

            // Dust stays fixed to the weapon; the speed was only used for the heading.
            spriteSpeed = Vector2.Zero;
        }
    }
}
