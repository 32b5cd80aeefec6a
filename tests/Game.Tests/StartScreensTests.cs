using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using AlienInvasion.GameCore;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Game.Tests
{
    [Collection("Game1")]
    public class StartScreensTests
    {
        private const int SdlKeyDown = 0x300, SdlKeyUp = 0x301;

        /// <summary>
        /// SDL_KeyboardEvent inside the 56-byte SDL_Event union: the parts MonoGame reads.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size = 56)]
        private struct SdlKeyEvent
        {
            [FieldOffset(0)] public int type;
            [FieldOffset(12)] public byte state;
            [FieldOffset(20)] public int sym;
        }

        [DllImport("libSDL2-2.0.so.0", EntryPoint = "SDL_PushEvent")]
        private static extern int PushEvent(ref SdlKeyEvent ev);

        private static void Key(int type, Keys key)
        {
            // SDL's key codes: Return is '\r', the arrows are scancodes with bit 30 set.
            int sym = key == Keys.Enter ? 13 : 0x40000051;
            SdlKeyEvent ev = new SdlKeyEvent { type = type, state = (byte)(type == SdlKeyDown ? 1 : 0), sym = sym };
            PushEvent(ref ev);
        }

        /// <summary>
        /// Runs the game as it runs for a player and presses the default menu keys through SDL's
        /// event queue, which MonoGame's run loop turns into the keyboard state the game reads.
        /// Each press comes after 40 updates in the screen that it is meant for, and the key is let
        /// go once an update has seen it down.
        /// </summary>
        private class StartScreensGame : Game1
        {
            private static readonly (GameState state, Keys key)[] script =
            {
                (GameState.TeamLogos, Keys.Enter),      // first logo jumps to the second
                (GameState.TeamLogos, Keys.Enter),      // second logo ends the logos
                (GameState.IntroCutscene, Keys.Enter),  // skips the intro
                (GameState.TitleScreen, Keys.Down),     // cursor from Start to Exit
                (GameState.TitleScreen, Keys.Enter),    // Exit
            };
            public int step, waited, frames;
            private Keys heldKey;
            public List<GameState> states = new List<GameState>();

            public GameState State { get { return gameState; } }

            protected override void Update(GameTime gameTime)
            {
                if (states.Count == 0 || states[states.Count - 1] != gameState)
                    states.Add(gameState);
                if (heldKey != Keys.None)
                {
                    if (Keyboard.GetState().IsKeyDown(heldKey))
                    {
                        Key(SdlKeyUp, heldKey);
                        heldKey = Keys.None;
                    }
                }
                else if (step < script.Length && script[step].state == gameState && ++waited >= 40)
                {
                    heldKey = script[step++].key;
                    waited = 0;
                    Key(SdlKeyDown, heldKey);
                }
                if (++frames > 3000)
                    Exit();
                base.Update(gameTime);
            }
        }

        private static StartScreensGame ran;

        [Fact]
        public void ConfirmAndCursorKeysLeadThroughLogosIntroAndTitleToExit()
        {
            // Not disposed: MonoGame's Game.Dispose closes OpenAL for the rest of the process.
            // Kept referenced: finalized while a later game draws, it crashes the graphics driver.
            StartScreensGame game = ran = new StartScreensGame();
            game.Run();

            Assert.Equal(new[] { GameState.TeamLogos, GameState.IntroCutscene, GameState.TitleScreen, GameState.ExitGame }, game.states);
            Assert.Equal(GameState.ExitGame, game.State);
            // The screens' clock has moved one update's time for each update after the first,
            // which MonoGame runs at time zero.
            GameTime clock = (GameTime)typeof(Game1).GetField("gameTime", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(game);
            Assert.Equal((game.frames - 1) * game.TargetElapsedTime.Ticks, clock.TotalGameTime.Ticks);
        }
    }
}
