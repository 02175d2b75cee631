/*
 * Defines the values handed to the host: DeviceInfo pairs a name with a device Id and counts as
 * valid only with a non-empty Id. EnumerationChangedEventArgs copies the devices into an array,
 * freezing the lazy list at event time.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ColorReaderSDK
{
    public struct DeviceInfo
    {
        public string Name { get; private set; }
        public string DeviceId { get; private set; }
        public bool IsValid => DeviceId != null && DeviceId.Length > 0;
        public DeviceInfo(string name, string id)
        {
            Name = name;
            DeviceId = id;
        }

    }
    public class EnumerationChangedEventArgs: EventArgs
    {
        public DeviceInfo[] Devices { get; private set; }
        public bool IsEnumerating { get; private set; }

        public EnumerationChangedEventArgs(IEnumerable<DeviceInfo> devices, bool enumerating)
        {
            Devices = devices.ToArray();
            IsEnumerating = enumerating;
        }
    }
}
