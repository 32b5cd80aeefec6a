/*
 * Checks that GamepadDevice opens the attached pad at a given index, reads its buttons, scaled
 * axes and hat angle with their names, rejects missing pads and out-of-range indexes, and reads at
 * rest once the pad is unplugged.
 */
using System;
using System.Linq;
using SDXGamepad;
using SlimDX.DirectInput;
using Xunit;

namespace Libraries.Tests
{
    [Collection("DirectInput")]
    public class GamepadTests : SimulatedPads
    {
        [Fact]
        public void OpensAnAttachedPadAndReadsItsControls()
        {
            DeviceInstance pad = AttachPad();
            pad.State.GetButtons()[2] = true;
            pad.State.X = -5000;
            pad.State.Y = 10000;
            pad.State.Z = 2000;
            pad.State.GetPointOfViewControllers()[0] = 9000;

            GamepadDevice gamepad = new GamepadDevice(null, IntPtr.Zero, 0);

            Assert.Equal("Test Pad", gamepad.GetGamepadName());
            // The pad has four buttons, and only button 2 was pressed.
            Assert.Equal(new[] { false, false, true, false }, Enumerable.Range(0, gamepad.maxButtons).Select(gamepad.GetButton));
            // The rudder reads Z; a slider lies in 0..1, so its centre reads 0.5.
            Assert.Equal(new[] { -0.5f, 1f, 0.2f, 0.5f }, Enumerable.Range(0, gamepad.maxAxes).Select(gamepad.GetAxis));
            // The hat's 9000 reads as 90 degrees.
            Assert.Equal(new[] { 90f }, Enumerable.Range(0, gamepad.maxSwitchesPOV).Select(gamepad.GetSwitchPOV));
            Assert.Equal(new[] { "Button 2", "Y Axis", "Hat" }, new[] { gamepad.GetButtonName(2), gamepad.GetAxisName(1), gamepad.GetSwitchPOVName(0) });
            // An axis the pad lacks, like RotationX, has an empty name; of the two slider values
            // only SliderRight finds the single slider.
            Assert.Equal(new[] { "X Axis", "Y Axis", "Rudder", "", "Slider", "" },
                new[] { DirectInputDefaultValue.X, DirectInputDefaultValue.Y, DirectInputDefaultValue.Z, DirectInputDefaultValue.RotationX,
                        DirectInputDefaultValue.SliderRight, DirectInputDefaultValue.SliderLeft }.Select(gamepad.GetDefaultName));
            // Raw readings divide by 10000: -5000 gives -0.5, 10000 gives 1 and 2000 gives 0.2.
            Assert.Equal(new[] { -0.5f, 1f, 0.2f, 0.5f },
                new[] { DirectInputDefaultValue.X, DirectInputDefaultValue.Y, DirectInputDefaultValue.Z, DirectInputDefaultValue.SliderRight }.Select(gamepad.GetDefaultValue));
        }

        [Fact]
        public void AnIndexPastTheAttachedPadsIsNotFound()
        {
            // With no pad attached even index 0 is not found.
            Assert.Throws<GamepadNotFoundException>(() => new GamepadDevice(null, IntPtr.Zero, 0));
            AttachPad();
            Assert.Throws<GamepadNotFoundException>(() => new GamepadDevice(null, IntPtr.Zero, 1));
            // Button 4 is past the four buttons 0 to 3.
            Assert.Throws<GamepadIndexOutOfRangeException>(() => new GamepadDevice(null, IntPtr.Zero, 0).GetButton(4));
        }

        [Fact]
        public void AnUnpluggedPadReadsAtRest()
        {
            DeviceInstance pad = AttachPad();
            pad.State.GetButtons()[0] = true;
            pad.State.X = 10000;
            pad.State.GetPointOfViewControllers()[0] = 0;
            GamepadDevice gamepad = new GamepadDevice(null, IntPtr.Zero, 0);
            Assert.True(gamepad.GetButton(0));

            DirectInput.Detach(pad);
            // Update reads rest after detaching even though the state still holds the pressed
            // values: button false, axis 0 and a centred hat of -1.
            gamepad.Update();

            Assert.Equal((false, 0f, -1f), (gamepad.GetButton(0), gamepad.GetAxis(0), gamepad.GetSwitchPOV(0)));
        }
    }
}
