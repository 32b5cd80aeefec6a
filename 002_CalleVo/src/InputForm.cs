/*
 * Shows a small dialog that waits up to ten seconds for one press from the input source passed to
 * the constructor and stores it in a public field that the caller reads once the dialog has
 * closed. The runtime type of that source picks the path. A PlayerIndex polls an XNA gamepad. An
 * int opens a DirectInput device with that index when the form is shown. A Keys value polls the
 * keyboard, and any other type closes the dialog at once. waitTimer counts down and closes the
 * form when time runs out, while inputTimer polls every 16 ms and closes it when a press is
 * captured; if nothing is captured, the entry fields keep their initial None or default values.
 */
using System;
using System.Windows.Forms;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using Keys = Microsoft.Xna.Framework.Input.Keys;
using ButtonState = Microsoft.Xna.Framework.Input.ButtonState;

namespace CalleVo
{
    public partial class InputForm : Form
    {
        /// <summary>
        /// Both timers are started here, before the form is displayed; their Tick handlers run on
        /// the form's UI thread, so polling and countdown share elapsedSeconds without locking.
        /// </summary>
        public InputForm(object inputSource)
        {
            InitializeComponent();
            this.inputSource = inputSource;
            waitTimer.Start();
            inputTimer.Start();
        }

        /// <summary>
        /// The DirectInput device is created here rather than in the constructor, when the form has
        /// a window Handle to pass to it.
        /// </summary>
        private void InputForm_Shown(object sender, EventArgs e)
        {
            if (inputSource is int)
            {
                try
                {
                    directInputDevice = new SDXGamepad.GamepadDevice(null, this.Handle, (int)inputSource);
                }
                catch (Exception)
                {
                    // A failed open leaves the field null, and the next input poll sees that and
                    // closes the dialog with directInputEntry still None.
                    directInputDevice = null;
                }
            }
        }

        /// <summary>
        /// Time is counted by adding one timer interval per tick, not by reading a clock, so a late
        /// tick stretches the real wait. With the default 100 ms interval, each tick adds 0.1 s and
        /// the form closes after about 100 ticks.
        /// </summary>
        private void waitTimer_Tick(object sender, EventArgs e)
        {
            elapsedSeconds += waitTimer.Interval / 1000.0f;
            // Example: after 37 ticks elapsedSeconds is about 3.7 and the label reads "6.3s"; the
            // invariant format always uses a dot as the decimal separator.
            labelTime.Text = (waitTime - elapsedSeconds).ToString("0.0s", System.Globalization.NumberFormatInfo.InvariantInfo);
            if (elapsedSeconds >= waitTime)
            {
                Close();
            }
        }

        /// <summary>
        /// Polls the source chosen in the constructor and fills exactly one of xInputEntry,
        /// directInputEntry or keyboardEntry before closing.
        /// </summary>
        private void inputTimer_Tick(object sender, EventArgs e)
        {
            if (inputSource is PlayerIndex)
            {
                GamePadState gamePadState = GamePad.GetState((PlayerIndex)inputSource);
                // A disconnected pad ends the dialog with xInputEntry left at None.
                if (!gamePadState.IsConnected)
                {
                    Close();
                    return;
                }

                // The chain tests inputs in a fixed priority and records only the first match, so
                // with A and B both held, A is stored. The order is face buttons, shoulders, stick
                // clicks, Back, Start, BigButton, stick axes, triggers, then DPad.
                if (gamePadState.Buttons.A == ButtonState.Pressed)
                {
                    xInputEntry = new InputFunctions.ButtonConfig(
                        InputFunctions.ButtonType.Button, InputFunctions.ButtonEnum.A, null, null, null);
                }
                else if (gamePadState.Buttons.B == ButtonState.Pressed)
                {
                    xInputEntry = new InputFunctions.ButtonConfig(
                        InputFunctions.ButtonType.Button, InputFunctions.ButtonEnum.B, null, null, null);
                }
                else if (gamePadState.Buttons.X == ButtonState.Pressed)
                {
                    xInputEntry = new InputFunctions.ButtonConfig(
                        InputFunctions.ButtonType.Button, InputFunctions.ButtonEnum.X, null, null, null);
                }
                else if (gamePadState.Buttons.Y == ButtonState.Pressed)
                {
                    xInputEntry = new InputFunctions.ButtonConfig(
                        InputFunctions.ButtonType.Button, InputFunctions.ButtonEnum.Y, null, null, null);
                }
                else if (gamePadState.Buttons.LeftShoulder == ButtonState.Pressed)
                {
                    xInputEntry = new InputFunctions.ButtonConfig(
                        InputFunctions.ButtonType.Button, InputFunctions.ButtonEnum.LeftShoulder, null, null, null);
                }
                else if (gamePadState.Buttons.RightShoulder == ButtonState.Pressed)
                {
                    xInputEntry = new InputFunctions.ButtonConfig(
                        InputFunctions.ButtonType.Button, InputFunctions.ButtonEnum.RightShoulder, null, null, null);
                }
                else if (gamePadState.Buttons.LeftStick == ButtonState.Pressed)
                {
                    xInputEntry = new InputFunctions.ButtonConfig(
                        InputFunctions.ButtonType.Button, InputFunctions.ButtonEnum.LeftStick, null, null, null);
                }
                else if (gamePadState.Buttons.RightStick == ButtonState.Pressed)
                {
                    xInputEntry = new InputFunctions.ButtonConfig(
                        InputFunctions.ButtonType.Button, InputFunctions.ButtonEnum.RightStick, null, null, null);
                }
                else if (gamePadState.Buttons.Back == ButtonState.Pressed)
                {
                    xInputEntry = new InputFunctions.ButtonConfig(
                        InputFunctions.ButtonType.Button, InputFunctions.ButtonEnum.Back, null, null, null);
                }
                else if (gamePadState.Buttons.Start == ButtonState.Pressed)
                {
                    xInputEntry = new InputFunctions.ButtonConfig(
                        InputFunctions.ButtonType.Button, InputFunctions.ButtonEnum.Start, null, null, null);
                }
                else if (gamePadState.Buttons.BigButton == ButtonState.Pressed)
                {
                    xInputEntry = new InputFunctions.ButtonConfig(
                        InputFunctions.ButtonType.Button, InputFunctions.ButtonEnum.BigButton, null, null, null);
                }
                else if (gamePadState.ThumbSticks.Left.X > 0.35f)
                {
                    xInputEntry = new InputFunctions.ButtonConfig(
                        InputFunctions.ButtonType.Stick, null, new InputFunctions.StickConfig(
                        InputFunctions.StickIndex.Left, InputFunctions.StickAxis.X, InputFunctions.StickDirection.Positive), null, null);
                }
                else if (gamePadState.ThumbSticks.Left.X < -0.35f)
                {
                    xInputEntry = new InputFunctions.ButtonConfig(
                        InputFunctions.ButtonType.Stick, null, new InputFunctions.StickConfig(
                        InputFunctions.StickIndex.Left, InputFunctions.StickAxis.X, InputFunctions.StickDirection.Negative), null, null);
                }
                else if (gamePadState.ThumbSticks.Left.Y > 0.35f)
                {
                    xInputEntry = new InputFunctions.ButtonConfig(
                        InputFunctions.ButtonType.Stick, null, new InputFunctions.StickConfig(
                        InputFunctions.StickIndex.Left, InputFunctions.StickAxis.Y, InputFunctions.StickDirection.Positive), null, null);
                }
                else if (gamePadState.ThumbSticks.Left.Y < -0.35f)
                {
                    xInputEntry = new InputFunctions.ButtonConfig(
                        InputFunctions.ButtonType.Stick, null, new InputFunctions.StickConfig(
                        InputFunctions.StickIndex.Left, InputFunctions.StickAxis.Y, InputFunctions.StickDirection.Negative), null, null);
                }
                else if (gamePadState.ThumbSticks.Right.X > 0.35f)
                {
                    xInputEntry = new InputFunctions.ButtonConfig(
                        InputFunctions.ButtonType.Stick, null, new InputFunctions.StickConfig(
                        InputFunctions.StickIndex.Right, InputFunctions.StickAxis.X, InputFunctions.StickDirection.Positive), null, null);
                }
                else if (gamePadState.ThumbSticks.Right.X < -0.35f)
                {
                    xInputEntry = new InputFunctions.ButtonConfig(
                        InputFunctions.ButtonType.Stick, null, new InputFunctions.StickConfig(
                        InputFunctions.StickIndex.Right, InputFunctions.StickAxis.X, InputFunctions.StickDirection.Negative), null, null);
                }
                else if (gamePadState.ThumbSticks.Right.Y > 0.35f)
                {
                    xInputEntry = new InputFunctions.ButtonConfig(
                        InputFunctions.ButtonType.Stick, null, new InputFunctions.StickConfig(
                        InputFunctions.StickIndex.Right, InputFunctions.StickAxis.Y, InputFunctions.StickDirection.Positive), null, null);
                }
                else if (gamePadState.ThumbSticks.Right.Y < -0.35f)
                {
                    xInputEntry = new InputFunctions.ButtonConfig(
                        InputFunctions.ButtonType.Stick, null, new InputFunctions.StickConfig(
                        InputFunctions.StickIndex.Right, InputFunctions.StickAxis.Y, InputFunctions.StickDirection.Negative), null, null);
                }
                else if (gamePadState.Triggers.Left > 0.35f)
                {
                    xInputEntry = new InputFunctions.ButtonConfig(
                        InputFunctions.ButtonType.Trigger, null, null, null, InputFunctions.TriggerEnum.Left);
                }
                else if (gamePadState.Triggers.Right > 0.35f)
                {
                    xInputEntry = new InputFunctions.ButtonConfig(
                        InputFunctions.ButtonType.Trigger, null, null, null, InputFunctions.TriggerEnum.Right);
                }
                else if (gamePadState.DPad.Up == ButtonState.Pressed)
                {
                    xInputEntry = new InputFunctions.ButtonConfig(
                        InputFunctions.ButtonType.DPad, null, null, InputFunctions.DPadDirection.Up, null);
                }
                else if (gamePadState.DPad.Down == ButtonState.Pressed)
                {
                    xInputEntry = new InputFunctions.ButtonConfig(
                        InputFunctions.ButtonType.DPad, null, null, InputFunctions.DPadDirection.Down, null);
                }
                else if (gamePadState.DPad.Left == ButtonState.Pressed)
                {
                    xInputEntry = new InputFunctions.ButtonConfig(
                        InputFunctions.ButtonType.DPad, null, null, InputFunctions.DPadDirection.Left, null);
                }
                else if (gamePadState.DPad.Right == ButtonState.Pressed)
                {
                    xInputEntry = new InputFunctions.ButtonConfig(
                        InputFunctions.ButtonType.DPad, null, null, InputFunctions.DPadDirection.Right, null);
                }

                // xInputEntry starts as None from its field initializer, so this closes only when
                // one of the branches above assigned it.
                if (xInputEntry.buttonType != InputFunctions.ButtonType.None)
                {
                    Close();
                    return;
                }
            }
            else if (inputSource is int)
            {
                // A null device means opening failed in InputForm_Shown, so there is nothing to
                // poll.
                if (directInputDevice == null)
                {
                    Close();
                    return;
                }

                // Update refreshes the device state, and the GetButton, GetAxis and GetSwitchPOV
                // reads below use that state.
                directInputDevice.Update();
                // Each loop also checks that no entry is recorded yet. A hit in one loop sets
                // buttonType, which stops that loop and skips the later loops, because Close does
                // not return from this method. Buttons are checked first, then axes, then POV
                // switches.
                for (int i = 0; (i < directInputDevice.maxButtons) &&
                    (directInputEntry.buttonType == InputFunctions.DIButtonType.None); i++)
                {
                    if (directInputDevice.GetButton(i))
                    {
                        directInputEntry.buttonType = InputFunctions.DIButtonType.Button;
                        directInputEntry.objectIndex = i;
                        // The device is released before the form closes, once a press has been
                        // recorded.
                        directInputDevice.Release();
                        Close();
                    }
                }
                for (int i = 0; (i < directInputDevice.maxAxes) &&
                    (directInputEntry.buttonType == InputFunctions.DIButtonType.None); i++)
                {
                    float axisValue = directInputDevice.GetAxis(i);
                    // Axis readings are ignored until elapsedSeconds reaches 0.2, which with 100
                    // ms countdown ticks is after the second tick; buttons and POV switches are
                    // not delayed.
                    if (elapsedSeconds >= 0.2f)
                    {
                        // The 0.35 threshold matches the XInput stick path; the sign of the
                        // reading chooses Positive or Negative.
                        if ((axisValue > 0.35f) ||
                            (axisValue < -0.35f))
                        {
                            directInputEntry.buttonType = InputFunctions.DIButtonType.Axis;
                            directInputEntry.objectIndex = i;
                            if (axisValue > 0.35f)
                            {
                                directInputEntry.stickDirection = InputFunctions.StickDirection.Positive;
                            }
                            else
                            {
                                directInputEntry.stickDirection = InputFunctions.StickDirection.Negative;
                            }
                            directInputDevice.Release();
                            Close();
                        }
                    }
                }
                for (int i = 0; (i < directInputDevice.maxSwitchesPOV) &&
                    (directInputEntry.buttonType == InputFunctions.DIButtonType.None); i++)
                {
                    float switchPOVAngle = directInputDevice.GetSwitchPOV(i);
                    // A negative reading is treated as a centered switch and skipped; any angle of
                    // zero or more is recorded.
                    if (switchPOVAngle >= 0)
                    {
                        directInputEntry.buttonType = InputFunctions.DIButtonType.SwitchPOV;
                        directInputEntry.objectIndex = i;
                        // The four ranges overlap by two units at each boundary, and the earlier
                        // branch wins. So 45 gives Up, 135 gives Right, 225 gives Down and 315
                        // gives Up.
                        if (switchPOVAngle >= 314f || switchPOVAngle <= 46f)
                        {
                            directInputEntry.switchPOVDirection = InputFunctions.DPadDirection.Up;
                        }
                        else if (switchPOVAngle >= 44f && switchPOVAngle <= 136f)
                        {
                            directInputEntry.switchPOVDirection = InputFunctions.DPadDirection.Right;
                        }
                        else if (switchPOVAngle >= 134f && switchPOVAngle <= 226f)
                        {
                            directInputEntry.switchPOVDirection = InputFunctions.DPadDirection.Down;
                        }
                        else if (switchPOVAngle >= 224f && switchPOVAngle <= 316f)
                        {
                            directInputEntry.switchPOVDirection = InputFunctions.DPadDirection.Left;
                        }
                        // The device is released and the form closes whether or not one of the
                        // four ranges matched the angle.
                        directInputDevice.Release();
                        Close();
                    }
                }
            }
            else if (inputSource is Keys)
            {
                // When several keys are held, the first key in the array returned by
                // GetPressedKeys is stored.
                KeyboardState keyboardState = Keyboard.GetState();
                Keys[] pressedKeys = keyboardState.GetPressedKeys();
                // An empty array means nothing is pressed, and polling continues on the next tick.
                if ((pressedKeys != null) && (pressedKeys.GetLength(0) > 0))
                {
                    keyboardEntry = pressedKeys[0];
                    Close();
                    return;
                }
            }
            else
            {
                // A source of any other type cannot be polled, so the dialog closes at once with
                // no entry recorded.
                Close();
            }
        }
    }
}
