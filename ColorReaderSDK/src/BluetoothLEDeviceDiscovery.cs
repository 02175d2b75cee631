/*
 * Scans for unpaired Bluetooth LE readers whose display name begins with "DC_" and reports the
 * found list to the host. Watcher events from Added, Updated and Removed are sorted into two
 * groups under one semaphore. Connectable devices go into an RSSI-sorted collection, and
 * non-connectable ones wait in unusedDevices until an update makes them connectable. While the
 * watcher runs, every change to the sorted collection raises EnumerationChanged with a fresh
 * snapshot. When enumeration completes, the watcher is stopped, and a final event with
 * IsEnumerating false follows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Windows.Devices.Bluetooth;
using Windows.Devices.Enumeration;
using System.Threading;
using System.Collections.Specialized;

namespace ColorReaderSDK
{
    public class BluetoothLEDeviceDiscovery
    {
        /// <summary>
        /// The pairing-state selector limits the query to unpaired LE devices, and the AQS "~&lt;"
        /// operator adds a name-begins-with filter.
        /// </summary>
        internal static string BTLEDeviceWatcherAQSString = BluetoothLEDevice.GetDeviceSelectorFromPairingState(false) +
            " AND System.ItemNameDisplay:~<\"DC_\""; // Get device by name

        /// <summary>
        /// The empty default handler lets the class raise the event with no subscribers and no null
        /// check.
        /// </summary>
        public event EventHandler<EnumerationChangedEventArgs> EnumerationChanged = (s, e) => { };
        public bool IsEnumerating => deviceWatcher.Status == DeviceWatcherStatus.Started;
        // BluetoothLEDevices is a dynamic collection, so it's kinda unsafe when working with Tasks, so use BluetoothLEDevicesLock
        // Note such approach should be applied to all data, which is acessible with different threads
        private SortedObservableCollection<DiscoveredBluetoothLEDevice> BluetoothLEDevices { get; set; } = new SortedObservableCollection<DiscoveredBluetoothLEDevice>(new DiscoveredBluetoothLEDevice.RSSIComparer());
        /// <summary>
        /// A SemaphoreSlim is used instead of lock because the handlers await while holding it. Its
        /// count of 1 makes it non-reentrant, so code holding it must not call AddDeviceToList.
        /// </summary>
        private SemaphoreSlim BluetoothLEDevicesLock = new SemaphoreSlim(1);
        /// <summary>
        /// These are DeviceInformation objects for devices seen but not connectable.
        /// DeviceWatcher_Updated looks them up by Id and can promote them.
        /// </summary>
        private List<DeviceInformation> unusedDevices = new List<DeviceInformation>();
        private DeviceWatcher deviceWatcher;

        public BluetoothLEDeviceDiscovery()
        {
            string[] requestedProperties = { "System.Devices.Aep.Bluetooth.Le.IsConnectable", "System.Devices.Aep.IsConnected",
                "System.Devices.Aep.SignalStrength", "System.Devices.Aep.Bluetooth.LastSeenTime" };
            deviceWatcher = DeviceInformation.CreateWatcher(BTLEDeviceWatcherAQSString, requestedProperties, DeviceInformationKind.AssociationEndpoint);
            deviceWatcher.Added += DeviceWatcher_Added;
            deviceWatcher.Updated += DeviceWatcher_Updated;
            deviceWatcher.Removed += DeviceWatcher_Removed;
            deviceWatcher.EnumerationCompleted += DeviceWatcher_EnumerationCompleted;
            deviceWatcher.Stopped += DeviceWatcher_Stopped;
            BluetoothLEDevices.CollectionChanged += BluetoothLEDevices_CollectionChanged;
        }

        /// <summary>
        /// This is evaluated lazily on each enumeration, in the collection's RSSI order. Names are
        /// trimmed, and devices whose trimmed name is empty are left out.
        /// </summary>
        public IEnumerable<DeviceInfo> Devices => BluetoothLEDevices
                .Select(d => new DeviceInfo(d.DeviceInfo.Name.Trim(), d.DeviceInfo.Id))
                .Where(d => d.Name.Length > 0);
        public void StartEnumeration()
        {
            if (deviceWatcher.Status != DeviceWatcherStatus.Started)
            {
                // Both lists are emptied before Start, so each pass reports only the devices it
                // finds itself.
                BluetoothLEDevices.Clear();
                unusedDevices.Clear();
                deviceWatcher.Start();
            }
        }
        public void StopEnumeration()
        {
            if (deviceWatcher.Status == DeviceWatcherStatus.Started || deviceWatcher.Status == DeviceWatcherStatus.EnumerationCompleted)
            {
                deviceWatcher.Stop();
            }
        }
        private void BluetoothLEDevices_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Changes made while the watcher is not started raise nothing; DeviceWatcher_Stopped
            // sends the closing list instead.
            if(deviceWatcher.Status == DeviceWatcherStatus.Started)
            EnumerationChanged(this, new EnumerationChangedEventArgs(Devices, true));
        }

        private void DeviceWatcher_Stopped(DeviceWatcher sender, object args)
        {
            // The sender check ignores events from any watcher other than the current one.
            if(sender==deviceWatcher)
            {
                EnumerationChanged(this, new EnumerationChangedEventArgs(Devices, false));
            }
        }

        private void DeviceWatcher_EnumerationCompleted(DeviceWatcher sender, object args)
        {
            // Stopping once the initial enumeration completes makes each StartEnumeration a single
            // pass. This stop then triggers DeviceWatcher_Stopped.
            if (sender == deviceWatcher)
            { StopEnumeration(); }
        }
        /// <summary>
        /// This async void handler catches and logs every exception, because nothing awaits it to
        /// observe a failure.
        /// </summary>
        private async void DeviceWatcher_Removed(DeviceWatcher sender, DeviceInformationUpdate deviceInfoUpdate)
        {
            try
            {
                if (sender == deviceWatcher)
                {
                    try
                    {
                        await BluetoothLEDevicesLock.WaitAsync();

                        DiscoveredBluetoothLEDevice target = BluetoothLEDevices.FirstOrDefault(
                                device => device.DeviceInfo.Id == deviceInfoUpdate.Id);
                        // A removed Id may be in either list, so the connectable list is searched
                        // first and unusedDevices second.
                        if (target != null)
                        {
                            BluetoothLEDevices.Remove(target);
                        }
                        else // Device is in unused list
                        {
                            var dev = unusedDevices.FirstOrDefault(device => device.Id == deviceInfoUpdate.Id);
                            if (dev != null) unusedDevices.Remove(dev);
                        }
                    }
                    finally
                    {
                        BluetoothLEDevicesLock.Release();
                    }
                }
            }
            catch (Exception ex)
            {
                Debugger.PrintWithTimeStamp("DeviceWatcher_Removed: " + ex.Message);
            }
        }

        private async void DeviceWatcher_Updated(DeviceWatcher sender, DeviceInformationUpdate deviceInfoUpdate)
        {
            DeviceInformation deviceInfo = null;
            // The flag carries the decision out of the locked block. AddDeviceToList takes the
            // same semaphore, and calling it inside would deadlock.
            bool addNewDI = false; // flag to determine whether to also add DeviceInformation obj to discovered devices list
            try
            {
                if (sender == deviceWatcher)
                {
                    try
                    {
                        await BluetoothLEDevicesLock.WaitAsync();

                        DiscoveredBluetoothLEDevice target = BluetoothLEDevices.FirstOrDefault(
                            device => device.DeviceInfo.Id == deviceInfoUpdate.Id);
                        if (target != null)
                        {
                            // A known device refreshes its properties, averaged RSSI and
                            // connectable flag in place.
                            target.Update(deviceInfoUpdate);
                        }
                        else
                        {
                            addNewDI = true;
                        }
                    }
                    finally
                    {
                        BluetoothLEDevicesLock.Release();
                    }

                    // Only add to the list if it is connectable, otherwise add DeviceInformation to our list
                    // of unused devices
                    if (addNewDI)
                    {
                        try
                        {
                            // The semaphore is taken again, so another handler may have run
                            // between the two locked sections.
                            await BluetoothLEDevicesLock.WaitAsync();
                            deviceInfo = unusedDevices.FirstOrDefault(
                                device => device.Id == deviceInfoUpdate.Id);
                            if (deviceInfo != null)
                            {
                                // The entry leaves unusedDevices before it is re-added.
                                // AddDeviceToList puts it back there if the update still leaves it
                                // non-connectable. An update for an Id found in neither list is
                                // dropped.
                                unusedDevices.Remove(deviceInfo);
                                deviceInfo.Update(deviceInfoUpdate);
                            }
                        }
                        finally
                        {
                            BluetoothLEDevicesLock.Release();
                        }
                        if (deviceInfo != null)
                        {
                            await AddDeviceToList(deviceInfo);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Debugger.PrintWithTimeStamp("DeviceWatcher_Updated: " + ex.Message);
            }
        }

        /// <summary>
        /// A newly reported device is passed straight to AddDeviceToList, which chooses its list.
        /// </summary>
        private async void DeviceWatcher_Added(DeviceWatcher sender, DeviceInformation deviceInfo)
        {
            try
            {
                if (sender == deviceWatcher)
                { await AddDeviceToList(deviceInfo); }
            }
            catch (Exception ex)
            {
                Debugger.PrintWithTimeStamp("DeviceWatcher_Added: " + ex.Message);
            }
        }

        private async Task AddDeviceToList(DeviceInformation deviceInfo)
        {
            // The wrapper is built before locking, and its constructor reads RSSI and
            // connectability from the properties.
            var dev = new DiscoveredBluetoothLEDevice(deviceInfo);
            try
            {
                await BluetoothLEDevicesLock.WaitAsync();
                // Only connectable devices enter the sorted list. Equality is by DeviceInfo.Id, so
                // a repeated Added for the same Id is not duplicated.
                if (dev.IsConnectable)
                {
                    if (!BluetoothLEDevices.Contains(dev))
                    {
                        BluetoothLEDevices.Add(dev);
                    }
                }
                else
                {
                    // Add it to a list in case the DeviceInfo is updated later on and it now
                    // becomes connectable. Then we can then properly instantiate and add to discovered devices list.
                    unusedDevices.Add(deviceInfo);
                }
            }
            finally
            {
                BluetoothLEDevicesLock.Release();
            }
        }
    }
}
