/*
 * Shows two logos one after the other on a white screen, timed from the game clock reading taken
 * at construction. Update measures seconds since startTime, lets a confirm or cancel press jump to
 * the second logo or end the state, and sets gameStateDone after ten seconds. Draw recomputes the
 * same elapsed time to choose which logo to show and how opaque it is. A skip works by moving
 * startTime, so Draw sees the jump without any other shared state. Once the state is finished both
 * textures are nulled, and Draw then draws nothing.
 */
using InputFunctions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using AlienInvasion.LevelFunctions;

namespace AlienInvasion.GameCore
{
    class TeamLogos : GameStateClass
    {
        protected Texture2D logoTR = null, logoGA = null;

        protected SpriteBatch spriteBatch = null;

        /// <summary>
        /// Phase boundaries in seconds since startTime: the first logo fades in until 1, holds
        /// until 4 and fades out until 5; the second logo fades in until 6, holds until 9 and fades
        /// out until 10. Being static, they are shared by every instance.
        /// </summary>
        protected static double stepOne = 1.0, stepTwo = 4.0, stepThree = 5.0,
                               stepFour = 6.0, stepFive = 9.0, stepSix = 10.0;

        /// <summary>
        /// Game clock seconds that elapsed time is measured from; a skip moves it back.
        /// </summary>
        protected double startTime = 0.0;

        // Store the GraphicsDevice.
        private GraphicsDevice graphicsDevice;

        /*
         * Stores resources for the team logos and prepares them for write to screen.
         */
        public TeamLogos(ContentManager contentManager, GraphicsDevice graphicsDevice, GameTime gameTime)
        {
            // Load in the images used in this class.
            logoTR = contentManager.Load<Texture2D>("Graphics\\LogoTR");
            logoGA = contentManager.Load<Texture2D>("Graphics\\LogoGA");

            // Load in the sprite batch that will be used for fade operations.
            spriteBatch = new SpriteBatch(graphicsDevice);

            // Store the GraphicsDevice.
            this.graphicsDevice = graphicsDevice;

            startTime = gameTime.TotalGameTime.TotalSeconds;
        }

        /*
         * Update the progress of the team logos display.
         */
        public override void Update(GameTime gameTime, InputWrapper playerInput)
        {
            ((PlayerInput)playerInput).UpdateState();
            double timeElapsed = gameTime.TotalGameTime.TotalSeconds - startTime;

            if (((PlayerInput)playerInput)[MenuKeyIndex.CancelKey] == KeyStatus.JustPressed || ((PlayerInput)playerInput)[MenuKeyIndex.ConfirmKey] == KeyStatus.JustPressed)
            {
                // Once the second logo is showing, a press ends the state at once.
                if (timeElapsed >= stepThree)
                {
                    gameStateDone = true;
                    logoTR = null;
                    logoGA = null;
                }
                else
                {
                    // Before 5 s, a press jumps to the start of the second logo's fade-in. For a
                    // press at 2.3 s, startTime becomes now minus 5, so elapsed reads 5.0 and the
                    // second logo starts at alpha 0.
                    timeElapsed = stepThree;
                    startTime = gameTime.TotalGameTime.TotalSeconds - timeElapsed;
                }
            }

            if (timeElapsed >= stepSix)
            {
                gameStateDone = true;
                logoTR = null;
                logoGA = null;
            }
        }

        /*
         * Write the proper thing to the screen.
         */
        public override void Draw(GameTime gameTime, Vector2 screenDimensions)
        {
            // Determine whether we should draw an intro sequence at all.
            if (logoTR != null && logoGA != null && spriteBatch != null)
            {
                double timeElapsed = gameTime.TotalGameTime.TotalSeconds - startTime;

                // Clear the GraphicsDevice to white.
                graphicsDevice.Clear(Color.White);

                // Determine what the alpha value should be.
                float alphaValue = 0.0f;
                // Each branch maps elapsed time to opacity. At 10 s or more no branch matches and
                // alpha stays 0, and Update ends the state at that point.
                if (timeElapsed < stepOne)
                {
                    alphaValue = (float)(timeElapsed / stepOne);
                }
                else if (timeElapsed < stepTwo)
                {
                    alphaValue = 1.0f;
                }
                else if (timeElapsed < stepThree)
                {
                    // Linear fade from 1 to 0 between stepTwo and stepThree; at 4.5 s alpha is 1 -
                    // 0.5 / 1 = 0.5.
                    alphaValue = (float)(1.0 - ((timeElapsed - stepTwo) / (stepThree - stepTwo)));
                }
                else if (timeElapsed < stepFour)
                {
                    alphaValue = (float)((timeElapsed - stepThree) / (stepFour - stepThree));
                }
                else if (timeElapsed < stepFive)
                {
                    alphaValue = 1.0f;
                }
                else if (timeElapsed < stepSix)
                {
                    alphaValue = (float)(1.0 - ((timeElapsed - stepFive) / (stepSix - stepFive)));
                }


                // Prepare to draw a texture.
                spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend,
                                  SamplerState.LinearClamp, DepthStencilState.Default,
                                  RasterizerState.CullNone);

                // Find the center of the screen.
                Vector2 screenCenter = screenDimensions / 2;
                // Integer halves of the texture size centre each logo, so an odd width leaves it
                // half a pixel right of true centre.
                Vector2 drawPosTR = screenCenter - 
                                    new Vector2(logoTR.Width / 2, logoTR.Height / 2);
                Vector2 drawPosGA = screenCenter - 
                                    new Vector2(logoGA.Width / 2, logoGA.Height / 2);

                // Draw the texture.
                if (timeElapsed < stepThree)
                {
                    spriteBatch.Draw(logoTR, drawPosTR,
                        new Color(1.0f, 1.0f, 1.0f) * alphaValue);
                }
                else
                {
                    spriteBatch.Draw(logoGA, drawPosGA,
                        new Color(1.0f, 1.0f, 1.0f) * alphaValue);
                }

                

                // Close the sprite batch.
                spriteBatch.End();
            }
        }
    }
}
