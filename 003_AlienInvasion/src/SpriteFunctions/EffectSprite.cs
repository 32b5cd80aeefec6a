/*
 * A non-colliding sprite that waits a set time before it moves. The constructor clears its hitbox,
 * collision and activation flags and sets its starting animation state. Each Update counts fixed
 * steps until targetActivationTime is reached, then moves the sprite and kills it once it has
 * fully passed the camera's left or top margin.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using AlienInvasion.GameCore;

namespace AlienInvasion.SpriteFunctions
{
    class EffectSprite : Sprite
    {
        double targetActivationTime;

        public EffectSprite(Vector2 spritePosition, Vector2 spriteSpeed, SpriteSheet? spriteSheet, SpriteAnimationSequence[] spriteAnimationSequences, bool addBlend, int animationState, int spritePriority, double targetActivationTime)
            : base(spritePosition, spriteSpeed, 0f, spriteSheet, spriteAnimationSequences, spritePriority)
        {
            this.spriteHitBox = null;
            this.spriteCollides = false;
            this.spriteActivated = false;
            this.addBlend = addBlend;

            this.targetActivationTime = targetActivationTime;

            this.SetState(animationState, true);
        }

        public override void UpdateSprite(GameTime gameTime, List<Sprite> spriteList, Vector2 cameraPos, Vector2 screenDimensions)
        {
            int spriteAnimationIndex = GetAnimationIndex(gameTime.TotalGameTime.TotalSeconds - this.lastSpriteUpdate);
            Vector2 spriteSize = new Vector2(spriteSheet.spriteOffsets[spriteAnimationIndex].Width, spriteSheet.spriteOffsets[spriteAnimationIndex].Height);
            Rectangle activationRange = new Rectangle((int)cameraPos.X - 32, (int)cameraPos.Y - 32, (int)(cameraPos.X + screenDimensions.X) + 32, (int)(cameraPos.Y + screenDimensions.Y) + 32);

            if (!this.spriteActivated)
            {
                // Adds one fixed frame per Update rather than the real elapsed time, so a target
                // of 0.5 activates after about 30 updates.
                this.activationTime += 1.0 / Game1.targetFPS;
                if (this.activationTime >= this.targetActivationTime)
                    this.spriteActivated = true;
            }

            if (this.spriteActivated)
            {
                UpdateSpritePosition(gameTime);

                // Only the X and Y of activationRange are read: with the camera at X 1000 the
                // threshold is 968, so a 64-wide sprite at X 900 has its right edge at 964 and is
                // killed.
                if ((this.spritePosition.X + spriteSize.X < activationRange.X) || (this.spritePosition.Y + spriteSize.Y < activationRange.Y))
                    this.spriteKilled = true;
            }
        }
    }
}
