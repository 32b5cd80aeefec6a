/*
 * Base game object that holds a sprite's position, speed, health, animation state and collision
 * flags, and draws it from a sprite sheet. Each frame UpdateSprite advances the position by one
 * fixed 1/60 s step and resets maxMove to that full step. CollisionTest calls against level tiles
 * then shrink or replace maxMove and set the block flags. ResolveCollision undoes the tentative
 * step and applies maxMove instead, zeroing speed on blocked axes. Drawing runs DrawSprite, then
 * DrawSpriteCalculations, then GetAnimationIndex to pick a frame, then DrawSpriteGraphic to cull
 * and submit it. ResolveCollision relies on UpdateSpritePosition having run first in the same
 * frame, because it subtracts the step that method added.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using AlienInvasion.SpriteFunctions;
using AlienInvasion.PlayerFunctions;
using AlienInvasion.CollisionPhysics;
using AlienInvasion.GameCore;

namespace AlienInvasion.SpriteFunctions
{
    class Sprite
    {
        /// <summary>
        /// Static, so one generator is shared by every sprite rather than one per instance.
        /// </summary>
        protected static System.Random randomGenerator = new System.Random();

        /// <summary>
        /// A struct, since it is used as a Nullable. Its texture and offset arrays may be null, and
        /// then the draw methods skip drawing.
        /// </summary>
        protected SpriteSheet spriteSheet;
        /// <summary>
        /// Index into spriteAnimationSequences. DrawSpriteCalculations draws nothing when it is out
        /// of range.
        /// </summary>
        protected int spriteState;
        /// <summary>
        /// Divisor for every frame timing: at 2.0 a sequence plays in half its totalLength, and at
        /// 0.5 it takes twice as long.
        /// </summary>
        protected double spriteAnimationSpeed = 1.0;

        //Stats
        protected Vector2 spritePosition = Vector2.Zero;
        protected Vector2 oldPosition = Vector2.Zero;
        /// <summary>
        /// Velocity in units per second. Each fixed step moves the sprite by spriteSpeed / 60.
        /// </summary>
        protected Vector2 spriteSpeed = Vector2.Zero;
        /// <summary>
        /// Last non-zero per-frame move after collision, passed to the hit box tests.
        /// </summary>
        protected Vector2 oldSpeed = Vector2.Zero;
        protected SpriteFacing spriteFacing = SpriteFacing.Right;
        /// <summary>
        /// Time into the current sequence, in scaled seconds. AdjustAnimationSpeed rescales it and
        /// GetAnimationIndex wraps it.
        /// </summary>
        protected double elapsedAnimationTime = 0.0;
        /// <summary>
        /// Game time of the last UpdateSpritePosition. Drawing advances the animation by the time
        /// passed since then.
        /// </summary>
        protected double lastSpriteUpdate = 0.0;
        protected int maxHealth = 100;
        protected float spriteHealth = 0;
        public float touchDamage = 0f;
        public bool spriteActivated = false;
        /// <summary>
        /// Counts seconds in fixed 1/60 steps, and only while spriteActivated is false.
        /// </summary>
        protected double activationTime = 0;
        public bool spriteKilled = false;
        /// <summary>
        /// Set when the current sequence reaches its end. Setup clears it, and so does SetState on
        /// a state change.
        /// </summary>
        protected bool animationDone = false;

        //Graphical options
        protected bool spriteInvisible = false;
        protected Vector2 spriteOrigin = Vector2.Zero;
        protected Vector2 spriteScale = new Vector2(1, 1);
        protected Color spriteTint = Color.White;
        protected float spriteRotation = 0;
        /// <summary>
        /// Combined with flipVertically by bitwise OR when drawing. Each flag also mirrors its own
        /// axis of the draw offset.
        /// </summary>
        protected SpriteEffects flipHorizontally = SpriteEffects.None;
        protected SpriteEffects flipVertically = SpriteEffects.None;
        /// <summary>
        /// When true, draw offsets keep their sign under flipping.
        /// </summary>
        protected bool noFlipOffsets = false;
        public int spritePriority = 1;
        protected float spriteLayer = 1.0f; //Layer depth handed to Draw; no batch sorts by it, isn't changed
        /// <summary>
        /// When true, the sprite is drawn in its own additive-blend batch; see DrawSpriteGraphic.
        /// </summary>
        protected bool addBlend = false;

        //Collision physics
        public CollisionObject spriteHitBox;
        /// <summary>
        /// Blocked directions for this frame. UpdateSpritePosition clears them and CollisionTest
        /// rebuilds them.
        /// </summary>
        protected BlockSettings blockSettings = new BlockSettings(false, false, false, false);
        public bool spriteCollides = true;
        /// <summary>
        /// Set when a rectangle tile's correction on that axis opposes the velocity, or when the
        /// tile moves a sprite that has no speed on that axis.
        /// </summary>
        protected bool spriteStuckX = false;
        protected bool spriteStuckY = false;
        /// <summary>
        /// Allowed move for this frame, in units. It starts as the full step spriteSpeed / 60 and
        /// collision results replace it.
        /// </summary>
        protected Vector2 maxMove = Vector2.Zero;
        /// <summary>
        /// Set by a slope collision that blocks downward. It stops rectangle tiles from narrowing
        /// the Y move, and ResolveCollision frees horizontal motion while it is set.
        /// </summary>
        protected bool onSlope = false;

        //Animation data
        protected SpriteAnimationSequence[] spriteAnimationSequences;

        protected virtual void SetupSprite(Vector2 spritePosition, Vector2 spriteSpeed, float spriteHealth, Texture2D spriteTextures, Rectangle[] spriteOffsets, Vector2[] drawOffsets, SpriteAnimationSequence[] spriteAnimationSequences, int spritePriority)
        {
            this.spritePosition = spritePosition;
            this.spriteSpeed = spriteSpeed;
            this.spriteSheet = new SpriteSheet(spriteTextures, spriteOffsets, drawOffsets);
            this.spriteAnimationSequences = spriteAnimationSequences;
            this.spriteHealth = spriteHealth;
            this.animationDone = false;
            this.spritePriority = spritePriority;
        }

        /// <summary>
        /// A null sheet becomes a sheet with null arrays, so the draw checks find no texture and
        /// draw nothing.
        /// </summary>
        protected virtual void SetupSprite(Vector2 spritePosition, Vector2 spriteSpeed, float spriteHealth, SpriteSheet? spriteSheet, SpriteAnimationSequence[] spriteAnimationSequences, int spritePriority)
        {
            this.spritePosition = spritePosition;
            this.spriteSpeed = spriteSpeed;
            if (!spriteSheet.HasValue)
                this.spriteSheet = new SpriteSheet(null, null, null);
            else
                this.spriteSheet = spriteSheet.Value;
            this.spriteAnimationSequences = spriteAnimationSequences;
            this.spriteHealth = spriteHealth;
            this.animationDone = false;
            this.spritePriority = spritePriority;
        }

        /// <summary>
        /// Both constructors call a virtual SetupSprite, so a subclass override runs before the
        /// subclass's own constructor body.
        /// </summary>
        public Sprite(Vector2 spritePosition, Vector2 spriteSpeed, float spriteHealth, Texture2D spriteTextures, Rectangle[] spriteOffsets, Vector2[] drawOffsets, SpriteAnimationSequence[] spriteAnimationSequences, int spritePriority)
        {
            SetupSprite(spritePosition, spriteSpeed, spriteHealth, spriteTextures, spriteOffsets, drawOffsets, spriteAnimationSequences, spritePriority);
        }

        public Sprite(Vector2 spritePosition, Vector2 spriteSpeed, float spriteHealth, SpriteSheet? spriteSheet, SpriteAnimationSequence[] spriteAnimationSequences, int spritePriority)
        {
            SetupSprite(spritePosition, spriteSpeed, spriteHealth, spriteSheet, spriteAnimationSequences, spritePriority);
        }

        /// <summary>
        /// Hands out the sheet and the sequence array in the form the second constructor takes. The
        /// sequence array is the same instance, not a copy.
        /// </summary>
        public void GetSpriteGraphics(ref SpriteSheet? spriteSheet, ref SpriteAnimationSequence[] spriteAnimationSequences)
        {
            spriteSheet = this.spriteSheet;
            spriteAnimationSequences = this.spriteAnimationSequences;
        }

        /// <summary>
        /// Moves currentSpeed a fixed fraction of the way toward maxSpeed and snaps to it once
        /// within minDifference. Example: current 0, max 10 and factor 0.2 give 2, then 3.6. With
        /// minDifference 0.5, a speed of 9.7 returns 10.
        /// </summary>
        protected virtual float AccelerateSprite(float currentSpeed, float maxSpeed, float minDifference, float factorAdd)
        {
            float speedDifference = maxSpeed - currentSpeed;
            if (Math.Abs(speedDifference) < minDifference)
                return maxSpeed;
            return currentSpeed + speedDifference * factorAdd;
        }

        /// <summary>
        /// Adds gravityConstant on each call and caps the result at 50 times that value. With
        /// gravityConstant 10 the fall speed tops out at 500.
        /// </summary>
        protected virtual float ApplyGravity(float fallSpeed, int gravityConstant)
        {
            float gravityMax = gravityConstant * 50;
            fallSpeed += gravityConstant;
            if (fallSpeed > gravityMax) //Terminal velocity
                fallSpeed = gravityMax;
            return fallSpeed;
        }

        /// <summary>
        /// Returns the upward (negative) launch speed that reaches jumpHeight. It solves (n + 1)(n
        /// + 2) / 2 = jumpHeight / (gravityConstant / 60) for the number of rise frames n.
        /// </summary>
        protected virtual float SpriteJump(float jumpHeight, int gravityConstant) //No such thing as max jump speed
        {
            // Must match the terminal velocity in ApplyGravity. framesToCap (49) is the number
            // of gravity steps before that cap is reached.
            float gravityMax = gravityConstant * 50;
            double framesToCap = gravityMax / gravityConstant - 1.0f;
            // Example: gravityConstant 60 and jumpHeight 10 give sqrt(0.25 + 20) = 4.5, so
            // riseFrames = 3.
            double riseFrames = (-1.5f + Math.Sqrt(0.25 + 2 * (jumpHeight / (gravityConstant / 60.0f)))); //Frame jump height + 1/2 gravity calculation, derived from the terminal fall speed formula
            float jumpSpeed = 0;
            // With riseFrames 3 this branch gives (3 + 1) * 60 = 240, returned as -240. The other
            // branch adds extra speed for the frames beyond the terminal-velocity cap.
            if (riseFrames <= framesToCap) //Calculate gravity correction
                jumpSpeed = (float)((riseFrames + 1) * gravityConstant);
            else
                jumpSpeed = (float)(riseFrames * gravityConstant + (riseFrames - framesToCap) * (gravityMax / 60.0f));
            return jumpSpeed * -1;
        }

        /// <summary>
        /// Advances the world position by elapsedSeconds of speed, then shifts it into camera
        /// space. UpdateSpritePosition passes a zero camera to get the new world position.
        /// </summary>
        protected virtual Vector2 GetSpritePosition(double elapsedSeconds, Vector2 cameraPos)
        {
            Vector2 screenPosition = spritePosition;
            screenPosition += spriteSpeed * (float)elapsedSeconds;
            screenPosition -= cameraPos;
            return screenPosition;
        }

        /// <summary>
        /// Rescales elapsed time so the sequence keeps its place. Going from speed 1 to 2 turns 0.6
        /// s into 0.3 s, and a frame that started at 0.6 now starts at 0.3, so the same frame still
        /// shows.
        /// </summary>
        protected virtual void AdjustAnimationSpeed(double newSpeed)
        {
            elapsedAnimationTime *= spriteAnimationSpeed / newSpeed;
            spriteAnimationSpeed = newSpeed;
        }

        /// <summary>
        /// Does nothing when the state is unchanged, so calling it every frame neither clears
        /// animationDone nor restarts the sequence. With resetTime false, the new sequence starts
        /// at the old sequence's elapsed time.
        /// </summary>
        protected virtual void SetState(int newState, bool resetTime)
        {
            if (spriteState != newState)
            {
                animationDone = false;
                if (resetTime)
                    elapsedAnimationTime = 0;
                spriteState = newState;
            }
        }

        /// <summary>
        /// Returns the sprite-sheet index to draw for the current state. A sequence with
        /// totalLength 0 or less is static and shows its first frame.
        /// </summary>
        protected virtual int GetAnimationIndex(double elapsedSeconds)
        {
            int animationResult = 0;
            if (spriteAnimationSequences[spriteState].totalLength > 0)
            {
                if (!Game1.gamePaused)
                    elapsedAnimationTime += elapsedSeconds;
                // Wrapping happens only when loopStart is a valid index. Otherwise time keeps
                // growing and the last frame reached stays on screen.
                if (elapsedAnimationTime >= ((spriteAnimationSequences[spriteState]).totalLength * (1.0 / spriteAnimationSpeed)) && spriteAnimationSequences[spriteState].animationData.Length > spriteAnimationSequences[spriteState].loopStart)
                {
                    animationDone = true;
                    // Example: totalLength 1.0, speed 1, a loop frame starting at 0.4 and elapsed
                    // 1.1 give 1.1 % 1.0 + 0.4 = 0.5. Playback then resumes inside the loop rather
                    // than at zero.
                    double loopStartTime = spriteAnimationSequences[spriteState].animationData[spriteAnimationSequences[spriteState].loopStart].animationStart * (1.0 / spriteAnimationSpeed);
                    if (!Game1.gamePaused)
                        elapsedAnimationTime = (elapsedAnimationTime % (spriteAnimationSequences[spriteState].totalLength * (1.0 / spriteAnimationSpeed))) + (loopStartTime); //Enter the loop section
                }
                // Keeps the last frame, in array order, whose scaled start has passed, so frames
                // must be listed by ascending start. If no frame has started, the result stays 0.
                foreach (SpriteAnimationFrame frame in spriteAnimationSequences[spriteState].animationData)
                {
                    if (elapsedAnimationTime >= (frame.animationStart * (1.0/spriteAnimationSpeed)))
                        animationResult = frame.animationFrame;
                }
            }
            else
            {
                animationResult = spriteAnimationSequences[spriteState].animationData[0].animationFrame;
            }
            return animationResult;
        }

        protected virtual void DrawSpriteGraphic(SpriteBatch spriteBatch, Vector2 drawPosition, Vector2 screenDimensions, int textureIndex)
        {
            // Sheets built from a null sheet, or an index past the offsets, draw nothing.
            if (spriteSheet.spriteOffsets == null || spriteSheet.spriteOffsets.Length <= textureIndex)
                return;
            // Right and bottom edges of the source rectangle, used to reject rectangles that fall
            // outside the texture. The same test also culls sprites more than one frame width or
            // height beyond the screen edges.
            int texX = spriteSheet.spriteOffsets[textureIndex].X + spriteSheet.spriteOffsets[textureIndex].Width;
            int texY = spriteSheet.spriteOffsets[textureIndex].Y + spriteSheet.spriteOffsets[textureIndex].Height;

            //Draw only if on screen
            if (!spriteInvisible && spriteSheet.spriteTextures != null &&
                spriteSheet.spriteOffsets[textureIndex].X >= 0 && texX <= spriteSheet.spriteTextures.Width &&
                spriteSheet.spriteOffsets[textureIndex].Y >= 0 && texY <= spriteSheet.spriteTextures.Height &&
                drawPosition.X < (screenDimensions.X + spriteSheet.spriteOffsets[textureIndex].Width) &&
                drawPosition.Y < (screenDimensions.Y + spriteSheet.spriteOffsets[textureIndex].Height) &&
                (drawPosition.X + spriteSheet.spriteOffsets[textureIndex].Width) > -spriteSheet.spriteOffsets[textureIndex].Width &&
                (drawPosition.Y + spriteSheet.spriteOffsets[textureIndex].Height) > -spriteSheet.spriteOffsets[textureIndex].Height)
            {
                Vector2 drawOffset = Vector2.Zero;
                // Frames beyond the drawOffsets array draw with no offset.
                if (textureIndex < spriteSheet.drawOffsets.GetLength(0))
                {
                    drawOffset = spriteSheet.drawOffsets[textureIndex];

                    if (flipHorizontally == SpriteEffects.FlipHorizontally && !noFlipOffsets)
                        drawOffset.X = drawOffset.X * -1;
                    if (flipVertically == SpriteEffects.FlipVertically && !noFlipOffsets)
                        drawOffset.Y = drawOffset.Y * -1;
                }
                // The offset turns with the sprite. spriteRotation is in radians and is converted
                // to degrees for RotateVector2.
                if (drawOffset != Vector2.Zero)
                {
                    drawOffset = SpreadGunWeapon.RotateVector2(drawOffset, (float)(spriteRotation * 180.0f / Math.PI));
                }

                // Additive drawing needs its own batch. The caller's batch is ended, this sprite
                // is drawn with BlendState.Additive, and a new Immediate alpha-blend batch is
                // begun. The caller must therefore have an active batch, and it continues in that
                // mode afterward.
                if (addBlend)
                {
                    spriteBatch.End();
                    spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Additive, SamplerState.LinearClamp, DepthStencilState.Default, RasterizerState.CullNone);
                }

                spriteBatch.Draw(spriteSheet.spriteTextures, drawPosition + drawOffset, spriteSheet.spriteOffsets[textureIndex], spriteTint, spriteRotation, spriteOrigin, spriteScale, flipHorizontally | flipVertically, spriteLayer);

                if (addBlend)
                {
                    spriteBatch.End();
                    spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend, SamplerState.LinearClamp, DepthStencilState.Default, RasterizerState.CullNone);
                }
            }
        }

        protected virtual void DrawSpriteCalculations(GameTime gameTime, SpriteBatch spriteBatch, Vector2 cameraPos, Vector2 screenDimensions)
        {
            if (!spriteInvisible && spriteSheet.spriteTextures != null && spriteSheet.spriteOffsets != null && spriteSheet.spriteOffsets.Length > 0 && spriteAnimationSequences != null && spriteAnimationSequences.Length > spriteState)
            {
                // Animation time advances by the time since the last position update, not by this
                // frame's elapsed time.
                double spriteElapsedSeconds = (gameTime.TotalGameTime.TotalSeconds - lastSpriteUpdate);
                int animationResult = GetAnimationIndex(spriteElapsedSeconds);
                // The sprite is drawn at its current world position with no interpolation.
                Vector2 screenPosition = spritePosition - cameraPos;
                DrawSpriteGraphic(spriteBatch, screenPosition, screenDimensions, animationResult);
            }
        }

        /// <summary>
        /// Advances one fixed 1/60 s step whatever gameTime says. It also resets the per-frame
        /// collision state, so CollisionTest starts from the unobstructed move.
        /// </summary>
        protected virtual void UpdateSpritePosition(GameTime gameTime)
        {
            oldPosition = spritePosition;
            double elapsedSeconds = 1.0 / 60.0;
            maxMove = spriteSpeed / 60.0f;
            spriteStuckX = false;
            spriteStuckY = false;
            onSlope = false;
            blockSettings.blockedLeft = false;
            blockSettings.blockedRight = false;
            blockSettings.blockedUp = false;
            blockSettings.blockedDown = false;
            spritePosition = GetSpritePosition(elapsedSeconds, Vector2.Zero);
            lastSpriteUpdate = gameTime.TotalGameTime.TotalSeconds;
            if (!spriteActivated)
                activationTime += 1.0 / 60.0;
        }

        /// <summary>
        /// The base version does nothing beyond the hit box check; subclasses override it for
        /// contact between sprites.
        /// </summary>
        public virtual void CollisionTest(Sprite otherSprite)
        {
            if (spriteHitBox == null)
                return;
        }

        /// <summary>
        /// Narrows maxMove against one level tile. It is called per tile after UpdateSpritePosition
        /// and before ResolveCollision. Tile types are tested in order, so a tile that matches more
        /// than one type takes the first branch.
        /// </summary>
        public virtual void CollisionTest(CollisionObject levelTile)
        {
            if (spriteHitBox == null)
                return;
            Vector2 collisionOffset = Vector2.Zero;
            if (levelTile is CollisionSlope)
            {
                CollisionSlope otherSlope = (CollisionSlope)levelTile;
                if (spriteHitBox.CollisionTest(otherSlope, spriteSpeed / 60.0f, oldSpeed, spriteCollides, ref collisionOffset))
                {
                    // The slope's Y move replaces any earlier Y limit, whether larger or smaller.
                    maxMove.Y = spriteHitBox.maxMove.Y;
                    if (spriteHitBox.blockSettings.blockedDown)
                    {
                        blockSettings.blockedDown = true;
                        onSlope = true;
                    }
                }
            }
            else if (levelTile is CollisionAbove)
            {
                CollisionAbove otherAbove = (CollisionAbove)levelTile;
                if (spriteHitBox.CollisionTest(otherAbove, spriteSpeed / 60.0f, oldSpeed, spriteCollides, ref collisionOffset))
                {
                    // Limits the move only when the hit box reports it blocked from below, and
                    // only with a smaller value than the current one.
                    if (Math.Abs(spriteHitBox.maxMove.Y) < Math.Abs(maxMove.Y) && spriteHitBox.blockSettings.blockedDown)
                    {
                        maxMove.Y = spriteHitBox.maxMove.Y; //Y axis movement affected
                        blockSettings.blockedDown = true;
                    }
                }
            }
            else if (levelTile is CollisionRectangle)
            {
                CollisionRectangle otherRectangle = (CollisionRectangle)levelTile;
                if (spriteHitBox.CollisionTest(otherRectangle, spriteSpeed / 60.0f, oldSpeed, spriteCollides, ref collisionOffset))
                {
                    // A correction opposite to the velocity, or any correction while the sprite is
                    // not moving, marks it stuck. The correction then replaces maxMove only if
                    // maxMove is zero or the correction is larger in magnitude. Otherwise the
                    // smaller allowed move wins: speed.X 120 gives a 2-unit step, and a wall 0.5
                    // away cuts it to 0.5.
                    if ((spriteSpeed.X * spriteHitBox.maxMove.X) < 0 || (spriteSpeed.X == 0 && spriteHitBox.maxMove.X != 0))
                    {
                        spriteStuckX = true;
                        if (maxMove.X == 0.0f || Math.Abs(spriteHitBox.maxMove.X) > Math.Abs(maxMove.X))
                            maxMove.X = spriteHitBox.maxMove.X;
                    }
                    else if (Math.Abs(spriteHitBox.maxMove.X) < Math.Abs(maxMove.X) && !spriteStuckX)
                        maxMove.X = spriteHitBox.maxMove.X;

                    if ((spriteSpeed.Y * spriteHitBox.maxMove.Y) < 0 || (spriteSpeed.Y == 0 && spriteHitBox.maxMove.Y != 0))
                    {
                        spriteStuckY = true;
                        if (maxMove.Y == 0.0f || Math.Abs(spriteHitBox.maxMove.Y) > Math.Abs(maxMove.Y))
                            maxMove.Y = spriteHitBox.maxMove.Y;
                    }
                    else
                        if (Math.Abs(spriteHitBox.maxMove.Y) < Math.Abs(maxMove.Y) && !spriteStuckY && !onSlope)
                            maxMove.Y = spriteHitBox.maxMove.Y;
                }
                // Block flags are collected only from rectangle tiles, and they accumulate across
                // tiles during the frame.
                if (spriteHitBox.blockSettings.blockedLeft)
                    blockSettings.blockedLeft = true;
                if (spriteHitBox.blockSettings.blockedRight)
                    blockSettings.blockedRight = true;
                if (spriteHitBox.blockSettings.blockedUp)
                    blockSettings.blockedUp = true;
                if (spriteHitBox.blockSettings.blockedDown)
                    blockSettings.blockedDown = true;
            }
        }

        /// <summary>
        /// Replaces the tentative step from UpdateSpritePosition with maxMove. Example: X advanced
        /// from 100 to 102 at speed 120, and a maxMove.X of 0.5 leaves it at 100.5. Sprites with
        /// spriteCollides false keep the unobstructed step.
        /// </summary>
        public virtual void ResolveCollision()
        {
            if (spriteCollides)
            {
                //Get rid of horizontal speed and stick to slope
                if (onSlope)
                {
                    // On a slope the horizontal move is the full unobstructed step and side blocks
                    // are ignored, so the sprite keeps moving along the slope.
                    maxMove.X = spriteSpeed.X / 60.0f;
                    blockSettings.blockedRight = false;
                    blockSettings.blockedLeft = false;
                }

                //Apply position change
                spritePosition = spritePosition - (spriteSpeed / 60.0f) + maxMove; //Move using only the maxMove position correction amount

                //Set oldSpeed, used for wall jump calculations
                if (maxMove.X != 0 || maxMove.Y != 0)
                    oldSpeed = maxMove;

                //Check horizontal
                if ((blockSettings.blockedRight && spriteSpeed.X > 0.0f) || (blockSettings.blockedLeft && spriteSpeed.X < 0.0f))
                {
                    // Speed is zeroed only when the sprite moves into the blocked side. Rounding
                    // then snaps it to a whole unit against the surface.
                    spriteSpeed.X = 0;
                    spritePosition.X = (float)Math.Round(spritePosition.X, 0);
                }

                //Check vertical
                if ((blockSettings.blockedDown && spriteSpeed.Y > 0.0f) || (blockSettings.blockedUp && spriteSpeed.Y < 0.0f))
                {
                    spriteSpeed.Y = 0;
                    spritePosition.Y = (float)Math.Round(spritePosition.Y, 0);
                }
            }
        }

        public virtual void DrawSprite(GameTime gameTime, SpriteBatch spriteBatch, Vector2 cameraPos, Vector2 screenDimensions)
        {
            this.DrawSpriteCalculations(gameTime, spriteBatch, cameraPos, screenDimensions);
        }

        /// <summary>
        /// The base update only moves the sprite; overrides receive the sprite list, camera and
        /// screen size.
        /// </summary>
        public virtual void UpdateSprite(GameTime gameTime, List<Sprite> spriteList, Vector2 cameraPos, Vector2 screenDimensions)
        {
            this.UpdateSpritePosition(gameTime);
        }

        /// <summary>
        /// The sound hooks have empty base bodies for subclasses to override.
        /// </summary>
        public virtual void StopAllSounds()
        {

        }

        public virtual void PauseAllSounds()
        {

        }

        public virtual void ResumeAllSounds()
        {

        }
    }
}
