/*
 * Checks how DIGamepadSource turns an attached pad's buttons, axes and hat into per-key timers,
 * both read alone and through an InputWrapper. Directions reads the first four keys as U, D, L and
 * R after a single update, so the theories can state which directions a hat angle or stick
 * position presses.
 */
using System;
using System.Linq;
using InputFunctions;
using SlimDX.DirectInput;
using Xunit;

namespace Libraries.Tests
{
    [Collection("DirectInput")]
    public class DIGamepadSourceTests : SimulatedPads
    {
        [Fact]
        public void BoundButtonAxisAndPovDriveTheWrappersTimers()
        {
            DeviceInstance pad = AttachPad();
            // Slots follow KeyIndex order: hat up, nothing, X axis negative and positive, then
            // button 2.
            DIButtonConfig[] config = {
                new DIButtonConfig(DIButtonType.SwitchPOV, 0, null, null, DPadDirection.Up),
                new DIButtonConfig(DIButtonType.None, 0, null, null, null),
                new DIButtonConfig(DIButtonType.Axis, 0, null, StickDirection.Negative, null),
                new DIButtonConfig(DIButtonType.Axis, 0, null, StickDirection.Positive, null),
                new DIButtonConfig(DIButtonType.Button, 2, null, null, null) };
            // As Game1 builds and Level updates it: the wrapper updates its sources.
            InputWrapper input = new InputWrapper(new PlayerInput[] { new DIGamepadSource(config, IntPtr.Zero, 0) });
            pad.State.GetButtons()[2] = true;
            // -6000 is past the negative threshold, so the X-negative slot counts while the
            // positive one stays 0.
            pad.State.X = -6000;
            pad.State.GetPointOfViewControllers()[0] = 0;

            ((PlayerInput)input).UpdateState();
            ((PlayerInput)input).UpdateState();
            // Each update adds one to every held key, so two updates give 2.
            Assert.Equal(new[] { 2, 0, 2, 0, 2 }, Timers(input).Take(5));

            pad.State.GetButtons()[2] = false;
            ((PlayerInput)input).UpdateState();
            // Releasing button 2 drops its timer to 0 at once, while the still-held keys go on to
            // 3.
            Assert.Equal(new[] { 3, 0, 3, 0, 0 }, Timers(input).Take(5));
        }

        [Fact]
        public void APadThatCannotBeOpenedHoldsNothing()
        {
            // No pad is attached, so the source cannot open one.
            DIGamepadSource source = new DIGamepadSource(DefaultConfigs.defaultDIGamepad, IntPtr.Zero, 0);
            source.UpdateState();
            Assert.All(Timers(source), t => Assert.Equal(0, t));
            Assert.Equal("", source.GetGamepadName());
        }

        /// <summary>Each direction covers 92 degrees, so diagonals press two directions.</summary>
        [Theory]
        [InlineData(-1, "")]
        [InlineData(0, "U")]
        [InlineData(4500, "UR")]
        [InlineData(4700, "R")]
        [InlineData(13500, "DR")]
        [InlineData(18000, "D")]
        [InlineData(27000, "L")]
        [InlineData(31500, "UL")]
        [InlineData(35900, "U")]
        public void PovAnglesPressTheDirectionsOfTheirArcs(int pov, string pressed)
        {
            // Arcs reach 4600 hundredths of a degree either side of a direction: 4500 falls in
            // both up and right, 4700 in right alone, 35900 within up, and -1 is the centred hat.
            AttachPad().State.GetPointOfViewControllers()[0] = pov;
            Assert.Equal(pressed, Directions(DefaultConfigs.defaultDIGamepad));
        }

        /// <summary>Default axes press past 0.35 either way; DirectInput's Y grows downward.</summary>
        [Theory]
        [InlineData(0, 0, "")]
        [InlineData(-3500, 3500, "")]
        [InlineData(-3600, 0, "L")]
        [InlineData(3600, 0, "R")]
        [InlineData(0, -10000, "U")]
        [InlineData(0, 10000, "D")]
        public void DefaultAxesPressPastTheThreshold(int x, int y, string pressed)
        {
            DeviceInstance pad = AttachPad();
            pad.State.X = x;
            pad.State.Y = y;
            // Raw values scale by 10000 per unit, so the threshold is 3500: 3500 stays released
            // and 3600 presses.
            Assert.Equal(pressed, Directions(DefaultConfigs.defaultDIGamepadStick));
        }

        private static string Directions(DIButtonConfig[] config)
        {
            DIGamepadSource source = new DIGamepadSource(config, IntPtr.Zero, 0);
            source.UpdateState();
            return string.Concat("UDLR".Where((letter, i) => source[(KeyIndex)i] > 0));
        }

        private static int[] Timers(PlayerInput input)
        {
            return Enumerable.Range(0, PlayerInput.numKeys).Select(i => input[(KeyIndex)i]).ToArray();
        }
    }
}
