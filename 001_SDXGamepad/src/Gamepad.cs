/*
 * Wraps one attached DirectInput game controller and exposes its buttons, axes and point-of-view
 * switches as plain arrays that Update refreshes. The constructor opens the controller by its
 * position in the attached game-controller list and sets every axis to a range of
 * -precision..precision. It then sizes and names the arrays from the device's object lists, fills
 * the eight DirectInputDefaultValue name slots from HID usages, and calls Update once. Update
 * acquires and polls the device; on failure it resets every value to neutral, otherwise it
 * converts the raw state into normalised floats. All instances and numGamepads share one static
 * DirectInput object.
 */
using System;
using System.Collections.Generic;
using SlimDX.DirectInput;

namespace SDXGamepad
{
    /// <summary>
    /// The members index defaultNames directly, and SliderLeft must directly follow SliderRight,
    /// because ReadDefaultNames reaches it by adding a slider counter of 1 to SliderRight.
    /// </summary>
    public enum DirectInputDefaultValue
    {
        X,
        Y,
        Z,
        RotationX,
        RotationY,
        RotationZ,
        SliderRight,
        SliderLeft,
    }

    /// <summary>
    /// Thrown by the constructor when the index has no attached controller or the Joystick cannot
    /// be created; inner carries the creation error, or null for a bad index.
    /// </summary>
    public class GamepadNotFoundException : Exception
    {
        public GamepadNotFoundException(string message, Exception inner) : base(message, inner) { }
    }
    public class GamepadIndexOutOfRangeException : Exception
    {
        public GamepadIndexOutOfRangeException(string message, Exception inner) : base(message, inner) { }
    }

    public class GamepadDevice
    {
        /// <summary>
        /// Usage page and usage IDs from the USB HID usage tables (Generic Desktop and Simulation
        /// Controls pages); they are matched against each axis object's UsagePage and Usage to
        /// decide what the axis represents.
        /// </summary>
        private const int UsagePageGeneric = 0x01;
        private const int UsagePageSimulation = 0x02;
        private const int UsageGenericX = 0x30;
        private const int UsageGenericY = 0x31;
        private const int UsageGenericZ = 0x32;
        private const int UsageGenericRx = 0x33;
        private const int UsageGenericRy = 0x34;
        private const int UsageGenericRz = 0x35;
        private const int UsageGenericSlider = 0x36;
        private const int UsageGenericDial = 0x37;
        private const int UsageGenericWheel = 0x38;
        private const int UsageGenericHatSwitch = 0x39;
        private const int UsageGenericDpadUp = 0x90;
        private const int UsageGenericDpadDown = 0x91;
        private const int UsageGenericDpadRight = 0x92;
        private const int UsageGenericDpadLeft = 0x93;
        private const int UsageSimulationRudder = 0xBA;
        private const int UsageSimulationThrottle = 0xBB;

        /// <summary>
        /// Shared by every instance. A constructor given a non-null DirectInput replaces it for all
        /// instances, and a null argument reuses or lazily creates it.
        /// </summary>
        private static SlimDX.DirectInput.DirectInput _input = null;
        /// <summary>
        /// Every axis is given the range -precision..precision, so dividing by it yields -1..1 for
        /// centred axes; slider-like axes are shifted to 0..1 instead.
        /// </summary>
        private static int precision = 10000;
        private SlimDX.DirectInput.Joystick joystick;
        /// <summary>
        /// Holds the last successfully read state. A failed Update resets the arrays but leaves
        /// this untouched, so GetDefaultValue keeps reporting the previous reading.
        /// </summary>
        private SlimDX.DirectInput.JoystickState state = new SlimDX.DirectInput.JoystickState();
        private bool[] buttons;
        private string[] buttonNames;
        private float[] axes;
        private string[] axisNames;
        private float[] switchesPOV;
        private string[] switchPOVNames;
        private string gamepadName = "";
        /// <summary>
        /// One entry per DirectInputDefaultValue member; an entry stays empty when the device has
        /// no axis with a matching usage.
        /// </summary>
        private string[] defaultNames = new string[] { "", "", "", "", "", "", "", "" }; 

        /// <summary>
        /// Exposes the shared DirectInput object; the setter discards the assigned value.
        /// </summary>
        public SlimDX.DirectInput.DirectInput input
        {
            get { return GamepadDevice._input; }
            set { }
        }
        /// <summary>
        /// Counts the currently attached game controllers, which is the number of indices the
        /// constructor accepts, creating the shared DirectInput object on first use. The setter
        /// does nothing.
        /// </summary>
        public static int numGamepads
        {
            get
            {
                if(_input == null)
                    GamepadDevice._input = new SlimDX.DirectInput.DirectInput();
                IList<SlimDX.DirectInput.DeviceInstance> devices = _input.GetDevices(DeviceClass.GameController,
                            DeviceEnumerationFlags.AttachedOnly);
                return devices.Count;
            }
            set { }
        }
        /// <summary>
        /// The three counts are fixed at construction from the device's object lists and bound the
        /// index checks in the getters.
        /// </summary>
        public int maxButtons
        {
            get { return this.buttons.GetLength(0); }
            set { }
        }
        public int maxAxes
        {
            get { return this.axes.GetLength(0); }
            set { }
        }
        public int maxSwitchesPOV
        {
            get { return this.switchesPOV.GetLength(0); }
            set { }
        }

        public GamepadDevice(SlimDX.DirectInput.DirectInput input, IntPtr handle, int index)
        {
            // A null input reuses the shared object, or creates it if none exists yet, rather than
            // failing.
            if (input == null)
            {
                if (GamepadDevice._input == null)
                    GamepadDevice._input = new SlimDX.DirectInput.DirectInput();
            }
            else
                GamepadDevice._input = input;

            IList<SlimDX.DirectInput.DeviceInstance> devices = _input.GetDevices(DeviceClass.GameController,
                             DeviceEnumerationFlags.AttachedOnly);

            // An index past the attached-device count is reported as GamepadNotFoundException
            // instead of letting the list indexer throw.
            if (devices.Count == 0 || index >= devices.Count || devices[index] == null)
                throw new GamepadNotFoundException("GamepadNotFoundException: The gamepad with the specified index wasn't found.", null);

            try
            {
                // Any failure opening the device is rewrapped as GamepadNotFoundException with the
                // original as the inner exception.
                this.joystick = new Joystick(_input, devices[index].InstanceGuid);
            }
            catch (Exception ex)
            {
                throw new GamepadNotFoundException("GamepadNotFoundException: The gamepad with the specified index wasn't found.", ex);
            }

            try
            {
                // A failure to set foreground exclusive access is swallowed, so construction
                // continues with whatever cooperative level the device already has.
                this.joystick.SetCooperativeLevel(handle, CooperativeLevel.Foreground | CooperativeLevel.Exclusive);
            }
            catch (Exception)
            {
            }

            this.gamepadName = this.joystick.Information.ProductName;

            // The ±precision scaling in Update and GetDefaultValue depends on every axis having
            // this range.
            foreach (DeviceObjectInstance doi in joystick.GetObjects())
            {
                if ((doi.ObjectType & ObjectDeviceType.Axis) != 0)
                    joystick.GetObjectPropertiesById((int)doi.ObjectType).SetRange(-precision, precision);
            }

            // Array slot i corresponds to the i-th object of each kind in the order GetObjects
            // returns them; Update re-queries the axis list and relies on that same order.
            IList<SlimDX.DirectInput.DeviceObjectInstance> bnames = joystick.GetObjects(ObjectDeviceType.Button);
            IList<SlimDX.DirectInput.DeviceObjectInstance> anames = joystick.GetObjects(ObjectDeviceType.Axis);
            IList<SlimDX.DirectInput.DeviceObjectInstance> pnames = joystick.GetObjects(ObjectDeviceType.PointOfViewController);
            this.buttons = new bool[bnames.Count];
            this.axes = new float[anames.Count];
            this.switchesPOV = new float[pnames.Count];
            this.buttonNames = new string[bnames.Count];
            this.axisNames = new string[anames.Count];
            this.switchPOVNames = new string[pnames.Count];

            for (int i = 0; i < this.buttons.GetLength(0); i++)
            {
                this.buttons[i] = false;
                this.buttonNames[i] = bnames[i].Name;
            }
            for (int i = 0; i < this.axes.GetLength(0); i++)
            {
                this.axes[i] = 0;
                this.axisNames[i] = anames[i].Name;
            }
            for (int i = 0; i < this.switchesPOV.GetLength(0); i++)
            {
                // -1 marks a centred switch, the same value Update writes for a negative raw
                // reading.
                this.switchesPOV[i] = -1;
                this.switchPOVNames[i] = pnames[i].Name;
            }

            // Names are resolved before the first Update. Update may fail, leaving all values
            // neutral, but the object is still returned.
            this.ReadDefaultNames();
            this.Update();
        }
        /// <summary>
        /// The finalizer and Release share one cleanup path. The null check and the reset to null
        /// make repeated calls harmless.
        /// </summary>
        ~GamepadDevice()
        {
            this.Release();
        }
        /// <summary>
        /// After Release, Update's call on the null joystick throws inside its try block, so it
        /// only resets the arrays to neutral.
        /// </summary>
        public void Release()
        {
            if (this.joystick != null)
            {
                this.joystick.Unacquire();
                this.joystick.Dispose();
            }
            this.joystick = null;
        }
        /// <summary>
        /// Walks the axis objects and records each one's name in the slot matching its HID usage; a
        /// later matching axis overwrites an earlier one. D-pad right and left count as X, up and
        /// down as Y, and a simulation rudder as Z.
        /// </summary>
        private void ReadDefaultNames()
        {
            IList<SlimDX.DirectInput.DeviceObjectInstance> anames = joystick.GetObjects(ObjectDeviceType.Axis);
            int slidernum = 0;
            for (int i = 0; i < anames.Count; i++)
            {
                switch (anames[i].UsagePage)
                {
                    case UsagePageGeneric:
                        switch (anames[i].Usage)
                        {
                            case UsageGenericX:
                            case UsageGenericDpadRight:
                            case UsageGenericDpadLeft:
                                this.defaultNames[(int)DirectInputDefaultValue.X] = anames[i].Name;
                                break;
                            case UsageGenericY:
                            case UsageGenericDpadUp:
                            case UsageGenericDpadDown:
                                this.defaultNames[(int)DirectInputDefaultValue.Y] = anames[i].Name;
                                break;
                            case UsageGenericZ:
                                this.defaultNames[(int)DirectInputDefaultValue.Z] = anames[i].Name;
                                break;
                            case UsageGenericRx:
                                this.defaultNames[(int)DirectInputDefaultValue.RotationX] = anames[i].Name;
                                break;
                            case UsageGenericRy:
                                this.defaultNames[(int)DirectInputDefaultValue.RotationY] = anames[i].Name;
                                break;
                            case UsageGenericRz:
                                this.defaultNames[(int)DirectInputDefaultValue.RotationZ] = anames[i].Name;
                                break;
                            case UsageGenericSlider:
                            case UsageGenericDial:
                            case UsageGenericWheel:
                            case UsageGenericHatSwitch:
                                // Slider, dial, wheel, hat and throttle axes share one counter.
                                // For example, a throttle followed by a slider puts the throttle
                                // in SliderRight (counter 0) and the slider in SliderLeft (counter
                                // 1); a third one is counted but not named.
                                if (slidernum <= 1)
                                    this.defaultNames[(int)DirectInputDefaultValue.SliderRight + slidernum] = anames[i].Name;
                                slidernum++;
                                break;
                        }
                        break;
                    case UsagePageSimulation:
                        switch (anames[i].Usage)
                        {
                            case UsageSimulationRudder:
                                this.defaultNames[(int)DirectInputDefaultValue.Z] = anames[i].Name;
                                break;
                            case UsageSimulationThrottle:
                                if (slidernum <= 1)
                                    this.defaultNames[(int)DirectInputDefaultValue.SliderRight + slidernum] = anames[i].Name;
                                slidernum++;
                                break;
                        }
                        break;
                }
            }
        }
        public void Update()
        {
            // Starts as failed so that an exception from Acquire or Poll falls through to the
            // reset path.
            bool readFailed = true;
            try
            {
                // The short-circuit means Poll runs only after a successful Acquire.
                if (this.joystick.Acquire().IsFailure || this.joystick.Poll().IsFailure)
                    readFailed = true;
                else
                    readFailed = false;
            }
            catch (Exception)
            {
            }

            // On failure, buttons read released, axes read 0 and POV switches read -1 until a
            // later Update succeeds.
            if (readFailed)
            {
                for (int i = 0; i < this.buttons.GetLength(0); i++)
                    this.buttons[i] = false;
                for (int i = 0; i < this.axes.GetLength(0); i++)
                    this.axes[i] = 0;
                for (int i = 0; i < this.switchesPOV.GetLength(0); i++)
                    this.switchesPOV[i] = -1;
                return;
            }

            this.state = this.joystick.GetCurrentState();
            bool[] localButtons = this.state.GetButtons();
            int[] pov = this.state.GetPointOfViewControllers();
            int[] sliders = this.state.GetSliders();

            int sliderindex = 0;

            // The list is re-fetched on every call so that index i matches the same axis the
            // constructor sized and named.
            IList<SlimDX.DirectInput.DeviceObjectInstance> anames = joystick.GetObjects(ObjectDeviceType.Axis);

            // Copies only as many buttons as were counted at construction; any further entries in
            // the state are ignored.
            for (int i = 0; i < this.buttons.GetLength(0); i++)
                this.buttons[i] = localButtons[i];

            for (int i = 0; i < this.switchesPOV.GetLength(0); i++)
            {
                // Raw POV values are in hundredths of a degree, so 9000 becomes 90.0; any negative
                // raw value, meaning centred, becomes -1.
                if (pov[i] >= 0)
                    this.switchesPOV[i] = pov[i] / 100.0f;
                else
                    this.switchesPOV[i] = -1;
            }

            for (int i = 0; i < this.axes.GetLength(0); i++)
            {
                // An axis whose usage matches none of the cases keeps 0.
                float value = 0;
                switch (anames[i].UsagePage)
                {
                    case UsagePageGeneric:
                        switch (anames[i].Usage)
                        {
                            case UsageGenericX:
                            case UsageGenericDpadRight:
                            case UsageGenericDpadLeft:
                                value = this.state.X;
                                break;
                            case UsageGenericY:
                            case UsageGenericDpadUp:
                            case UsageGenericDpadDown:
                                value = this.state.Y;
                                break;
                            case UsageGenericZ:
                                value = this.state.Z;
                                break;
                            case UsageGenericRx:
                                value = this.state.RotationX;
                                break;
                            case UsageGenericRy:
                                value = this.state.RotationY;
                                break;
                            case UsageGenericRz:
                                value = this.state.RotationZ;
                                break;
                            case UsageGenericSlider:
                            case UsageGenericDial:
                            case UsageGenericWheel:
                            case UsageGenericHatSwitch:
                                // Slider-like axes take the state's slider values in the order
                                // they appear, mirroring the counter in ReadDefaultNames. Once the
                                // state's slider array is used up, further slider-like axes stay
                                // 0.
                                if (sliderindex >= sliders.GetLength(0))
                                    break;
                                // Shifts the ±precision range to 0..precision: a raw 0 becomes
                                // 5000, and after the final division 0.5; a raw -10000 becomes 0.
                                value = ((float)sliders[sliderindex] + precision) / 2;
                                sliderindex++;
                                break;
                        }
                        break;
                    case UsagePageSimulation:
                        switch (anames[i].Usage)
                        {
                            case UsageSimulationRudder:
                                value = this.state.Z;
                                break;
                            case UsageSimulationThrottle:
                                if (sliderindex >= sliders.GetLength(0))
                                    break;
                                value = ((float)sliders[sliderindex] + precision) / 2;
                                sliderindex++;
                                break;
                        }
                        break;
                }
                // Normalises by precision, so a raw X of 2500 becomes 0.25 and a slider at its top
                // becomes 1.
                this.axes[i] = value / precision;
            }
        }

        /// <summary>
        /// Values come from the last Update, not from the device directly. An out-of-range index
        /// throws GamepadIndexOutOfRangeException rather than the array's own exception.
        /// </summary>
        public bool GetButton(int index)
        {
            if (index < 0 || index >= this.maxButtons)
                throw new GamepadIndexOutOfRangeException("GamepadIndexOutOfRangeException: The specified index is out of range.\n" +
                    "The index must lie between 0 and maxButtons", null);
            return this.buttons[index];
        }
        public float GetAxis(int index)
        {
            if (index < 0 || index >= this.maxAxes)
                throw new GamepadIndexOutOfRangeException("GamepadIndexOutOfRangeException: The specified index is out of range.\n" +
                    "The index must lie between 0 and maxButtons", null);
            return this.axes[index];
        }
        public float GetSwitchPOV(int index)
        {
            if (index < 0 || index >= this.maxSwitchesPOV)
                throw new GamepadIndexOutOfRangeException("GamepadIndexOutOfRangeException: The specified index is out of range.\n" +
                    "The index must lie between 0 and maxButtons", null);
            return this.switchesPOV[index];
        }

        /// <summary>
        /// Names are captured once at construction and do not change with Update.
        /// </summary>
        public string GetButtonName(int index)
        {
            if (index < 0 || index >= this.maxButtons)
                throw new GamepadIndexOutOfRangeException("GamepadIndexOutOfRangeException: The specified index is out of range.\n" +
                    "The index must lie between 0 and maxButtons", null);
            return this.buttonNames[index];
        }
        public string GetAxisName(int index)
        {
            if (index < 0 || index >= this.maxAxes)
                throw new GamepadIndexOutOfRangeException("GamepadIndexOutOfRangeException: The specified index is out of range.\n" +
                    "The index must lie between 0 and maxButtons", null);
            return this.axisNames[index];
        }
        public string GetSwitchPOVName(int index)
        {
            if (index < 0 || index >= this.maxSwitchesPOV)
                throw new GamepadIndexOutOfRangeException("GamepadIndexOutOfRangeException: The specified index is out of range.\n" +
                    "The index must lie between 0 and maxButtons", null);
            return this.switchPOVNames[index];
        }
        /// <summary>
        /// The product name read at construction.
        /// </summary>
        public string GetGamepadName()
        {
            return this.gamepadName;
        }

        /// <summary>
        /// Reads straight from the last successful state, so a value is found by role without
        /// knowing its axis index. It uses the same scaling as Update: a raw Y of -5000 returns
        /// -0.5, and slider entries 0 and 1 map to 0..1.
        /// </summary>
        public float GetDefaultValue(DirectInputDefaultValue valueType)
        {
            switch (valueType)
            {
                case DirectInputDefaultValue.X:
                    return (float)this.state.X / precision;
                case DirectInputDefaultValue.Y:
                    return (float)this.state.Y / precision;
                case DirectInputDefaultValue.Z:
                    return (float)this.state.Z / precision;
                case DirectInputDefaultValue.RotationX:
                    return (float)this.state.RotationX / precision;
                case DirectInputDefaultValue.RotationY:
                    return (float)this.state.RotationY / precision;
                case DirectInputDefaultValue.RotationZ:
                    return (float)this.state.RotationZ / precision;
                case DirectInputDefaultValue.SliderRight:
                    return ((float)(this.state.GetSliders()[0] + precision) / 2) / precision;
                case DirectInputDefaultValue.SliderLeft:
                    return ((float)(this.state.GetSliders()[1] + precision) / 2) / precision;
                // Any value outside the declared members returns 0.
                default:
                    return 0;
            }
        }
        /// <summary>
        /// Returns an empty string when no axis matched the role. Indexes the eight-entry array by
        /// the enum value, so a value outside the declared members throws the array's own
        /// exception.
        /// </summary>
        public string GetDefaultName(DirectInputDefaultValue valueType)
        {
            return this.defaultNames[(int)valueType];
        }
    }
}
