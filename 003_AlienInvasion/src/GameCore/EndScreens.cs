/*
 * Provides four screen states shown after a level or at the end of play: game over, loading, the
 * stage-clear score tally and the ending. Each one derives from GameStateClass and runs through a
 * per-frame Update followed by Draw. A screen tells its owner it has finished by setting
 * gameStateDone, and it disposes its own SpriteBatch at that same moment. Fades are timed by
 * taking 1/60 off a counter on each Update rather than reading gameTime, and Draw turns that
 * counter into the opacity of a black full-screen quad. The stage-clear screen moves each
 * category's amount from the shared Player.scoreList into a running total one tick at a time, with
 * a pulse and tint on every tick.
 */
using System;
using InputFunctions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using AlienInvasion.LevelFunctions;
using AlienInvasion.PlayerFunctions;

namespace AlienInvasion.GameCore
{
    /// <summary>
    /// Shows the game-over image, fades in from black, waits for Confirm or Cancel, then fades back
    /// to black and marks itself done.
    /// </summary>
    class GameOverScreen : GameStateClass
    {
        protected const double fadeInDuration = 0.5;
        protected const double fadeOutDuration = 0.5;

        protected SpriteBatch spriteBatch;

        protected double fadeIn;
        protected double fadeOut;
        /// <summary>
        /// The constructor starts at 1. The state moves from 1 to 0 once fadeIn runs out, and from
        /// 0 to 2 on a key press. State 2 ends the screen.
        /// </summary>
        protected int fadingState; //0 = nothing, 1 = fading in, 2 = fading out

        public GameOverScreen(GraphicsDevice graphicsDevice)
        {
            spriteBatch = new SpriteBatch(graphicsDevice);
            fadeIn = fadeInDuration;
            fadingState = 1;
        }

        public override void Update(GameTime gameTime, InputWrapper playerInput)
        {

            // Input is read only in this state, so presses during either fade are ignored and
            // cannot restart the fade-out.
            if (fadingState == 0)   //we're not fading in or out, so we're on the game over screen
            {
                ((PlayerInput)playerInput).UpdateState();
                if (((PlayerInput)playerInput)[MenuKeyIndex.ConfirmKey] == KeyStatus.JustPressed || ((PlayerInput)playerInput)[MenuKeyIndex.CancelKey] == KeyStatus.JustPressed)
                {
                    fadeOut = fadeOutDuration;
                    fadingState = 2;
                }
            }
            else if (fadingState == 1)  //we're fading in
            {
                // With 0.5 seconds taken in 1/60 steps the fade lasts about 30 updates. The switch
                // to state 0 happens on the update after the counter reaches zero or below.
                if (fadeIn <= 0)
                {
                    fadingState = 0;
                }
                else
                {
                    // The step is fixed per call, so the fade lasts 0.5 seconds only when Update
                    // runs 60 times a second.
                    fadeIn -= 1.0 / 60.0;
                }
            }
            else if (fadingState == 2)  //we're fading out
            {
                if (fadeOut <= 0.0)
                {
                    // The batch is disposed in the same step that signals completion, so Draw
                    // cannot be called for this screen after this point.
                    gameStateDone = true;
                    spriteBatch.Dispose();
                }
                else
                {
                    fadeOut -= 1.0 / 60.0;
                }
            }
        }

        public override void Draw(GameTime gameTime, Vector2 screenDimensions)
        {
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend, SamplerState.LinearClamp, DepthStencilState.Default, RasterizerState.CullNone);

            Vector2 screenCenter = screenDimensions / 2.0f;
            // Centres the image by taking half its size from the screen centre. For example, a
            // 1280x720 screen and a 400x100 image give (640,360) minus (200,50), which is
            // (440,310).
            Vector2 backgroundTextureXY = screenCenter - new Vector2(Game1.gameGraphics[(int)GameTextures.GameOverText].Width, Game1.gameGraphics[(int)GameTextures.GameOverText].Height) / 2;

            spriteBatch.Draw(Game1.gameGraphics[(int)GameTextures.GameOverText], backgroundTextureXY, Color.White);

            if (fadingState == 1) //we're fading in
            {
                // Overlay opacity goes from 1 down to 0. With 0.25 seconds left the image shows
                // through a half-opaque black quad (0.25 / 0.5 = 0.5).
                spriteBatch.Draw(Game1.gameGraphics[(int)GameTextures.WhitePixel], new Rectangle(0, 0, (int)screenDimensions.X, (int)screenDimensions.Y), Color.Black * (float)(fadeIn / fadeInDuration));
            }
            else if (fadingState == 2) //we're fading out
            {
                // Overlay opacity rises from 0 to 1 as fadeOut drains. With 0.125 left it is (0.5
                // - 0.125) / 0.5 = 0.75.
                spriteBatch.Draw(Game1.gameGraphics[(int)GameTextures.WhitePixel], new Rectangle(0, 0, (int)screenDimensions.X, (int)screenDimensions.Y), Color.Black * (float)((fadeOutDuration - fadeOut) / fadeOutDuration));
            }
            
            spriteBatch.End();
        }
    }

    /// <summary>
    /// Draws a centred loading message, then on the following Update forces a full garbage
    /// collection and finishes.
    /// </summary>
    class LoadingScreen : GameStateClass
    {
        protected SpriteBatch spriteBatch;

        /// <summary>
        /// Set by Draw and read by Update, so this screen's Update does nothing until a Draw has
        /// run.
        /// </summary>
        public bool onLoadingScreen;

        public LoadingScreen(GraphicsDevice graphicsDevice)
        {
            spriteBatch = new SpriteBatch(graphicsDevice);
        }

        public override void Update(GameTime gameTime, InputWrapper playerInput)
        {
            // Waiting for this flag means the blocking collection starts only after the loading
            // message has been drawn at least once.
            if (onLoadingScreen)
            {
                // Collects every generation in forced mode, so the call blocks until the
                // collection is complete.
                System.GC.Collect(System.GC.MaxGeneration, GCCollectionMode.Forced);
                gameStateDone = true;
                spriteBatch.Dispose();
            }
        }

        public override void Draw(GameTime gameTime, Vector2 screenDimensions)
        {
            spriteBatch.Begin();

            // Texture width and height are halved with integer division before the subtraction, so
            // odd sizes lose half a pixel.
            Vector2 loadingMessageXY = new Vector2(screenDimensions.X / 2 - Game1.gameGraphics[(int)GameTextures.LoadingText].Width / 2, screenDimensions.Y / 2 - Game1.gameGraphics[(int)GameTextures.LoadingText].Height / 2);

            spriteBatch.Draw(Game1.gameGraphics[(int)GameTextures.LoadingText], loadingMessageXY, Color.White);

            spriteBatch.End();

            // Set after drawing so the next Update sees that the message has been drawn.
            onLoadingScreen = true;
        }
    }

    /// <summary>
    /// Fades in, pauses, moves each bonus category's points into the running total tick by tick,
    /// holds the result, then fades out and finishes.
    /// </summary>
    class StageClear : GameStateClass
    {
        protected const double fadeInDuration = 1.0;
        protected const double fadeOutDuration = 1.0;
        /// <summary>
        /// A gap of 0.05 seconds is about 3 updates at 1/60 per update between counting ticks.
        /// </summary>
        protected const double countdownTime = 0.05;

        protected SpriteBatch spriteBatch;

        
        protected double fadeIn;
        protected double fadeOut;
        /// <summary>
        /// Steps through 0 (fade in), 1 (wait), 2 (count), 3 (hold), then 6 (fade out) and 7
        /// (done). State 3 goes to 4 only when achievementsUnlocked is set, and cases 4 and 5 leave
        /// the state as it is.
        /// </summary>
        protected int currentState;
        /// <summary>
        /// Starts from scoreList[0].totalScore as read in the constructor, and grows by each
        /// deduction taken from the other categories.
        /// </summary>
        protected int scoreSum;

        /// <summary>
        /// A single countdown shared by states 1, 2 and 3. Each state reloads it before handing
        /// over to the next.
        /// </summary>
        protected double waitingTime;

        protected bool achievementsUnlocked;

        Player[] playerSprite;
        /// <summary>
        /// Tint for the total, set on each tick and eased back to white in Update.
        /// </summary>
        protected Color scoreColor = Color.White;
        /// <summary>
        /// Extra scale added to the total's 1.5 base scale. It is set to 0.5 on each tick and
        /// decays to zero.
        /// </summary>
        protected float addScale = 0.0f;


        public StageClear(GraphicsDevice graphicsDevice, Player[] playerSprite)
        {
            spriteBatch = new SpriteBatch(graphicsDevice);
            this.playerSprite = playerSprite;
            // scoreList is static and shared, so the tally reads and changes the player's category
            // scores in place.
            scoreSum = Player.scoreList[0].totalScore;
            fadeIn = fadeInDuration;
        }

        public override void Update(GameTime gameTime, InputWrapper playerInput)
        {
            // Falling 0.075 per update from 0.5, the value goes 0.425, 0.35 and so on, and is
            // clamped to zero on the seventh update.
            if (addScale > 0.0f)
            {
                addScale -= 0.075f;
                if (addScale <= 0.0f)
                {
                    addScale = 0.0f;
                }
            }
            // Each channel climbs 10 per update. From 150 it takes 11 updates: 250 after ten, then
            // capped at 255. The test is done in int arithmetic because the channel is a byte, and
            // adding 10 to 250 would wrap it to 4.
            if (scoreColor != Color.White)
            {
                if (scoreColor.R + 10 > 255)
                {
                    scoreColor.R = 255;
                }
                else
                {
                    scoreColor.R += 10;
                }

                if (scoreColor.G + 10 > 255)
                {
                    scoreColor.G = 255;
                }
                else
                {
                    scoreColor.G += 10;
                }

                if (scoreColor.B + 10 > 255)
                {
                    scoreColor.B = 255;
                }
                else
                {
                    scoreColor.B += 10;
                }
            }
            switch (currentState)
            {
                case 0://fading in
                    if (fadeIn > 0.0)
                    {
                        // Starting at 1.0, the fade-in takes about 60 updates.
                        fadeIn -= 1.0 / 60.0;
                    }
                    else
                    {
                        currentState += 1;
                        // A one-second pause before counting starts.
                        waitingTime = 1.0;
                    }
                    break;
                case 1://waiting
                    if (waitingTime <= 0.0)
                    {
                        currentState += 1;
                    }
                    else
                    {
                        waitingTime -= 1.0 / 60.0;
                    }
                    break;
                case 2://counting
                    int deduction = 0;
                    if (waitingTime <= 0.0)
                    {
                        int index = 1;
                        // Finds the first category from index 1 to 5 whose counter is still above
                        // zero, skipping spent ones. Index 0 is left out because it already seeded
                        // scoreSum.
                        while (index < 6 && Player.scoreList[index].scoreCounter <= 0)
                        {
                            index++;
                        }
                        // An index of 6 means every category has been counted.
                        if (index < 6)
                        {
                            addScale = 0.5f;
                            // Negative totals get a red tint and all others a green one. Draw
                            // later picks the flash font by which channel equals 255.
                            if (Player.scoreList[index].totalScore < 0)
                            {
                                scoreColor = new Color(255, 150, 150);
                            }
                            else
                            {
                                scoreColor = new Color(150, 255, 150);
                            }
                            // The loop guarantees a counter above zero, so the division cannot be
                            // by zero. Integer division spreads the total over the remaining
                            // ticks, and the last tick takes whatever is left, so the whole amount
                            // reaches scoreSum. For example, 100 over 3 ticks moves 33, then 33,
                            // then 34.
                            deduction = Player.scoreList[index].totalScore / Player.scoreList[index].scoreCounter;
                            Player.scoreList[index].totalScore -= deduction;
                            scoreSum += deduction;
                            Player.scoreList[index].scoreCounter -= 1;
                            Game1.soundBankSFX.PlayCue("ScoreCount");

                            // After a category is used up there is a 0.5-second pause (half of
                            // fadeOutDuration) before the next one. Otherwise the next tick comes
                            // after countdownTime.
                            if (Player.scoreList[index].scoreCounter <= 0)
                            {
                                waitingTime = fadeOutDuration / 2;
                            }
                            else
                            {
                               waitingTime = countdownTime;
                            }
                        }
                        else
                        {
                            currentState += 1;
                            // The finished total is held on screen for three seconds before the
                            // fade-out.
                            waitingTime = 3.0;
                        }
                    }
                    else
                    {
                        waitingTime -= 1.0 / 60.0;
                    }
                    break;
                case 3://waiting
                    if (waitingTime <= 0.0)
                    {
                        // fadeOut is reloaded before branching, so it is ready whichever state
                        // comes next.
                        fadeOut = fadeOutDuration;
                        if(achievementsUnlocked)
                        {
                            currentState += 1;
                        }
                        else
                        {
                            currentState = 6;
                        }
                    }
                    else
                    {
                        waitingTime -= 1.0 / 60.0;
                    }
                    break;
                case 6://fading out
                    if (fadeOut > 0)
                    {
                        fadeOut -= 1.0 / 60.0;
                    }
                    else
                    {
                        currentState += 1;
                    }
                    break;
                case 4:
                case 5:
                    break;
                case 7://finished
                    // Reached one update after the fade-out counter runs out.
                    gameStateDone = true;
                    spriteBatch.Dispose();
                    break;
            }
        }

        public override void Draw(GameTime gameTime, Vector2 screenDimensions)
        {
            spriteBatch.Begin();

            // The header is centred across the screen at y 50. The category labels sit at x 135 in
            // fixed rows from y 295 to 540, and the total label sits at (400, 150).
            spriteBatch.Draw(Game1.gameGraphics[(int)GameTextures.StageClearHeader], new Vector2(screenDimensions.X / 2 - Game1.gameGraphics[(int)GameTextures.StageClearHeader].Width / 2, 50), Color.White);
            spriteBatch.Draw(Game1.gameGraphics[(int)GameTextures.StageClearEnemy], new Vector2(135, 295), Color.White);
            spriteBatch.Draw(Game1.gameGraphics[(int)GameTextures.StageClearSpread], new Vector2(135, 390), Color.White);
            spriteBatch.Draw(Game1.gameGraphics[(int)GameTextures.StageClearLaser], new Vector2(135, 440), Color.White);
            spriteBatch.Draw(Game1.gameGraphics[(int)GameTextures.StageClearAmmo], new Vector2(135, 490), Color.White);
            spriteBatch.Draw(Game1.gameGraphics[(int)GameTextures.StageClearHealth], new Vector2(135, 540), Color.White);
            spriteBatch.Draw(Game1.gameGraphics[(int)GameTextures.StageClearTotal], new Vector2(400, 150), Color.White);

            string number = Player.scoreList[0].totalScore.ToString();
            Vector2 measurement = Game1.scoreDigits.MeasureString(number);
            number = Player.scoreList[1].totalScore.ToString();
            measurement = Game1.scoreDigits.MeasureString(number);

            // Each amount is right-aligned 135 pixels from the right edge by subtracting its
            // measured width, and centred on its label's height. For example, a 40-pixel label and
            // 30-pixel text give y = 295 + 20 - 15 = 300. The first category uses the green font
            // and the rest use the red one.
            spriteBatch.DrawString(Game1.scoreDigitsGreen, number, new Vector2(screenDimensions.X - 135, 295 + Game1.gameGraphics[(int)GameTextures.StageClearEnemy].Height / 2 - measurement.Y / 2.0f) - new Vector2((int)measurement.X, 0), Color.White);
            number = Player.scoreList[2].totalScore.ToString();
            measurement = Game1.scoreDigits.MeasureString(number);
            spriteBatch.DrawString(Game1.scoreDigitsRed, number, new Vector2(screenDimensions.X - 135, 390 + Game1.gameGraphics[(int)GameTextures.StageClearSpread].Height / 2 - measurement.Y / 2.0f) - new Vector2((int)measurement.X, 0), Color.White);
            number = Player.scoreList[3].totalScore.ToString();
            measurement = Game1.scoreDigits.MeasureString(number);
            spriteBatch.DrawString(Game1.scoreDigitsRed, number, new Vector2(screenDimensions.X - 135, 440 + Game1.gameGraphics[(int)GameTextures.StageClearLaser].Height / 2 - measurement.Y / 2.0f) - new Vector2((int)measurement.X, 0), Color.White);
            number = Player.scoreList[4].totalScore.ToString();
            measurement = Game1.scoreDigits.MeasureString(number);
            spriteBatch.DrawString(Game1.scoreDigitsRed, number, new Vector2(screenDimensions.X - 135, 490 + Game1.gameGraphics[(int)GameTextures.StageClearAmmo].Height / 2 - measurement.Y / 2.0f) - new Vector2((int)measurement.X, 0), Color.White);
            number = Player.scoreList[5].totalScore.ToString();
            measurement = Game1.scoreDigits.MeasureString(number);
            spriteBatch.DrawString(Game1.scoreDigitsRed, number, new Vector2(screenDimensions.X - 135, 540 + Game1.gameGraphics[(int)GameTextures.StageClearHealth].Height / 2 - measurement.Y / 2.0f) - new Vector2((int)measurement.X, 0), Color.White);

            number = scoreSum.ToString();
            measurement = Game1.scoreDigits.MeasureString(number);
            // The total is drawn with its origin at the text centre, so the pulse scale grows it
            // around its middle instead of from a corner.
            float addSize = 1.5f + addScale;
            Vector2 measurementCenter = new Vector2((measurement.X / 2.0f), (measurement.Y / 2.0f));
            spriteBatch.DrawString(Game1.scoreDigits, number, new Vector2(screenDimensions.X - 400, 155 + Game1.gameGraphics[(int)GameTextures.StageClearTotal].Height/2) - new Vector2((int)(measurement.X/2.0f), 0), scoreColor,0,measurementCenter,addSize,SpriteEffects.None,0);
            if (addScale > 0.0f)
            {
                // The flash layer fades as addScale / 0.5 goes from 1 to 0. Red is tested first: a
                // green tick sets R to 150, and R climbs only to 220 by the time addScale reaches
                // zero, so green ticks fall through to the G test.
                if (scoreColor.R == 255)
                {
                    spriteBatch.DrawString(Game1.scoreDigitsRed, number, new Vector2(screenDimensions.X - 400, 155 + Game1.gameGraphics[(int)GameTextures.StageClearTotal].Height/2) - new Vector2((int)(measurement.X / 2.0f), 0), Color.White * (addScale / 0.5f), 0, measurementCenter, addSize, SpriteEffects.None, 0);
                }
                else if (scoreColor.G == 255)
                {
                    spriteBatch.DrawString(Game1.scoreDigitsGreen, number, new Vector2(screenDimensions.X - 400, 155 + Game1.gameGraphics[(int)GameTextures.StageClearTotal].Height/2) - new Vector2((int)(measurement.X / 2.0f), 0), Color.White * (addScale / 0.5f),0,measurementCenter, addSize, SpriteEffects.None, 0);
                }
            }

            number = Player.scoreList[1].scoreCounter.ToString();
            measurement = Game1.scoreDigits.MeasureString(number);
            // Remaining tick counts are centred on the screen's middle column, in the same rows as
            // the amounts.
            spriteBatch.DrawString(Game1.scoreDigitsGreen, number, new Vector2(screenDimensions.X / 2, 295 + Game1.gameGraphics[(int)GameTextures.StageClearEnemy].Height / 2 - measurement.Y / 2.0f) - new Vector2((int)(measurement.X/2.0f), 0), Color.White);
            number = Player.scoreList[2].scoreCounter.ToString();
            measurement = Game1.scoreDigits.MeasureString(number);
            spriteBatch.DrawString(Game1.scoreDigitsRed, number, new Vector2(screenDimensions.X / 2, 390 + Game1.gameGraphics[(int)GameTextures.StageClearSpread].Height / 2 - measurement.Y / 2.0f) - new Vector2((int)(measurement.X / 2.0f), 0), Color.White);
            number = Player.scoreList[3].scoreCounter.ToString();
            measurement = Game1.scoreDigits.MeasureString(number);
            spriteBatch.DrawString(Game1.scoreDigitsRed, number, new Vector2(screenDimensions.X / 2, 440 + Game1.gameGraphics[(int)GameTextures.StageClearLaser].Height / 2 - measurement.Y / 2.0f) - new Vector2((int)(measurement.X / 2.0f), 0), Color.White);
            number = Player.scoreList[4].scoreCounter.ToString();
            measurement = Game1.scoreDigits.MeasureString(number);
            spriteBatch.DrawString(Game1.scoreDigitsRed, number, new Vector2(screenDimensions.X / 2, 490 + Game1.gameGraphics[(int)GameTextures.StageClearAmmo].Height / 2 - measurement.Y / 2.0f) - new Vector2((int)(measurement.X / 2.0f), 0), Color.White);
            number = Player.scoreList[5].scoreCounter.ToString();
            measurement = Game1.scoreDigits.MeasureString(number);
            spriteBatch.DrawString(Game1.scoreDigitsRed, number, new Vector2(screenDimensions.X / 2, 540 + Game1.gameGraphics[(int)GameTextures.StageClearHealth].Height / 2 - measurement.Y / 2.0f) - new Vector2((int)(measurement.X / 2.0f), 0), Color.White);
           
            
            // States 6 and 7 both get the fade-out overlay. In state 7 fadeOut is at or below
            // zero, so the opacity is at least 1 and the last frame stays black.
            if (currentState == 0)//fading in
            {
                spriteBatch.Draw(Game1.gameGraphics[(int)GameTextures.WhitePixel], new Rectangle(0, 0, (int)screenDimensions.X, (int)screenDimensions.Y), Color.Black * (float)(fadeIn / fadeInDuration));
            }
            else if (currentState >= 6)//fading out
            {
                spriteBatch.Draw(Game1.gameGraphics[(int)GameTextures.WhitePixel], new Rectangle(0, 0, (int)screenDimensions.X, (int)screenDimensions.Y), Color.Black * (float)((fadeOutDuration - fadeOut) / fadeOutDuration));
            }

            spriteBatch.End();
        }
    }

    /// <summary>
    /// Finishes on its first Update, and its Draw opens and closes an empty batch.
    /// </summary>
    class EndingScreen : GameStateClass
    {
        protected SpriteBatch spriteBatch;

        public EndingScreen(GraphicsDevice graphicsDevice)
        {
            spriteBatch = new SpriteBatch(graphicsDevice);
        }

        public override void Update(GameTime gameTime, InputWrapper playerInput)
        {
            gameStateDone = true;
            spriteBatch.Dispose();
        }

        public override void Draw(GameTime gameTime, Vector2 screenDimensions)
        {
            spriteBatch.Begin();
            spriteBatch.End();
        }
    }

    
}
