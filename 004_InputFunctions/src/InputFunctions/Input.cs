/*
 * Turns an XNA gamepad, a device reached through SDXGamepad.GamepadDevice, and the keyboard into
 * sixteen per-slot hold timers that callers read through the PlayerInput indexers. Each source
 * class holds a config array whose entry i says which control feeds slot i. On each UpdateState
 * call a source samples its device and decides per slot whether the control is pressed, then
 * either increments that slot's timer or sets it to zero. InputWrapper owns a list of sources,
 * updates them itself and merges them, so a slot counts as pressed if any source reports it.
 * Timers measure consecutive UpdateState calls, so calling it twice in one frame advances held
 * timers twice.
 */
using System;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;

namespace InputFunctions
{
    /// <summary>
    /// Base class holding the shared timer array; derived sources fill it in UpdateState, while the
    /// base versions of UpdateState and Calibrate do nothing.
    /// </summary>
    public class PlayerInput
    {
        /// <summary>
        /// Fixed slot count: every loop below runs over indices 0 to 15, so config entries past
        /// index 15 are never read.
        /// </summary>
        public const int numKeys = 16;
        /// <summary>
        /// Casts the enum to int and indexes inputTimers directly, so an enum value outside 0..15
        /// throws IndexOutOfRangeException; the setter body is empty, so assignments through the
        /// indexer do not change inputTimers.
        /// </summary>
        public int this[KeyIndex keyIndex] { get { return inputTimers[(int)keyIndex]; } set { } }
        /// <summary>
        /// Reads the same array as the KeyIndex indexer, so a KeyIndex and a MenuKeyIndex with the
        /// same numeric value report the same slot.
        /// </summary>
        public int this[MenuKeyIndex keyIndex] { get { return inputTimers[(int)keyIndex]; } set { } }
        /// <summary>
        /// Slot timers: 0 means released, and n greater than 0 means held for the last n
        /// UpdateState calls, capped at Int32.MaxValue; a key held for three updates reads 1, 2, 3,
        /// and one released update brings it back to 0.
        /// </summary>
        protected int[] inputTimers = new int[numKeys];

        public PlayerInput()
        {
            // Initialize is virtual and runs from the base constructor, so an override of
            // Initialize or Calibrate executes before the derived constructor body has assigned
            // its fields.
            Initialize();
        }

        /// <summary>
        /// Base source never changes inputTimers, so every slot of a plain PlayerInput reads 0.
        /// </summary>
        public virtual void UpdateState()
        {
        }

        /// <summary>
        /// No class in this file overrides Calibrate; in this file its only caller is Initialize
        /// during construction.
        /// </summary>
        public virtual void Calibrate()
        {
        }

        protected virtual void Initialize()
        {
            // A subclass that overrides Initialize skips this call unless it calls Calibrate or
            // base.Initialize itself.
            Calibrate();
        }
    }

    /// <summary>
    /// Names one half of one thumbstick axis; for example Left, X, Negative is the left stick
    /// pushed left past the threshold used in GamePadSource.
    /// </summary>
    public struct StickConfig
    {
        public StickIndex stickIndex;
        public StickAxis stickAxis;
        public StickDirection stickDirection;

        public StickConfig(StickIndex stickIndex, StickAxis stickAxis, StickDirection stickDirection)
        {
            this.stickIndex = stickIndex;
            this.stickAxis = stickAxis;
            this.stickDirection = stickDirection;
        }
    }

    /// <summary>
    /// Describes what one GamePadSource slot reads: buttonType picks which of the other fields is
    /// consulted, and the rest are ignored for that slot.
    /// </summary>
    public struct ButtonConfig
    {
        public ButtonType buttonType;
        public ButtonEnum buttonIndex;
        public StickConfig stickConfig;
        public DPadDirection dPadIndex;
        public TriggerEnum triggerIndex;

        /// <summary>
        /// Nullable parameters let callers pass null for fields that do not apply to the chosen
        /// type; each null becomes a fixed default (A, left stick X negative, DPad Up, left
        /// trigger), so every field of the struct ends up assigned.
        /// </summary>
        public ButtonConfig(ButtonType buttonType, ButtonEnum? buttonIndex, StickConfig? stickConfig, DPadDirection? dPadIndex, TriggerEnum? triggerIndex)
        {
            this.buttonType = buttonType;
            if (buttonIndex == null)
            {
                this.buttonIndex = ButtonEnum.A;
            }
            else
            {
                this.buttonIndex = (ButtonEnum)buttonIndex;
            }
            if (stickConfig == null)
            {
                // Assigns the nested struct field by field, which counts as definite assignment of
                // stickConfig as a whole.
                this.stickConfig.stickIndex = StickIndex.Left;
                this.stickConfig.stickAxis = StickAxis.X;
                this.stickConfig.stickDirection = StickDirection.Negative;
            }
            else
            {
                this.stickConfig = (StickConfig)stickConfig;
            }
            if (dPadIndex == null)
            {
                this.dPadIndex = DPadDirection.Up;
            }
            else
            {
                this.dPadIndex = (DPadDirection)dPadIndex;
            }
            if (triggerIndex == null)
            {
                this.triggerIndex = TriggerEnum.Left;
            }
            else
            {
                this.triggerIndex = (TriggerEnum)triggerIndex;
            }
        }
    }

    /// <summary>
    /// Describes one DIGamepadSource slot: objectIndex is the button, POV switch or axis number on
    /// the device, and the remaining fields refine Axis and SwitchPOV entries.
    /// </summary>
    public struct DIButtonConfig
    {
        public DIButtonType buttonType;
        public int objectIndex;

        public DIDefaultAxis defaultAxis;
        public StickDirection stickDirection;
        public DPadDirection switchPOVDirection;

        /// <summary>
        /// objectIndex has no default and is range-checked only later, in UpdateState; null
        /// optional arguments fall back to None, Negative and Up.
        /// </summary>
        public DIButtonConfig(DIButtonType buttonType, int objectIndex, 
            DIDefaultAxis? defaultAxis, StickDirection? stickDirection, DPadDirection? switchPOVDirection)
        {
            this.buttonType = buttonType;
            this.objectIndex = objectIndex;
            if (defaultAxis == null)
            {
                // None makes UpdateState read the axis by objectIndex instead of by a named
                // default axis.
                this.defaultAxis = DIDefaultAxis.None;
            }
            else
            {
                this.defaultAxis = (DIDefaultAxis)defaultAxis;
            }
            if (stickDirection == null)
            {
                this.stickDirection = StickDirection.Negative;
            }
            else
            {
                this.stickDirection = (StickDirection)stickDirection;
            }
            if (switchPOVDirection == null)
            {
                this.switchPOVDirection = DPadDirection.Up;
            }
            else
            {
                this.switchPOVDirection = (DPadDirection)switchPOVDirection;
            }
        }
    }

    /// <summary>
    /// Reads one XNA gamepad, mapping each slot through a ButtonConfig to a button, thumbstick
    /// half, DPad direction or trigger.
    /// </summary>
    public class GamePadSource : PlayerInput
    {
        private Microsoft.Xna.Framework.PlayerIndex gamePadIndex;
        private ButtonConfig[] inputConfig;
        /// <summary>
        /// Reports the connection state sampled in the constructor; UpdateState never refreshes
        /// _isConnected.
        /// </summary>
        public bool isConnected { get { return _isConnected; } set { } }
        private bool _isConnected;

        /// <summary>
        /// Replaced by a fresh GetState result in the constructor and on each connected update.
        /// </summary>
        private GamePadState gamePadState = new GamePadState();

        /// <summary>
        /// Keeps a reference to the caller's array, so later edits to that array change the mapping
        /// without rebuilding the source.
        /// </summary>
        public GamePadSource(Microsoft.Xna.Framework.PlayerIndex gamePadIndex, ButtonConfig[] buttonConfig)
        {
            this.gamePadIndex = gamePadIndex;
            inputConfig = buttonConfig;
            // Sampled once here; if the pad is not connected at this moment, every later
            // UpdateState zeroes all slots without polling the pad again.
            gamePadState = Microsoft.Xna.Framework.Input.GamePad.GetState(gamePadIndex);
            _isConnected = gamePadState.IsConnected;
        }

        public override void UpdateState()
        {
            // A pad that was disconnected at construction reports every slot as released.
            if (!_isConnected)
            {
                for (int i = 0; i < numKeys; i++)
                {
                    inputTimers[i] = 0;
                }
                return;
            }
            // State is read once per update and shared by every slot below.
            gamePadState = GamePad.GetState(gamePadIndex);
            for (int i = 0; i < numKeys; i++)
            {
                // Slots without a config entry, or every slot when inputConfig is null, are
                // skipped and keep the 0 they started with.
                if ((inputConfig != null) && (i < inputConfig.GetLength(0)))
                {
                    bool pressed = false;
                    // Each case sets pressed; None, or an enum value no case matches, leaves it
                    // false, which resets the slot.
                    switch (inputConfig[i].buttonType)
                    {
                        case ButtonType.Button:
                            GamePadButtons gamePadButtons = gamePadState.Buttons;
                            switch (inputConfig[i].buttonIndex)
                            {
                                case ButtonEnum.A:
                                    pressed = gamePadButtons.A == Microsoft.Xna.Framework.Input.ButtonState.Pressed;
                                    break;
                                case ButtonEnum.B:
                                    pressed = gamePadButtons.B == Microsoft.Xna.Framework.Input.ButtonState.Pressed;
                                    break;
                                case ButtonEnum.Back:
                                    pressed = gamePadButtons.Back == Microsoft.Xna.Framework.Input.ButtonState.Pressed;
                                    break;
                                case ButtonEnum.BigButton:
                                    pressed = gamePadButtons.BigButton == Microsoft.Xna.Framework.Input.ButtonState.Pressed;
                                    break;
                                case ButtonEnum.LeftShoulder:
                                    pressed = gamePadButtons.LeftShoulder == Microsoft.Xna.Framework.Input.ButtonState.Pressed;
                                    break;
                                case ButtonEnum.LeftStick:
                                    pressed = gamePadButtons.LeftStick == Microsoft.Xna.Framework.Input.ButtonState.Pressed;
                                    break;
                                case ButtonEnum.RightShoulder:
                                    pressed = gamePadButtons.RightShoulder == Microsoft.Xna.Framework.Input.ButtonState.Pressed;
                                    break;
                                case ButtonEnum.RightStick:
                                    pressed = gamePadButtons.RightStick == Microsoft.Xna.Framework.Input.ButtonState.Pressed;
                                    break;
                                case ButtonEnum.Start:
                                    pressed = gamePadButtons.Start == Microsoft.Xna.Framework.Input.ButtonState.Pressed;
                                    break;
                                case ButtonEnum.X:
                                    pressed = gamePadButtons.X == Microsoft.Xna.Framework.Input.ButtonState.Pressed;
                                    break;
                                case ButtonEnum.Y:
                                    pressed = gamePadButtons.Y == Microsoft.Xna.Framework.Input.ButtonState.Pressed;
                                    break;
                            }
                            break;

                        case ButtonType.Stick:
                            GamePadThumbSticks gamePadThumbSticks = gamePadState.ThumbSticks;
                            Vector2 stickVector;
                            // Any stickIndex other than Left selects the right stick, and any
                            // stickAxis other than X selects Y below.
                            if (inputConfig[i].stickConfig.stickIndex == StickIndex.Left)
                            {
                                stickVector = new Vector2(gamePadThumbSticks.Left.X, gamePadThumbSticks.Left.Y);
                            }
                            else
                            {
                                stickVector = new Vector2(gamePadThumbSticks.Right.X, gamePadThumbSticks.Right.Y);
                            }
                            float stickAxisValue;
                            if (inputConfig[i].stickConfig.stickAxis == StickAxis.X)
                            {
                                stickAxisValue = stickVector.X;
                            }
                            else
                            {
                                stickAxisValue = stickVector.Y;
                            }
                            // The 0.35 threshold acts as a dead zone: on the chosen axis a value
                            // of -0.5 counts as Negative pressed, while -0.2 counts as neither
                            // direction.
                            if (inputConfig[i].stickConfig.stickDirection == StickDirection.Negative)
                            {
                                pressed = stickAxisValue < -0.35f;
                            }
                            else
                            {
                                pressed = stickAxisValue > 0.35f;
                            }
                            break;

                        case ButtonType.DPad:
                            GamePadDPad gamePadDPad = gamePadState.DPad;
                            switch (inputConfig[i].dPadIndex)
                            {
                                case DPadDirection.Up:
                                    pressed = gamePadDPad.Up == Microsoft.Xna.Framework.Input.ButtonState.Pressed;
                                    break;
                                case DPadDirection.Down:
                                    pressed = gamePadDPad.Down == Microsoft.Xna.Framework.Input.ButtonState.Pressed;
                                    break;
                                case DPadDirection.Left:
                                    pressed = gamePadDPad.Left == Microsoft.Xna.Framework.Input.ButtonState.Pressed;
                                    break;
                                case DPadDirection.Right:
                                    pressed = gamePadDPad.Right == Microsoft.Xna.Framework.Input.ButtonState.Pressed;
                                    break;
                            }
                            break;

                        case ButtonType.Trigger:
                            GamePadTriggers gamePadTriggers = gamePadState.Triggers;
                            // Triggers use the same 0.35 threshold; XNA reports trigger values
                            // from 0 to 1, so a trigger pulled to 0.5 counts as pressed.
                            if (inputConfig[i].triggerIndex == TriggerEnum.Left)
                            {
                                pressed = gamePadTriggers.Left > 0.35f;
                            }
                            else
                            {
                                pressed = gamePadTriggers.Right > 0.35f;
                            }
                            break;
                        case ButtonType.None:
                            break;
                    }
                    if (pressed)
                    {
                        // Stops the count at Int32.MaxValue instead of letting it wrap to a
                        // negative number during a very long hold.
                        if (inputTimers[i] < Int32.MaxValue)
                        {
                            inputTimers[i]++;
                        }
                    }
                    else
                    {
                        // One released update restarts the count, so the next press reads 1 again.
                        inputTimers[i] = 0;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reads a device through SDXGamepad.GamepadDevice, mapping each slot through a DIButtonConfig
    /// to a button, a POV switch direction or an axis half.
    /// </summary>
    public class DIGamepadSource : PlayerInput
    {
        private DIButtonConfig[] inputConfig;
        private SDXGamepad.GamepadDevice gamepadDevice;

        /// <summary>
        /// Any exception while opening the device is swallowed and leaves gamepadDevice null, which
        /// UpdateState turns into all slots released.
        /// </summary>
        public DIGamepadSource(DIButtonConfig[] inputConfig, IntPtr windowHandle, int gamepadIndex)
        {
            this.inputConfig = inputConfig;
            try
            {
                gamepadDevice = new SDXGamepad.GamepadDevice(null, windowHandle, gamepadIndex);
            }
            catch (Exception)
            {
                gamepadDevice = null;
            }
        }

        public override void UpdateState()
        {
            // A device that failed to open reports every slot as released on every update.
            if (gamepadDevice == null)
            {
                for (int i = 0; i < numKeys; i++)
                {
                    inputTimers[i] = 0;
                }
                return;
            }
            // Refreshes the device before any per-slot reads below.
            gamepadDevice.Update();

            for (int i = 0; i < numKeys; i++)
            {
                if ((inputConfig != null) && (i < inputConfig.GetLength(0)))
                {
                    bool pressed = false;
                    switch (inputConfig[i].buttonType)
                    {
                        case DIButtonType.Button:
                            // A negative or too-large objectIndex is treated as not pressed
                            // instead of throwing.
                            if ((inputConfig[i].objectIndex < gamepadDevice.maxButtons) && (inputConfig[i].objectIndex >= 0))
                            {
                                pressed = gamepadDevice.GetButton(inputConfig[i].objectIndex);
                            }
                            break;

                        case DIButtonType.SwitchPOV:
                            if ((inputConfig[i].objectIndex < gamepadDevice.maxSwitchesPOV) && (inputConfig[i].objectIndex >= 0))
                            {
                                float direction;

                                direction = gamepadDevice.GetSwitchPOV(inputConfig[i].objectIndex);
                                // A negative reading is treated as no direction held.
                                if (direction >= 0)
                                {
                                    // Each direction covers a band of 92 units around 0, 90, 180
                                    // and 270, and neighbouring bands overlap by 2: a reading of
                                    // 45 satisfies Up (at most 46) and Right (at least 44), so
                                    // both slots count as pressed, while 30 matches only Up.
                                    switch (inputConfig[i].switchPOVDirection)
                                    {
                                        case DPadDirection.Up:
                                            if (direction >= 314 || direction <= 46)
                                            {
                                                pressed = true;
                                            }
                                            break;

                                        case DPadDirection.Right:
                                            if (direction >= 44 && direction <= 136)
                                            {
                                                pressed = true;
                                            }
                                            break;

                                        case DPadDirection.Down:
                                            if (direction >= 134 && direction <= 226)
                                            {
                                                pressed = true;
                                            }
                                            break;

                                        case DPadDirection.Left:
                                            if (direction >= 224 && direction <= 316)
                                            {
                                                pressed = true;
                                            }
                                            break;
                                    }
                                }
                            }
                            break;

                        case DIButtonType.Axis:
                            // The objectIndex bound is checked for every Axis entry, so even a
                            // named default axis is only read when objectIndex lies in 0 to
                            // maxAxes - 1.
                            if ((inputConfig[i].objectIndex < gamepadDevice.maxAxes) && (inputConfig[i].objectIndex >= 0))
                            {
                                float axisValue = 0;

                                // A named default axis is read by name; None reads axis
                                // objectIndex directly instead.
                                switch (inputConfig[i].defaultAxis)
                                {
                                    case DIDefaultAxis.X:
                                        axisValue = gamepadDevice.GetDefaultValue(SDXGamepad.DirectInputDefaultValue.X);
                                        break;

                                    case DIDefaultAxis.Y:
                                        axisValue = gamepadDevice.GetDefaultValue(SDXGamepad.DirectInputDefaultValue.Y);
                                        break;

                                    case DIDefaultAxis.Z:
                                        axisValue = gamepadDevice.GetDefaultValue(SDXGamepad.DirectInputDefaultValue.Z);
                                        break;

                                    case DIDefaultAxis.RotationX:
                                        axisValue = gamepadDevice.GetDefaultValue(SDXGamepad.DirectInputDefaultValue.RotationX);
                                        break;

                                    case DIDefaultAxis.RotationY:
                                        axisValue = gamepadDevice.GetDefaultValue(SDXGamepad.DirectInputDefaultValue.RotationY);
                                        break;

                                    case DIDefaultAxis.RotationZ:
                                        axisValue = gamepadDevice.GetDefaultValue(SDXGamepad.DirectInputDefaultValue.RotationZ);
                                        break;

                                    case DIDefaultAxis.SliderLeft:
                                        axisValue = gamepadDevice.GetDefaultValue(SDXGamepad.DirectInputDefaultValue.SliderRight);
                                        break;

                                    case DIDefaultAxis.SliderRight:
                                        axisValue = gamepadDevice.GetDefaultValue(SDXGamepad.DirectInputDefaultValue.SliderLeft);
                                        break;

                                    case DIDefaultAxis.None:
                                        if ((inputConfig[i].objectIndex < gamepadDevice.maxAxes) && (inputConfig[i].objectIndex >= 0))
                                        {
                                            axisValue = gamepadDevice.GetAxis(inputConfig[i].objectIndex);
                                        }
                                        break;
                                }
                                // Same 0.35 dead zone as the XNA thumbsticks; a stickDirection
                                // matching neither case leaves pressed false.
                                switch (inputConfig[i].stickDirection)
                                {
                                    case StickDirection.Negative:
                                        pressed = axisValue < -0.35f;
                                        break;
                                    case StickDirection.Positive:
                                        pressed = axisValue > 0.35f;
                                        break;
                                }
                            }
                            break;

                        case DIButtonType.None:
                            break;
                    }

                    // Same hold-timer update as GamePadSource, with the same cap at Int32.MaxValue
                    // and the same reset on release.
                    if (pressed)
                    {
                        if (inputTimers[i] < Int32.MaxValue)
                        {
                            inputTimers[i]++;
                        }
                    }
                    else
                    {
                        inputTimers[i] = 0;
                    }
                }
            }
        }


        /// <summary>
        /// Builds a label for one slot from the device's own name for the configured object plus a
        /// direction suffix; an Axis entry with Positive becomes the axis name followed by " +".
        /// Any exception, such as an index outside inputConfig, a null config or a null device, is
        /// caught and whatever was built so far is returned, usually the empty string.
        /// </summary>
        public string GetEntryName(int index)
        {
            string buttonName = "";

            try
            {
                // None and unmatched types fall through and return the empty string.
                switch (inputConfig[index].buttonType)
                {
                    case DIButtonType.Button:
                        buttonName = gamepadDevice.GetButtonName(inputConfig[index].objectIndex);
                        break;
                    case DIButtonType.Axis:
                        buttonName = gamepadDevice.GetAxisName(inputConfig[index].objectIndex);
                        // A stickDirection matching neither case leaves the bare axis name.
                        switch (inputConfig[index].stickDirection)
                        {
                            case StickDirection.Positive:
                                {
                                    buttonName += " +";
                                }
                                break;
                            case StickDirection.Negative:
                                {
                                    buttonName += " -";
                                }
                                break;
                        }
                        break;
                    case DIButtonType.SwitchPOV:
                        buttonName = gamepadDevice.GetSwitchPOVName(inputConfig[index].objectIndex);
                        // The arrow suffix mirrors the direction band UpdateState tests for this
                        // entry.
                        switch (inputConfig[index].switchPOVDirection)
                        {
                            case DPadDirection.Up:
                                buttonName += " ↑";
                                break;

                            case DPadDirection.Down:
                                buttonName += " ↓";
                                break;

                            case DPadDirection.Left:
                                buttonName += " ←";
                                break;

                            case DPadDirection.Right:
                                buttonName += " →";
                                break;
                        }
                        break;
                }
            }
            catch (Exception)
            {
            }
            return buttonName;
        }

        /// <summary>
        /// Returns the empty string when the device is null or the name lookup throws.
        /// </summary>
        public string GetGamepadName()
        {
            string gamepadName = "";
            try
            {
                gamepadName = gamepadDevice.GetGamepadName();
            }
            catch (Exception)
            {
            }
            return gamepadName;
        }
    }

    /// <summary>
    /// Maps each slot to one XNA keyboard key through a Keys array.
    /// </summary>
    public class KeyboardSource : PlayerInput
    {
        /// <summary>
        /// Entry i is the key that drives slot i; entries past index 15 are never read.
        /// </summary>
        protected Keys[] inputConfig;
        private KeyboardState keyboardState = new KeyboardState();

        public KeyboardSource(Keys[] inputConfig)
        {
            this.inputConfig = inputConfig;
        }

        public override void UpdateState()
        {
            // Unlike the gamepad sources there is no availability check: the keyboard state is
            // read on every call.
            keyboardState = Keyboard.GetState();
            for (int i = 0; i < numKeys; i++)
            {
                if ((inputConfig != null) && (i < inputConfig.GetLength(0)))
                {
                    // IsKeyDown is true on every update while the key is down, so holding it
                    // advances the timer once per call.
                    bool pressed =  keyboardState.IsKeyDown(inputConfig[i]);
                    if (pressed)
                    {
                        if (inputTimers[i] < Int32.MaxValue)
                        {
                            inputTimers[i]++;
                        }
                    }
                    else
                    {
                        inputTimers[i] = 0;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Combines several sources into one set of slots, updating each source and treating a slot as
    /// pressed when any source holds it.
    /// </summary>
    public class InputWrapper : PlayerInput
    {
        /// <summary>
        /// The wrapper updates these sources itself; a source also updated elsewhere advances twice
        /// per frame, though only whether its timer is above zero matters here.
        /// </summary>
        private PlayerInput[] inputSources;

        public InputWrapper(PlayerInput[] inputSources)
        {
            this.inputSources = inputSources;
        }

        public override void UpdateState()
        {
            // A fresh accumulator on each update, so a slot is pressed only if some source holds
            // it during this call.
            bool[] pressed = new bool[numKeys];

            // A null inputSources or null element throws here; an empty array leaves every slot
            // released.
            for (int a = 0; a < inputSources.GetLength(0); a++)
            {
                inputSources[a].UpdateState();
                for (int i = 0; i < numKeys; i++)
                {
                    // Only whether the source timer is positive is used, so the wrapper's count
                    // comes from its own history, not from the sources' counts.
                    if (inputSources[a][(KeyIndex)i] > 0)
                    {
                        pressed[i] = true;
                    }
                }
            }
            for (int i = 0; i < numKeys; i++)
            {
                // Example: source A holds slot 2 for two updates, then A releases as source B
                // presses it for one update; the wrapper sees pressed three times running and
                // reads 1, 2, 3 without resetting.
                if (pressed[i])
                {
                    if (inputTimers[i] < Int32.MaxValue)
                    {
                        inputTimers[i]++;
                    }
                }
                else
                {
                    inputTimers[i] = 0;
                }
            }
        }

        /// <summary>
        /// Overwrites every slot with newValue; on the next update a still-held slot continues from
        /// newValue + 1 and a released slot resets to 0. For example, LockTimers(100) while held
        /// gives 101, so the timer does not read 1 again until release; a negative value such as -5
        /// gives -4.
        /// </summary>
        public virtual void LockTimers(int newValue)
        {
            for (int i = 0; i < numKeys; i++)
            {
                inputTimers[i] = newValue;
            }
        }
    }
}
