using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using AlienInvasion;
using AlienInvasion.FileTypes;
using AlienInvasion.GameCore;
using AlienInvasion.LevelFunctions;
using AlienInvasion.PlayerFunctions;
using AlienInvasion.SpriteCollection;
using AlienInvasion.SpriteFunctions;
using InputFunctions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The level LevelForrest and the data it names, played through Game1 and the level's own
    /// classes. Game1 runs one real frame (graphics, content, sound banks), then is stepped at the
    /// fixed 1/60 s update it is built for, drawing each frame as the run loop does.
    /// </summary>
    [Collection("Game1")]
    public class LevelTests
    {
        private const string LevelName = "WELTEVIA.Levels.LevelForrest.xml";
        private static readonly TimeSpan Frame = TimeSpan.FromTicks(166666);

        /// <summary>
        /// A source whose keys the test holds or releases.
        /// </summary>
        private class HeldKeys : PlayerInput
        {
            public bool[] held = new bool[numKeys];

            public override void UpdateState()
            {
                for (int i = 0; i < numKeys; i++)
                    inputTimers[i] = held[i] ? inputTimers[i] + 1 : 0;
            }
        }

        private class LevelGame : Game1
        {
            /// <summary>
            /// Every game made stays referenced: one finalized while the next runs takes the
            /// graphics driver down with it.
            /// </summary>
            private static readonly List<LevelGame> made = new List<LevelGame>();
            public readonly HeldKeys menuKeys = new HeldKeys();
            public readonly List<GameState> states = new List<GameState>();

            public LevelGame()
            {
                // MonoGame takes the first thread that used it for its UI thread, and xunit may run
                // each test on another thread: the game is made and stepped on this test's thread.
                typeof(Microsoft.Xna.Framework.Game).Assembly.GetType("Microsoft.Xna.Framework.Threading")
                    .GetField("_mainThreadId", BindingFlags.Static | BindingFlags.NonPublic)
                    .SetValue(null, Environment.CurrentManagedThreadId);
                // The menu input Game1 hands to every screen and to the level reads these keys.
                Set(this, "menuInput", new InputWrapper(new PlayerInput[] { menuKeys }));
                // Not disposed: MonoGame's Game.Dispose closes OpenAL for the rest of the process.
                made.Add(this);
                // The agents fire at random: a fixed seed makes every run of a test play the same.
                typeof(Sprite).GetField("randomGenerator", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, new Random(1));
                // The software renderer draws each frame in full when the next game starts: a small
                // back buffer keeps that cheap, while the game still draws its 1280x720 view.
                GraphicsDeviceManager graphics = (GraphicsDeviceManager)Services.GetService(typeof(IGraphicsDeviceManager));
                graphics.PreferredBackBufferWidth = 64;
                graphics.PreferredBackBufferHeight = 36;
                RunOneFrame();
            }

            public static AudioEngine Audio { get { return audioEngine; } }
            public GameState State { get { return gameState; } }
            public Level CurrentLevel { get { return (Level)Get(this, "currentLevel"); } }
            public Player ThePlayer { get { return ((Player[])Get(this, "playerSprite"))[0]; } }

            public void LoadLevel()
            {
                gameState = GameState.LoadingLevel;
                gameStateClass = new LoadingScreen(GraphicsDevice);
                StepUntil(() => gameState == GameState.InsideLevel, 10);
            }

            public void Step()
            {
                GameTime frame = new GameTime(TimeSpan.Zero, Frame);
                Update(frame);
                Draw(frame);
                if (states.Count == 0 || states[states.Count - 1] != gameState)
                    states.Add(gameState);
            }

            /// <summary>
            /// Cues play in real time, so past maxSteps the steps keep a real frame's pace for up
            /// to 15 seconds, while a jingle the game waits for runs out.
            /// </summary>
            public void StepUntil(Func<bool> done, int maxSteps)
            {
                Stopwatch clock = Stopwatch.StartNew();
                for (int i = 0; !done() && (i < maxSteps || clock.Elapsed.TotalSeconds < 15); i++)
                {
                    Step();
                    if (i >= maxSteps)
                        System.Threading.Thread.Sleep(16);
                }
            }

            public void Steps(int count)
            {
                for (int i = 0; i < count; i++)
                    Step();
            }

            public void Press(MenuKeyIndex key)
            {
                menuKeys.held[(int)key] = true;
                Step();
                menuKeys.held[(int)key] = false;
                Step();
            }
        }

        private static object Get(object owner, string field)
        {
            return Field(owner.GetType(), field).GetValue(owner);
        }

        private static void Set(object owner, string field, object value)
        {
            Field(owner.GetType(), field).SetValue(owner, value);
        }

        private static FieldInfo Field(Type type, string name)
        {
            FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            return field ?? Field(type.BaseType, name);
        }

        [Fact]
        public void LoadingOpensTheLevelAndThePlayerJumpsOutOntoTheGroundWithItsHud()
        {
            LevelGame game = new LevelGame();
            // Loaded where the decimal separator is a comma: the level file's numbers still read.
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            game.LoadLevel();
            CultureInfo.CurrentCulture = culture;
            Player player = game.ThePlayer;
            game.StepUntil(() => player.playerReady, 400);
            // One frame drawn full size, with the depth buffer the game asks for.
            RenderTarget2D view = new RenderTarget2D(game.GraphicsDevice, 1280, 720, false, SurfaceFormat.Color, game.GraphicsDevice.PresentationParameters.DepthStencilFormat);
            game.GraphicsDevice.SetRenderTarget(view);
            game.Step();
            game.GraphicsDevice.SetRenderTarget(null);
            Func<int, int, Color> pixel = (x, y) =>
            {
                Color[] data = new Color[1];
                view.GetData(0, new Rectangle(x, y, 1, 1), data, 0, 1);
                return data[0];
            };

            // Drawn in priority order: the player's body (hurt, if the agent's first shot has just
            // hit) over the ship layer, the ground layer over the sky, and the HUD's health bar on
            // top.
            Assert.Contains(pixel(240 + 80, 640 - 50), new[] { new Color(40, 90, 200), new Color(220, 60, 60) });
            Assert.Equal(new Color(96, 64, 40), pixel(100, 700));
            Assert.Equal(new Color(110, 160, 220), pixel(640, 300));
            Assert.Equal(new Color(5, 230, 232), pixel(200, 40));
            Assert.Equal(GameState.InsideLevel, game.State);
            Assert.True(player.playerReady);
            Assert.True((bool)Get(game.CurrentLevel, "playersReady"));
            // On its spawn column, its feet (151 below its position) on the ground, whose top is
            // row 20 of the collision map.
            Assert.Equal(new Vector2(240, 20 * 32 - 151), (Vector2)Get(player, "spritePosition"));
            Assert.Equal(new Vector2(0.1f), (Vector2)Get(((LevelLayer[])Get(game.CurrentLevel, "levelLayers"))[1], "layerSpeed"));
        }

        /// <summary>
        /// A player that the test's keys drive, made as Game1 makes it.
        /// </summary>
        private static Player NewPlayer(LevelGame game, HeldKeys keys, int health)
        {
            return new Player(new InputWrapper(new PlayerInput[] { keys }), new Vector2(320f, -100f), Vector2.Zero, health,
                Game1.spriteSheets[0], Game1.gameAnimations[(int)ObjectAnimations.Player], game.GraphicsDevice, 0);
        }

        /// <summary>
        /// Updates and draws the level as Game1 does: the clock advances at the update, and the
        /// draw sees it one step on.
        /// </summary>
        private static void Run(Level level, ref GameTime time, int updates)
        {
            for (int i = 0; i < updates; i++)
            {
                time = new GameTime(time.TotalGameTime + Frame, Frame);
                level.UpdateLevel(ref time);
                level.DrawLevel(new GameTime(time.TotalGameTime + Frame, Frame));
            }
        }

        private static void Hold(HeldKeys keys, KeyIndex key, bool held)
        {
            keys.held[(int)key] = held;
        }

        /// <summary>
        /// A press and release, each seen by one update of a player out of any level.
        /// </summary>
        private static void Press(Player player, HeldKeys keys, KeyIndex key)
        {
            for (int i = 0; i < 2; i++)
            {
                Hold(keys, key, i == 0);
                player.UpdatePlayer(new GameTime(TimeSpan.FromSeconds(1), Frame), new List<Sprite>(), Vector2.Zero, new Vector2(1280, 720), null);
            }
        }

        [Fact]
        public void JumpingShotsKillTheStandingAgentForScoreAndTheCameraMovesOn()
        {
            LevelGame game = new LevelGame();
            HeldKeys keys = new HeldKeys();
            Player player = NewPlayer(game, keys, 100);
            player.PreparePlayer(1);
            Level level = FileReader.LoadLevel(game.GraphicsDevice, game.Services, LevelName, new[] { player }, LevelGame.Audio);
            level.menuInput = new InputWrapper(new PlayerInput[] { new HeldKeys() });
            GameTime time = new GameTime();
            Run(level, ref time, 310);

            // The agent stands on the platform above and to the right: face it, jump and fire on
            // the way up, until it falls.
            for (int jump = 0; jump < 30 && player.playerScore == 0; jump++)
            {
                Hold(keys, KeyIndex.RightKey, true);
                Run(level, ref time, 2);
                Hold(keys, KeyIndex.RightKey, false);
                Run(level, ref time, 20);
                Hold(keys, KeyIndex.JumpKey, true);
                for (int shot = 0; shot < 3; shot++)
                {
                    Run(level, ref time, 5);
                    Hold(keys, KeyIndex.ShootWeapon, true);
                    Run(level, ref time, 1);
                    Hold(keys, KeyIndex.ShootWeapon, false);
                }
                Hold(keys, KeyIndex.JumpKey, false);
                Run(level, ref time, 40);
            }
            Run(level, ref time, 60);

            Assert.Equal(LuaDebug.agentScore, player.playerScore);
            Assert.True(((Vector2)Get(level, "cameraPos")).X > 0);
            level.StopAllSounds();
        }

        [Fact]
        public void ScoreBuysTheSpreadGunTheLaserHealthAndAmmo()
        {
            LevelGame game = new LevelGame();
            HeldKeys keys = new HeldKeys();
            Player player = NewPlayer(game, keys, 50);
            player.PreparePlayer(0);
            player.playerReady = true;
            player.GetScore(6000);

            Press(player, keys, KeyIndex.ShootWeapon);
            Press(player, keys, KeyIndex.WeaponBuy);      // refills the plasma gun it has just fired
            Press(player, keys, KeyIndex.Weapon2);
            Press(player, keys, KeyIndex.WeaponBuy);
            Press(player, keys, KeyIndex.Weapon3);
            Press(player, keys, KeyIndex.WeaponBuy);
            Press(player, keys, KeyIndex.PowerupHealth);

            Assert.Equal(6000 - LuaDebug.powerupAmmoCost - LuaDebug.powerupSpreadCost - LuaDebug.powerupLaserCost - LuaDebug.powerupHealthCost, player.playerScore);
            Assert.IsType<LaserWeapon>(Get(player, "activeWeapon"));
            Assert.IsType<SpreadGunWeapon>(((Weapon[])Get(player, "weaponInventory"))[1]);
            Assert.Equal(75f, (float)Get(player, "spriteHealth"));
            Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { Player.scoreList[2].scoreCounter, Player.scoreList[3].scoreCounter, Player.scoreList[4].scoreCounter, Player.scoreList[5].scoreCounter });
        }

        [Fact]
        public void PauseMenuResumesAndExitsToTheTitleAfterYes()
        {
            LevelGame game = new LevelGame();
            game.LoadLevel();

            game.Press(MenuKeyIndex.PauseKey);
            Assert.True(Game1.gamePaused);
            game.Press(MenuKeyIndex.ConfirmKey);    // Resume
            Assert.False(Game1.gamePaused);

            game.Press(MenuKeyIndex.PauseKey);
            game.Press(MenuKeyIndex.DownKey);
            game.Press(MenuKeyIndex.ConfirmKey);    // Exit level
            game.Press(MenuKeyIndex.DownKey);
            game.Press(MenuKeyIndex.ConfirmKey);    // No: back to the pause menu
            Assert.Equal(GameState.InsideLevel, game.State);
            game.Press(MenuKeyIndex.DownKey);
            game.Press(MenuKeyIndex.ConfirmKey);
            game.Press(MenuKeyIndex.ConfirmKey);    // Yes
            game.Step();

            Assert.Equal(GameState.TitleScreen, game.State);
            Assert.False(Game1.gamePaused);
        }

        [Fact]
        public void TheScriptsLastStepWinsThroughStageClearTallyAndEndingToTheTitle()
        {
            LevelGame game = new LevelGame();
            game.LoadLevel();
            Level level = game.CurrentLevel;
            game.StepUntil(() => game.ThePlayer.playerReady, 400);
            Set(level, "autoScrollStep", ((CameraElement[])Get(level, "autoScroll")).Length - 1);

            // The player blinks from a hit up to the update that clears the stage, and is shown.
            game.StepUntil(() => { Set(game.ThePlayer, "flashTimer", 3); return level.levelWon; }, 200);
            Assert.True(level.levelWon);
            Assert.False((bool)Get(game.ThePlayer, "spriteInvisible"));
            game.StepUntil(() => game.State == GameState.TitleScreen, 2000);

            Assert.Equal(new[] { GameState.LoadingLevel, GameState.InsideLevel, GameState.CountScore, GameState.EndingScreen, GameState.TitleScreen }, game.states.ToArray());
        }

        [Fact]
        public void LosingAllHealthShowsGameOverThenTheTitle()
        {
            LevelGame game = new LevelGame();
            game.LoadLevel();
            Set(game.ThePlayer, "spriteHealth", 0f);

            game.StepUntil(() => game.State == GameState.GameOverScreen, 600);
            game.Steps(60);
            game.Press(MenuKeyIndex.ConfirmKey);
            game.StepUntil(() => game.State == GameState.TitleScreen, 120);

            Assert.Equal(new[] { GameState.LoadingLevel, GameState.InsideLevel, GameState.GameOverScreen, GameState.TitleScreen }, game.states.ToArray());
        }

        /// <summary>
        /// A small level with a floor at y 320 (row 10 of 12) and the player standing on it at x
        /// 64, ready to play.
        /// </summary>
        private static Level FloorLevel(LevelGame game, Player player, Action<TileType[,]> build, List<SpriteSpawn> spawns, CameraElement[] script, SoundBank bank)
        {
            TileType[,] map = new TileType[12, 40];
            for (int x = 0; x < 40; x++)
                map[10, x] = map[11, x] = TileType.Rectangle;
            if (build != null)
                build(map);
            player.PreparePlayer(0);
            player.playerReady = true;
            player.SetPos(64, 320 - 151, 2);
            Level level = new Level(game.GraphicsDevice, null, new[] { player }, Color.Black, new LevelLayer[0], Vector2.Zero, map, spawns, script, bank, null, null, null, null, 10);
            level.menuInput = new InputWrapper(new PlayerInput[] { new HeldKeys() });
            return level;
        }

        private static float Feet(Player player)
        {
            return ((Vector2)Get(player, "spritePosition")).Y + 151;
        }

        [Fact]
        public void CollisionColoursGiveTheTileKindsThePlayerClimbsIsStoppedByAndJumpsThrough()
        {
            LevelGame game = new LevelGame();
            Level forrest = FileReader.LoadLevel(game.GraphicsDevice, game.Services, LevelName, new[] { NewPlayer(game, new HeldKeys(), 100) }, LevelGame.Audio);
            TileType[,] tiles = (TileType[,])Get(forrest, "collisionMap");
            Assert.Equal(new[] { 28, 160 }, new[] { tiles.GetLength(0), tiles.GetLength(1) });
            Assert.Equal(new[] { TileType.Empty, TileType.Rectangle, TileType.Slope0to32, TileType.Slope32to0, TileType.Above },
                new[] { tiles[10, 0], tiles[20, 0], tiles[19, 44], tiles[18, 51], tiles[15, 20] });

            // A one-tile step with a slope up and down, a wall, and a platform in front of it.
            HeldKeys keys = new HeldKeys();
            Player player = NewPlayer(game, keys, 100);
            Level level = FloorLevel(game, player, map =>
            {
                map[9, 12] = TileType.Slope0to32;
                for (int x = 13; x <= 20; x++)
                    map[9, x] = TileType.Rectangle;
                map[9, 21] = TileType.Slope32to0;
                for (int y = 0; y < 10; y++)
                    map[y, 38] = TileType.Rectangle;
                for (int x = 33; x <= 37; x++)
                    map[5, x] = TileType.Above;
            }, null, null, null);
            GameTime time = new GameTime();
            Run(level, ref time, 10);
            float lowest = Feet(player);
            Hold(keys, KeyIndex.RightKey, true);
            float highest = lowest;
            for (int i = 0; i < 180; i++)
            {
                Run(level, ref time, 1);
                highest = Math.Min(highest, Feet(player));
            }
            Hold(keys, KeyIndex.RightKey, false);
            Run(level, ref time, 30);
            float againstWall = player.spriteHitBox.levelPos.X + 35;
            Hold(keys, KeyIndex.JumpKey, true);
            Run(level, ref time, 60);

            Assert.Equal(320, lowest);
            Assert.Equal(288, highest);                 // up the slope onto the step
            Assert.Equal(38 * 32, againstWall, 1);      // stopped by the wall's side
            Assert.Equal(160, Feet(player));            // up through the platform and onto it
        }

        [Fact]
        public void CameraStepsScrollWaitAndPlayTheLevelsCuesThenTheEndWins()
        {
            LevelGame game = new LevelGame();
            SoundBank bank = new SoundBank(LevelGame.Audio, @"Content\Sound\ForrestSoundBank.xsb");
            WaveBank ambience = new WaveBank(LevelGame.Audio, @"Content\Sound\ForrestAmbience.xwb");
            SpriteAnimationSequence[] enemy = FileReader.LoadSpriteAnimation("WELTEVIA.Levels.EnemyAnimations.xml");
            List<SpriteSpawn> spawns = new List<SpriteSpawn> { new SpriteSpawn(SpriteType.StandingAgent, new Vector2(600, 110), 1, Vector2.Zero, null, enemy, 2, false, 0, 0) };
            CameraElement[] script =
            {
                new CameraElement(CameraAction.WaitPlayer, 0, Vector2.Zero, 0, null),
                new CameraElement(CameraAction.ScrollCamera, 0, new Vector2(64, -32), 1, null),
                new CameraElement(CameraAction.WaitElapsed, 0.5, Vector2.Zero, 0, null),
                new CameraElement(CameraAction.WaitClear, 0, Vector2.Zero, 0, null),
                new CameraElement(CameraAction.PlayAmbience, 0, Vector2.Zero, 0, "ForrestWind"),
                new CameraElement(CameraAction.StopAmbience, 0, Vector2.Zero, 0, "ForrestWind"),
                new CameraElement(CameraAction.PlayMusic, 0, Vector2.Zero, 0, "ForrestBattle"),
                new CameraElement(CameraAction.StopMusic, 0, Vector2.Zero, 0, null),
            };
            Level level = FloorLevel(game, NewPlayer(game, new HeldKeys(), 100), null, spawns, script, bank);
            GameTime time = new GameTime();

            Run(level, ref time, 62);
            Assert.Equal(new Vector2(64, -32), (Vector2)Get(level, "cameraPos"));
            Assert.Equal(2, (int)Get(level, "autoScrollStep"));
            Run(level, ref time, 120);
            Assert.Equal(3, (int)Get(level, "autoScrollStep"));     // the agent still stands
            Assert.False(level.levelWon);
            ((List<Sprite>)Get(level, "spriteList"))[0].spriteKilled = true;
            Run(level, ref time, 6);

            Assert.True(level.levelWon);
            level.StopAllSounds();
        }

        [Fact]
        public void RefusedPurchasesCostNothing()
        {
            LevelGame game = new LevelGame();
            HeldKeys keys = new HeldKeys();
            Player player = NewPlayer(game, keys, 100);
            player.PreparePlayer(0);
            player.playerReady = true;
            player.GetScore(LuaDebug.powerupSpreadCost - 1);

            Press(player, keys, KeyIndex.PowerupHealth);  // health is full
            Press(player, keys, KeyIndex.WeaponBuy);      // the plasma gun is full
            Press(player, keys, KeyIndex.Weapon2);
            Press(player, keys, KeyIndex.WeaponBuy);      // one short of the spread gun

            Assert.Equal(LuaDebug.powerupSpreadCost - 1, player.playerScore);
            Assert.Null(((Weapon[])Get(player, "weaponInventory"))[1]);
        }

        [Fact]
        public void WalkingAgentsTurnBackAtWalls()
        {
            LevelGame game = new LevelGame();
            SpriteAnimationSequence[] enemy = FileReader.LoadSpriteAnimation("WELTEVIA.Levels.EnemyAnimations.xml");
            List<SpriteSpawn> spawns = new List<SpriteSpawn>
            {
                new SpriteSpawn(SpriteType.BaseAgent, new Vector2(800, 110), 1, new Vector2(-100, 0), null, enemy, 2, false, 0, 0),
                new SpriteSpawn(SpriteType.RunningAgent, new Vector2(800, 110), 1, new Vector2(-300, 0), null, enemy, 2, false, 0, 0),
            };
            // Walls at columns 20 and 30: the agents' hit boxes fit between them from x 592 to 848.
            Level level = FloorLevel(game, NewPlayer(game, new HeldKeys(), 100), map =>
            {
                for (int y = 0; y < 10; y++)
                    map[y, 20] = map[y, 30] = TileType.Rectangle;
            }, spawns, null, null);
            List<Sprite> agents = new List<Sprite>((List<Sprite>)Get(level, "spriteList"));
            float[] lowest = { 800, 800 }, highest = { 800, 800 };
            GameTime time = new GameTime();
            for (int i = 0; i < 300; i++)
            {
                Run(level, ref time, 1);
                for (int a = 0; a < 2; a++)
                {
                    float x = ((Vector2)Get(agents[a], "spritePosition")).X;
                    lowest[a] = Math.Min(lowest[a], x);
                    highest[a] = Math.Max(highest[a], x);
                }
            }

            Assert.All(lowest, x => Assert.InRange(x, 580, 600));
            Assert.All(highest, x => Assert.InRange(x, 840, 860));
        }

        [Fact]
        public void SpreadShotsLeaveTheirLaunchForTheFlightLoop()
        {
            LevelGame game = new LevelGame();
            HeldKeys keys = new HeldKeys();
            Player player = NewPlayer(game, keys, 100);
            Level level = FloorLevel(game, player, null, new List<SpriteSpawn>(), null, null);
            player.GetScore(LuaDebug.powerupSpreadCost);
            // Late enough for the first shot: a gun fires only once its shot interval has passed.
            GameTime time = new GameTime(TimeSpan.FromSeconds(10), Frame);
            foreach (KeyIndex key in new[] { KeyIndex.Weapon2, KeyIndex.WeaponBuy, KeyIndex.ShootWeapon })
            {
                Hold(keys, key, true);
                Run(level, ref time, 1);
                Hold(keys, key, false);
                Run(level, ref time, 1);
            }
            Run(level, ref time, 6);

            List<Sprite> shots = ((List<Sprite>)Get(level, "spriteList")).FindAll(sprite => sprite is SpreadProjectile);
            Assert.NotEmpty(shots);
            Assert.All(shots, shot => Assert.Equal(17, (int)Get(shot, "spriteState")));
        }

        [Fact]
        public void ALayerFirstDrawnLateStartsItsAnimationAtTheFirstFrame()
        {
            LevelGame game = new LevelGame();
            // Two frames of a second each; past the end it loops from the second.
            SpriteAnimationSequence frames = new SpriteAnimationSequence(2, 1, new[] { new SpriteAnimationFrame(0, 0), new SpriteAnimationFrame(1, 1) });
            Rectangle pixel = new Rectangle(0, 0, 1, 1);
            LevelLayer layer = new LevelLayer(new SpriteSheet(Game1.gameGraphics[(int)GameTextures.WhitePixel], new[] { pixel, pixel }, new[] { Vector2.Zero, Vector2.Zero }),
                frames, new LevelLayer.LayerRepeat(1, 1, 0, 0), Vector2.Zero, Vector2.One, 0, 1.0, false, Vector2.Zero, 0, 0, 0);
            SpriteBatch batch = new SpriteBatch(game.GraphicsDevice);

            // First drawn a minute into the game, as in a level loaded after the menus.
            batch.Begin();
            layer.DrawLayer(new GameTime(TimeSpan.FromSeconds(60), Frame), batch, Vector2.Zero, new Vector2(1280, 720));
            batch.End();

            Assert.Equal(0.0, (double)Get(layer, "elapsedAnimationTime"));
        }

        [Fact]
        public void AnEnemysTouchHurtsOnceUntilTheBlinkingEnds()
        {
            LevelGame game = new LevelGame();
            Player player = NewPlayer(game, new HeldKeys(), 100);
            Level level = FloorLevel(game, player, null, null, null, null);
            GameTime time = new GameTime();
            Run(level, ref time, 2);
            BaseAgent agent = new BaseAgent(new Vector2(40, 320 - 210), Vector2.Zero, 2, null, null, 2);

            player.CollisionTest(agent);
            player.CollisionTest(agent);
            float afterTouch = (float)Get(player, "spriteHealth");
            Run(level, ref time, 100);
            player.CollisionTest(agent);

            Assert.Equal(100 - LuaDebug.enemyTouchDamage, afterTouch);
            Assert.Equal(100 - 2 * LuaDebug.enemyTouchDamage, (float)Get(player, "spriteHealth"));
        }
    }
}
