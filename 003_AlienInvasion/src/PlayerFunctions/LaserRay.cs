/*
 * Builds a laser beam whose length is fixed when it is created: the constructor extends the firing
 * direction to the visible screen edge plus a margin, walks that segment tile by tile through the
 * collision map with RayTrace, and stores where the first solid tile cuts the line as rayEnd. Two
 * parallel CollisionLine hit boxes, spriteHitBox and secondRay, run 15 units either side of the
 * beam's centre line. This class's per-frame update only picks a new feedback colour and never
 * moves the beam, and a resolved collision kills it at once. Drawing tiles a segment frame along
 * the beam, caps both ends, draws feedback particles and overlays a tinted glow chain.
 */
using System;
using Microsoft.Xna.Framework;
using AlienInvasion.SpriteFunctions;
using Microsoft.Xna.Framework.Graphics;
using AlienInvasion.LevelFunctions;
using System.Collections.Generic;
using AlienInvasion.CollisionPhysics;
using AlienInvasion.GameCore;
using AlienInvasion.SpriteCollection;

namespace AlienInvasion.PlayerFunctions
{
    /// <summary>
    /// Laser Ray projectile for the player as a weapon
    /// </summary>
    class LaserRay : Projectile
    {
        /// <summary>
        /// Height of laser ray
        /// </summary>
        protected const int laserHeight = 30;

        /// <summary>
        /// The second hit box of the ray
        /// </summary>
        public CollisionLine secondRay;

        /// <summary>
        /// Feedback points for the ray
        /// </summary>
        public List<Vector2> feedbackList;

        /// <summary>
        /// Graphics device
        /// </summary>
        protected GraphicsDevice gfxDevice;

        /// <summary>
        /// The end point of the ray
        /// </summary>
        protected Vector2 rayEnd = Vector2.Zero;

        /// <summary>
        /// Color of feedback particles
        /// </summary>
        protected Color randomColor = Color.White;

        public LaserRay(Vector2 spritePosition, Vector2 spriteSpeed,
            SpriteSheet? spriteSheet, SpriteAnimationSequence[] spriteAnimationSequences,
            Player playerSprite, float hitDamage, bool isFriendly, Vector2 cameraPos, Vector2 screenDimensions,
            TileType[,] collisionMap, double animationTime, GraphicsDevice gfxDevice, int spritePriority)
            : base(spritePosition, spriteSpeed, spriteSheet, spriteAnimationSequences,
            playerSprite, hitDamage, isFriendly, spritePriority)
        {
            this.gfxDevice = gfxDevice;

            this.spritePosition = spritePosition;
            spriteCollides = false;

            // Only the constructor parameter is shifted here, not the field assigned above, so the
            // trace works from a point 16 units further on each axis; the shift is undone once
            // rayEnd is known.
            spritePosition += new Vector2(16f, 16f);

            feedbackList = new List<Vector2>();

            // On each axis with nonzero speed, the target is the screen edge the ray moves toward,
            // in world coordinates. An axis with zero speed keeps the start value, so mulVec is
            // zero on that axis.
            Vector2 calcPos = spritePosition;
            if (spriteSpeed.X > 0.0f)
            {
                calcPos.X = screenDimensions.X + cameraPos.X;
            }
            else if (spriteSpeed.X < 0.0f)
            {
                calcPos.X = cameraPos.X;
            }
            if (spriteSpeed.Y > 0.0f)
            {
                calcPos.Y = screenDimensions.Y + cameraPos.Y;
            }
            else if (spriteSpeed.Y < 0.0f)
            {
                calcPos.Y = cameraPos.Y;
            }

            Vector2 mulVec = calcPos - spritePosition;

            Vector2 divVec;

            // For a diagonal ray each axis reaches its edge after a different multiple of
            // spriteSpeed; taking the smaller multiple keeps mulVec on the ray's line and stops at
            // the nearer edge. Example: mulVec (300, 100) with speed (1, 1) gives multiples (300,
            // 100), so mulVec becomes (100, 100).
            if (spriteSpeed.X != 0.0f && spriteSpeed.Y != 0.0f)
            {
                divVec = new
                    Vector2(mulVec.X / spriteSpeed.X, mulVec.Y / spriteSpeed.Y);

                mulVec = Math.Min(divVec.X, divVec.Y) * spriteSpeed;
            }

            //Increase the vector by another 5 tiles
            mulVec = mulVec + (32f * spriteSpeed * 5f);

            //Do ray trace
            bool collideX, collideY;
            // The trace runs in tile units, with positions divided by the 32-unit tile size, and
            // returns the tile cell where it stopped.
            Vector2 rayEndVector = RayTrace(spritePosition / 32.0f, (spritePosition + mulVec) / 32.0f,
                collisionMap, out collideX, out collideY);

            Vector2 absoluteEndVector = rayEndVector * 32.0f;

            // Scaling the cell back to world units gives its top-left corner; for a ray travelling
            // left or up, adding a tile moves the end to the cell edge that faces the start point.
            if (absoluteEndVector.X < spritePosition.X)
            {
                absoluteEndVector.X += 32f;
            }
            if (absoluteEndVector.Y < spritePosition.Y)
            {
                absoluteEndVector.Y += 32f;
            }

            // Dividing by spriteSpeed gives, for each axis, how many speed steps reach the end
            // point; on an axis with zero speed this division is not finite, so the branches below
            // take the other axis.
            Vector2 diffVector = absoluteEndVector - spritePosition;
            Vector2 scaleVector = diffVector / spriteSpeed;

            //Sprite position = oldsprite position + spriteSpeed * (multiplier).
            if (spriteSpeed.X == 0.0f)
            {
                rayEnd = spritePosition + spriteSpeed * scaleVector.Y;
            }
            else if (spriteSpeed.Y == 0.0f)
            {
                rayEnd = spritePosition + spriteSpeed * scaleVector.X;
            }
            else if (collideY)
            {
                // collideY means the trace's last step was vertical, so the ray entered the
                // blocking cell through its top or bottom edge and the Y multiple places rayEnd on
                // that edge; otherwise the X multiple is used. Either way rayEnd stays on the
                // ray's line.
                rayEnd = spritePosition + (spriteSpeed) * scaleVector.Y;
            }
            else
            {
                rayEnd = spritePosition + (spriteSpeed) * scaleVector.X;
            }

            spritePosition -= new Vector2(16f, 16f);
            rayEnd -= new Vector2(16f, 16f);

            //Offset the two vectors to their quadrilateral corners
            Vector2 perpVector = rayEnd - spritePosition;

            // The beam direction is turned by 90 degrees and scaled to half of laserHeight, 15
            // units, so the two collision lines bound a band 30 units wide centred on the beam.
            perpVector = SpreadGunWeapon.RotateVector2(perpVector, 90f);

            perpVector.Normalize();

            perpVector *= (laserHeight / 2.0f);

            //Create two rays for hit spots
            spriteHitBox = new CollisionLine(spritePosition + perpVector, rayEnd + perpVector);
            secondRay = new CollisionLine(spritePosition - perpVector, rayEnd - perpVector);

            SetState(13, true);

            spriteScale = new Vector2(1f, 1f);

            // The draw code measures animation time from this value, so every frame lookup starts
            // at the moment the ray was created.
            lastSpriteUpdate = animationTime;
        }

        /// <summary>
        /// Performs a bresenham ray trace algorithm on the collision map
        /// </summary>
        protected Vector2 RayTrace(Vector2 startPoint, Vector2 endPoint, TileType[,] collisionMap,
            out bool collideX, out bool collideY)
        {
            // Integer grid walk over every cell the segment crosses, moving one cell in X or Y per
            // step, so n counts the start cell plus one cell per unit of X and Y distance.
            // Example: (0,0) to (2,1) gives n = 4 and visits (0,0), (1,0), (1,1), (2,1). Positions
            // and deltas are truncated to whole cells.
            int deltax = (int)Math.Abs(endPoint.X - startPoint.X);
            int deltay = (int)Math.Abs(endPoint.Y - startPoint.Y);
            int x = (int)startPoint.X;
            int y = (int)startPoint.Y;
            int n = 1 + deltax + deltay;
            int x_inc = (endPoint.X > startPoint.X) ? 1 : -1;
            int y_inc = (endPoint.Y > startPoint.Y) ? 1 : -1;
            int error = deltax - deltay;

            deltax *= 2;
            deltay *= 2;

            collideX = false;
            collideY = false;

            while (n > 0)
            {
                // The map is indexed [row, column], so GetLength(1) bounds x and GetLength(0)
                // bounds y. Leaving the map stops the trace at the outside cell, nudged by one
                // speed step.
                if (x < 0 || y < 0 || x >= collisionMap.GetLength(1) || y >= collisionMap.GetLength(0))
                {
                    return new Vector2(x, y) + (new Vector2(1f, 1f)) * spriteSpeed;
                }

                // Only Rectangle tiles block the ray; Above, both slope types and any other tile
                // value let it pass.
                switch (collisionMap[y, x])
                {
                    case TileType.Rectangle:
                        return new Vector2(x, y);
                    case TileType.Above:
                        //Do nothing.
                        break;
                    case TileType.Slope0to32:
                        //Do nothing
                        break;
                    case TileType.Slope32to0:
                        //Do nothing
                        break;
                }

                // A positive error steps along X, otherwise along Y; the flags record which axis
                // the latest step used, and the caller reads them when a Rectangle tile ends the
                // trace.
                if (error > 0)
                {
                    x += x_inc;
                    error -= deltay;
                    collideX = true;
                    collideY = false;
                }
                else
                {
                    y += y_inc;
                    error += deltax;
                    collideX = false;
                    collideY = true;
                }

                n--;
            }

            // No blocking tile was found within n cells, so the unmodified end point is returned
            // and neither flag is set.
            collideX = false; collideY = false;
            return endPoint;
        }

        /// <summary>
        /// Overriden for Laser Ray to pick a random feedback color
        /// </summary>
        public override void UpdateSprite(GameTime gameTime,
            List<Sprite> spriteList, Vector2 cameraPos, Vector2 screenDimensions)
        {
            // Each update only chooses the tint for the feedback particles, with every channel
            // from 0 to 255; the ray's position is not updated here.
            randomColor = new Color(randomGenerator.Next(0, 256), randomGenerator.Next(0, 256), randomGenerator.Next(0, 256));
        }

        /// <summary>
        /// Overriden for Laser Ray to immediately kill sprite
        /// </summary>
        public override void ResolveCollision()
        {
            spriteKilled = true;
        }

        /// <summary>
        /// Overriden draw for laser ray
        /// </summary>
        protected override void DrawSpriteCalculations(GameTime gameTime, SpriteBatch spriteBatch,
            Vector2 cameraPos, Vector2 screenDimensions)
        {
            //Draw an animation of lines
            if (!spriteInvisible && spriteSheet.spriteTextures != null &&
                spriteSheet.spriteOffsets != null && spriteSheet.spriteOffsets.Length > 0
                && spriteAnimationSequences != null &&
                spriteAnimationSequences.Length > spriteState)
            {
                // Frame indices are looked up for five animations: the current state and the two
                // states after it give the start cap, the middle segment and the end cap, then
                // states 53 and 54 give the impact particle and glow frames. elapsedAnimationTime
                // is reset before each lookup so all of them start from the same timing.
                double animationTimer = (gameTime.TotalGameTime.TotalSeconds - lastSpriteUpdate);
                elapsedAnimationTime = animationTimer;

                double lastAnimationTime = elapsedAnimationTime;

                int oldSpriteState = spriteState;

                //Segment indexes
                int startIndex = GetAnimationIndex(animationTimer);

                spriteState++;

                elapsedAnimationTime = lastAnimationTime;
                int midIndex = GetAnimationIndex(animationTimer);

                spriteState++;

                elapsedAnimationTime = lastAnimationTime;
                int endIndex = GetAnimationIndex(animationTimer);

                //Feedback particles
                spriteState = 53;

                elapsedAnimationTime = lastAnimationTime;
                int impactIndex = GetAnimationIndex(animationTimer);

                spriteState = 54;

                elapsedAnimationTime = lastAnimationTime;
                int glowIndex = GetAnimationIndex(animationTimer);

                // The saved state is restored, so the later state changes above do not carry over
                // past this draw.
                spriteState = oldSpriteState;

                //Calculate rotation of the sprite
                double theta = Math.Acos((spritePosition.Y - rayEnd.Y) / (spritePosition - rayEnd).Length());

                // Acos gives 0 for a ray pointing straight up and pi for one pointing straight
                // down; subtracting pi/2 makes a horizontal ray 0. Acos cannot tell left from
                // right, so a leftward ray is mirrored and its rotation negated. Example: a ray up
                // and to the right at 45 degrees gives acos(0.707) = pi/4, so theta = -pi/4.
                theta -= (Math.PI / 2.0);

                if (rayEnd.X < spritePosition.X)
                {
                    flipHorizontally = SpriteEffects.FlipHorizontally;

                    spriteRotation = (float)(-1f * theta);
                }
                else
                {
                    flipHorizontally = SpriteEffects.None;

                    spriteRotation = (float)(theta);
                }

                Vector2 lineVector = new Vector2(1f, 0f);

                // Each chain step is one pixel shorter than the segment frame width, so
                // neighbouring segments overlap by a pixel.
                lineVector = SpreadGunWeapon.RotateVector2(lineVector, (float)(theta * 180.0 / Math.PI)) *
                    (float)(spriteSheet.spriteOffsets[midIndex].Width - 1);

                if (flipHorizontally == SpriteEffects.FlipHorizontally)
                {
                    lineVector.X = lineVector.X * -1.0f;
                }

                //Draw the start point
                Vector2 startOffset = new Vector2((float)(spriteSheet.spriteOffsets[startIndex].Width / 2), 0);

                startOffset = SpreadGunWeapon.RotateVector2(startOffset, (float)(theta * 180.0 / Math.PI));

                spriteOrigin = new Vector2(spriteSheet.spriteOffsets[midIndex].Width / 2,
                                    spriteSheet.spriteOffsets[midIndex].Height / 2);

                Vector2 lineNorm = lineVector;
                lineNorm.Normalize();

                // Drawing happens in screen space, so the camera position is subtracted from the
                // ray's world start point.
                Vector2 spritePos = spritePosition - cameraPos + lineNorm + startOffset;

                // Segments are drawn until their summed step lengths cover the ray length, so the
                // last one may reach past rayEnd. Example: length 301 and step 50 gives 300, which
                // draws 6 segments.
                float totalDistance = (rayEnd - spritePosition).Length() - 1.0f;

                float lineLength = lineVector.Length();

                addBlend = false;
                spriteTint = Color.White;

                //Draw the chain of lines
                while (totalDistance > 0.0)
                {
                    DrawSpriteGraphic(spriteBatch, spritePos, screenDimensions,
                        midIndex);
                    spritePos = spritePos + lineVector;
                    totalDistance -= lineLength;
                }

                // The start cap is drawn after the chain so it sits on top of the first segment;
                // the chain and start cap use normal blending, and later draws use additive
                // blending.
                spriteOrigin = new Vector2(spriteSheet.spriteOffsets[startIndex].Width / 2,
                                    spriteSheet.spriteOffsets[startIndex].Height / 2);

                spritePos = spritePosition - cameraPos + startOffset;

                DrawSpriteGraphic(spriteBatch, spritePos,
                                screenDimensions, startIndex);
                //Draw the end of the ray
                addBlend = true;
                spriteOrigin = new Vector2(spriteSheet.spriteOffsets[endIndex].Width / 2,
                                    spriteSheet.spriteOffsets[endIndex].Height / 2);

                spritePos = rayEnd - cameraPos + startOffset;

                DrawSpriteGraphic(spriteBatch, spritePos,
                                screenDimensions, endIndex);

                //Draw feedback particles
                spriteTint = randomColor;
                spriteOrigin = new Vector2(spriteSheet.spriteOffsets[impactIndex].Width / 2,
                                    spriteSheet.spriteOffsets[impactIndex].Height / 2);

                // feedbackList is only created empty in this class; each entry is a world
                // position, drawn with the impact frame and the random tint.
                for (int i = 0; i < feedbackList.Count; i++)
                {
                    spritePos = feedbackList[i] - cameraPos;

                    DrawSpriteGraphic(spriteBatch, spritePos,
                                    screenDimensions, impactIndex);
                }

                //Draw an additional tinted glow line
                //Draw this line last
                spriteTint = new Color(94, 156, 208);

                spriteOrigin = new Vector2(spriteSheet.spriteOffsets[glowIndex].Width / 2,
                                    spriteSheet.spriteOffsets[glowIndex].Height / 2);

                lineNorm = lineVector;
                lineNorm.Normalize();

                // The glow repeats the chain walk with the glow frame, a fixed blue tint and
                // additive blending, and is drawn last so it lies over the rest of the beam.
                spritePos = spritePosition - cameraPos + lineNorm + startOffset;

                totalDistance = (rayEnd - spritePosition).Length() - 1.0f;

                lineLength = lineVector.Length();

                //Draw the chain of lines
                while (totalDistance > 0.0)
                {
                    DrawSpriteGraphic(spriteBatch, spritePos, screenDimensions,
                        glowIndex);
                    spritePos = spritePos + lineVector;
                    totalDistance -= lineLength;
                }
            }
        }
    }
}
