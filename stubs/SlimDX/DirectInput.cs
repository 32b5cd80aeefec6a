// Stand-in for SlimDX's DirectInput device layer (Windows only): only the members that
// SDXGamepad calls. No device is attached unless a caller attaches a simulated one with
// DirectInput.Attach; its objects and state are then read back through Joystick.
using System;
using System.Collections.Generic;
using System.Linq;

namespace SlimDX
{
    public struct Result
    {
        public bool IsFailure { get; set; }
    }
}

namespace SlimDX.DirectInput
{
    public enum DeviceClass { GameController = 4 }

    [Flags]
    public enum DeviceEnumerationFlags { AttachedOnly = 1 }

    [Flags]
    public enum CooperativeLevel { Exclusive = 1, Foreground = 4 }

    [Flags]
    public enum ObjectDeviceType
    {
        AbsoluteAxis = 2,
        Axis = 3,
        PushButton = 4,
        Button = 12,
        PointOfViewController = 16,
    }

    public class DeviceInstance
    {
        public Guid InstanceGuid { get; set; } = Guid.NewGuid();
        public string ProductName { get; set; } = "";
        /// <summary>The device's controls, in the order the device lists them.</summary>
        public List<DeviceObjectInstance> Objects { get; } = new List<DeviceObjectInstance>();
        /// <summary>What the device reports on the next poll.</summary>
        public JoystickState State { get; set; } = new JoystickState();
    }

    public class DeviceObjectInstance
    {
        public string Name { get; set; } = "";
        public ObjectDeviceType ObjectType { get; set; }
        public int UsagePage { get; set; }
        public int Usage { get; set; }
    }

    public class ObjectProperties
    {
        /// <summary>
        /// This stub ignores the range; SlimDX scales axis values into it, but here axes report
        /// exactly what JoystickState holds.
        /// </summary>
        public void SetRange(int lowerRange, int upperRange) { }
    }

    public class JoystickState
    {
        private readonly bool[] buttons = new bool[128];
        private readonly int[] pointOfViews = { -1, -1, -1, -1 };
        private readonly int[] sliders = new int[2];

        public int X { get; set; }
        public int Y { get; set; }
        public int Z { get; set; }
        public int RotationX { get; set; }
        public int RotationY { get; set; }
        public int RotationZ { get; set; }

        public bool[] GetButtons() { return buttons; }
        public int[] GetPointOfViewControllers() { return pointOfViews; }
        public int[] GetSliders() { return sliders; }
    }

    public class DirectInput
    {
        private static readonly List<DeviceInstance> attached = new List<DeviceInstance>();

        /// <summary>Plugs a simulated device in; Detach unplugs it.</summary>
        public static void Attach(DeviceInstance device) { attached.Add(device); }
        public static void Detach(DeviceInstance device) { attached.Remove(device); }

        /// <summary>
        /// Every attached device is returned, whatever class and flags are asked for, where
        /// DirectInput lists only matching devices.
        /// </summary>
        public IList<DeviceInstance> GetDevices(DeviceClass deviceClass, DeviceEnumerationFlags flags)
        {
            return attached.ToList();
        }

        internal DeviceInstance Find(Guid instanceGuid)
        {
            DeviceInstance device = attached.FirstOrDefault(d => d.InstanceGuid == instanceGuid);
            if (device == null)
                throw new InvalidOperationException("No attached device has this instance guid.");
            return device;
        }
    }

    public class Joystick : IDisposable
    {
        private DeviceInstance device;
        private readonly DirectInput input;

        public Joystick(DirectInput directInput, Guid instanceGuid)
        {
            input = directInput;
            device = directInput.Find(instanceGuid);
        }

        public DeviceInstance Information { get { return device; } }

        /// <summary>
        /// This stub always succeeds and ignores the window and flags, which in SlimDX set how the
        /// device is shared with other applications.
        /// </summary>
        public Result SetCooperativeLevel(IntPtr handle, CooperativeLevel flags) { return new Result(); }

        public IList<DeviceObjectInstance> GetObjects() { return device.Objects.ToList(); }

        public IList<DeviceObjectInstance> GetObjects(ObjectDeviceType objectType)
        {
            return device.Objects.Where(o => (o.ObjectType & objectType) != 0).ToList();
        }

        public ObjectProperties GetObjectPropertiesById(int objectId) { return new ObjectProperties(); }

        /// <summary>Fails once the device has been detached or this joystick disposed.</summary>
        public Result Acquire()
        {
            return new Result { IsFailure = device == null || !input.GetDevices(DeviceClass.GameController, DeviceEnumerationFlags.AttachedOnly).Contains(device) };
        }

        /// <summary>
        /// Poll only checks that the device is still attached; it reads nothing new, and
        /// GetCurrentState returns whatever the caller last set.
        /// </summary>
        public Result Poll() { return Acquire(); }

        public JoystickState GetCurrentState() { return device.State; }

        public Result Unacquire() { return new Result(); }

        public void Dispose() { device = null; }
    }
}
