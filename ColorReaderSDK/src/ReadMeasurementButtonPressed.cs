/*
 * Recognises a one-byte device message: Process copies the first byte into Data and reports
 * whether it equals 0xC6.
 */
using System;

namespace ColorReaderSDK
{
    internal class ReadMeasurementButtonPressed : IDeviceResponse
    {
        private const byte DT_MSGID_CP_ID = 0xC6;

        byte msgid;

        const UInt16 _size = 1;

        byte[] _data = new byte[1];

        internal ReadMeasurementButtonPressed()
        {
            msgid = DT_MSGID_CP_ID;
        }

        #region Implementation of IDeviceResponse

        public byte MessageID
        {
            get { return msgid; }
        }

        public UInt16 ResponseLength
        {
            get { return _size; }
        }

        public bool Process(byte[] input)
        {
            // Empty input returns false before any copy; otherwise the byte is copied even when it
            // does not match, so Data holds the last byte seen.
            if (input.Length < _size)
                return false;

            Array.Copy(input, 0, _data, 0, _data.Length);

            return msgid == input[0];
        }

        #endregion

        public byte[] Data
        {
            get { return _data; }
        }
    }
}
