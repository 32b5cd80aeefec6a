/*
 * A falling, non-colliding sprite that removes itself once it drifts more than 32 pixels outside
 * the camera view. Its 25 by 25 hit box serves only as the bounds for that off-screen test.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using AlienInvasion.SpriteFunctions;
using AlienInvasion.CollisionPhysics;

namespace AlienInvasion.SpriteCollection
{
    class BulletRemain : Sprite
    {
        public BulletRemain(Vector2 spritePosition, Vector2 spriteSpeed, SpriteSheet? spriteSheet,
                SpriteAnimationSequence[] spriteAnimationSequences, int spritePriority) :
            base(spritePosition, spriteSpeed, 0, spriteSheet, spriteAnimationSequences, spritePriority)
        {
            spriteActivated = true;
            spriteCollides = false;
            spriteHitBox = new CollisionRectangle(new Rectangle(0, 0, 25, 25));
            spriteHitBox.oldPos = oldPosition;
            spriteHitBox.levelPos = spritePosition;
            SetState(27, true);

        }
        public override void UpdateSprite(GameTime gameTime, List<Sprite> spriteList, Vector2 cameraPos, Vector2 screenDimensions)
        {
            // Width and Height hold the right and bottom edges, not sizes, and the test below uses
            // them as edges; camera (1000, 0) with screen (800, 600) gives 968, -32, 1832 and 632.
            Rectangle levelBounds = new Rectangle(
                (int)cameraPos.X - 32,
                (int)cameraPos.Y - 32,
                (int)(cameraPos.X + screenDimensions.X) + 32,
                (int)(cameraPos.Y + screenDimensions.Y) + 32);
            
            CollisionRectangle realHitBox = (CollisionRectangle)this.spriteHitBox;
            spriteSpeed.Y = ApplyGravity(spriteSpeed.Y, 30);

            // Vector2 is a value type, so the hit box keeps the position from before
            // UpdateSpritePosition moves the sprite, and the cull test lags one update.
            spriteHitBox.oldPos = oldPosition;
            spriteHitBox.levelPos = spritePosition;

            UpdateSpritePosition(gameTime);

            // The sprite dies only when its box is wholly outside; a box at X 940 has right edge
            // 965, which is less than 968.
            if (realHitBox.levelPos.X + realHitBox.boxSize.X < levelBounds.X || realHitBox.levelPos.Y + realHitBox.boxSize.Y < levelBounds.Y || realHitBox.levelPos.X > levelBounds.Width || realHitBox.levelPos.Y > levelBounds.Height)
            {
                spriteKilled = true;
            }

        }
    }
}
