/*
 * Wraps the Windows Runtime radio API to find the computer's Bluetooth radio, report whether it
 * exists and is on, switch it on or off, and forward its state changes as an event. Create has to
 * run before the other members are useful: it asks for radio access, stores the Bluetooth radio it
 * finds, hooks that radio's StateChanged event and caches a shared instance.
 */
using System;
using Windows.Devices.Radios;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;

namespace ColorReaderSDK
{
    public class BluetoothRadioManager
    {
        private Radio _bluetooth;
        private static BluetoothRadioManager _instance;
        /// <summary>
        /// Starts with an empty handler, so the event can be raised without a null check.
        /// </summary>
        public event EventHandler BluetoothRadioStatusChanged = delegate { };
        public bool IsAvailable
        {
            get { return _bluetooth != null; }
        }
        public bool IsON
        {
            get
            {
                if (_bluetooth == null) return false;
                return _bluetooth.State == RadioState.On;
            }
        }
        private BluetoothRadioManager() { }
        public static async Task<BluetoothRadioManager> Create()
        {
            // Discovery runs only while no shared instance exists; later calls return the cached
            // one. If access is refused, the instance is still created but no radio is stored, so
            // IsAvailable stays false.
            if (_instance == null)
            {
                var manager = new BluetoothRadioManager();
                var accessStatus = await Radio.RequestAccessAsync();
                if (accessStatus == RadioAccessStatus.Allowed)
                {
                    var radios = await Radio.GetRadiosAsync();
                    foreach (var radio in radios)
                    {
                        // If several Bluetooth radios are listed, the last one is kept, but each
                        // of them gets the StateChanged handler.
                        if (radio.Kind == RadioKind.Bluetooth)
                        {
                            manager._bluetooth = radio;
                            radio.StateChanged += manager.Radio_StateChanged;
                        }
                    }
                }
                _instance = manager;
            }
            return _instance;
        }

        private void Radio_StateChanged(Radio sender, object args)
        {
            BluetoothRadioStatusChanged(this, EventArgs.Empty);
        }

        public async Task<bool> SetRadioState(bool on)
        {
            if (_bluetooth != null)
            {
                var isSuccess = await _bluetooth.SetStateAsync(on ? RadioState.On : RadioState.Off);
                // Success means SetStateAsync reported Allowed; with no radio, the method returns
                // false without trying.
                return isSuccess == RadioAccessStatus.Allowed;
              
            }
            return false;
        }
    }
}
