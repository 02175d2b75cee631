// Stand-in for Windows.Devices.Enumeration: only the members ColorReaderSDK calls. A watcher
// reports every registered simulated peripheral that advertises, then completes its enumeration.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ColorReaderSimulation;
using Windows.Foundation;

namespace Windows.Devices.Enumeration
{
    public enum DeviceInformationKind { Unknown, DeviceInterface, DeviceContainer, Device, DeviceInterfaceClass, AssociationEndpoint, AssociationEndpointContainer, AssociationEndpointService }
    public enum DeviceWatcherStatus { Created, Started, EnumerationCompleted, Stopping, Stopped, Aborted }
    public enum DeviceUnpairingResultStatus { Unpaired, AlreadyUnpaired, OperationAlreadyInProgress, AccessDenied, Failed }

    public class DeviceUnpairingResult
    {
        internal DeviceUnpairingResult(DeviceUnpairingResultStatus status) { Status = status; }
        public DeviceUnpairingResultStatus Status { get; private set; }
    }

    public class DeviceInformationPairing
    {
        private readonly Peripheral _peripheral;
        internal DeviceInformationPairing(Peripheral peripheral) { _peripheral = peripheral; }
        public bool IsPaired { get { return _peripheral.Paired; } }

        public IAsyncOperation<DeviceUnpairingResult> UnpairAsync()
        {
            bool was = _peripheral.Paired;
            _peripheral.Paired = false;
            return AsyncOperation<DeviceUnpairingResult>.From(new DeviceUnpairingResult(was ? DeviceUnpairingResultStatus.Unpaired : DeviceUnpairingResultStatus.AlreadyUnpaired));
        }
    }

    public class DeviceInformationUpdate
    {
        internal DeviceInformationUpdate(Peripheral peripheral) { Id = peripheral.Id; Properties = peripheral.AdvertisedProperties(); }
        public string Id { get; private set; }
        public IReadOnlyDictionary<string, object> Properties { get; private set; }
    }

    public class DeviceInformation
    {
        private readonly Dictionary<string, object> _properties;

        internal DeviceInformation(Peripheral peripheral)
        {
            Id = peripheral.Id;
            Name = peripheral.Name;
            _properties = peripheral.AdvertisedProperties();
            Pairing = new DeviceInformationPairing(peripheral);
        }

        public string Id { get; private set; }
        public string Name { get; private set; }
        public IReadOnlyDictionary<string, object> Properties { get { return _properties; } }
        public DeviceInformationPairing Pairing { get; private set; }

        public void Update(DeviceInformationUpdate updateInfo)
        {
            foreach (var property in updateInfo.Properties) _properties[property.Key] = property.Value;
        }

        public static DeviceWatcher CreateWatcher(string aqsFilter, IEnumerable<string> additionalProperties, DeviceInformationKind kind)
        {
            return new DeviceWatcher();
        }
    }

    public class DeviceWatcher
    {
        private readonly object _sync = new object();

        internal DeviceWatcher() { Status = DeviceWatcherStatus.Created; }

        public DeviceWatcherStatus Status { get; private set; }

        public event TypedEventHandler<DeviceWatcher, DeviceInformation> Added;
        public event TypedEventHandler<DeviceWatcher, DeviceInformationUpdate> Updated;
        public event TypedEventHandler<DeviceWatcher, DeviceInformationUpdate> Removed;
        public event TypedEventHandler<DeviceWatcher, object> EnumerationCompleted;
        public event TypedEventHandler<DeviceWatcher, object> Stopped;

        public void Start()
        {
            Status = DeviceWatcherStatus.Started;
            Task.Run(() =>
            {
                lock (_sync)
                {
                    foreach (Peripheral peripheral in Peripherals.Advertising())
                    {
                        if (Status != DeviceWatcherStatus.Started) return;
                        var added = Added;
                        if (added != null) added(this, new DeviceInformation(peripheral));
                    }
                    System.Threading.Thread.Sleep(200);    // a scan takes its time
                    if (Status != DeviceWatcherStatus.Started) return;
                    var completed = EnumerationCompleted;
                    if (completed != null) completed(this, null);
                }
            });
        }

        public void Stop()
        {
            Status = DeviceWatcherStatus.Stopped;
            var stopped = Stopped;
            if (stopped != null) stopped(this, null);
        }
    }
}
