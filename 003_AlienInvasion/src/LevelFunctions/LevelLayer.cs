/*
 * Draws one background layer that scrolls, animates and repeats as tiles across the screen.
 * UpdateLayer drifts the layer by autoMove each frame and fires its one-shot event. DrawLayer
 * hands off to DrawLevelCalculations, which advances the animation clock, picks the frame and
 * offsets the layer against the camera through GetLayerPosition. DrawLayerGraphic then tiles that
 * frame over the visible area, clipping each tile to the screen. The animation clock
 * (elapsedAnimationTime with lastLayerUpdate) and the layer position are shared between these
 * steps, and the clock moves only while the layer is drawn.
 */
using System;
using System.Linq;
using AlienInvasion.SpriteFunctions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AlienInvasion.LevelFunctions
{
    class LevelLayer
    {
        public struct LayerRepeat
        {
            /// <summary>
            /// X and Y are how many tiles to draw on each axis, and a negative count means "fill
            /// the screen". distX and distY are the gaps added to the frame size between tiles, and
            /// a negative gap makes neighbouring tiles overlap.
            /// </summary>
            public int X, Y;
            public float distX, distY;

            //Constructor
            public LayerRepeat(int X, int Y, float distX, float distY)
            {
                this.X = X; this.Y = Y;
                this.distX = distX; this.distY = distY;
            }
        }

        //Sprite-sheet Data
        protected SpriteSheet layerGraphics;
        protected SpriteAnimationSequence animationSequence;
        //Layer Display Properties
        protected LayerRepeat layerRepeat;
        /// <summary>
        /// Base position of the layer before the camera offset. UpdateLayer shifts it by autoMove
        /// over time.
        /// </summary>
        protected Vector2 layerPos;
        /// <summary>
        /// Per-axis parallax factor applied to the camera position. 0 pins the layer to the screen
        /// and 1 scrolls it fully with the camera.
        /// </summary>
        protected Vector2 layerSpeed;
        //Layer Animation Data
        protected double elapsedAnimationTime;
        /// <summary>
        /// Total game time at the last draw; the animation clock only advances while the layer is
        /// drawn. Negative until the first draw, which starts the clock.
        /// </summary>
        protected double lastLayerUpdate;
        /// <summary>
        /// Playback rate, applied by dividing every frame start and the sequence length by it. For
        /// example, at 2 a frame that starts at 1 s shows at 0.5 s.
        /// </summary>
        protected double layerAnimationSpeed;
        //Misc
        //autoMove - Movement of the layer per second
        //Events
        //1 - Set animation time to eventProp2 once the camera reaches posX eventProp1
        protected bool addBlend;
        protected Vector2 autoMove;
        protected int layerEvent;
        protected float eventProp1, eventProp2;
        /// <summary>
        /// Set once event 1 has fired, so the animation jump happens only once and not on every
        /// later frame.
        /// </summary>
        protected bool eventType1End;

        public int layerPriority { get; protected set; }

        //Constructor
        public LevelLayer(SpriteSheet layerGraphics, SpriteAnimationSequence animationSequence, LayerRepeat layerRepeats,
                            Vector2 layerPos, Vector2 layerSpeed, int layerPriority, double layerAnimationSpeed, bool addBlend,
                            Vector2 autoMove, int layerEvent, float eventProp1, float eventProp2)
        {
            //Set Graphic Data
            this.layerGraphics = layerGraphics;
            this.animationSequence = animationSequence;
            this.layerRepeat = layerRepeats;
            
            //Set Layer Display Properties
            this.layerPos = layerPos;
            this.layerSpeed = layerSpeed;
            this.layerPriority = layerPriority;

            //Set Animation Info
            this.elapsedAnimationTime = 0.0;
            this.lastLayerUpdate = -1.0;
            this.layerAnimationSpeed = layerAnimationSpeed;

            //Set Miscellaneous Data
            this.addBlend = addBlend;
            this.autoMove = autoMove;
            
            // eventType1End starts false, so event 1 is armed as soon as the layer is built.
            this.layerEvent = layerEvent;
            this.eventProp1 = eventProp1;
            this.eventProp2 = eventProp2;
        }
        
        //Update Layer
        public virtual void UpdateLayer(GameTime gameTime, Vector2 cameraPos)
        {
            // Scaling by elapsed seconds keeps the drift independent of frame rate. For example,
            // autoMove (-30, 0) over a 0.5 s frame moves the layer 15 units left.
            layerPos += (float)gameTime.ElapsedGameTime.TotalSeconds * autoMove;

            //Handle Events
            if (layerEvent == 1)
            {
                // Fires on the first update where the camera X reaches eventProp1. It sets the
                // animation clock to eventProp2 seconds, in playback time after the speed scaling,
                // and DrawLevelCalculations picks the frame from that time.
                if (!eventType1End && cameraPos.X >= eventProp1)
                {
                    elapsedAnimationTime = eventProp2;
                    eventType1End = true;
                }
            }
        }

        //Change Animation Speed
        protected virtual void AdjustAnimationSpeed(double newSpeed)
        {
            // Rescales the clock so playback stays at the same point in the sequence. For example,
            // 3 s at speed 1 becomes 1.5 s at speed 2, which is still sequence time 3.
            elapsedAnimationTime *= layerAnimationSpeed / newSpeed;
            
            layerAnimationSpeed = newSpeed;
        }

        //Get Display Postion
        protected virtual Vector2 GetLayerPosition(Vector2 cameraPos)
        {
            Vector2 drawPos = layerPos;

            // Parallax step. With the camera at X=200 and layerSpeed.X=0.5, the layer is drawn 100
            // units left of layerPos.
            drawPos -= cameraPos * layerSpeed;
            
            return (drawPos);
        }

        //Draw Layer Graphic
        protected virtual void DrawLayerGraphic(SpriteBatch spriteBatch, Vector2 drawPosition, Vector2 screenDimensions, int textureIndex)
        {
            // A frame index that is out of range, or a frame rectangle that lies outside the
            // texture, makes the call draw nothing.
            if (layerGraphics.spriteOffsets == null || textureIndex < 0 || layerGraphics.spriteOffsets.Length <= textureIndex)
                return;
            if (layerGraphics.spriteTextures == null)
                return;
            
            int xVal = layerGraphics.spriteOffsets[textureIndex].X + layerGraphics.spriteOffsets[textureIndex].Width;
            int yVal = layerGraphics.spriteOffsets[textureIndex].Y + layerGraphics.spriteOffsets[textureIndex].Height;

            if (layerGraphics.spriteOffsets[textureIndex].X < 0)
                return;
            if (xVal > layerGraphics.spriteTextures.Width)
                return;
            if (layerGraphics.spriteOffsets[textureIndex].Y < 0)
                return;
            if (yVal > layerGraphics.spriteTextures.Height)
                return;

            // The tile step is the frame size plus the gap. The step is clamped to at least 1 so
            // the divisions below stay defined.
            float xOff = layerGraphics.spriteOffsets[textureIndex].Width + layerRepeat.distX;
            float yOff = layerGraphics.spriteOffsets[textureIndex].Height + layerRepeat.distY;
            
            xOff = Math.Max(xOff, 1f);
            yOff = Math.Max(yOff, 1f);
            
            Vector2 numDraws = new Vector2(layerRepeat.X, layerRepeat.Y);
            // Counts the whole tile steps that lie before the screen's left and top edges so they
            // can be skipped. For example, drawPosition.X = -250 with a step of 100 skips 2 tiles,
            // and drawing starts at -50.
            Vector2 numBackDraws = new Vector2((int)((0 - drawPosition.X) / xOff), (int)((0 - drawPosition.Y) / yOff));
            Vector2 startPos = drawPosition;

            if (numBackDraws.X > 0)
            {
                startPos.X += numBackDraws.X * xOff;
                numDraws.X -= numBackDraws.X;

                // With overlapping tiles, the tile just before the first kept one can still reach
                // onto the screen. The start therefore steps back one tile and adds it to the
                // count.
                if (layerRepeat.distX < 0)
                {
                    startPos.X -= xOff;
                    numDraws.X += 1;
                }
            }

            if (numBackDraws.Y > 0)
            {
                startPos.Y += numBackDraws.Y * yOff;
                numDraws.Y -= numBackDraws.Y;

                if (layerRepeat.distY < 0)
                {
                    startPos.Y -= yOff;
                    numDraws.Y += 1;
                }
            }

            // Tiles needed from startPos to the far edge, plus one for a partly visible tile. For
            // example, a screen width of 800, startPos.X = -50 and a step of 100 give 850/100 = 8,
            // plus 1, which is 9.
            Vector2 maxDraws = new Vector2((int)((screenDimensions.X - startPos.X) / xOff) + 1, (int)((screenDimensions.Y - startPos.Y) / yOff) + 1);
            
            // A negative repeat count fills the screen. A positive count is capped so no tiles are
            // drawn entirely past the edge.
            if ((layerRepeat.X < 0) || (numDraws.X > maxDraws.X))
                numDraws.X = (int)maxDraws.X;
            if ((layerRepeat.Y < 0) || (numDraws.Y > maxDraws.Y))
                numDraws.Y = (int)maxDraws.Y;

            // Nothing to draw when the layer lies wholly before the screen or the repeat count is
            // used up by skipped tiles.
            if ((numDraws.X <= 0) || (numDraws.Y <= 0))
                return;

            for (int i = 0; i < numDraws.X; i++)
            {
                for (int j = 0; j < numDraws.Y; j++)
                {
                    Vector2 tempPos = startPos + new Vector2(i * xOff, j * yOff);
                    Rectangle tempRect = layerGraphics.spriteOffsets[textureIndex];

                    // Trims the source rectangle so the tile stops at the right and bottom screen
                    // edges.
                    if ((tempPos.X + layerGraphics.spriteOffsets[textureIndex].Width) > screenDimensions.X)
                        tempRect.Width -= (int)((tempPos.X + layerGraphics.spriteOffsets[textureIndex].Width) - screenDimensions.X);

                    if ((tempPos.Y + layerGraphics.spriteOffsets[textureIndex].Height) > screenDimensions.Y)
                        tempRect.Height -= (int)((tempPos.Y + layerGraphics.spriteOffsets[textureIndex].Height) - screenDimensions.Y);

                    // Trims off the part of a tile that lies left of or above the screen and moves
                    // the tile to about 0. Values above -1 truncate to 0 and are left alone. For
                    // example, X = -50.3 shifts the source right by 50, narrows it by 50 and draws
                    // at -0.3.
                    if (tempPos.X <= -1)
                    {
                        tempRect.X -= (int)tempPos.X;
                        tempRect.Width += (int)tempPos.X;

                        tempPos.X -= (int)tempPos.X;
                    }

                    if (tempPos.Y <= -1)
                    {
                        tempRect.Y -= (int)tempPos.Y;
                        tempRect.Height += (int)tempPos.Y;

                        tempPos.Y -= (int)tempPos.Y;
                    }

                    // The batch must already be begun. For additive layers it is restarted around
                    // every tile, and afterwards it is always left in Immediate AlphaBlend mode,
                    // whatever settings the caller used.
                    if (addBlend)
                    {
                        spriteBatch.End();
                        spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Additive, SamplerState.LinearClamp, DepthStencilState.Default, RasterizerState.CullNone);
                    }

                    // drawOffsets adds a per-frame offset to the position of each tile.
                    spriteBatch.Draw( layerGraphics.spriteTextures, tempPos + layerGraphics.drawOffsets[textureIndex],
                                        tempRect, Color.White);

                    if (addBlend)
                    {
                        spriteBatch.End();
                        spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend, SamplerState.LinearClamp, DepthStencilState.Default, RasterizerState.CullNone);
                    }
                }
            }
        }

        //Draw Layer
        protected virtual void DrawLevelCalculations(GameTime gameTime, SpriteBatch spriteBatch, Vector2 cameraPos, Vector2 screenDimensions)
        {
            // A layer without a texture or without frame rectangles is skipped, and its clock is
            // not touched.
            if (layerGraphics.spriteTextures == null)
                return;
            if (layerGraphics.spriteOffsets == null)
                return;
            if (layerGraphics.spriteOffsets.Length <= 0)
                return;
            

            //Get Animation Time
            double timeElapsed = lastLayerUpdate < 0 ? 0 : gameTime.TotalGameTime.TotalSeconds - lastLayerUpdate;

            //Determine which graphic to draw by using the elapsed time as a basis
            // - Begin with spriteIndex=0 so that if all animation times exceed the elapsed play time
            // - the graphic at spriteIndex=0 will be used
            int spriteIndex = 0;

            //Determine Animation Frame
            if (animationSequence.totalLength > 0)
            {
                //Update Time
                elapsedAnimationTime += timeElapsed;

                // Once the clock passes the scaled sequence length, it wraps into the loop
                // section: the remainder plus the loop frame's start. For example, length 4, speed
                // 1, loop start at 1 and a clock of 5.2 give 5.2 % 4 + 1 = 2.2. If loopStart is
                // not a valid index, the clock is not wrapped.
                if (elapsedAnimationTime >= animationSequence.totalLength * (1 / layerAnimationSpeed))
                    if (animationSequence.animationData.Length > animationSequence.loopStart)
                    {
                        double durStart = animationSequence.animationData[animationSequence.loopStart].animationStart * (1 / layerAnimationSpeed);

                        elapsedAnimationTime = (elapsedAnimationTime % (animationSequence.totalLength * (1 / layerAnimationSpeed))) + durStart;
                    }

                //Check Frame
                foreach (SpriteAnimationFrame animationFrame in animationSequence.animationData)
                {
                    // Frames are checked in array order, so the last listed frame whose scaled
                    // start has passed is the one drawn.
                    if (elapsedAnimationTime >= (animationFrame.animationStart * (1 / layerAnimationSpeed)))
                        spriteIndex = animationFrame.animationFrame;
                }
            }
            else
            {
                // A non-positive total length makes the layer static, and it always shows the
                // first entry's frame.
                spriteIndex = animationSequence.animationData[0].animationFrame;
            }

            //Get Draw Postision
            Vector2 drawPosition = GetLayerPosition(cameraPos);

            //Draw Sprite
            DrawLayerGraphic(spriteBatch, drawPosition, screenDimensions, spriteIndex);

            //Set Update Time
            lastLayerUpdate = gameTime.TotalGameTime.TotalSeconds;
        }

        /// <summary>
        /// Public draw entry. It only forwards, so subclasses can override either this method or
        /// the calculation step.
        /// </summary>
        public virtual void DrawLayer(GameTime gameTime, SpriteBatch spriteBatch, Vector2 cameraPos, Vector2 screenDimensions)
        {
            DrawLevelCalculations(gameTime, spriteBatch, cameraPos, screenDimensions);
        }
    }
}
