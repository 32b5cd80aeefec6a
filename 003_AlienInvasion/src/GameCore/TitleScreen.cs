/*
 * Runs the title menu. It loads the menu sound and music banks, starts the title music unless a
 * debug setting turns it off, fades in, lets the player move between Start and Exit, and on
 * Confirm stops the music and fades out. When the fade-out ends it sets gameStateDone and
 * nextGameState for the owner to act on, then releases its batch and audio objects. Fades use
 * fixed 1/60-second steps per Update, and Draw turns the time remaining into the opacity of a
 * black full-screen quad.
 */
using System;
using InputFunctions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using AlienInvasion.LevelFunctions;

namespace AlienInvasion.GameCore
{
    class TitleScreen : GameStateClass
    {
        protected const double fadeInDuration = 0.5;
        protected const double fadeOutDuration = 0.5;

        protected SpriteBatch spriteBatch;

        protected SoundBank soundBank;
        protected WaveBank waveBank;
        protected Cue titleMusic;

        protected int currentSelection;
        /// <summary>
        /// With a maximum of 1 there are two entries, 0 for Start and 1 for Exit, matching the two
        /// buttons Draw shows.
        /// </summary>
        protected int maxSelection = 1;

        protected double fadeIn;
        protected double fadeOut;
        protected int fadingState; //0 = nothing, 1 = fading in, 2 = fading out

        /// <summary>
        /// Holds InsideLevel from the constructor until the fade-out ends, when it is replaced by
        /// the state mapped from currentSelection.
        /// </summary>
        public GameState nextGameState;

        public TitleScreen(GraphicsDevice graphicsDevice, AudioEngine audioEngine)
        {
            spriteBatch = new SpriteBatch(graphicsDevice);

            soundBank = new SoundBank(audioEngine, "Content\\Sound\\MiscBank.xsb");
            // Uses the streaming wave bank constructor with offset 0 and packet size 4.
            waveBank = new WaveBank(audioEngine, "Content\\Sound\\MiscMusic.xwb", 0, 4);
            audioEngine.Update();

            // Music starts only when the debug value is 0. Otherwise titleMusic stays null, and
            // the later null checks allow for that.
            if (LuaDebug.titleMusicOff == 0)
            {
                titleMusic = soundBank.GetCue("TitleMusic");
                titleMusic.Play();
            }

            nextGameState = GameState.InsideLevel;
            fadeIn = fadeInDuration;
            fadingState = 1;
        }

        public override void Update(GameTime gameTime, InputWrapper playerInput)
        {
            // Input is read only while not fading, so keys pressed during a fade have no effect.
            if (fadingState == 0)   //we're not fading in or out, so we're on the title screen
            {
                ((PlayerInput)playerInput).UpdateState();
                if (((PlayerInput)playerInput)[MenuKeyIndex.UpKey] == KeyStatus.JustPressed)
                {
                    currentSelection -= 1;
                    Game1.soundBankSFX.PlayCue("CursorMove");
                    // The cursor wraps: Up from 0 goes to 1, and Down from 1 goes back to 0. The
                    // cursor sound plays on every move, including wraps.
                    if (currentSelection < 0)
                    {
                        currentSelection = maxSelection;
                    }
                }
                else if (((PlayerInput)playerInput)[MenuKeyIndex.DownKey] == KeyStatus.JustPressed)
                {
                    currentSelection += 1;
                    Game1.soundBankSFX.PlayCue("CursorMove");
                    if (currentSelection > maxSelection)
                    {
                        currentSelection = 0;
                    }
                }
                else if (((PlayerInput)playerInput)[MenuKeyIndex.ConfirmKey] == KeyStatus.JustPressed)
                {
                    Game1.soundBankSFX.PlayCue("CursorSelect");
                    fadeOut = fadeOutDuration;
                    fadingState = 2;

                    // The cue is stopped only while it is playing or paused. AsAuthored lets it
                    // end with its authored release instead of cutting off.
                    if (titleMusic != null && (titleMusic.IsPlaying || titleMusic.IsPaused))
                    {
                        titleMusic.Stop(AudioStopOptions.AsAuthored);
                    }
                }
            }
            else if (fadingState == 1)  //we're fading in
            {
                if (fadeIn <= 0)
                {
                    fadingState = 0;
                }
                else
                {
                    fadeIn -= 1.0 / 60.0;
                }
            }
            else if (fadingState == 2)  //we're fading out
            {
                if (fadeOut <= 0.0)
                {
                    gameStateDone = true;
                    // Maps 0 to LoadingLevel, 1 to ExitGame, 2 to CreditsScreen and 3 to
                    // OptionsScreen. Any other value keeps InsideLevel.
                    if (currentSelection == 0)
                    {
                        nextGameState = GameState.LoadingLevel;
                    }
                    else if (currentSelection == 1)
                    {
                        nextGameState = GameState.ExitGame;
                    }
                    else if (currentSelection == 2)
                    {
                        nextGameState = GameState.CreditsScreen;
                    }
                    else if (currentSelection == 3)
                    {
                        nextGameState = GameState.OptionsScreen;
                    }

                    // Releases the batch and the sound bank once the screen is finished; the music
                    // was already stopped when Select was pressed. The streaming wave bank holds no
                    // sounds to release, and MonoGame fails to dispose one.
                    spriteBatch.Dispose();
                    if (titleMusic != null)
                        titleMusic.Dispose();
                    soundBank.Dispose();
                    titleMusic = null;
                    waveBank = null;
                    soundBank = null;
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

            Vector2 bgXY = new Vector2(screenCenter.X - Game1.gameGraphics[(int)GameTextures.TitleJetpack].Width / 2, 0);
            spriteBatch.Draw(Game1.gameGraphics[(int)GameTextures.TitleJetpack], bgXY, Color.White);

            // The logo bobs on a sine of total game time scaled by 30, so its y moves between 120
            // and 180, with one cycle about every 6.3 seconds.
            spriteBatch.Draw(Game1.gameGraphics[(int)GameTextures.TitleLogo], new Vector2(880, 150 + (float)(Math.Sin(gameTime.TotalGameTime.TotalSeconds) * 30)), Color.White);

            // The buttons are centred horizontally at y 290 and 360. The entry matching
            // currentSelection is drawn with its highlighted texture.
            Vector2 buttonXY = new Vector2(screenCenter.X - Game1.gameGraphics[(int)GameTextures.TitleStart].Width / 2, 290);
            spriteBatch.Draw(currentSelection == 0 ? Game1.gameGraphics[(int)GameTextures.TitleStartSelect] : Game1.gameGraphics[(int)GameTextures.TitleStart], buttonXY, Color.White);
            buttonXY = new Vector2(screenCenter.X - Game1.gameGraphics[(int)GameTextures.TitleExit].Width / 2, 360);
            spriteBatch.Draw(currentSelection == 1 ? Game1.gameGraphics[(int)GameTextures.TitleExitSelect] : Game1.gameGraphics[(int)GameTextures.TitleExit], buttonXY, Color.White);

            if (fadingState == 1) //we're fading in
            {
                // Same overlay rule as the other screens: opacity goes from 1 to 0 on the way in
                // and from 0 to 1 on the way out.
                spriteBatch.Draw(Game1.gameGraphics[(int)GameTextures.WhitePixel], new Rectangle(0, 0, (int)screenDimensions.X, (int)screenDimensions.Y), Color.Black * (float)(fadeIn / fadeInDuration));
            }
            else if (fadingState == 2) //we're fading out
            {
                spriteBatch.Draw(Game1.gameGraphics[(int)GameTextures.WhitePixel], new Rectangle(0, 0, (int)screenDimensions.X, (int)screenDimensions.Y), Color.Black * (float)((fadeOutDuration - fadeOut) / fadeOutDuration));
            }

            spriteBatch.End();
        }
    }
}
