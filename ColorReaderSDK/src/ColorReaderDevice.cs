/*
 * Drives a Bluetooth LE colour reader through a command and response protocol. Each public call
 * builds a command, sends it through CommandResponseHandler over the one shared communicator, and
 * turns the parsed reply into colour, spectral, calibration or fandeck results. A connect must
 * come first. On a first connect it reads identification, then configuration (with DANN
 * coefficients when needed), then the fandeck headers, and it always ends with a
 * calibration-status read. Identification, configuration, coefficients and the fandeck header are
 * cached in fields and reused by later calls. When the link is lost, the device closes and starts
 * Bluetooth enumeration, and it reopens without re-reading the cached data once the same device id
 * reappears.
 */
using ColorReaderSDK.CommandResponse;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Reflection;


namespace ColorReaderSDK
{ 
    public class ColorReaderDevice : IDisposable
    {
        /// <summary>
        /// Cached after the first successful identify reply and never cleared by Close, so
        /// reconnects and configuration reads reuse it. While it is null, DeviceType reports
        /// Unknown, which also turns off fandeck and spectral support.
        /// </summary>
        private IIdentification _identification = null;

        /// <summary>
        /// Cached configuration. It decides whether ReadMeasurementAsync uses the LAB or XYZ
        /// command and whether DANN coefficients are read. A null value, after a failed read, sends
        /// every colour reading down the spectral path.
        /// </summary>
        private IConfiguration _configuration = null;

        /// <summary>
        /// Set only by ReadDANNCoefficientsAsync, and reset to null on each configuration read. It
        /// is passed to the XYZ and spectral conversions, where it stays null unless the device has
        /// coefficients and lacks the LAB command.
        /// </summary>
        private IDANNCoefficients _dannCoefficients = null;

        /// <summary>
        /// The single link for every command. It also supplies DeviceInfo and the live availability
        /// check used by ConnectionStatus and by the reconnect logic.
        /// </summary>
        private IAsyncCommunicator _communicator = null;

        /// <summary>
        /// Set to 1 by the read-data handler when a button-press frame is accepted, and reset to 0
        /// when a spectral reading is fetched. Both writes go through Interlocked because the
        /// handler and the read calls can run on different threads.
        /// </summary>
        private int _isMeasureButtonPressed = 0;
        /// <summary>
        /// Status returned while the communicator is not available. After a start attempt it is
        /// Connected or Disconnected. After an automatic close that a reconnect search will follow,
        /// it is NotAvailable.
        /// </summary>
        private eDeviceConnectionStatus _connectionStatus = eDeviceConnectionStatus.Disconnected;
        /// <summary>
        /// Null until a valid set of fandeck headers is read at first connect. AvailableFandecks
        /// reports 0 while it is null, so ReadFandeckColorsAsync fails before it would dereference
        /// it.
        /// </summary>
        private AggregateCompleteHeader? _fandeckAggregatedHeader = null;

        /// <summary>
        /// Creates the color reader PAD device.
        /// </summary>
        /// <param name="deviceInfo">The device information.</param>
        /// <returns>Pad color reader device.</returns>
        static public ColorReaderDevice CreateColorReaderDevice(DeviceInfo deviceInfo)
        {
            // Every public device is backed by a BluetoothLECommunicator for the given device. The
            // constructor only wires up events, and no link is opened until ConnectAsync.
            return new ColorReaderDevice(new BluetoothLECommunicator(deviceInfo));
        }

        /// <summary>
        /// SDK version.
        /// </summary>
        static public string SDKVersion
        {
            get
            {
                return Assembly.GetExecutingAssembly().GetName().Version.ToString(3);
            }
        }

        /// <summary>
        /// Gets the device information of this device instance.
        /// </summary>
        public DeviceInfo DeviceInfo
        {
            get
            {
                return _communicator.DeviceInfo;
            }
        }

        /// <summary>
        /// Gets the serial number of this device instance.
        /// </summary>
        public string SerialNumber
        {
            get
            {
                // Empty until a configuration read succeeds.
                return _configuration != null ? _configuration.SerialNumber : "";
            }
        }

        public string FirmwareVersion
        {
            get
            {
                // Empty until identification succeeds.
                return _identification != null ? _identification.Firmware : "";
            }
        }

        /// <summary>
        /// Gets a bool indicating whether the device is calibrated or not.
        /// </summary>
        [Obsolete]
        public bool IsCalibrated
        {
            get
            {
                return CalibrationStatus.IsCalibrated;
            }
        }

        /// <summary>
        /// Gets how many Fandecks are available in device memory...
        /// </summary>
        public int AvailableFandecks
        {
            get
            {
                // Comes from the partial header read at first connect. Close does not clear the
                // header, so the count keeps its last value after a disconnect.
                return _fandeckAggregatedHeader == null ? 0 : _fandeckAggregatedHeader.Value.PartialHeader.NumberOfFandecks;
            }
        }

        /// <summary>
        /// Gets or sets the illuminant observer.
        /// </summary>
        /// <value>
        /// The illuminant observer.
        /// </value>
        public eIlluminantObserver IlluminantObserver { get; set; }

        
        /// <summary>
        /// Gets the connection status.
        /// </summary>
        /// <value>
        /// <see cref="eDeviceConnectionStatus"/>
        /// </value>
        public eDeviceConnectionStatus ConnectionStatus
        {
            get
            {
                // A live link always reports Connected, whatever the field holds. Otherwise the
                // status set by the last open, close or reconnect step is returned.
                return (_communicator.IsAvailable()) ? eDeviceConnectionStatus.Connected : _connectionStatus;
            }
        }

        /// <summary>
        /// Gets the calibration status.
        /// </summary>
        /// <value>
        /// <see cref="eCalibrationStatus"/>
        /// </value>
        public CalibrationStatus CalibrationStatus { get; private set; } = new CalibrationStatus();

        /// <summary>
        /// Gets a value indicating whether this <see cref="ColorReaderDevice"/> is fandeck support available.
        /// </summary>
        /// <value>
        ///   <c>true</c> if fandeck support is available; otherwise, <c>false</c>.
        /// </value>
        private bool IsFandeckSupportAvailable { get { return DeviceType == eDeviceType.ColorReaderPRO; } }

        /// <summary>
        /// Gets a value indicating whether this <see cref="ColorReaderDevice"/> is reconnect capable.
        /// </summary>
        /// <value>
        ///   <c>true</c> if reconnect capable; otherwise, <c>false</c>.
        /// </value>
        private bool IsAutoReconnectAvailable { get { return true; } }

        /// <summary>
        /// Gets a value indicating what type is the device.
        /// </summary>
        /// <value>
        ///   <c>ColorReaderPRO</c> if C300 device; otherwise, <c>ColorReaderStd</c>.
        /// </value>
        public eDeviceType DeviceType
        {
            get
            {
                // Unknown before identification. IsFandeckSupportAvailable and IsSpectralCapable
                // both depend on this value.
                return (_identification == null) ? eDeviceType.Unknown : _identification.DeviceType;
            }
        }

        /// <summary>
        /// Returns whether or not the device is spectral and supports spectral data.
        /// </summary>
        public bool IsSpectralCapable
        {
            get
            {
                // Only the Wolverine type counts as spectral capable. The spectral-only read and
                // measure methods return failure for every other type.
                return (DeviceType == eDeviceType.Wolverine);
            }
        }

        /// <summary>
        /// Occurs when remote measure Button is pressed.
        /// </summary>
        public event EventHandler RemoteMeasureButtonPressed = delegate { };

        /// <summary>
        /// Occurs when device connection status is changed.
        /// </summary>
        public event EventHandler<eDeviceConnectionStatus> DeviceConnectionStatusChanged = delegate { };

        /// <summary>
        /// Selects the spectral read command: ReadSpectralInternalAsync sends 100 + mode − 1, so
        /// mode 1 sends 100 and mode 2 sends 101. OpenAsync sets it back to 1 on every connect and
        /// reconnect, so a mode chosen before a disconnect does not survive.
        /// </summary>
        public int SpectralInstrumentMode { get; set; } = 1;

        /// <summary>
        /// Needs auto reconnect support.
        /// </summary>
        public bool NeedAutoReconnectSupport { get; set; } = true;

        /// <summary>
        /// Needs fandeck support.
        /// </summary>
        public bool NeedFandeckSupport { get; set; } = true;

        /// <summary>
        /// 31 bands that start at 400 with a width of 10, so the last band starts at 400 + 30 × 10
        /// = 700.
        /// </summary>
        public SpectralDescriptor SpectralDescriptor { get; } = new SpectralDescriptor { SpectralBandStart = 400, SpectralBandWidth = 10, SpectralBands = 31 };

        /// <summary>
        /// Used only for auto-reconnect. Enumeration starts after an unexpected disconnect, and its
        /// change events drive the search for the same device id.
        /// </summary>
        BluetoothLEDeviceDiscovery _discovery = new BluetoothLEDeviceDiscovery();

        /// <summary>
        /// Constructor for Mocking purpose.
        /// </summary>
        internal ColorReaderDevice() {}

        /// <summary>
        /// Internal constructor.
        /// </summary>
        /// <param name="communicator">The communicator.</param>
        internal ColorReaderDevice(IAsyncCommunicator communicator)
        {
            // Link up and link down notifications from the communicator go to
            // RaiseDeviceConnectionStatusChanged, which closes the device, starts a search, or
            // reopens.
            _communicator = communicator;
            _communicator.DeviceConnectionStatusChanged += RaiseDeviceConnectionStatusChanged;

            // Unsolicited incoming data is tested against the measure-button response format, and
            // only a packet the receiver accepts counts as a press.
            _communicator.ReadDataAvailable += (sender, e) =>
            {
                ResponseReciever respReceiver = new ResponseReciever(ReadMeasurementButtonPressedResponse.Create());
                if(respReceiver.Process(e.Data))
                {
                    Interlocked.Exchange(ref _isMeasureButtonPressed, 1);

                    // The event is raised on a separate task, so subscriber code does not run
                    // inside the data handler.
                    Task.Factory.StartNew(() => { RemoteMeasureButtonPressed.Invoke(this, EventArgs.Empty); });
                }
            };

            _discovery.EnumerationChanged += (sender, e) =>
            {
                // The reconnect search runs only while auto-reconnect is wanted, the link is down
                // and the device is NotAvailable, so events that arrive after a successful reopen
                // or after Disconnect are ignored.
                if(NeedAutoReconnectSupport && IsAutoReconnectAvailable && !_communicator.IsAvailable() && _connectionStatus == eDeviceConnectionStatus.NotAvailable)
                    {
                    // When a pass ends and the wanted device id has been seen, a connected event
                    // is raised that runs OpenAsync(true). When it has not been seen, enumeration
                    // restarts, so the search repeats until the device appears or Disconnect stops
                    // it.
                    if(!e.IsEnumerating)
                    {
                        // device stopped enumerating, we can verify if we have a device to reconnect...
                        var validDevice = _discovery.Devices.Where(d => d.DeviceId == this.DeviceInfo.DeviceId).FirstOrDefault();
                        if(validDevice.IsValid)
                        {
                            RaiseDeviceConnectionStatusChanged(this, new ConnectionStatusChangedEventArgs(true));
                        }
                        else
                        {
                            _discovery.StartEnumeration();
                        }
                    }
                    else
                    {
                        // device is enumerating again, but we already found the device we need to communicate, so we can stop.
                        var validDevice = _discovery.Devices.Where(d => d.DeviceId == this.DeviceInfo.DeviceId).FirstOrDefault();
                        if(validDevice.IsValid)
                        {
                            _discovery.StopEnumeration();
                        }
                    }
                }
            };
        }

        /// <summary>
        /// DESTRUCTOR
        /// </summary>
        ~ColorReaderDevice()
        {
            // Passes false, which makes Dispose(bool) skip stopping the communicator.
            Dispose(false);
        }

        /// <summary>
        /// Mandatory dispose.
        /// </summary>
        public void Dispose()
        {
            // Same as Disconnect(): stops the communicator, sets the status to Disconnected, resets
            // the calibration status, suppresses finalization and ends a pending reconnect search.
            Disconnect();
        }

        /// <summary>
        /// Connect to device asynchronously.
        /// </summary>
        /// <returns></returns>
        public async Task<bool> ConnectAsync()
        {
            // A full first connect that reads identification, configuration, the fandeck headers
            // and the calibration status. It returns true only if the link starts and both
            // identification and configuration succeed.
            return await OpenAsync(false);
        }

        /// <summary>
        /// Synchronously disconnect from underlying device.
        /// </summary>
        /// <returns></returns>
        public bool Disconnect()
        {
            // Closing first sets the status to Disconnected, so the discovery handler ignores the
            // Stopped event that ending a pending reconnect search raises, and cannot reopen the
            // device after this call.
            Close();
            if(_discovery.IsEnumerating)
            {
                _discovery.StopEnumeration();
            }
            return true;
        }

        /// <summary>
        /// Asynchronously performs the full device calibration.
        /// </summary>
        /// <returns>Bool value indicating the result.</returns>
        public async Task<bool> CalibrateAsync()
        {
            // White-tile calibration with a 10 s timeout on each attempt, and SendCommandAsync
            // makes up to three attempts.
            var calResult = await CommandResponseHandler.SendCommandAsync(_communicator, 10000,
                CommandResponseHandler.BuildCommandResponseBuilder(RawMeasureWithTimeStampCommandResponse.Create(RawMeasureType.FIELD_WT_CAL)));

            // Re-reads the calibration status whether or not calibration succeeded. If that read
            // fails, the status becomes a default CalibrationStatus.
            await GetCalibrationStatusAsync();

            return calResult.Succeeded;
        }

        /// <summary>
        /// Look for a new Color Measurement.
        /// </summary>
        /// <returns>Tuple ColorimetricOutput and bool value indicating the result.</returns>
        public async Task<Tuple<bool, ColorimetricOutput>> ReadMeasurementAsync()
        {
            // Path choice: with D50/2 the device can report LAB or XYZ directly, and LAB is
            // preferred. Any other illuminant and observer, or a configuration with neither
            // command (a null configuration included), falls back to spectral data converted on
            // the host.
            if(_configuration?.LABCommandSupported == true && IlluminantObserver == eIlluminantObserver.D50_2Deg)
            {
                var labResult = await ReadLABInternalAsync();
                if(!labResult.Item1)
                {
                    return new Tuple<bool, ColorimetricOutput>(false, new ColorimetricOutput());
                }

                ColorimetricOutput retVal = Calculations.LABToColorimetricOutput(labResult.Item2, IlluminantObserver);

                return new Tuple<bool, ColorimetricOutput>(true, retVal);
            }
            else if(_configuration?.XYZCommandSupported == true && IlluminantObserver == eIlluminantObserver.D50_2Deg)
            {
                var xyzResult = await ReadXYZInternalAsync();
                if(!xyzResult.Item1)
                {
                    return new Tuple<bool, ColorimetricOutput>(false, new ColorimetricOutput());
                }

                // This branch is reached only when LAB is unsupported, which is the case in which
                // GetConfigurationAsync loads the DANN coefficients. They are still null if the
                // device reports none.
                ColorimetricOutput retVal = Calculations.XYZToColorimetricOutput(xyzResult.Item2, IlluminantObserver, _dannCoefficients);

                return new Tuple<bool, ColorimetricOutput>(true, retVal);
            }
            else
            {
                // Reads the last measurement without triggering a new one. The command follows
                // SpectralInstrumentMode, and CalibrationStatus is updated from the reply's
                // timestamp.
                var spectralData = await ReadSpectralInternalAsync();
                if(!spectralData.Item1)
                {
                    return new Tuple<bool, ColorimetricOutput>(false, new ColorimetricOutput());
                }
            
                // A failure at any step returns false with an empty ColorimetricOutput rather than
                // null, so callers can read the output without a null check.
                ColorimetricOutput retVal = Calculations.SpectralToColorimetricOutput(spectralData.Item2.SpectralData, IlluminantObserver, _dannCoefficients);
            
                return new Tuple<bool, ColorimetricOutput>(true, retVal);
            }
        }

        /// <summary>
        /// Look for a spectral measurement.
        /// </summary>
        /// <returns>Tuple ISpectralData and bool value indicating the result.</returns>
        public async Task<Tuple<bool, ISpectralData>> ReadSpectralMeasurementAsync()
        {
            // Unlike ReadMeasurementAsync, which falls back to spectral data on any device, this
            // returns (false, null) for a device that is not spectral capable.
            if(IsSpectralCapable)
            {
                return await ReadSpectralInternalAsync();
            }
            else
            {
                return new Tuple<bool, ISpectralData>(false, null);
            }
        }

        /// <summary>
        /// Look for a spectral and color measurements.
        /// </summary>
        /// <returns>Tuple ISpectralData, ColorimetricOutput and bool value indicating the result.</returns>
        public async Task<Tuple<bool, ISpectralData, ColorimetricOutput>> ReadSpectralAndLabMeasurementAsync()
        {
            if(IsSpectralCapable)
            {
                var spectralData = await ReadSpectralInternalAsync();
                if(!spectralData.Item1)
                {
                    return new Tuple<bool, ISpectralData, ColorimetricOutput>(false, null, new ColorimetricOutput());
                }

                // The same host conversion as the spectral branch of ReadMeasurementAsync, so both
                // results in the tuple describe one reading.
                ColorimetricOutput retVal = Calculations.SpectralToColorimetricOutput(spectralData.Item2.SpectralData, IlluminantObserver, _dannCoefficients);
                return new Tuple<bool, ISpectralData, ColorimetricOutput>(true, spectralData.Item2, retVal);
            }

            return new Tuple<bool, ISpectralData, ColorimetricOutput>(false, null, new ColorimetricOutput());
        }

        /// <summary>
        /// Starts a measurement and waits for color values.
        /// </summary>
        /// <returns>Tuple ColorimetricOutput and bool value indicating the result.</returns>
        public async Task<Tuple<bool, ColorimetricOutput>> MeasureAsync()
        {
            // Two round trips: a raw measure command with a 10 s timeout, then the read. If the
            // trigger fails, no read is sent.
            if(!await MeasureInternalAsync())
            {
                return new Tuple<bool, ColorimetricOutput>(false, new ColorimetricOutput());
            }

            return await ReadMeasurementAsync();

        }

        /// <summary>
        /// Starts a measurement and waits for spectral values.
        /// </summary>
        /// <returns>Tuple of ISpectralData and bool value indicating the result.</returns>
        public async Task<Tuple<bool, ISpectralData>> MeasureSpectralAsync()
        {
            if(IsSpectralCapable)
            {
                if(!await MeasureInternalAsync())
                {
                    return new Tuple<bool, ISpectralData>(false, null);
                }

                return await ReadSpectralInternalAsync();
            }

            return new Tuple<bool, ISpectralData>(false, null);
        }

        /// <summary>
        /// Starts a measurement and waits for spectral and color values.
        /// </summary>
        /// <returns>A tuple containing Spectral data, Color Values and Result (true, false).</returns>
        public async Task<Tuple<bool, ISpectralData, ColorimetricOutput>> MeasureSpectralAndLabAsync()
        {
            // The steps run in a fixed order: capability check, trigger, spectral read, host
            // conversion. Each failure returns null spectral data with an empty colour output.
            if(!IsSpectralCapable)
            {
                return new Tuple<bool, ISpectralData, ColorimetricOutput>(false, null, new ColorimetricOutput());
            }

            if(!await MeasureInternalAsync())
            {
                return new Tuple<bool, ISpectralData,ColorimetricOutput>(false, null, new ColorimetricOutput());
            }

            var spectralData = await ReadSpectralInternalAsync();
            if(!spectralData.Item1)
            {
                return new Tuple<bool, ISpectralData, ColorimetricOutput>(false, null, new ColorimetricOutput());
            }

            ColorimetricOutput retVal = Calculations.SpectralToColorimetricOutput(spectralData.Item2.SpectralData, IlluminantObserver, _dannCoefficients);

            return new Tuple<bool, ISpectralData, ColorimetricOutput>(true, spectralData.Item2, retVal);
        }

        /// <summary>
        /// Asynchronously reads the Fandeck memory colors based on the given input Lab values.
        /// </summary>
        /// <returns>Closest colors from the given Fandecks.</returns>
        public async Task<Tuple<bool, FandeckColor[]>> ReadFandeckColorsAsync(ColorimetricOutput input)
        {
            // Zero when no headers were cached, as on a device that is not the PRO type, with
            // fandeck support off, or after a failed header read. So the header is known to be
            // non-null below.
            if(AvailableFandecks == 0)
            {
                return new Tuple<bool, FandeckColor[]>(false, null);
            }

            ColorimetricOutput output = input;

            // Only L, a and b are sent, and the device answers with the indices of the closest
            // KD-tree records.
            var kdSearchResponse = await KDSearchAsync(new float[] { output.L, output.a, output.b });
            if(!kdSearchResponse.Item1)
            {
                return new Tuple<bool, FandeckColor[]>(false, null);
            }

            List<FandeckColor> colors = new List<FandeckColor>();

            // Each index costs one flash read. A failed read or an unknown fandeck id aborts the
            // whole lookup with (false, null) and drops the colours already collected.
            foreach(var recordIndex in kdSearchResponse.Item2.ClosestIndices)
            {
                var kdTreeRecord = await ReadKDTreeElementAtAsync(recordIndex);

                if (!kdTreeRecord.Item1)
                {
                    return new Tuple<bool, FandeckColor[]>(false, null);
                }

                var fandeckHeader = _fandeckAggregatedHeader.Value.GetFandeckHeader(kdTreeRecord.Item2.FandeckId);

                if (!fandeckHeader.Item1)
                {
                    return new Tuple<bool, FandeckColor[]>(false, null);
                }

                // DeltaE is computed on the host between the input and the stored point. The
                // results keep the device's index order and are not sorted by this value.
                var delta = Calculations.ComputerDelta(new float[] { output.L, output.a, output.b },
                    kdTreeRecord.Item2.Point);

                // Point holds L, a and b in that order, as the three floats parsed from the
                // record.
                colors.Add(new FandeckColor()
                {
                    L = kdTreeRecord.Item2.Point[0],
                    a = kdTreeRecord.Item2.Point[1],
                    b = kdTreeRecord.Item2.Point[2],
                    ColorNumber = kdTreeRecord.Item2.NameAs,
                    FandeckName = fandeckHeader.Item2.NameAs,
                    DeltaE = delta
                });
            }

            return new Tuple<bool, FandeckColor[]>(true, colors.ToArray());
        }

        /// <summary>
        /// KD Tree Search from Fandeck Lab values.
        /// </summary>
        /// <param name="point"> array 3 of floats to represent Lab values.</param>
        /// <returns>A tuple containing bool indication result and result data.</returns>
        public async Task<Tuple<bool, IClosestIndices>> KDSearchAsync(float[] point)
        {
            // Returns (false, null) before identification or on a device that is not the PRO type.
            // It does not check NeedFandeckSupport or whether headers were loaded.
            if (!IsFandeckSupportAvailable)
            {
                return new Tuple<bool, IClosestIndices>(false, null);
            }

            var response = await CommandResponseHandler.SendCommandAsync(_communicator, 10000,
                CommandResponseHandler.BuildCommandResponseBuilder(KDSearchCommandResponse.Create(point)));

            // The receiver is cast with as, so a receiver of another type gives null data even
            // when Succeeded is true.
            return new Tuple<bool, IClosestIndices>(response.Succeeded, response.MessageReceiver as IClosestIndices);
        }

        private async void RaiseDeviceConnectionStatusChanged(object sender, ConnectionStatusChangedEventArgs e)
        {
            // A lost link closes the device. With auto-reconnect it reports NotAvailable and
            // starts a search; otherwise it reports Disconnected.
            if (!e.IsConnected)
            {
                // Close(true) stops the communicator and sets NotAvailable when reconnecting is
                // enabled, so ConnectionStatus matches the event raised next.
                Close(true);

                if (NeedAutoReconnectSupport && IsAutoReconnectAvailable)
                {
                    DeviceConnectionStatusChanged.Invoke(this, eDeviceConnectionStatus.NotAvailable);

                    _discovery.StartEnumeration();
                }
                else 
                {
                    DeviceConnectionStatusChanged.Invoke(this, eDeviceConnectionStatus.Disconnected);
                }
            }
            else
            {
                // A link-up event comes from the communicator or from the discovery handler. It
                // reopens without re-identifying, and with auto-reconnect off it is ignored and no
                // event is raised.
                if (NeedAutoReconnectSupport && IsAutoReconnectAvailable)
                {
                    if(await OpenAsync(true))
                    {
                        DeviceConnectionStatusChanged.Invoke(this, eDeviceConnectionStatus.Connected);
                    }
                    else
                    {
                        DeviceConnectionStatusChanged.Invoke(this, eDeviceConnectionStatus.Disconnected);
                    }
                }
            }
        }

        /// <summary>
        /// Shared by first connect and reconnect. With isReconnect set it skips the identification,
        /// configuration and fandeck reads and relies on the cached values.
        /// </summary>
        private async Task<bool> OpenAsync(bool isReconnect)
        {
            var startResult = await _communicator.StartAsync();

            // Records the link result. Connected stays in the field even if identification or
            // configuration fails afterwards and the method returns false.
            _connectionStatus = startResult ? eDeviceConnectionStatus.Connected : eDeviceConnectionStatus.Disconnected;

            if (!startResult)
            {
                return startResult;
            }

            if(!isReconnect)
            {
                // i'm connecting for the first time...
               
                // check for identification and configuration...
                // configuration is dependent on identification
                startResult = (await GetIdentificationAsync()).Item1;
                if(startResult)
                {
                    startResult = (await GetConfigurationAsync()).Item1;
                }

                // A failed fandeck header read does not fail the connect. The cached header, and
                // so AvailableFandecks, keeps whatever value it had before.
                if (NeedFandeckSupport && IsFandeckSupportAvailable)
                {
                    // check if fandeck support is available and build storage data available for query...
                    var kdResult = await ReadKDTreeHeaderAsync();
                    if (kdResult.Item1)
                    {
                        _fandeckAggregatedHeader = kdResult.Item3;
                    }
                }
            }
            else
            {
                // take a moment to let the device respond to our reconnect indication...
                await Task.Delay(1000);
            }

            SpectralInstrumentMode = 1;

            // get status always...
            if (startResult)
            {
                // On a reconnect startResult is still the link result, so a reopened link only
                // refreshes the calibration status.
                await GetCalibrationStatusAsync();
            }

            return startResult;
        }

        /// <summary>
        /// automaticClose is true only from the disconnect handler. It chooses NotAvailable,
        /// because a reconnect will follow, over Disconnected.
        /// </summary>
        private void Close(bool automaticClose = false)
        {
            Dispose(true);
            if (automaticClose && NeedAutoReconnectSupport && IsAutoReconnectAvailable)
            {
                _connectionStatus = eDeviceConnectionStatus.NotAvailable;
            }
            else
            {
                _connectionStatus = eDeviceConnectionStatus.Disconnected;
            }

            // Cleared because the status is read again from the device after the next open.
            CalibrationStatus = new CalibrationStatus();

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose implementation
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Only the explicit path stops the communicator, and the finalizer path does nothing.
            if(disposing)
            {
                _communicator.Stop();
            }
        }

        /// <summary>
        /// Gets current device calibration status asynchronously.
        /// </summary>
        private async Task GetCalibrationStatusAsync()
        {
            // we use whitetile calibration timestamp to infer if device is calibrated or not... 
            var whitetileResp = await ReadCalibrationWhitetileDataAsync();
            // A failed white-tile read resets to a default CalibrationStatus instead of keeping
            // the previous one.
            CalibrationStatus = whitetileResp.Item1 ? new CalibrationStatus(whitetileResp.Item2.Timestamp) : new CalibrationStatus();
            return;
        }

        /// <summary>
        /// Asynchronously changes device measurements timeout in seconds.
        /// </summary>
        /// <param name="timeout">New timeout in seconds.</param>
        /// <returns>Bool value indicating the result.</returns>
        private async Task<bool> SetTimeoutAsync(UInt32 timeout)
        {
            // The timeout value is passed to the device command, and the exchange itself has a 5 s
            // limit on each attempt.
            var setTimeoutResult = await CommandResponseHandler.SendCommandAsync(_communicator, 5000,
                CommandResponseHandler.BuildCommandResponseBuilder(SetTimeoutCommandResponse.Create(timeout)));
            
            return setTimeoutResult.Succeeded;
        }

        internal async Task<bool> MeasureInternalAsync()
        {
            // RAWMSR only triggers a measurement. The values are fetched afterwards by the
            // spectral, LAB or XYZ read methods.
            var measureResult = await CommandResponseHandler.SendCommandAsync(_communicator, 10000,
                CommandResponseHandler.BuildCommandResponseBuilder(RawMeasureWithTimeStampCommandResponse.Create(RawMeasureType.RAWMSR)));

            return measureResult.Succeeded;
        }

        /// <summary>
        /// Asynchronously gets measurement results from device generally after a measurement has been issued with MeasureAsync().
        /// </summary>
        /// <returns>Spectral data in case of success.</returns>
        internal async Task<Tuple<bool, ISpectralData>> ReadSpectralInternalAsync()
        {
            // discard measure button press, since he wants to read a measurement...
            Interlocked.Exchange(ref _isMeasureButtonPressed, 0);

            int cmdVal = 100 + SpectralInstrumentMode - 1; // 100 for Reflectance, 101 for Ambient...

            var measureResult = await CommandResponseHandler.SendCommandAsync(_communicator, 5000,
                CommandResponseHandler.BuildCommandResponseBuilder(ReadSpectralDataCommandResponse.Create((byte)cmdVal)));

            if(measureResult.Succeeded)
            {
                var spectralData = measureResult.MessageReceiver as IRawSpectralData;
                // Every successful spectral read also refreshes CalibrationStatus from the
                // timestamp in the reply.
                CalibrationStatus = new CalibrationStatus(spectralData.Timestamp);
                // The Wolverine flag is false while identification is missing. The raw values are
                // wrapped together with the internal smooth profile.
                return new Tuple<bool, ISpectralData>(measureResult.Succeeded, new SpectralDataImpl(spectralData.SpectralData, spectralData.Timestamp, _identification?.DeviceType == eDeviceType.Wolverine, WolverineProfileHelpers.GetInternalSmoothProfile()));
            }
            else
            {
                return new Tuple<bool, ISpectralData>(measureResult.Succeeded, null);
            }
        }

        private async Task<Tuple<bool, IRawSensorData>> ReadCalibrationWhitetileDataAsync()
        {
            // WA: 339-984 uses FIELD_WT_CAL_READ(252) for whitetile data...
            RawMeasureType cmd = _identification.DeviceType == eDeviceType.Wolverine ? RawMeasureType.FIELD_WT_CAL_READ : RawMeasureType.FIELD_WT_CAL;

            // Identification must already be cached, because the device type chooses the command
            // and is also passed to the response parser. OpenAsync reaches here only after
            // identification has succeeded.
            var measureWTResult = await CommandResponseHandler.SendCommandAsync(_communicator, 5000,
                CommandResponseHandler.BuildCommandResponseBuilder(ReadRawMeasurementCommandResponse.Create(cmd, _identification)));

            return new Tuple<bool, IRawSensorData>(measureWTResult.Succeeded, measureWTResult.MessageReceiver as IRawSensorData);
        }

        /// <summary>
        /// Gets Device identification.
        /// Only once is required to issue command and store values...
        /// </summary>
        /// <returns>Device identification object or null if failure.</returns>
        private async Task<Tuple<bool, IIdentification>> GetIdentificationAsync()
        {
            // After one success, later calls, including the one from GetConfigurationAsync, return
            // the stored value with no device round trip.
            if(_identification != null)
            {
                return new Tuple<bool, IIdentification>(true, _identification);
            }

            var identifyResult = await CommandResponseHandler.SendCommandAsync(_communicator, 5000,
                CommandResponseHandler.BuildCommandResponseBuilder(IdentifyCommandResponse.Create()));

            // A failure stores null, so the next call sends the identify command again.
            _identification = identifyResult.Succeeded ? identifyResult.MessageReceiver as IIdentification : null;

            return new Tuple<bool, IIdentification>(identifyResult.Succeeded, _identification);
        }

        private async Task<Tuple<bool, IConfiguration>> GetConfigurationAsync()
        {
            // The configuration command depends on the device type, so identification is fetched
            // first when it is missing.
            if(_identification == null)
            {
                await GetIdentificationAsync();
            }

            // Only the first successful read talks to the device. A failed read leaves the field
            // null, and the next call tries again.
            if (_configuration == null)
            {
                var configResult = await CommandResponseHandler.SendCommandAsync(_communicator, 5000,
                    CommandResponseHandler.BuildCommandResponseBuilder(ConfigCommandResponse.Create(_identification.DeviceType)));

                _configuration = configResult.Succeeded ? configResult.MessageReceiver as IConfiguration : null;
                // Coefficients are reset on each configuration read and fetched only when the
                // device has them and cannot report LAB itself. A failed coefficient read does not
                // fail the configuration result.
                _dannCoefficients = null;
                if (_configuration?.DANNCoefficientsAvailable == true && _configuration.LABCommandSupported == false)
                {
                    await ReadDANNCoefficientsAsync();
                }
                
                return new Tuple<bool, IConfiguration>(configResult.Succeeded, configResult.MessageReceiver as IConfiguration);
            }

            return new Tuple<bool, IConfiguration>(true, _configuration);
        }

        /// <summary>
        /// Gets the device status.
        /// </summary>
        /// <returns></returns>
        private async Task<Tuple<bool, IStatus>> GetStatusAsync()
        {
            // Not cached; each call sends a fresh status command with a 5 s timeout on each
            // attempt.
            var statusResult = await CommandResponseHandler.SendCommandAsync(_communicator, 5000,
                CommandResponseHandler.BuildCommandResponseBuilder(StatusCommandResponse.Create()));

            return new Tuple<bool, IStatus>(statusResult.Succeeded, statusResult.MessageReceiver as IStatus);
        }

        /// <summary>
        /// Read Flash data asynchronously.
        /// </summary>
        /// <returns>A tuple containing bool indication result and result data.</returns>
        private async Task<Tuple<bool, byte[]>> ReadFandeckStorageByIndexAsync(uint memoryIndex, UInt16 size)
        {
            if (!IsFandeckSupportAvailable)
            {
                return new Tuple<bool, byte[]>(false, null);
            }

            // 15 s on each attempt, longer than the other reads. The flash index and size go to
            // the command unchanged.
            var response = await CommandResponseHandler.SendCommandAsync(_communicator, 15000,
                    CommandResponseHandler.BuildCommandResponseBuilder(ReadFlashByIndexCommandResponse.Create( memoryIndex, size)));

            return new Tuple<bool, byte[]>(response.Succeeded, response.MessageReceiver.Data);
        }

        /// <summary>
        /// Asynchronously reads the Fandeck storage headers.
        /// Used on device connect to compute available Fandecks.
        /// </summary>
        /// <returns>Raw hex values from Memory.</returns>
        private async Task<Tuple<bool, byte[], AggregateCompleteHeader>> ReadKDTreeHeaderAsync()
        {
            if (!IsFandeckSupportAvailable)
            {
                return new Tuple<bool, byte[], AggregateCompleteHeader>(false, null, new AggregateCompleteHeader());
            }

            // The partial header is read at index 256. NumberOfFandecks headers of
            // FandeckHeaderSize bytes each follow right after it.
            var aggregateHeaderResult = await ReadFandeckStorageByIndexAsync(KDTREEStorageConstants.HeaderStartAddress, AggregatedPartialHeader.SizeOfMe);
            if (!aggregateHeaderResult.Item1)
            {
                return new Tuple<bool, byte[], AggregateCompleteHeader>(false, null, new AggregateCompleteHeader());
            }

            AggregatedPartialHeader partialHeader = new AggregatedPartialHeader(aggregateHeaderResult.Item2);

            // An invalid partial header stops the read before any per-fandeck request is sent.
            if (!partialHeader.IsValid)
            {
                return new Tuple<bool, byte[], AggregateCompleteHeader>(false, null, new AggregateCompleteHeader());
            }

            List<byte[]> output = new List<byte[]>();

            int fandeckHeaderOffset = KDTREEStorageConstants.HeaderStartAddress + AggregatedPartialHeader.SizeOfMe;

            for (int i = 0; i < partialHeader.NumberOfFandecks; i++)
            {
                // For example, if SizeOfMe were 16 and FandeckHeaderSize 32, fandeck 2 would be
                // read at 256 + 16 + 2 × 32 = 336.
                var headerResult = await ReadFandeckStorageByIndexAsync((UInt16)(fandeckHeaderOffset + i * partialHeader.FandeckHeaderSize), partialHeader.FandeckHeaderSize);
                if (headerResult.Item1)
                {
                    output.Add(headerResult.Item2);
                }
                else
                {
                    // All or nothing: one failed header read discards the headers already read.
                    return new Tuple<bool, byte[], AggregateCompleteHeader>(false, null, new AggregateCompleteHeader()); 
                }
            }

            // Joins the per-fandeck blocks in read order into one buffer for
            // AggregateCompleteHeader.
            var rawFandeckData = output.Aggregate((a, b) => a.Concat(b).ToArray());

            var fandeckData = new AggregateCompleteHeader(partialHeader, rawFandeckData);

            // Success also requires the combined header to be valid, and OpenAsync caches the
            // header only in that case.
            return new Tuple<bool, byte[], AggregateCompleteHeader>(fandeckData.IsValid, rawFandeckData, fandeckData);
        }

        /// <summary>
        /// Asynchronously reads a Fandeck KD tree element at given index.
        /// </summary>
        /// <param name="recordIndex">Index of the KD tree record in device Memory...</param>
        /// <returns>A tuple containing bool indication result and the KD tree record.</returns>
        private async Task<Tuple<bool, KDTreeRecord>> ReadKDTreeElementAtAsync(UInt16 recordIndex)
        {
            if (!IsFandeckSupportAvailable)
            {
                return new Tuple<bool, KDTreeRecord>(false, new KDTreeRecord());
            }

            // Records are 32 bytes each, starting at flash index 1024, so record 3 is at 1024 + 32
            // × 3 = 1120. The index is widened to UInt32 before the multiplication.
            var headerResult = await ReadFandeckStorageByIndexAsync(KDTREEStorageConstants.RecordStartAddress + (UInt32)KDTreeRecord.SizeOfMe * (UInt32)recordIndex, KDTreeRecord.SizeOfMe);
            if (!headerResult.Item1)
            {
                return new Tuple<bool, KDTreeRecord>(false, new KDTreeRecord());
            }

            KDTreeRecord kdTreeRecord = new KDTreeRecord(headerResult.Item2);
            
            return new Tuple<bool, KDTreeRecord>(true, kdTreeRecord);
        }

        /// <summary>
        /// Asynchronously gets Lab values from device.
        /// </summary>
        /// <returns>Lab data in case of success.</returns>
        private async Task<Tuple<bool, ILAB>> ReadLABInternalAsync()
        {
            var measureResult = await CommandResponseHandler.SendCommandAsync(_communicator, 5000, CommandResponseHandler.BuildCommandResponseBuilder(
                            ReadLABCommandResponse.Create(0)));

            if (measureResult.Succeeded)
            {
                var lab = (measureResult.MessageReceiver as ILAB);
                // Like the spectral read, a successful LAB read updates CalibrationStatus from its
                // timestamp.
                CalibrationStatus = new CalibrationStatus(lab.Timestamp);
                return Tuple.Create(true, lab);
            }

            return Tuple.Create(false, (ILAB)null);
        }

        /// <summary>
        /// Asynchronously gets XYZ values from device.
        /// </summary>
        /// <returns>XYZ data in case of success.</returns>
        private async Task<Tuple<bool, IXYZ>> ReadXYZInternalAsync()
        {
            var measureResult = await CommandResponseHandler.SendCommandAsync(_communicator, 5000, CommandResponseHandler.BuildCommandResponseBuilder(
                            ReadXYZCommandResponse.Create(0)));

            if (measureResult.Succeeded)
            {
                var xyz = (measureResult.MessageReceiver as IXYZ);
                // A successful XYZ read updates CalibrationStatus the same way.
                CalibrationStatus = new CalibrationStatus(xyz.Timestamp);
                return Tuple.Create(measureResult.Succeeded, xyz);
            }

            return Tuple.Create(false, (IXYZ)null);
        }

        /// <summary>
        /// Asynchronously gets DANN Coefficient values from device.
        /// </summary>
        /// <returns>DANN Coefficient data in case of success.</returns>
        private async Task<Tuple<bool, IDANNCoefficients>> ReadDANNCoefficientsAsync()
        {
            List<byte[]> output = new List<byte[]>();

            // Coefficients arrive in 256-byte chunks. A SizeOfMe of 1024, for example, gives four
            // requests numbered 0 to 3.
            int chuncks = DANNCoefficients.SizeOfMe / 256;

            byte counter = 0;
            while(counter < chuncks)
            {
                var measureResult = await CommandResponseHandler.SendCommandAsync(_communicator, 5000, CommandResponseHandler.BuildCommandResponseBuilder(
                                ReadDANNCoefficientsCommandResponse.Create(counter)));

                if (measureResult.Succeeded)
                {
                    output.Add(measureResult.MessageReceiver.Data);
                }
                else
                {
                    // Any failed chunk aborts the read, and _dannCoefficients keeps its earlier
                    // value, which is null when called from GetConfigurationAsync.
                    return new Tuple<bool, IDANNCoefficients>(false, null);
                }

                ++counter;
            }

            // Chunks are joined in request order before parsing.
            _dannCoefficients = DANNCoefficients.Create(output.SelectMany(x => x).ToArray());

            // Success is judged only by Create returning a non-null object.
            return Tuple.Create<bool,IDANNCoefficients>(_dannCoefficients != null, _dannCoefficients);
        }
    }
}
