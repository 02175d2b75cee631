// Part of the Bluetooth stand-in: the simulated peripherals behind the Windows.Devices stand-in types.
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.Devices.Bluetooth.GenericAttributeProfile;

namespace ColorReaderSimulation
{
    /// <summary>One characteristic of a simulated peripheral: a value, a write handler and indications.</summary>
    public class PeripheralCharacteristic
    {
        private readonly Action<byte[]> _onWrite;

        public PeripheralCharacteristic(Peripheral owner, Guid uuid, GattCharacteristicProperties properties, Action<byte[]> onWrite)
        {
            Owner = owner;
            Uuid = uuid;
            Properties = properties;
            _onWrite = onWrite;
            Value = new byte[1];
        }

        public Peripheral Owner { get; private set; }
        public Guid Uuid { get; private set; }
        public GattCharacteristicProperties Properties { get; private set; }
        public byte[] Value { get; set; }

        internal event Action<byte[]> Indicated;

        internal void Write(byte[] data)
        {
            if (_onWrite != null) _onWrite(data); else Value = (byte[])data.Clone();
        }

        /// <summary>Sends data to the host as an indication.</summary>
        public void Indicate(byte[] data)
        {
            var handler = Indicated;
            if (handler != null && Owner.LinkUp) handler(data);
        }
    }

    /// <summary>A simulated Bluetooth LE peripheral with one GATT service.</summary>
    public abstract class Peripheral
    {
        protected Peripheral(string id, string name)
        {
            Id = id;
            Name = name;
            LinkUp = true;
            SignalStrength = -60;
            Characteristics = new List<PeripheralCharacteristic>();
        }

        public string Id { get; private set; }
        public string Name { get; private set; }
        public bool Paired { get; set; }
        public int SignalStrength { get; set; }
        public bool LinkUp { get; private set; }
        public abstract Guid ServiceUuid { get; }
        public List<PeripheralCharacteristic> Characteristics { get; private set; }

        public event EventHandler LinkChanged;

        /// <summary>Loses the link: the session closes and the services change.</summary>
        public void DropLink() { SetLink(false); }

        /// <summary>Restores the link; the device advertises again.</summary>
        public void RestoreLink() { SetLink(true); }

        private void SetLink(bool up)
        {
            LinkUp = up;
            var handler = LinkChanged;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        internal Dictionary<string, object> AdvertisedProperties()
        {
            return new Dictionary<string, object>
            {
                { "System.Devices.Aep.Bluetooth.Le.IsConnectable", LinkUp },
                { "System.Devices.Aep.IsConnected", false },
                { "System.Devices.Aep.SignalStrength", SignalStrength },
                { "System.Devices.Aep.Bluetooth.LastSeenTime", DateTimeOffset.Now }
            };
        }
    }

    /// <summary>The peripherals in range.</summary>
    public static class Peripherals
    {
        private static readonly List<Peripheral> _all = new List<Peripheral> { SimulatedColorReader.FromSettings() };

        public static void Add(Peripheral peripheral) { lock (_all) _all.Add(peripheral); }
        public static void Clear() { lock (_all) _all.Clear(); }
        public static Peripheral Find(string id) { lock (_all) return _all.FirstOrDefault(p => p.Id == id); }
        internal static List<Peripheral> Advertising() { lock (_all) return _all.Where(p => p.LinkUp).ToList(); }
    }
}
