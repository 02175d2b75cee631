/*
 * Wraps one found device's DeviceInformation and derives from its property bag the last-seen time,
 * a smoothed signal strength and a connectable flag. These values are recomputed at construction
 * and on each Update. Equality is by device Id. RSSIComparer orders devices strongest-signal first
 * and puts a zero RSSI last, for the discovery class's sorted collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Windows.Devices.Bluetooth;
using Windows.Devices.Enumeration;

namespace ColorReaderSDK
{
    class DiscoveredBluetoothLEDevice : IEquatable<DiscoveredBluetoothLEDevice>
    {
        internal DeviceInformation DeviceInfo { get; private set; }
        public bool IsConnectable { get; private set; }
        /// <summary>
        /// The getter returns the rounded mean of the last ten samples, not the latest reading.
        /// Samples −60 and −61 average to −60.5, and Math.Round's default to-even rounding gives
        /// −60.
        /// </summary>
        internal int RSSI {
            get => rssi; 
                private set {
                // Queue capacity does not limit size, so this check keeps the window at ten
                // samples.
                if (RssiValue.Count >= 10)
                {
                    RssiValue.Dequeue();
                }
                RssiValue.Enqueue(value);
                rssi = (int)Math.Round(RssiValue.Average(), 0);
            }
        }
        public DateTime LastSeenTime { get; private set; }   
        int rssi;
        Queue<int> RssiValue = new Queue<int>(10);

        internal DiscoveredBluetoothLEDevice(DeviceInformation deviceInfo)
        {
            DeviceInfo = deviceInfo;
            UpdateParams();
        }

        /// <summary>
        /// This is an explicit interface implementation, reached only through IEquatable, for
        /// example by default equality comparers. Because object.Equals is not overridden, == still
        /// compares references.
        /// </summary>
        bool IEquatable<DiscoveredBluetoothLEDevice>.Equals(DiscoveredBluetoothLEDevice other)
        {
            if (other == null)
                return false;
            if (this.DeviceInfo.Id == other.DeviceInfo.Id)
            { return true; }
            return false;
        }

        public void Update(DeviceInformationUpdate deviceUpdate)
        {
            DeviceInfo.Update(deviceUpdate);
            UpdateParams();
        }

        private void UpdateParams()
        {

            // A missing or null property leaves the previous value, so LastSeenTime stays
            // default(DateTime) until reported.
            if (DeviceInfo.Properties.ContainsKey("System.Devices.Aep.Bluetooth.LastSeenTime") && 
                DeviceInfo.Properties["System.Devices.Aep.Bluetooth.LastSeenTime"] != null)
            {
                LastSeenTime =((DateTimeOffset)DeviceInfo.Properties["System.Devices.Aep.Bluetooth.LastSeenTime"]).UtcDateTime;
            }

            // Update rssi value
            if (DeviceInfo.Properties.ContainsKey("System.Devices.Aep.SignalStrength") && 
                DeviceInfo.Properties["System.Devices.Aep.SignalStrength"] != null)
            {
                // If signal strength is never reported, RSSI stays 0, which RSSIComparer treats as
                // unknown.
                RSSI = (Int32)(DeviceInfo.Properties["System.Devices.Aep.SignalStrength"]);
            }
            // A device counts as connectable if it is advertised as LE-connectable or already
            // connected. The flag is recomputed on every update, so it can change either way.
            IsConnectable = (DeviceInfo.Properties.Keys.Contains("System.Devices.Aep.Bluetooth.Le.IsConnectable") && true.Equals(DeviceInfo.Properties["System.Devices.Aep.Bluetooth.Le.IsConnectable"])) ||
                                (DeviceInfo.Properties.Keys.Contains("System.Devices.Aep.IsConnected") && true.Equals(DeviceInfo.Properties["System.Devices.Aep.IsConnected"]));
        }
        internal class RSSIComparer: IComparer
        {
            public int Compare(object x, object y)
            {
                var d1 = x as DiscoveredBluetoothLEDevice;
                var d2 = y as DiscoveredBluetoothLEDevice;
                if (d1 == null || d2 == null)
                {
                    throw new InvalidOperationException(
                        "Compared objects are not ObservableBluetoothLEDevice");
                }
                // Take d1 at −50 and d2 at −70: d1 < d2 is false, so the result is −1 and d1 sorts
                // first. If d1 is 0 and d2 is −70, the result is 1, so d1 sorts after d2.
                if (d1.RSSI == d2.RSSI)
                {
                    return 0;
                }
                else if (d2.RSSI == 0)
                {
                    return -1; // d1 is always on top if d2's RSSI equals to 0
                }
                else if (d1.RSSI < d2.RSSI || d1.rssi == 0)
                { return 1; }
                else
                {
                    return -1;
                }
            }
        }
    }
}
