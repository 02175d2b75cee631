/*
 * Event arguments carrying a single connected or disconnected flag, fixed when the instance is
 * constructed.
 */
using System;

namespace ColorReaderSDK
{
    internal class ConnectionStatusChangedEventArgs : EventArgs
    {
        public bool IsConnected { get; private set; }
        public ConnectionStatusChangedEventArgs(bool isconnected)
        {
            this.IsConnected = isconnected;
        }
    }
}
