using System;
using System.Collections.Generic;
using SlimDX.DirectInput;
using Xunit;

namespace Libraries.Tests
{
    /// <summary>
    /// Tests that attach simulated DirectInput pads (or read how many are attached) share the
    /// stand-in's static device list, so they run one after another in this collection.
    /// </summary>
    [CollectionDefinition("DirectInput")]
    public class DirectInputCollection { }

    /// <summary>Attaches simulated pads and detaches them again after each test.</summary>
    public abstract class SimulatedPads : IDisposable
    {
        private readonly List<DeviceInstance> attached = new List<DeviceInstance>();

        /// <summary>
        /// A pad with four buttons, the axes X, Y, a rudder and a slider (HID usages 0x30, 0x31,
        /// simulation 0xBA and 0x36) and one hat.
        /// </summary>
        protected DeviceInstance AttachPad(string name = "Test Pad")
        {
            DeviceInstance pad = new DeviceInstance { ProductName = name };
            for (int i = 0; i < 4; i++)
                pad.Objects.Add(new DeviceObjectInstance { Name = "Button " + i, ObjectType = ObjectDeviceType.PushButton });
            pad.Objects.Add(Axis("X Axis", 0x01, 0x30));
            pad.Objects.Add(Axis("Y Axis", 0x01, 0x31));
            pad.Objects.Add(Axis("Rudder", 0x02, 0xBA));
            pad.Objects.Add(Axis("Slider", 0x01, 0x36));
            pad.Objects.Add(new DeviceObjectInstance { Name = "Hat", ObjectType = ObjectDeviceType.PointOfViewController, UsagePage = 0x01, Usage = 0x39 });
            DirectInput.Attach(pad);
            attached.Add(pad);
            return pad;
        }

        private static DeviceObjectInstance Axis(string name, int usagePage, int usage)
        {
            return new DeviceObjectInstance { Name = name, ObjectType = ObjectDeviceType.AbsoluteAxis, UsagePage = usagePage, Usage = usage };
        }

        public void Dispose()
        {
            foreach (DeviceInstance pad in attached)
                DirectInput.Detach(pad);
        }
    }
}
