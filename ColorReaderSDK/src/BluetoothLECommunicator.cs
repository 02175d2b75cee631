using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using Windows.Devices.Bluetooth;
using Windows.Devices.Bluetooth.GenericAttributeProfile;
using Windows.Devices.Enumeration;
using Windows.Security.Cryptography;

namespace ColorReaderSDK
{
    internal class BluetoothLECommunicator : IAsyncCommunicator
    {
        int _numberBytesForSynchronousRead;

        BluetoothLEDevice _device;
        GattDeviceService _service;
        GattCharacteristic _tx, _rx, _brsp;

        public DeviceInfo DeviceInfo { get; private set; }

        Helpers.AsyncAutoResetEvent ResponseDataAvailableEvent= new Helpers.AsyncAutoResetEvent(false);
        ConcurrentQueue<byte> _readBuffer = new ConcurrentQueue<byte>();

        /// <summary>
        ///  This event is raised when new data is available. It will not be raised when data is pending
        ///  sequential read using ExecuteCommandAsync
        /// </summary>
        public event EventHandler<DataAvaialableEventArgs> ReadDataAvailable = delegate { };

        /// <summary>
        ///  This event is raised when the Communicator class detects a change in connection status
        ///  This SDK doesn't reestablish the device connection after it disconnects
        /// </summary>
        public event EventHandler<ConnectionStatusChangedEventArgs> DeviceConnectionStatusChanged = delegate { };

        private BluetoothLECommunicator() { }
        /// <summary>
        ///  This is the only constructor, this class doesn't have a default constructor
        /// </summary>
        /// <param name="deviceInfo">It is of type <see cref="DeviceInfo"/> that represents the Device Type/> based</param>
        public BluetoothLECommunicator(DeviceInfo deviceInfo)
        {
            DeviceInfo = deviceInfo;
        }

        ~BluetoothLECommunicator()
        {
            Cleanup(true);
        }

        /// <summary>
        ///  Starts the communication channel.
        /// </summary>
        /// <remarks>
        ///  Unpairs the device first if it is paired.
        /// </remarks>
        /// <returns> 
        ///  <c>true</c> on succesful connection, othewise <c>false</c>
        /// </returns>
        public async Task<bool> StartAsync()
        {
            try
            {
                if (_device != null && _device.ConnectionStatus == BluetoothConnectionStatus.Connected)
                {
                    return true;
                }
                Cleanup(true);
                _device = await BluetoothLEDevice.FromIdAsync(DeviceInfo.DeviceId).AsTask().ConfigureAwait(false); ;
                if (_device == null)
                {
                    Debugger.PrintWithTimeStamp("StartAsync: FromIdAsync returned null");
                    return Cleanup(false);
                }

                if (!await HandlePairedDevice().ConfigureAwait(false))
                    return Cleanup(false);

                var connectable = _device.DeviceInformation.Properties.Keys.Contains("System.Devices.Aep.Bluetooth.Le.IsConnectable") && true.Equals(_device.DeviceInformation.Properties["System.Devices.Aep.Bluetooth.Le.IsConnectable"]);
                var cacheMode = connectable == true ? BluetoothCacheMode.Uncached : BluetoothCacheMode.Cached;
                var retVal = await GetDeviceServiceAsync(cacheMode).ConfigureAwait(false);
                if (retVal.Item1 == false)
                    return Cleanup(false);
                _service = retVal.Item2;

                var status = await _service.OpenAsync(GattSharingMode.SharedReadAndWrite);
                if (status != GattOpenStatus.Success && status != GattOpenStatus.AlreadyOpened)
                {
                    Debugger.PrintWithTimeStamp("StartAsync: Unable to open service!");
                    return Cleanup(false);
                }

                // _device.GattServices retuns an empty collection first for sometime for seq reader devices
                // so no way of distingushing it returning empty and partial results, so fetching characterstics
                // directly from service

                var characteristicScanResult = await _service.GetCharacteristicsAsync(cacheMode).AsTask().ConfigureAwait(false);
                int retry = 0;
                while (_device.ConnectionStatus != BluetoothConnectionStatus.Connected && retry++ < 10)
                    await Task.Delay(100);
                if (_device.ConnectionStatus != BluetoothConnectionStatus.Connected)
                    return Cleanup(false);
                _brsp = characteristicScanResult.Characteristics.Where(ch => object.Equals(ch.Uuid, ColorReaderBLEGuids.BRSP_MODE_UUID)).FirstOrDefault();
                if (_brsp != null && !await UpdateBRSPMode(cacheMode).ConfigureAwait(false))
                {
                    return Cleanup(false);
                }

                _tx = characteristicScanResult.Characteristics.Where(ch => object.Equals(ch.Uuid, ColorReaderBLEGuids.BRSP_TX_UUID)).FirstOrDefault();
                if (_tx != null && !await SetupTXChannelToReceiveResponses().ConfigureAwait(false))
                {
                    return Cleanup(false);
                }

                _rx = characteristicScanResult.Characteristics.Where(ch => object.Equals(ch.Uuid, ColorReaderBLEGuids.BRSP_RX_UUID)).FirstOrDefault();
                if (_rx == null)
                {
                    return Cleanup(false);
                }

                _device.GattServicesChanged += _device_GattServicesChanged;

                return true;
            }
            catch (Exception e)
            {
                Debugger.PrintWithTimeStamp("StartAsync: " + e.Message);
                return Cleanup(false);
            }
        }

        /// <summary>
        ///  Stops the communication channel.
        /// </summary>
        /// <returns> 
        ///  It returns <c>true</c> that says the communication channel has been closed qnd all 
        ///  resources are disposed properly, otherwise <c>false</c>.
        /// </returns>
        public bool Stop()
        {
            return Cleanup(true);
        }
        /// <summary>
        ///  Returns the connectivity status of the device.
        /// </summary>
        /// <returns>
        ///  It returns connection status as <c>true</c> or <c>false</c> namely connected and disconnected 
        ///  respectively.
        /// </returns>
        public bool IsAvailable()
        {
            return _device != null && _service != null && _rx != null && _tx != null && _service.Session != null && _service.Session.SessionStatus == GattSessionStatus.Active && _device.ConnectionStatus == BluetoothConnectionStatus.Connected;
        }
        /// <summary>
        ///  Synchronous call to write and receive based on command, expected length.
        /// </summary>
        /// <param name="command">
        ///     Command is the raw bytes of the message that has to be written
        /// </param>
        /// <param name="expectedResponseLength">
        ///     Number of raw bytes of resuponse expected after writting the command
        /// </param>
        /// <remarks> 
        ///     It writes the command to control channel and waits for expectedResponseLength number of response as api
        /// </remarks>
        /// <returns>
        ///  It returns command execution status as <c>true</c> or <c>false</c> that indicates api 
        ///  execution status as success/failed.
        /// </returns>
        public async Task<Tuple<bool, byte[]>> ExecuteCommandAsync(byte[] command, int expectedResponseLength, int timeout)
        {
            try
            {
                if (!IsAvailable())
                    return new Tuple<bool, byte[]>(false, null);
                ExtractDataFromBuffer();
                _numberBytesForSynchronousRead = expectedResponseLength;
                var items = command.Batch(20).Select(c => c.ToArray()).ToList();
                foreach (var item in items)
                {
                    var status = await _rx.WriteValueAsync(item.AsBuffer()).AsTask().ConfigureAwait(false);
                    if (status != GattCommunicationStatus.Success)
                    {
                        return new Tuple<bool, byte[]>(false, null);
                    }
                }
                bool responded = await ResponseDataAvailableEvent.WaitAsync(new TimeSpan(0, 0, 0, 0, timeout)).ConfigureAwait(false);
                return new Tuple<bool, byte[]>(responded, ExtractDataFromBuffer());

            }
            catch (Exception e)
            {
                Debugger.PrintWithTimeStamp("ExecuteCommandAsync: " + e.Message);
                return new Tuple<bool, byte[]>(false, null);
            }
            finally
            {
                _numberBytesForSynchronousRead = 0;
            }
        }
        private void _device_GattServicesChanged(BluetoothLEDevice sender, object args)
        {
            if (_service != null && _service.Session != null && _service.Session.SessionStatus == GattSessionStatus.Closed)
            {
                Cleanup(true);
                DeviceConnectionStatusChanged(this, new ConnectionStatusChangedEventArgs(false));
            }
        }

        private void TxCharacteristic_ValueChanged(GattCharacteristic sender, GattValueChangedEventArgs args)
        {
            byte[] data;
            CryptographicBuffer.CopyToByteArray(args.CharacteristicValue, out data);
            foreach (byte item in data)
            {
                _readBuffer.Enqueue(item);
            }


            if (_numberBytesForSynchronousRead > 0)
            {
                if (_readBuffer.Count() >= _numberBytesForSynchronousRead)
                {
                    ResponseDataAvailableEvent.Set();
                }
            }
            else
            {
                ReadDataAvailable(this, new DataAvaialableEventArgs(data));
            }
        }
        /// <summary>
        ///  Unhooks the handlers, releases the device, service and characteristics and clears the read buffer.
        /// </summary>
        /// <returns>Its argument, so callers can return through it.</returns>
        private bool Cleanup(bool result)
        {
            try
            {
                if (_tx != null) _tx.ValueChanged -= TxCharacteristic_ValueChanged;
                if (_device != null)
                {
                    _device.GattServicesChanged -= _device_GattServicesChanged;
                    _device.Dispose();
                }
            }
            catch (Exception e)
            {
                Debugger.PrintWithTimeStamp("Cleanup: " + e.Message);
            }
            _tx = _rx = _brsp = null;
            _service = null;
            _device = null;
            ExtractDataFromBuffer();
            return result;
        }
        private byte[] ExtractDataFromBuffer()
        {
            var buffer = new System.Collections.Generic.List<byte>();
            byte b;
            while (_readBuffer.TryDequeue(out b)) buffer.Add(b);
            return buffer.ToArray();
        }
        private async Task<Tuple<bool, GattDeviceService>> GetDeviceServiceAsync(BluetoothCacheMode cacheMode)
        {
            int retrycount = 3; // it fails sometimes with bluetooth unreachable, retrying helps sometimes to come over it

            while (retrycount-- > 0)
            {
                var deviceServicesResult = await _device.GetGattServicesAsync(cacheMode).AsTask().ConfigureAwait(false);
                if (deviceServicesResult == null)
                {
                    Debugger.PrintWithTimeStamp("StartAsync: GetGattServicesAsync returned null");
                }
                else if (deviceServicesResult.Status != GattCommunicationStatus.Success)
                {
                    Debugger.PrintWithTimeStamp("StartAsync: GetGattServicesAsync " + deviceServicesResult.Status);
                }
                else if (deviceServicesResult.Services.Count() <= 0)
                {
                    Debugger.PrintWithTimeStamp("StartAsync: GetGattServicesAsync service count -  " + deviceServicesResult.Services.Count());
                }
                else
                {
                    var service = deviceServicesResult.Services.Where(s => s.Uuid.CompareTo(ColorReaderBLEGuids.SERVICE_GUID) == 0).FirstOrDefault();
                    if (service == null)
                    {
                        Debugger.PrintWithTimeStamp("StartAsync: Service not found!");
                    }
                    else
                    {
                        return Tuple.Create<bool, GattDeviceService>(true, service);
                    }
                }
            }
            return Tuple.Create<bool, GattDeviceService>(false, null);
        }
        private async Task<bool> HandlePairedDevice()
        {
            if (_device.DeviceInformation.Pairing.IsPaired)
            {
                DeviceUnpairingResultStatus unparingStatus = DeviceUnpairingResultStatus.Failed;
                do
                {
                    DeviceUnpairingResult unparingResult = await _device.DeviceInformation.Pairing.UnpairAsync().AsTask().ConfigureAwait(false);
                    unparingStatus = unparingResult.Status;
                } while (unparingStatus == DeviceUnpairingResultStatus.OperationAlreadyInProgress);
                if (unparingStatus == DeviceUnpairingResultStatus.AccessDenied || unparingStatus == DeviceUnpairingResultStatus.Failed)
                {
                    Debugger.PrintWithTimeStamp("StartAsync: " + unparingStatus);
                    return false;
                }
            }
            return true;
        }
        private async Task<bool> SetupTXChannelToReceiveResponses()
        {
            if (_tx.CharacteristicProperties.HasFlag(GattCharacteristicProperties.Indicate))
            {
                _tx.ValueChanged += TxCharacteristic_ValueChanged;
                var res = await _tx
                   .WriteClientCharacteristicConfigurationDescriptorAsync(GattClientCharacteristicConfigurationDescriptorValue.Indicate)
                   .AsTask().ConfigureAwait(false);
                return res == GattCommunicationStatus.Success;
            }
            return false;
        }
        private async Task<bool> UpdateBRSPMode(BluetoothCacheMode cacheMode)
        {
            var retVal = await _brsp.ReadValueAsync(cacheMode).AsTask().ConfigureAwait(false);
            if (retVal.Status == GattCommunicationStatus.Success)
            {
                byte[] data;
                CryptographicBuffer.CopyToByteArray(retVal.Value, out data);
                if (data[0] != 0x01)
                {
                    data[0] = 0x01;
                    return await _brsp.WriteValueAsync(data.AsBuffer()).AsTask().ConfigureAwait(false) == GattCommunicationStatus.Success;
                }
                return true;
            }
            return false;
        }
    }
}
