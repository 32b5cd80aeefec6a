/*
 * Runs the game as one XNA Game whose Update and Draw switch on a GameState value covering logos,
 * intro, title, loading, level, score count, ending, game over and exit. The constructor reads
 * config.xml for volumes, display mode and input bindings, and builds the menu input wrapper.
 * LoadResources runs from LoadContent and fills the static texture, animation, sprite-sheet, font
 * and XACT audio fields that other classes read through Game1. Each screen state is a
 * GameStateClass that Update steps until its gameStateDone flag is set, then swaps for the next
 * state's object, while the level state runs through a Level instead. A private GameTime, advanced
 * in Update, feeds every screen and the level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using AlienInvasion.FileTypes;
using AlienInvasion.LevelFunctions;
using AlienInvasion.PlayerFunctions;
using AlienInvasion.SpriteFunctions;
using InputFunctions;

namespace AlienInvasion.GameCore
{
    /// <summary>
    /// Derives from XNA's Game, which calls Initialize (and through it LoadContent) once, then
    /// Update and Draw each frame at the fixed step set in the constructor.
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Music and sound-effect volumes as percentages loaded from config.xml; they are divided
        /// by 100 when the XACT categories are set, so 100 gives 1.0 and 50 gives 0.5.
        /// </summary>
        public static int volumeBGM = 100;
        public static int volumeSFX = 100;

        // Window Size
        public const int windowWidth = 1280;
        public const int windowHeight = 720;
        /// <summary>
        /// The frame rate the fixed step is meant to match: the constructor's TargetElapsedTime of
        /// 166666 ticks of 100 ns is about 16.67 ms, one sixtieth of a second. That value is set
        /// separately, so changing this constant alone does not change the update rate.
        /// EffectSprite also counts each Update as 1/targetFPS seconds.
        /// </summary>
        public const int targetFPS = 60;
        
        // Gamestate tracker
        protected GameState gameState;
        /// <summary>
        /// Object that runs the current screen state; Update replaces it with a new object on each
        /// screen change, and it is neither updated nor drawn while the level state is active.
        /// </summary>
        protected GameStateClass gameStateClass;
        /// <summary>
        /// The level count and the current level number, which CountScore advances and compares
        /// against numLevels to choose between the next level and the ending.
        /// </summary>
        protected const int numLevels = 1;
        protected int levelNumber = 1;

        // Pause Variable
        public static bool gamePaused = false;

        // For storing all graphics
        public static Texture2D[] gameGraphics = null;

        // For storing all animations
        public static SpriteAnimationSequence[][] gameAnimations = null;

        // For storing all Spritesheets
        public static SpriteSheet[] spriteSheets = null;

        // For storing all audio
        protected static AudioEngine audioEngine;
        /// <summary>
        /// XACT sound bank and wave bank, public and static so any class can reach them through
        /// Game1; both depend on audioEngine, created first in LoadResources.
        /// </summary>
        public static SoundBank soundBankSFX;
        public static WaveBank soundEffects;

        // For use with the input wrapper
        private bool xInput;
        /// <summary>
        /// Gamepad settings copied from config.xml; the xInput flag picks either these XInput
        /// bindings or the DirectInput ones below when an input wrapper is built, never both.
        /// </summary>
        private PlayerIndex xInputIndex;
        /// <summary>
        /// Each list entry is one binding set, and every entry becomes its own input source, so two
        /// entries give two sources in the same wrapper.
        /// </summary>
        private List<ButtonConfig[]> xInputGame;
        /// <summary>
        /// The menu binding lists build menuInput once in the constructor; the game binding lists
        /// build a fresh level input on each level load.
        /// </summary>
        private List<ButtonConfig[]> xInputMenu;

        /// <summary>
        /// DirectInput device index and bindings, used only when xInput is false; every source
        /// built from them also receives the window handle.
        /// </summary>
        private int directInputIndex;
        private List<DIButtonConfig[]> directInputGame;
        private List<DIButtonConfig[]> directInputMenu;

        /// <summary>
        /// Keyboard binding sets; keyboard sources are always added, and always ahead of any
        /// gamepad sources, for both menu and level input.
        /// </summary>
        private List<Keys[]> keyboardInputGame;
        private List<Keys[]> keyboardInputMenu;
        /// <summary>
        /// Players of the current level, rebuilt on each level load and handed to StageClear after
        /// a win, so the score screen reads the same player objects.
        /// </summary>
        private Player[] playerSprite;

        // Input
        private InputWrapper menuInput;

        // XNA Related
        GraphicsDeviceManager graphics = null;
        /// <summary>
        /// Running clock kept separately from XNA's, advanced at each Update by the elapsed time
        /// and passed by ref into the level.
        /// </summary>
        GameTime gameTime = new GameTime();

        /// <summary>
        /// Score fonts shared through Game1; they stay null until LoadResources has run.
        /// </summary>
        public static SpriteFont scoreDigits = null;
        public static SpriteFont scoreDigitsRed = null;
        public static SpriteFont scoreDigitsGreen = null;

        /// <summary>
        /// The level being played; it is set when LoadingLevel finishes and cleared to null once
        /// the level reports exitLevel, so Draw skips it after that.
        /// </summary>
        private Level currentLevel;

        /// <summary>
        /// Constructor - Set window size, screen drawing size, center window
        /// </summary>
        public Game1()
        {
            // Settings are read before the GraphicsDeviceManager is created because full-screen
            // mode and all input bindings come from this file.
            TeltaVan.Settings configFile = new TeltaVan.Settings();
            configFile.LoadSettings("config.xml");

            volumeBGM = configFile.volumeBGM;
            volumeSFX = configFile.volumeSFX;

            // Every setting is copied into a field because the level input is rebuilt from the
            // game bindings on each level load, long after this local configFile is gone.
            xInput = configFile.xInput;
            xInputIndex = configFile.xInputIndex;
            xInputGame = configFile.xInputGame;
            xInputMenu = configFile.xInputMenu;

            directInputIndex = configFile.directInputIndex;
            directInputGame = configFile.directInputGame;
            directInputMenu = configFile.directInputMenu;

            keyboardInputGame = configFile.keyboardInputGame;
            keyboardInputMenu = configFile.keyboardInputMenu;

            // Menu sources go in keyboard first, then either XInput or DirectInput pads depending
            // on the xInput flag; the wrapper built from them is used for the whole run.
            List<PlayerInput> inputs = new List<PlayerInput>();

            for (int i = 0; i < keyboardInputMenu.Count; i++)
            {
                inputs.Add(new KeyboardSource(keyboardInputMenu[i]));
            }

            if (xInput == true)
            {
                for (int i = 0; i < xInputMenu.Count; i++)
                {
                    inputs.Add(new GamePadSource(xInputIndex, xInputMenu[i]));
                }
            }
            else
            {
                for (int i = 0; i < directInputMenu.Count; i++)
                {
                    // Each DirectInput source is given its binding set, the game window's handle
                    // and the configured device index.
                    inputs.Add(new DIGamepadSource(directInputMenu[i], this.Window.Handle, directInputIndex));
                }
            }
            menuInput = new InputWrapper(inputs.ToArray());

            graphics = new GraphicsDeviceManager(this);
            // The back buffer matches the 1280 by 720 window constants, and each screen also
            // receives that size as its draw area.
            graphics.PreferredBackBufferHeight = windowHeight;
            graphics.PreferredBackBufferWidth = windowWidth;
            // Sprites are layered by draw order and sort depth alone; a depth buffer would hide
            // every sprite drawn at depth 1 behind the level layers drawn at depth 0.
            graphics.PreferredDepthStencilFormat = DepthFormat.None;
            graphics.IsFullScreen = configFile.fullScreen;
            

            // Call Update at a fixed rate
            this.IsFixedTimeStep = true;

            // Set Target Framerate
            this.TargetElapsedTime = TimeSpan.FromTicks(166666L);

            // Lua Debug Mode
            LuaDebug.LuaDebugInit();

            // Content.Load paths in LoadResources are relative to this folder. The XACT files are
            // opened by a path that carries the Content prefix, because AudioEngine, SoundBank and
            // WaveBank take file paths rather than going through the ContentManager.
            Content.RootDirectory = "Content";
        }

        /// <summary>
        /// LoadResources - Loads all gameplay resources before anything else is done.
        /// </summary>
        protected virtual void LoadResources()
        {
            // Create Audio and Game Content here
            Game1.audioEngine = new AudioEngine(@"Content\Sound\XACTAudio.xgs");
            // Each bank constructor takes the engine, so the engine must be created before either
            // bank.
            Game1.soundBankSFX = new SoundBank(Game1.audioEngine, @"Content\Sound\SFXSoundBank.xsb");
            Game1.soundEffects = new WaveBank(Game1.audioEngine, @"Content\Sound\SoundEffects.xwb");

            Cue sfxCue;

            // Prepare audio channel volumes
            AudioCategory audio = audioEngine.GetCategory("Default");
            // The Default and Music categories start muted, so every cue played during loading,
            // logos and the intro is silent; they rise to the configured volumes only when the
            // intro cutscene finishes.
            audio.SetVolume(0f);
            AudioCategory music = audioEngine.GetCategory("Music");
            music.SetVolume(0f);

            // Test soundbank integrety by playing each sound effect once.
            soundBankSFX.PlayCue("AmmoFail");
            // Each named cue is played once while muted; a name missing from the bank makes the
            // call fail here at load time instead of during play.
            soundBankSFX.PlayCue("CursorFail");
            soundBankSFX.PlayCue("CursorMove");
            soundBankSFX.PlayCue("CursorSelect");
            soundBankSFX.PlayCue("EnemyDefeated");
            soundBankSFX.PlayCue("EnemyHurt");
            soundBankSFX.PlayCue("EnemyPlasmaExplode");
            soundBankSFX.PlayCue("EnemyPlasmaShot");
            soundBankSFX.PlayCue("GroundCollision");
            soundBankSFX.PlayCue("JetPackXPlosion");
            soundBankSFX.PlayCue("PlasmaExplode");
            soundBankSFX.PlayCue("PlasmaShot");
            soundBankSFX.PlayCue("PlayerDying");
            soundBankSFX.PlayCue("PlayerHurt");
            soundBankSFX.PlayCue("PlayerJump");
            soundBankSFX.PlayCue("PowerupFail");
            soundBankSFX.PlayCue("PowerupGet");
            soundBankSFX.PlayCue("PowerupSelect");
            soundBankSFX.PlayCue("ScoreCount");
            soundBankSFX.PlayCue("SpreadExplode");
            soundBankSFX.PlayCue("SpreadShot");
            // These four cues are fetched with GetCue and stopped instead of played, so each name
            // is still looked up without being started.
            sfxCue = soundBankSFX.GetCue("EnemyWalking");
            sfxCue.Stop(AudioStopOptions.AsAuthored);
            sfxCue = soundBankSFX.GetCue("JetPackEngine");
            sfxCue.Stop(AudioStopOptions.AsAuthored);
            sfxCue = soundBankSFX.GetCue("LaserStart");
            sfxCue.Stop(AudioStopOptions.AsAuthored);
            sfxCue = soundBankSFX.GetCue("PlayerWalking");
            sfxCue.Stop(AudioStopOptions.AsAuthored);

            // Load up all necessary 2D graphics into gameGraphics. (for UI & HUD)
            Texture2D[] gameGraphicsBuild = new Texture2D[53];
            // Slots are addressed by casting GameTextures values, so every value used must be
            // below the array size of 53. The local array is published to gameGraphics only after
            // every load returns, so a failing load leaves the static field as it was.
            gameGraphicsBuild[(int)GameTextures.TitleLogo] = Content.Load<Texture2D>("Graphics\\TitleLogo");
            gameGraphicsBuild[(int)GameTextures.GameOverText] = Content.Load<Texture2D>("Graphics\\GameOverText");
            gameGraphicsBuild[(int)GameTextures.HUDHealthBG] = Content.Load<Texture2D>("Graphics\\HUDHealthBG");
            gameGraphicsBuild[(int)GameTextures.HUDLaserFill] = Content.Load<Texture2D>("Graphics\\HUDLaserFill");
            gameGraphicsBuild[(int)GameTextures.HUDLaserShape] = Content.Load<Texture2D>("Graphics\\HUDLaserShape");
            gameGraphicsBuild[(int)GameTextures.HUDPlasmaFill] = Content.Load<Texture2D>("Graphics\\HUDPlasmaFill");
            gameGraphicsBuild[(int)GameTextures.HUDPlasmaShape] = Content.Load<Texture2D>("Graphics\\HUDPlasmaShape");
            gameGraphicsBuild[(int)GameTextures.HUDScoreBG] = Content.Load<Texture2D>("Graphics\\HUDScoreBG");
            gameGraphicsBuild[(int)GameTextures.HUDSpreadFill] = Content.Load<Texture2D>("Graphics\\HUDSpreadFill");
            gameGraphicsBuild[(int)GameTextures.HUDSpreadShape] = Content.Load<Texture2D>("Graphics\\HUDSpreadShape");
            gameGraphicsBuild[(int)GameTextures.HUDWeaponActiveBG] = Content.Load<Texture2D>("Graphics\\HUDWeaponActiveBG");
            gameGraphicsBuild[(int)GameTextures.HUDWeaponBG1] = Content.Load<Texture2D>("Graphics\\HUDWeaponBG1");
            gameGraphicsBuild[(int)GameTextures.HUDWeaponBG2] = Content.Load<Texture2D>("Graphics\\HUDWeaponBG2");
            gameGraphicsBuild[(int)GameTextures.HUDWeaponBG3] = Content.Load<Texture2D>("Graphics\\HUDWeaponBG3");
            gameGraphicsBuild[(int)GameTextures.HUDWeaponBG4] = Content.Load<Texture2D>("Graphics\\HUDWeaponBG4");
            gameGraphicsBuild[(int)GameTextures.HUDWeaponBG5] = Content.Load<Texture2D>("Graphics\\HUDWeaponBG5");
            gameGraphicsBuild[(int)GameTextures.HUDHealthFill] = Content.Load<Texture2D>("Graphics\\HUDHealthFill");
            gameGraphicsBuild[(int)GameTextures.WhitePixel] = Content.Load<Texture2D>("Graphics\\WhitePixel");
            gameGraphicsBuild[(int)GameTextures.PauseTitle] = Content.Load<Texture2D>("Graphics\\PauseTitle");
            gameGraphicsBuild[(int)GameTextures.PauseResume] = Content.Load<Texture2D>("Graphics\\PauseResume");
            gameGraphicsBuild[(int)GameTextures.PauseExit] = Content.Load<Texture2D>("Graphics\\PauseExit");
            gameGraphicsBuild[(int)GameTextures.PauseQuit] = Content.Load<Texture2D>("Graphics\\PauseQuit");
            gameGraphicsBuild[(int)GameTextures.PauseYes] = Content.Load<Texture2D>("Graphics\\PauseYes");
            gameGraphicsBuild[(int)GameTextures.PauseNo] = Content.Load<Texture2D>("Graphics\\PauseNo");
            gameGraphicsBuild[(int)GameTextures.HUDLaserShapeBuy] = Content.Load<Texture2D>("Graphics\\HUDLaserShapeBuy");
            gameGraphicsBuild[(int)GameTextures.HUDPlasmaShapeBuy] = Content.Load<Texture2D>("Graphics\\HUDPlasmaShapeBuy");
            gameGraphicsBuild[(int)GameTextures.HUDSpreadShapeBuy] = Content.Load<Texture2D>("Graphics\\HUDSpreadShapeBuy");
            gameGraphicsBuild[(int)GameTextures.PauseResumeSelect] = Content.Load<Texture2D>("Graphics\\PauseResumeSelect");
            gameGraphicsBuild[(int)GameTextures.PauseExitSelect] = Content.Load<Texture2D>("Graphics\\PauseExitSelect");
            gameGraphicsBuild[(int)GameTextures.TitleStart] = Content.Load<Texture2D>("Graphics\\TitleStart");
            gameGraphicsBuild[(int)GameTextures.TitleStartSelect] = Content.Load<Texture2D>("Graphics\\TitleStartSelect");
            gameGraphicsBuild[(int)GameTextures.TitleExit] = Content.Load<Texture2D>("Graphics\\TitleExit");
            gameGraphicsBuild[(int)GameTextures.TitleExitSelect] = Content.Load<Texture2D>("Graphics\\TitleExitSelect");
            gameGraphicsBuild[(int)GameTextures.HUDIconPlasma] = Content.Load<Texture2D>("Graphics\\HUDIconPlasma");
            gameGraphicsBuild[(int)GameTextures.HUDIconSpread] = Content.Load<Texture2D>("Graphics\\HUDIconSpread");
            gameGraphicsBuild[(int)GameTextures.HUDIconLaser] = Content.Load<Texture2D>("Graphics\\HUDIconLaser");
            gameGraphicsBuild[(int)GameTextures.HUDHealthHurt1] = Content.Load<Texture2D>("Graphics\\HUDHealthHurt1");
            gameGraphicsBuild[(int)GameTextures.HUDHealthHurt2] = Content.Load<Texture2D>("Graphics\\HUDHealthHurt2");
            gameGraphicsBuild[(int)GameTextures.HUDHealthHurt3] = Content.Load<Texture2D>("Graphics\\HUDHealthHurt3");
            gameGraphicsBuild[(int)GameTextures.HUDIconHealth] = Content.Load<Texture2D>("Graphics\\HUDIconHealth");
            gameGraphicsBuild[(int)GameTextures.PauseYesSelect] = Content.Load<Texture2D>("Graphics\\PauseYesSelect");
            gameGraphicsBuild[(int)GameTextures.PauseNoSelect] = Content.Load<Texture2D>("Graphics\\PauseNoSelect");
            gameGraphicsBuild[(int)GameTextures.StageClearText] = Content.Load<Texture2D>("Graphics\\StageClearText");
            gameGraphicsBuild[(int)GameTextures.LoadingText] = Content.Load<Texture2D>("Graphics\\LoadingText");
            gameGraphicsBuild[(int)GameTextures.StageClearHeader] = Content.Load<Texture2D>("Graphics\\StageClearHeader");
            gameGraphicsBuild[(int)GameTextures.StageClearInitial] = Content.Load<Texture2D>("Graphics\\StageClearInitial");
            gameGraphicsBuild[(int)GameTextures.StageClearEnemy] = Content.Load<Texture2D>("Graphics\\StageClearEnemy");
            gameGraphicsBuild[(int)GameTextures.StageClearSpread] = Content.Load<Texture2D>("Graphics\\StageClearSpread");
            gameGraphicsBuild[(int)GameTextures.StageClearLaser] = Content.Load<Texture2D>("Graphics\\StageClearLaser");
            gameGraphicsBuild[(int)GameTextures.StageClearAmmo] = Content.Load<Texture2D>("Graphics\\StageClearAmmo");
            gameGraphicsBuild[(int)GameTextures.StageClearHealth] = Content.Load<Texture2D>("Graphics\\StageClearHealth");
            gameGraphicsBuild[(int)GameTextures.StageClearTotal] = Content.Load<Texture2D>("Graphics\\StageClearTotal");
            gameGraphicsBuild[(int)GameTextures.TitleJetpack] = Content.Load<Texture2D>("Graphics\\TitleJetpack");

            gameGraphics = gameGraphicsBuild;

            // Load in the animations
            SpriteAnimationSequence[][] gameAnimationsBuild = new SpriteAnimationSequence[1][];
            // The outer array has one slot per ObjectAnimations value; its size of 1 holds only
            // the Player entry, so Player must map to index 0. That entry holds all of the
            // player's sequences.
            gameAnimationsBuild[(int)ObjectAnimations.Player] = FileReader.LoadSpriteAnimation("WELTEVIA.Graphics.PlayerAnimations.xml");
            gameAnimations = gameAnimationsBuild;

            // Load in the spritesheets
            SpriteSheet[] spriteSheetsTemp = new SpriteSheet[1];
            // .Value throws if LoadSpriteSheet returns no sheet, so a missing player sprite sheet
            // stops loading here.
            spriteSheetsTemp[(int)ObjectAnimations.Player] = FileReader.LoadSpriteSheet(Content, "WELTEVIA.Graphics.PlayerSpritesheet.xml").Value;
            spriteSheets = spriteSheetsTemp;

            scoreDigits = Content.Load<SpriteFont>("Graphics\\HUDScoreFont");
            scoreDigitsRed = Content.Load<SpriteFont>("Graphics\\HUDScoreFontRed");
            scoreDigitsGreen = Content.Load<SpriteFont>("Graphics\\HUDScoreFontGreen");
        }

        /// <summary>
        /// Initialize - Anything that isn't graphics related and needs to call before LoadContent();
        /// </summary>
        protected override void Initialize()
        {
            // XNA's base Initialize sets up the graphics device and calls LoadContent, so
            // LoadResources runs from inside this call.
            base.Initialize();
        }

        /// <summary>
        /// LoadContent - Allows for loading of any additional graphics resources.
        /// </summary>
        protected override void LoadContent()
        {
            // Load resources
            this.LoadResources();
        }

        /// <summary>
        /// UnloadContent - Unloading any content that was assigned to this game.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Update - Manages code that updates game logic, does NOT handle drawing.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            // The private clock keeps its own running total but takes XNA's elapsed step; screens
            // and the level read this clock rather than the parameter.
            this.gameTime = new GameTime(this.gameTime.TotalGameTime + gameTime.ElapsedGameTime, gameTime.ElapsedGameTime);

            // XACT needs this once per frame to advance cue playback and to apply category volume
            // changes.
            audioEngine.Update();

            // Each case steps the active screen and, once it reports done, drops it and builds the
            // next state's object in the same Update, so the next screen's constructor runs on the
            // frame its predecessor finishes.
            switch (gameState)
            {
                case GameState.TeamLogos:
                    // Nothing creates the first screen before Update, so the logo screen is built
                    // here on first entry; the later cases expect their object to exist already.
                    if (gameStateClass == null)
                    {
                        //Assign the gamestateclass
                        gameStateClass = new TeamLogos(Content, GraphicsDevice, this.gameTime);
                    }

                    if (gameStateClass != null)
                    {
                        gameStateClass.Update(this.gameTime, menuInput);
                    }

                    // When the logos finish, the intro cutscene is built at once from the content
                    // manager and the graphics device.
                    if (gameStateClass.gameStateDone == true)
                    {
                        gameStateClass = null;

                        gameState = GameState.IntroCutscene;

                        //Assign the gamestateclass
                        gameStateClass = new IntroCutscene(Content, GraphicsDevice);
                    }
                    break;
                case GameState.IntroCutscene:
                    if (gameStateClass != null)
                    {
                        gameStateClass.Update(this.gameTime, menuInput);
                    }

                    if (gameStateClass.gameStateDone == true)
                    {
                        // Volumes are applied here, as the title screen starts: with volumeSFX 80
                        // and volumeBGM 100, Default is set to 0.8 and Music to 1.0.
                        AudioCategory audio = audioEngine.GetCategory("Default");
                        audio.SetVolume(Game1.volumeSFX / 100f);
                        AudioCategory music = audioEngine.GetCategory("Music");
                        music.SetVolume(Game1.volumeBGM / 100f);

                        gameStateClass = null;

                        gameState = GameState.TitleScreen;

                        //Assign the gamestateclass
                        gameStateClass = new TitleScreen(GraphicsDevice, audioEngine);
                    }
                    break;
                case GameState.TitleScreen:
                    if (gameStateClass != null)
                    {
                        gameStateClass.Update(this.gameTime, menuInput);
                    }

                    if (gameStateClass.gameStateDone == true)
                    {
                        // gameState follows the title screen's choice. For ExitGame the title
                        // object is kept, and the next Update reaches the ExitGame case, which
                        // calls Exit.
                        gameState = (gameStateClass as TitleScreen).nextGameState;

                        switch ((gameStateClass as TitleScreen).nextGameState)
                        {
                            case GameState.ExitGame:
                                break;
                            case GameState.LoadingLevel:
                                // Starting from the title always restarts at level 1.
                                levelNumber = 1;
                                gameStateClass = null;
                                gameStateClass = new LoadingScreen(GraphicsDevice);
                                break;
                        }
                    }
                    break;
                case GameState.LoadingLevel:
                    if (gameStateClass != null)
                    {
                        gameStateClass.Update(this.gameTime, menuInput);
                    }

                    if (gameStateClass.gameStateDone == true)
                    {
                        // Level input is built fresh from the game bindings in the same order as
                        // the menu wrapper: keyboard sources first, then the pad family chosen by
                        // xInput.
                        List<PlayerInput> inputs = new List<PlayerInput>();

                        for (int i = 0; i < keyboardInputGame.Count; i++)
                        {
                            inputs.Add(new KeyboardSource(keyboardInputGame[i]));
                        }

                        if (xInput == true)
                        {
                            for (int i = 0; i < xInputGame.Count; i++)
                            {
                                inputs.Add(new GamePadSource(xInputIndex, xInputGame[i]));
                            }
                        }
                        else
                        {
                            for (int i = 0; i < directInputGame.Count; i++)
                            {
                                inputs.Add(new DIGamepadSource(directInputGame[i], this.Window.Handle, directInputIndex));
                            }
                        }
                        InputWrapper levelInput = new InputWrapper(inputs.ToArray());

                        // One player at (320, -100) with zero speed, using the shared player sheet
                        // and animations; it is stored as an array because the PreparePlayer loop,
                        // LoadLevel and StageClear all take the whole player list.
                        playerSprite = new Player[] { new Player(levelInput, new Vector2(320f, -100f), new Vector2(0f, 0f), 100, spriteSheets[(int)ObjectAnimations.Player], gameAnimations[(int)ObjectAnimations.Player], GraphicsDevice, 0) };

                        // Each level number needs its own case here, which prepares the players
                        // and loads that level's file.
                        switch (levelNumber)
                        {
                            case 1:
                                for (int i = 0; i < playerSprite.GetLength(0); i++)
                                {
                                    playerSprite[i].PreparePlayer(1);
                                }
                                currentLevel = FileReader.LoadLevel(GraphicsDevice, Services, "WELTEVIA.Levels.LevelForrest.xml", playerSprite, audioEngine);
                                break;
                        }
                        // Besides the game input its players carry, the level is also given the
                        // shared menu wrapper.
                        currentLevel.menuInput = menuInput;
                        gameState = GameState.InsideLevel;
                    }
                    break;
                case GameState.InsideLevel:
                    if (currentLevel != null)
                    {
                        // The level receives the private clock by ref, so any change it makes to
                        // the clock is what later screens see.
                        currentLevel.UpdateLevel(ref this.gameTime);
                        if (currentLevel.exitLevel == true)
                        {
                            // Sounds are stopped before the outcome is checked, so no level cue
                            // keeps playing into the next screen.
                            currentLevel.StopAllSounds();
                            // levelWon is checked before playersDead, so a level that reports both
                            // goes to the score count; a level that exits with neither flag
                            // returns to the title.
                            if (currentLevel.levelWon == true)
                            {
                                gameStateClass = null;
                                gameState = GameState.CountScore;
                                // StageClear receives the same player objects, so it reads their
                                // final state from this level.
                                gameStateClass = new StageClear(GraphicsDevice, playerSprite);
                            }
                            else if (currentLevel.playersDead == true)
                            {
                                gameState = GameState.GameOverScreen;
                                gameStateClass = null;
                                gameStateClass = new GameOverScreen(GraphicsDevice);
                            }
                            else
                            {
                                gameStateClass = null;
                                gameState = GameState.TitleScreen;
                                gameStateClass = new TitleScreen(GraphicsDevice, audioEngine);
                            }
                            // Clearing currentLevel makes Draw skip the level, and the static
                            // pause flag is reset so a pause left set inside the level does not
                            // carry over.
                            currentLevel = null;
                            gamePaused = false;
                        }
                    }
                    break;
                case GameState.CountScore:
                    if (gameStateClass != null)
                    {
                        gameStateClass.Update(this.gameTime, menuInput);
                    }

                    if (gameStateClass.gameStateDone == true)
                    {
                        // For example, after level 1 with numLevels 1, levelNumber becomes 2 and
                        // fails the <= test, so the ending plays; otherwise a LoadingScreen leads
                        // into the next level.
                        levelNumber = levelNumber + 1;
                        if (levelNumber <= numLevels)
                        {
                            gameState = GameState.LoadingLevel;
                            gameStateClass = null;
                            gameStateClass = new LoadingScreen(GraphicsDevice);
                        }
                        else
                        {
                            gameState = GameState.EndingScreen;
                            gameStateClass = null;
                            gameStateClass = new EndingScreen(GraphicsDevice);
                        }
                    }
                    break;
                case GameState.EndingScreen:
                    if (gameStateClass != null)
                    {
                        gameStateClass.Update(this.gameTime, menuInput);
                    }

                    // The ending and game over screens both return to a newly built title screen.
                    if (gameStateClass.gameStateDone == true)
                    {
                        gameStateClass = null;
                        gameState = GameState.TitleScreen;
                        gameStateClass = new TitleScreen(GraphicsDevice, audioEngine);
                    }
                    break;
                case GameState.GameOverScreen:
                    if (gameStateClass != null)
                    {
                        gameStateClass.Update(this.gameTime, menuInput);
                    }

                    if (gameStateClass.gameStateDone == true)
                    {
                        gameStateClass = null;
                        gameState = GameState.TitleScreen;
                        gameStateClass = new TitleScreen(GraphicsDevice, audioEngine);
                    }
                    break;
                case GameState.ExitGame:
                    this.Exit();
                    break;
                default:
                    break;
            }

            base.Update(gameTime);
        }

        /// <summary>
        /// Draw - Manages code that handles drawing
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            // Screens draw one elapsed step after the last update, which is how far sprite
            // animations advance; the clock is put back after, so only Update moves it.
            GameTime updateTime = this.gameTime;
            this.gameTime = new GameTime(this.gameTime.TotalGameTime + gameTime.ElapsedGameTime, gameTime.ElapsedGameTime);
            // The screen is cleared to black before any state draws, so ExitGame and any unlisted
            // state show a black frame.
            GraphicsDevice.Clear(Color.Black);

            // Every screen object is drawn with the same 1280 by 720 size, while the level draws
            // itself through DrawLevel with only the clock.
            switch (gameState)
            {
                case GameState.TeamLogos:
                    if (gameStateClass != null)
                    {
                        gameStateClass.Draw(this.gameTime, new Vector2(windowWidth, windowHeight));
                    }
                    break;
                case GameState.IntroCutscene:
                    if (gameStateClass != null)
                    {
                        gameStateClass.Draw(this.gameTime, new Vector2(windowWidth, windowHeight));
                    }
                    break;
                case GameState.TitleScreen:
                    if (gameStateClass != null)
                    {
                        gameStateClass.Draw(this.gameTime, new Vector2(windowWidth, windowHeight));
                    }
                    break;
                case GameState.LoadingLevel:
                    if (gameStateClass != null)
                    {
                        gameStateClass.Draw(this.gameTime, new Vector2(windowWidth, windowHeight));
                    }
                    break;
                case GameState.InsideLevel:
                    if (currentLevel != null)
                    {
                        currentLevel.DrawLevel(this.gameTime);
                    }
                    break;
                case GameState.CountScore:
                    if (gameStateClass != null)
                    {
                        gameStateClass.Draw(this.gameTime, new Vector2(windowWidth, windowHeight));
                    }
                    break;
                case GameState.EndingScreen:
                    if (gameStateClass != null)
                    {
                        gameStateClass.Draw(this.gameTime, new Vector2(windowWidth, windowHeight));
                    }
                    break;
                case GameState.GameOverScreen:
                    if (gameStateClass != null)
                    {
                        gameStateClass.Draw(this.gameTime, new Vector2(windowWidth, windowHeight));
                    }
                    break;
                case GameState.ExitGame:
                    break;
                default:
                    break;
            }

            base.Draw(gameTime);
            // For example, with a total of 10.000 s and steps of 1/60 s, the screens draw at about
            // 10.017 s and the clock returns to 10.000 s for the next Update.
            this.gameTime = updateTime;
        }
    }
}
