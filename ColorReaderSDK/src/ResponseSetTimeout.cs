/*
 * Parses a three-byte acknowledgement; Process succeeds only when byte 2 equals 0x01, unlike the
 * raw-measure reply, which accepts any nonzero value.
 */
using System;

namespace ColorReaderSDK
{
    internal class ResponseSetTimeout : IDeviceResponse
    {

        private const byte DT_MSGID_CP_ACK = 0xC4;

        private byte msgid;
        byte ack_msgid;
        byte result;

        private const UInt16 _size = 3;

        internal ResponseSetTimeout()
        {
            msgid = DT_MSGID_CP_ACK;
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

        public byte[] Data
        {
            // Returns a new array on each call, holding the last result, or 0 before Process runs.
            get { return new byte[] { result }; }
        }

        public bool Process(byte[] input)
        {
            if (input.Length < _size)
                return false;

            ack_msgid = input[1];
            result = input[2];

            return result == 0x01;
        }
        #endregion
    }
}
