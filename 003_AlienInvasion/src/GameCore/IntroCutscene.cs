using InputFunctions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using AlienInvasion.LevelFunctions;

namespace AlienInvasion.GameCore
{
    /// <summary>
    /// Plays the intro video. fadingState values are 0 for playing, 1 for fading in and 2 for
    /// fading out.
    /// </summary>
    class IntroCutscene : GameStateClass
    {
        // The length of time for total fade in and fade out.
        protected const double fadeInDuration = 2.5, fadeOutDuration = 0.5;

        // The length of time for long fade out.
        protected const double fadeOutLong = 2.0;

        // Our all-uber sprite batch.
        protected SpriteBatch spriteBatch = null;

        // Fade out variables; fadeOutStart is the length of the fade out under way.
        protected double fadeIn, fadeOut, fadeOutStart = fadeOutDuration;
        /// <summary>
        /// See the class comment for the meaning of each value.
        /// </summary>
        protected int fadingState;

        // Video storage.
        protected Video introVideo = null;
        protected VideoPlayer videoPlayer = null;
        protected Texture2D videoTexture = null;

        /*
         * Stores resources for the intro cutscene and prepares them for write to screen.
         */
        public IntroCutscene(ContentManager contentManager, GraphicsDevice graphicsDevice)
        {
            // Load in the sprite batch that will be used for fade operations to our graphics device.
            spriteBatch = new SpriteBatch(graphicsDevice);

            // Load in the video.
            introVideo = contentManager.Load<Video>("Cutscenes\\CutsceneIntro");

            // Prepare the VideoPlayer.
            videoPlayer = new VideoPlayer();

            // Set the proper volume.
            videoPlayer.Volume = Game1.volumeSFX / 100.0f;


            // Looping is turned off so that reaching the Stopped state marks the end of the video.
            videoPlayer.IsLooped = false;

            // Start playing the video.
            videoPlayer.Play(introVideo);

            // Grab the video texture.
            videoTexture = videoPlayer.GetTexture();

            // Start the fade in.
            fadeIn = fadeInDuration;
            // Starting in state 1 means the video plays under a black overlay that fades away.
            fadingState = 1; // Fading in.
        }

        /*
         * Update the progress of the intro cutscene.
         */
        public override void Update(GameTime gameTime, InputWrapper playerInput)
        {
            // In state 2 input is not read, so further presses during the fade out do nothing.
            if (fadingState == 0)
            {
                // Update the player input.
                ((PlayerInput)playerInput).UpdateState();

                // Check if the video is done playing.
                if (videoPlayer.State == MediaState.Stopped)
                {
                    // Fade out before finishing the game state.
                    fadeOut = fadeOutStart = fadeOutLong;
                    fadingState = 2;
                }
                else
                {
                    // Allow the player to skip the video.
                    if (((PlayerInput)playerInput)[MenuKeyIndex.CancelKey] == KeyStatus.JustPressed || ((PlayerInput)playerInput)[MenuKeyIndex.ConfirmKey] == KeyStatus.JustPressed)
                    {
                        // Fade out before skipping the video.
                        fadeOut = fadeOutStart = fadeOutDuration;
                        fadingState = 2;
                    }
                }
            }
            else if (fadingState == 1)
            {
                // Update the player input.
                ((PlayerInput)playerInput).UpdateState();

                // Check if the fade in has completed.
                if (fadeIn <= 0)
                {
                    fadingState = 0;
                }
                else
                {
                    // Each tick subtracts 1/60 s whatever gameTime says, so the fades assume 60
                    // updates per second. A 2.5 s fade takes about 150 updates.
                    fadeIn -= (1.0 / 60.0);
                }

                // Check if the player would like to skip faster.
                if (((PlayerInput)playerInput)[MenuKeyIndex.CancelKey] == KeyStatus.JustPressed || ((PlayerInput)playerInput)[MenuKeyIndex.ConfirmKey] == KeyStatus.JustPressed)
                {
                    // Skipping during the fade in does not set fadeOut. It still holds its default
                    // of 0, so the state ends on the next update.
                    fadingState = 2;
                }
            }
            else if (fadingState == 2)
            {
                // Check if the fade out has completed.
                if (fadeOut <= 0)
                {
                    // Stop the video in case it is still playing.
                    if (videoPlayer.State != MediaState.Stopped)
                    {
                        videoPlayer.Stop();
                    }

                    // The screen is dropped once done, so its player and batch are released here.
                    videoPlayer.Dispose();
                    spriteBatch.Dispose();

                    // End the step.
                    gameStateDone = true;
                }
                else
                {
                    fadeOut -= (1.0 / 60.0);
                }
            }
        }

        /*
         * Write the proper thing to the screen.
         */
        public override void Draw(GameTime gameTime, Vector2 screenDimensions)
        {
            // Start by updating the video texture from the video player.
            if (videoPlayer.State != MediaState.Stopped)
            {
                // After the video stops, the last frame's texture is kept and shown while the fade
                // plays out.
                videoTexture = videoPlayer.GetTexture();
            }

            // Prepare to draw the video to the screen.
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend,
                              SamplerState.LinearClamp, DepthStencilState.None,
                              RasterizerState.CullNone);

            // Draw the texture.
            if (videoTexture != null)
            {
                spriteBatch.Draw(videoTexture, new Vector2(0, 0), Color.White);
            }

            // Determine what kind of fade we need and draw the fade rectangle if commanded.
            if (fadingState == 1)
            {
                // A one-pixel texture stretched over the whole screen makes the black overlay.
                spriteBatch.Draw(Game1.gameGraphics[(int)GameTextures.WhitePixel],
                                 new Rectangle(0, 0, (int)screenDimensions.X, (int)screenDimensions.Y),
                                 Color.Black * (float)(fadeIn / fadeInDuration));
            }
            else if (fadingState == 2)
            {
                // The overlay's alpha climbs from 0 to 1 as fadeOut counts down from
                // fadeOutStart.
                spriteBatch.Draw(Game1.gameGraphics[(int)GameTextures.WhitePixel],
                                 new Rectangle(0, 0, (int)screenDimensions.X, (int)screenDimensions.Y),
                                 Color.Black * (float)((fadeOutStart - fadeOut) / fadeOutStart));
            }

            // Close the sprite batch.
            spriteBatch.End();
        }
    }
}
