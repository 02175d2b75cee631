/*
 * Parses the reply to a read-by-index request whose byte count is fixed when the object is
 * constructed, with an expected length of that count plus three. Process copies the payload
 * starting at offset 2. It reports success only when the last expected byte equals 1.
 */
using System;

namespace ColorReaderSDK
{
    internal class ResponseReadFlashByIndex : IDeviceResponse
    {
        private const byte DT_MSGID_CP_ACK = 0xc4;

        private byte msgid;
        private byte ack_msgid;
        private byte[] _data;
        private byte result;

        private ushort _size;

        internal ResponseReadFlashByIndex(ushort size)
        {
            msgid = DT_MSGID_CP_ACK;
            this._data = new byte[size];
            _size = (ushort)(size + 3);
        }
        public byte MessageID
        {
            get { return msgid; }
        }

        public ushort ResponseLength
        {
            get { return _size; }
        }
        public byte[] Data
        {
            get { return _data; }
        }

        public bool Process(byte[] input)
        {
            if (input.Length < _size)
            {
                return false;
            }

            ack_msgid = input[1];
            Array.Copy(input, 2, _data, 0, _data.Length);
            // Reads the result at _size - 1 rather than at the end of input, so any extra trailing
            // bytes are ignored.
            result = input[_size - 1];

            if (result == 0x1) return true; else return false;
        }
    }
}
