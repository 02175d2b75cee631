// Stand-in for Windows.Devices.Bluetooth, its GenericAttributeProfile and Windows.Devices.Enumeration:
// only the members ColorReaderSDK calls. Devices are the simulated peripherals registered in
// ColorReaderSimulation.Peripherals; a device's GATT service talks to its peripheral.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ColorReaderSimulation;
using Windows.Devices.Bluetooth.GenericAttributeProfile;
using Windows.Devices.Enumeration;
using Windows.Foundation;
using Windows.Storage.Streams;

namespace Windows.Devices.Bluetooth
{
    public enum BluetoothConnectionStatus { Disconnected, Connected }

    public enum BluetoothCacheMode { Cached, Uncached }

    public class BluetoothAdapter
    {
        public bool IsLowEnergySupported { get { return true; } }

        public static IAsyncOperation<BluetoothAdapter> GetDefaultAsync()
        {
            return AsyncOperation<BluetoothAdapter>.From(new BluetoothAdapter());
        }
    }

    public class BluetoothLEDevice : IDisposable
    {
        private readonly Peripheral _peripheral;
        private readonly GattDeviceService _service;

        private BluetoothLEDevice(Peripheral peripheral)
        {
            _peripheral = peripheral;
            DeviceInformation = new DeviceInformation(peripheral);
            _service = new GattDeviceService(peripheral);
            peripheral.LinkChanged += OnLinkChanged;
        }

        public DeviceInformation DeviceInformation { get; private set; }

        public BluetoothConnectionStatus ConnectionStatus
        {
            get { return _peripheral.LinkUp ? BluetoothConnectionStatus.Connected : BluetoothConnectionStatus.Disconnected; }
        }

        public event TypedEventHandler<BluetoothLEDevice, object> GattServicesChanged;

        public static IAsyncOperation<BluetoothLEDevice> FromIdAsync(string deviceId)
        {
            Peripheral peripheral = Peripherals.Find(deviceId);
            return AsyncOperation<BluetoothLEDevice>.From(peripheral == null ? null : new BluetoothLEDevice(peripheral));
        }

        public static string GetDeviceSelectorFromPairingState(bool pairingState)
        {
            return "System.Devices.Aep.ProtocolId:=\"{bb7bb05e-5972-42b5-94fc-76eaa7084d49}\" AND System.Devices.Aep.IsPaired:=" +
                (pairingState ? "System.StructuredQueryType.Boolean#True" : "System.StructuredQueryType.Boolean#False");
        }

        public IAsyncOperation<GattDeviceServicesResult> GetGattServicesAsync(BluetoothCacheMode cacheMode)
        {
            return AsyncOperation<GattDeviceServicesResult>.From(_peripheral.LinkUp
                ? new GattDeviceServicesResult(GattCommunicationStatus.Success, new[] { _service })
                : new GattDeviceServicesResult(GattCommunicationStatus.Unreachable, new GattDeviceService[0]));
        }

        private void OnLinkChanged(object sender, EventArgs e)
        {
            if (!_peripheral.LinkUp && GattServicesChanged != null) GattServicesChanged(this, null);
        }

        public void Dispose()
        {
            _peripheral.LinkChanged -= OnLinkChanged;
        }
    }
}

namespace Windows.Devices.Bluetooth.GenericAttributeProfile
{
    public enum GattCommunicationStatus { Success, Unreachable, ProtocolError, AccessDenied }
    public enum GattSessionStatus { Closed, Active }
    public enum GattSharingMode { Unspecified, Exclusive, SharedReadOnly, SharedReadAndWrite }
    public enum GattOpenStatus { Unspecified, Success, AlreadyOpened, NotFound, SharingViolation, AccessDenied }
    public enum GattClientCharacteristicConfigurationDescriptorValue { None, Notify, Indicate }

    [Flags]
    public enum GattCharacteristicProperties
    {
        None = 0, Broadcast = 1, Read = 2, WriteWithoutResponse = 4, Write = 8, Notify = 16, Indicate = 32
    }

    public class GattDeviceServicesResult
    {
        internal GattDeviceServicesResult(GattCommunicationStatus status, IReadOnlyList<GattDeviceService> services) { Status = status; Services = services; }
        public GattCommunicationStatus Status { get; private set; }
        public IReadOnlyList<GattDeviceService> Services { get; private set; }
    }

    public class GattSession
    {
        private readonly Peripheral _peripheral;
        internal GattSession(Peripheral peripheral) { _peripheral = peripheral; }
        public GattSessionStatus SessionStatus { get { return _peripheral.LinkUp ? GattSessionStatus.Active : GattSessionStatus.Closed; } }
    }

    public class GattDeviceService
    {
        private readonly Peripheral _peripheral;
        private bool _opened;

        internal GattDeviceService(Peripheral peripheral)
        {
            _peripheral = peripheral;
            Session = new GattSession(peripheral);
        }

        public Guid Uuid { get { return _peripheral.ServiceUuid; } }
        public GattSession Session { get; private set; }

        public IAsyncOperation<GattOpenStatus> OpenAsync(GattSharingMode sharingMode)
        {
            GattOpenStatus status = !_peripheral.LinkUp ? GattOpenStatus.NotFound : _opened ? GattOpenStatus.AlreadyOpened : GattOpenStatus.Success;
            _opened = true;
            return AsyncOperation<GattOpenStatus>.From(status);
        }

        public IAsyncOperation<GattCharacteristicsResult> GetCharacteristicsAsync(BluetoothCacheMode cacheMode)
        {
            return AsyncOperation<GattCharacteristicsResult>.From(new GattCharacteristicsResult(
                _peripheral.Characteristics.Select(c => new GattCharacteristic(c)).ToList()));
        }
    }

    public class GattCharacteristicsResult
    {
        internal GattCharacteristicsResult(IReadOnlyList<GattCharacteristic> characteristics) { Characteristics = characteristics; }
        public GattCommunicationStatus Status { get { return GattCommunicationStatus.Success; } }
        public IReadOnlyList<GattCharacteristic> Characteristics { get; private set; }
    }

    public class GattReadResult
    {
        internal GattReadResult(GattCommunicationStatus status, IBuffer value) { Status = status; Value = value; }
        public GattCommunicationStatus Status { get; private set; }
        public IBuffer Value { get; private set; }
    }

    public class GattValueChangedEventArgs
    {
        internal GattValueChangedEventArgs(IBuffer value) { CharacteristicValue = value; }
        public IBuffer CharacteristicValue { get; private set; }
    }

    public class GattCharacteristic
    {
        private readonly PeripheralCharacteristic _characteristic;
        private TypedEventHandler<GattCharacteristic, GattValueChangedEventArgs> _valueChanged;

        internal GattCharacteristic(PeripheralCharacteristic characteristic) { _characteristic = characteristic; }

        public Guid Uuid { get { return _characteristic.Uuid; } }
        public GattCharacteristicProperties CharacteristicProperties { get { return _characteristic.Properties; } }

        public event TypedEventHandler<GattCharacteristic, GattValueChangedEventArgs> ValueChanged
        {
            add { _valueChanged += value; }
            remove { _valueChanged -= value; _characteristic.Indicated -= OnIndicated; }
        }

        private void OnIndicated(byte[] data)
        {
            var handler = _valueChanged;
            if (handler != null) handler(this, new GattValueChangedEventArgs(new Windows.Storage.Streams.Buffer(data)));
        }

        public IAsyncOperation<GattCommunicationStatus> WriteClientCharacteristicConfigurationDescriptorAsync(GattClientCharacteristicConfigurationDescriptorValue value)
        {
            _characteristic.Indicated -= OnIndicated;
            if (value != GattClientCharacteristicConfigurationDescriptorValue.None) _characteristic.Indicated += OnIndicated;
            return AsyncOperation<GattCommunicationStatus>.From(GattCommunicationStatus.Success);
        }

        public IAsyncOperation<GattCommunicationStatus> WriteValueAsync(IBuffer value)
        {
            if (!_characteristic.Owner.LinkUp) return AsyncOperation<GattCommunicationStatus>.From(GattCommunicationStatus.Unreachable);
            byte[] data = ((Windows.Storage.Streams.Buffer)value).Data;
            return new AsyncOperation<GattCommunicationStatus>(Task.Run(() =>
            {
                _characteristic.Write(data);
                return GattCommunicationStatus.Success;
            }));
        }

        public IAsyncOperation<GattReadResult> ReadValueAsync(BluetoothCacheMode cacheMode)
        {
            return AsyncOperation<GattReadResult>.From(_characteristic.Owner.LinkUp
                ? new GattReadResult(GattCommunicationStatus.Success, new Windows.Storage.Streams.Buffer((byte[])_characteristic.Value.Clone()))
                : new GattReadResult(GattCommunicationStatus.Unreachable, null));
        }
    }
}
