/*
 * Drives InputWrapper with a HeldKeys source to check two rules: a key reads KeyStatus.JustPressed
 * only on the first update it is held, and a key already held when Player.LockControls(2) is
 * applied does not read as a new press.
 */
using AlienInvasion.LevelFunctions;
using AlienInvasion.PlayerFunctions;
using InputFunctions;
using Microsoft.Xna.Framework;
using Xunit;

namespace Game.Tests
{
    public class InputRulesTests
    {
        /// <summary>
        /// A source whose keys the test holds or releases.
        /// </summary>
        private class HeldKeys : PlayerInput
        {
            public bool[] held = new bool[numKeys];

            public override void UpdateState()
            {
                // Counts held updates and resets on release: holding for three updates gives 1, 2,
                // 3, and releasing gives 0.
                for (int i = 0; i < numKeys; i++)
                    inputTimers[i] = held[i] ? inputTimers[i] + 1 : 0;
            }
        }

        [Fact]
        public void PressIsJustPressedOnlyOnItsFirstUpdate()
        {
            HeldKeys keys = new HeldKeys();
            InputWrapper menuInput = new InputWrapper(new PlayerInput[] { keys });

            keys.held[(int)MenuKeyIndex.PauseKey] = true;
            menuInput.UpdateState();
            Assert.Equal(KeyStatus.JustPressed, menuInput[MenuKeyIndex.PauseKey]);
            menuInput.UpdateState();
            // The second held update reads 2.
            Assert.NotEqual(KeyStatus.JustPressed, menuInput[MenuKeyIndex.PauseKey]);

            keys.held[(int)MenuKeyIndex.PauseKey] = false;
            // One released update resets the timer to 0, so the next press reads 1 again.
            menuInput.UpdateState();
            keys.held[(int)MenuKeyIndex.PauseKey] = true;
            menuInput.UpdateState();
            Assert.Equal(KeyStatus.JustPressed, menuInput[MenuKeyIndex.PauseKey]);
        }

        [Fact]
        public void KeyHeldThroughResumeIsNotANewPress()
        {
            HeldKeys keys = new HeldKeys();
            InputWrapper levelInput = new InputWrapper(new PlayerInput[] { keys });
            Player player = new Player(levelInput, Vector2.Zero, Vector2.Zero, 100, null, null, null, 0);

            keys.held[(int)KeyIndex.JumpKey] = true;
            // Level locks the controls at 2 when the pause menu resumes.
            player.LockControls(2);
            levelInput.UpdateState();
            // The jump timer is read on the first update after the lock, with the key held
            // throughout.
            Assert.NotEqual(KeyStatus.JustPressed, levelInput[KeyIndex.JumpKey]);
        }
    }
}
