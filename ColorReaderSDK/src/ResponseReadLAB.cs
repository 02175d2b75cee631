/*
 * Parses a 19-byte reply into a timestamp and three floats and keeps a copy of the raw bytes as
 * Data; Process succeeds only when the result byte is 0x01.
 */
using System;

namespace ColorReaderSDK
{
    internal class ResponseReadLAB : IDeviceResponse, ILAB
    {
        private const byte DT_MSGID_CP_ID = 0xC2;

        byte msgid;
        byte ack_msgid;

        UInt32 timestamp;
        float _L;
        float _a;
        float _b;

        byte result;

        /// <summary>
        /// Layout: ID at 0, acknowledged ID at 1, timestamp at 2 to 5, L at 6, a at 10, b at 14,
        /// result at 18.
        /// </summary>
        const UInt16 _size = 19;

        byte[] _data = new byte[19];

        internal ResponseReadLAB()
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
            if (input.Length < _size)
                return false;

            Array.Copy(input, 0, _data, 0, _data.Length);

            // After this, MessageID reports the received first byte, not the constant set in the
            // constructor.
            msgid = input[0];
            ack_msgid = input[1];
            timestamp = BitConverter.ToUInt32(input, 2);
            _L = BitConverter.ToSingle(input, 6);
            _a = BitConverter.ToSingle(input, 10);
            _b = BitConverter.ToSingle(input, 14);
            // The result is taken from the last byte of input, which is offset 18 only when
            // exactly 19 bytes are passed.
            result = input[input.Length - 1];

            return result == 0x01;
        }

        #endregion

        #region Implementation of ILAB

        public byte[] Data
        {
            get { return _data; }
        }

        public float L
        {
            get { return _L; }
        }

        public float a
        {
            get { return _a; }
        }

        public float b
        {
            get { return _b; }
        }

        public DateTime Timestamp
        {
            get { return timestamp.FromQuavimex(); }
        }

        #endregion
    }
}
