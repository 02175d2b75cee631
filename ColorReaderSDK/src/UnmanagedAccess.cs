/*
 * Exposes the color reader to native callers through static methods with marshaling attributes:
 * discovery, connection, measurements, calibration and device details. All calls share one static
 * state: the discovery object, a cached device list guarded by a semaphore, at most one open
 * ColorReaderDevice, and delegates built from native function pointers. The expected order is
 * StartEnumeration, wait for the enumeration callback, GetEnumeratedDevices, OpenConnection with
 * one returned entry, then measurement or query calls, then CloseConnection. Every enumeration
 * event disposes the open device, and each call that talks to the device blocks the calling thread
 * on its async task.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using static ColorReaderSDK.ArrayExtensions;
using static ColorReaderSDK.TupleExtensions;

namespace ColorReaderSDK
{
    /// <summary>
    /// Every member is static, so all native callers share the single device and device list below.
    /// </summary>
    class UnmanagedAccess
    {
        //device discovery
        static SemaphoreSlim BluetoothLEDevicesLock = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Its EnumerationChanged event is subscribed once, in the static constructor.
        /// </summary>
        static BluetoothLEDeviceDiscovery _discovery = new BluetoothLEDeviceDiscovery();

        //output and sdk interaction 
        static ColorReaderDevice _colorReader = null;
        /// <summary>
        /// The two device callbacks are nulled by DeviceCleanup; the enumeration callback below is
        /// cleared only by StopEnumeration or replaced by StartEnumeration.
        /// </summary>
        static ConnectionStatusChanged _connectionStatusChanged = null;
        static MeasureButtonPressed _measureButtonCallback = null;
        static EnumerationChanged _enumerationCallback = null;

        //device id
        static readonly List<DeviceInfo> EnumeratedDevices = new List<DeviceInfo>();

        /// <summary>
        /// Runs before any member is first used, so the handler is attached before StartEnumeration
        /// can raise events.
        /// </summary>
        static UnmanagedAccess()
        {
            _discovery.EnumerationChanged += (sender, e) =>
            {
                // Declared outside the try so the count taken under the lock is still available
                // after Release.
                int deviceCount;
                try
                {
                    BluetoothLEDevicesLock.Wait();

                    // The list holds only the devices of the latest event; earlier entries are
                    // dropped, not merged.
                    EnumeratedDevices.Clear();

                    //release any active device, otherwise the caller might keep an invalid device
                    DeviceCleanup();

                    foreach (var device in e.Devices)
                    {
                        EnumeratedDevices.Add(new DeviceInfo(device.Name, device.DeviceId));
                    }

                    // Counts every copied entry, including those GetEnumeratedDevices will later
                    // skip as not IsValid.
                    deviceCount = EnumeratedDevices.Count();
                }
                finally
                {
                    BluetoothLEDevicesLock.Release();
                }

                // called outside the lock, so the callback can fetch the devices with GetEnumeratedDevices
                _enumerationCallback?.Invoke(deviceCount, e.IsEnumerating);
            };
        }

        /// <summary>
        /// Does nothing when no device is open. The callback fields are nulled before Dispose, so
        /// events the device raises while disposing find null fields in the handlers attached by
        /// OpenConnection and reach no native code.
        /// </summary>
        private static void DeviceCleanup()
        {
            if (_colorReader != null)
            {
                _measureButtonCallback = null;
                _connectionStatusChanged = null;

                _colorReader.Dispose();
                _colorReader = null;
            }
        }

        //device discovery
        public static int GetEnumeratedDevices(int size, [In][Out][MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] EnumeratedDevice[] devices)
        {
            try
            {
                // Held for the whole copy so an enumeration event cannot rebuild the list midway.
                BluetoothLEDevicesLock.Wait();

                // The native buffers must hold at least 32 and 128 bytes, since the terminator is
                // written at the copied length, which can reach 31 or 127.
                const int MaxDeviceNameLength = 32;
                const int DeviceIdLength = 128;

                // Only entries marked IsValid are returned, so the result can be smaller than
                // GetEnumeratedDeviceCount.
                var enumeratedDevices = EnumeratedDevices.Where(x => x.IsValid).Select(x => new { x.Name, x.DeviceId }).ToList();

                // Writes at most size entries: with size 4 and 6 valid devices, 4 are filled and 4
                // is returned.
                int deviceCount = size <= enumeratedDevices.Count() ? size : enumeratedDevices.Count();
                for (int i = 0; i < deviceCount; i++)
                {
                    //convert device name
                    var dn = Encoding.ASCII.GetBytes(enumeratedDevices[i].Name.ToCharArray());
                    // Long names are cut to 31 bytes to leave room for the terminator: a 40-byte
                    // name copies bytes 0 to 30 and puts 0 at index 31; a 10-byte name puts 0 at
                    // index 10.
                    var dnlen = dn.Length < MaxDeviceNameLength ? dn.Length : MaxDeviceNameLength - 1;
                    Array.Copy(dn, devices[i].DeviceName, dnlen);
                    devices[i].DeviceName[dnlen] = 0;

                    //convert device id
                    var did = Encoding.ASCII.GetBytes(enumeratedDevices[i].DeviceId.ToCharArray());
                    // Same rule for the id: at most 127 bytes plus the terminator.
                    var didlen = did.Length < DeviceIdLength ? did.Length : DeviceIdLength - 1;
                    Array.Copy(did, devices[i].DeviceId, didlen);
                    devices[i].DeviceId[didlen] = 0;
                }

                return deviceCount;
            }
            finally
            {
                BluetoothLEDevicesLock.Release();
            }
        }


        /// <summary>
        /// A zero pointer leaves any earlier enumeration callback in place rather than clearing it.
        /// </summary>
        public static void StartEnumeration(IntPtr pCallBack)
        {
            if (pCallBack != IntPtr.Zero)
            {
                _enumerationCallback = Marshal.GetDelegateForFunctionPointer(pCallBack, typeof(EnumerationChanged)) as EnumerationChanged;
            }

            _discovery.StartEnumeration();
        }

        /// <summary>
        /// Clearing the callback after stopping means a later StartEnumeration with a zero pointer
        /// runs without one.
        /// </summary>
        public static void StopEnumeration()
        {
            _discovery.StopEnumeration();
            _enumerationCallback = null;
        }

        /// <summary>
        /// Counts all cached entries, valid or not, and reads the list without taking the lock.
        /// </summary>
        public static int GetEnumeratedDeviceCount()
        {
            return EnumeratedDevices.Count();
        }

        public static eDeviceConnectionStatus OpenConnection([In] ref EnumeratedDevice device, IntPtr measureButtonCallback, IntPtr connectionStatusChangeCallback)
        {
            // Decodes the whole fixed buffer and keeps the text before the first zero byte: bytes
            // A, B, 0, x give "AB"; a buffer with no zero is kept whole.
            string TrimNull(byte[] input)
            {
                return Encoding.ASCII.GetString(input).Split(new[] { '\0' })[0];
            }

            // Disposes any device already open and drops its callbacks, so only one device is held
            // at a time.
            DeviceCleanup();

            _colorReader = ColorReaderDevice.CreateColorReaderDevice(new DeviceInfo(TrimNull(device.DeviceName), TrimNull(device.DeviceId)));
            // The handlers read the callback fields when an event fires, so callbacks set below
            // still take effect and DeviceCleanup can silence them by nulling the fields.
            _colorReader.RemoteMeasureButtonPressed += (sender, e) => _measureButtonCallback?.Invoke();
            _colorReader.DeviceConnectionStatusChanged += (sender, e) => _connectionStatusChanged?.Invoke(e);

            // A zero pointer leaves this callback null, so its events are dropped.
            if (measureButtonCallback != IntPtr.Zero)
            {
                _measureButtonCallback = Marshal.GetDelegateForFunctionPointer(measureButtonCallback, typeof(MeasureButtonPressed)) as MeasureButtonPressed;
            }

            if (connectionStatusChangeCallback != IntPtr.Zero)
            {
                _connectionStatusChanged = Marshal.GetDelegateForFunctionPointer(connectionStatusChangeCallback, typeof(ConnectionStatusChanged)) as ConnectionStatusChanged;
            }

            // Blocks until the connection attempt finishes; the status is read afterwards, so the
            // caller sees whatever state the attempt left.
            _colorReader.ConnectAsync().ConfigureAwait(false).GetAwaiter().GetResult();

            return _colorReader.ConnectionStatus;
        }

        public static void CloseConnection()
        {
            DeviceCleanup();
        }

        /// <summary>
        /// Stores the requested illuminant and observer on the device, then blocks on
        /// ReadMeasurementAsync. With no open device or on failure it returns false and leaves
        /// measureData untouched; on success it fills L, a, b, X, Y, Z and echoes the device's
        /// IlluminantObserver in output.
        /// </summary>
        [return: MarshalAs(UnmanagedType.I1)]
        public static bool ReadColorimetric([In] eIlluminantObserver illuminantObserver, [In][Out] ref ColorimetricData measureData)
        {
            if (_colorReader == null)
            {
                return false;
            }

            _colorReader.IlluminantObserver = illuminantObserver;

            var measureLab = _colorReader.ReadMeasurementAsync().ConfigureAwait(false).GetAwaiter().GetResult();

            if (measureLab.Item1 == false) //measure failue
            {
                return false;
            }

            measureData.L = measureLab.Item2.L;
            measureData.a = measureLab.Item2.a;
            measureData.b = measureLab.Item2.b;
            measureData.X = measureLab.Item2.X;
            measureData.Y = measureLab.Item2.Y;
            measureData.Z = measureLab.Item2.Z;
            measureData.output = _colorReader.IlluminantObserver;

            return true;
        }

        /// <summary>
        /// Same flow as ReadColorimetric, but blocks on MeasureAsync instead of
        /// ReadMeasurementAsync.
        /// </summary>
        [return: MarshalAs(UnmanagedType.I1)]
        public static bool MeasureColorimetric([In] eIlluminantObserver illuminantObserver, [In][Out] ref ColorimetricData measureData)
        {
            if (_colorReader == null)
            {
                return false;
            }

            _colorReader.IlluminantObserver = illuminantObserver;

            var measureLab = _colorReader.MeasureAsync().ConfigureAwait(false).GetAwaiter().GetResult();

            if (measureLab.Item1 == false) //measure failue
            {
                return false;
            }

            measureData.L = measureLab.Item2.L;
            measureData.a = measureLab.Item2.a;
            measureData.b = measureLab.Item2.b;
            measureData.X = measureLab.Item2.X;
            measureData.Y = measureLab.Item2.Y;
            measureData.Z = measureLab.Item2.Z;
            measureData.output = _colorReader.IlluminantObserver;

            return true;
        }

        /// <summary>
        /// As many spectral values as SpectralDescriptor.SpectralBands are copied, so
        /// measureData.Spectral must hold at least that many or Array.Copy throws; band count,
        /// start and width go with them so the caller can map each value to its band.
        /// </summary>
        [return: MarshalAs(UnmanagedType.I1)]
        public static bool ReadSpectral([In][Out] ref SpectralData measureData)
        {
            if (_colorReader == null)
            {
                return false;
            }

            var measureSpectralDataResult = _colorReader.ReadSpectralInternalAsync().ConfigureAwait(false).GetAwaiter().GetResult();

            if (measureSpectralDataResult.Item1 == false) //measure failue
            {
                return false;
            }

            Array.Copy(measureSpectralDataResult.Item2.SpectralData, measureData.Spectral, _colorReader.SpectralDescriptor.SpectralBands);
            measureData.SpectralBands = _colorReader.SpectralDescriptor.SpectralBands;
            measureData.SpectralBandStart = _colorReader.SpectralDescriptor.SpectralBandStart;
            measureData.SpectralBandWidth = _colorReader.SpectralDescriptor.SpectralBandWidth;

            return true;
        }

        /// <summary>
        /// Takes no illuminant argument, so output reports whatever IlluminantObserver an earlier
        /// call left on the device. Item2 carries the spectral data and Item3 the colorimetric
        /// values.
        /// </summary>
        [return: MarshalAs(UnmanagedType.I1)]
        public static bool ReadSpectralAndLab([In][Out] ref SpectralData measureDataSpectral, ref ColorimetricData measureDataLab)
        {
            if (_colorReader == null)
            {
                return false;
            }

            var measureSpectralAndLabResult = _colorReader.ReadSpectralAndLabMeasurementAsync().ConfigureAwait(false).GetAwaiter().GetResult();

            if (measureSpectralAndLabResult.Item1 == false) //measure failue
            {
                return false;
            }

            Array.Copy(measureSpectralAndLabResult.Item2.SpectralData, measureDataSpectral.Spectral, _colorReader.SpectralDescriptor.SpectralBands);
            measureDataSpectral.SpectralBands = _colorReader.SpectralDescriptor.SpectralBands;
            measureDataSpectral.SpectralBandStart = _colorReader.SpectralDescriptor.SpectralBandStart;
            measureDataSpectral.SpectralBandWidth = _colorReader.SpectralDescriptor.SpectralBandWidth;

            measureDataLab.L = measureSpectralAndLabResult.Item3.L;
            measureDataLab.a = measureSpectralAndLabResult.Item3.a;
            measureDataLab.b = measureSpectralAndLabResult.Item3.b;
            measureDataLab.X = measureSpectralAndLabResult.Item3.X;
            measureDataLab.Y = measureSpectralAndLabResult.Item3.Y;
            measureDataLab.Z = measureSpectralAndLabResult.Item3.Z;
            measureDataLab.output = _colorReader.IlluminantObserver;

            return true;
        }


        /// <summary>
        /// Runs two blocking steps: MeasureInternalAsync, then ReadSpectralInternalAsync only if
        /// the first succeeded; either failure returns false with measureData untouched.
        /// </summary>
        [return: MarshalAs(UnmanagedType.I1)]
        public static bool MeasureSpectral([In][Out] ref SpectralData measureData)
        {
            if (_colorReader == null)
            {
                return false;
            }

            bool measureSpectralResult = _colorReader.MeasureInternalAsync().ConfigureAwait(false).GetAwaiter().GetResult();
            if (measureSpectralResult == false) return false;
            {
                var readSpectralResult = _colorReader.ReadSpectralInternalAsync().ConfigureAwait(false).GetAwaiter().GetResult();

                if (readSpectralResult.Item1 == false) //measure failue
                {
                    return false;
                }

                Array.Copy(readSpectralResult.Item2.SpectralData, measureData.Spectral, _colorReader.SpectralDescriptor.SpectralBands);
                measureData.SpectralBands = _colorReader.SpectralDescriptor.SpectralBands;
                measureData.SpectralBandStart = _colorReader.SpectralDescriptor.SpectralBandStart;
                measureData.SpectralBandWidth = _colorReader.SpectralDescriptor.SpectralBandWidth;

                return true;
            }
        }

        /// <summary>
        /// One blocking call returns both results, spectral in Item2 and colorimetric in Item3,
        /// copied as in ReadSpectralAndLab.
        /// </summary>
        [return: MarshalAs(UnmanagedType.I1)]
        public static bool MeasureSpectralAndLab([In][Out] ref SpectralData measureDataSpectral, ref ColorimetricData measureDataLab)
        {
            if (_colorReader == null)
            {
                return false;
            }

            var measureSpectralAndLabResult = _colorReader.MeasureSpectralAndLabAsync().ConfigureAwait(false).GetAwaiter().GetResult();

            if (measureSpectralAndLabResult.Item1 == false) //measure failue
            {
                return false;
            }

            Array.Copy(measureSpectralAndLabResult.Item2.SpectralData, measureDataSpectral.Spectral, _colorReader.SpectralDescriptor.SpectralBands);
            measureDataSpectral.SpectralBands = _colorReader.SpectralDescriptor.SpectralBands;
            measureDataSpectral.SpectralBandStart = _colorReader.SpectralDescriptor.SpectralBandStart;
            measureDataSpectral.SpectralBandWidth = _colorReader.SpectralDescriptor.SpectralBandWidth;

            measureDataLab.L = measureSpectralAndLabResult.Item3.L;
            measureDataLab.a = measureSpectralAndLabResult.Item3.a;
            measureDataLab.b = measureSpectralAndLabResult.Item3.b;
            measureDataLab.X = measureSpectralAndLabResult.Item3.X;
            measureDataLab.Y = measureSpectralAndLabResult.Item3.Y;
            measureDataLab.Z = measureSpectralAndLabResult.Item3.Z;
            measureDataLab.output = _colorReader.IlluminantObserver;

            return true;
        }

        /// <summary>
        /// Returns false without a device, otherwise the result of the blocking CalibrateAsync.
        /// </summary>
        [return: MarshalAs(UnmanagedType.I1)]
        public static bool Calibrate()
        {
            if (_colorReader == null)
            {
                return false;
            }

            return _colorReader.CalibrateAsync().ConfigureAwait(false).GetAwaiter().GetResult();
        }

        [return: MarshalAs(UnmanagedType.I1)]
        public static bool IsCalibrated()
        {
            // Short-circuits, so CalibrationStatus is read only when a device is open.
            return _colorReader != null && _colorReader.CalibrationStatus.IsCalibrated;
        }

        [return: MarshalAs(UnmanagedType.I1)]
        public static bool GetCalibrationTime([In][Out] ref long rFileTime)
        {
            if (_colorReader == null)
            {
                return false;
            }

            // CalibratedOn is converted to UTC and then to a Windows FILETIME value, written
            // through the ref parameter.
            rFileTime = _colorReader.CalibrationStatus.CalibratedOn.ToUniversalTime().ToFileTimeUtc();

            return true;
        }

        /// <summary>
        /// Copies the serial as ASCII into the caller's buffer of size bytes, ending with a zero:
        /// with size 8 and a 12-character serial, 7 bytes are copied and 0 goes at index 7.
        /// </summary>
        [return: MarshalAs(UnmanagedType.I1)]
        public static bool GetDeviceSerialNumber(int size, [In][Out][MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] byte[] serialNumber)
        {
            if (_colorReader == null)
            {
                return false;
            }

            var serial = Encoding.ASCII.GetBytes(_colorReader.SerialNumber.ToCharArray());
            var serialLength = serial.Length < size ? serial.Length : size - 1;
            Array.Copy(serial, serialNumber, serialLength);
            serialNumber[serialLength] = 0;

            return true;
        }

        [return: MarshalAs(UnmanagedType.I1)]
        public static bool GetDeviceFirwareVersion(int size, [In][Out][MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] byte[] firmwareVersion)
        {
            if (_colorReader == null)
            {
                return false;
            }

            // Same truncation and terminator rule as GetDeviceSerialNumber.
            var firmware = Encoding.ASCII.GetBytes(_colorReader.FirmwareVersion.ToCharArray());
            var firmwareLength = firmware.Length < size ? firmware.Length : size - 1;
            Array.Copy(firmware, firmwareVersion, firmwareLength);
            firmwareVersion[firmwareLength] = 0;

            return true;
        }

        [return: MarshalAs(UnmanagedType.I1)]
        public static bool GetDeviceTypeName(int size, [In][Out][MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] byte[] nameBuffer)
        {
            if (_colorReader == null)
            {
                return false;
            }

            // Writes the ToString text of DeviceType with the same truncation and terminator rule.
            var name = Encoding.ASCII.GetBytes(_colorReader.DeviceType.ToString().ToCharArray());
            var nameLength = name.Length < size ? name.Length : size - 1;
            Array.Copy(name, nameBuffer, nameLength);
            nameBuffer[nameLength] = 0;

            return true;
        }

        [return: MarshalAs(UnmanagedType.I1)]
        public static bool IsSpectralCapable()
        {
            // False here, and 0 in GetSpectralInstrumentMode, are the defaults when no device is
            // open.
            return _colorReader != null ? _colorReader.IsSpectralCapable : false;
        }

        public static int GetSpectralInstrumentMode()
        {
            return _colorReader != null ? _colorReader.SpectralInstrumentMode : 0;
        }

        public static void SetSpectralInstrumentMode(int mode)
        {
            // The mode is dropped without error when no device is open.
            if(_colorReader != null)
            {
                _colorReader.SpectralInstrumentMode = mode;
            }
        }
    }
}
