using System;
using System.Threading.Tasks;

namespace ColorReaderSDK {
    internal interface IAsyncCommunicator {
        DeviceInfo DeviceInfo { get; }
        bool IsAvailable( );
        Task<bool> StartAsync( );
        bool Stop( );
        /// <summary>
        /// Sends a command to the device and returns whether it succeeded together with the response bytes.
        /// </summary>
        Task<Tuple<bool, byte[ ]>> ExecuteCommandAsync( byte[ ] command, int expectedResponseLength, int readTimeout );
        // signalling device available for reading
        event EventHandler< DataAvaialableEventArgs > ReadDataAvailable;
        event EventHandler< ConnectionStatusChangedEventArgs > DeviceConnectionStatusChanged;
    }
}
