/*
 * Event arguments carrying a byte array, set once at construction and read-only to other classes
 * afterwards.
 */
using System;
namespace ColorReaderSDK
{
    internal class DataAvaialableEventArgs : EventArgs
    {
        public byte[] Data { get; private set; }
        public DataAvaialableEventArgs(byte[] data)
        {
            this.Data = data;
        }
    }
}
