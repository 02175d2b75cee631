/*
 * Parses a 131-byte reply into a timestamp and 31 floats and keeps the raw bytes as Data; Process
 * succeeds only for result byte 0x01.
 */
using System;

namespace ColorReaderSDK
{
    internal class ResponseReadSpectralData : IDeviceResponse, IRawSpectralData
    {
        private const byte DT_MSGID_CP_ID = 0xC2;

        byte msgid;
        byte ack_msgid;

        UInt32 timestamp;

        float[] spectral = new float[31];

        byte result;

        /// <summary>
        /// 131 = 1 ID byte + 1 acknowledged ID byte + 4 timestamp bytes + 31 × 4 spectral bytes + 1
        /// result byte.
        /// </summary>
        const UInt16 _size = 131;

        byte[] _data = new byte[131];

        internal ResponseReadSpectralData()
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

        public Boolean Process(Byte[] input)
        {
            if (input.Length < _size)
                return false;

            Array.Copy(input, 0, _data, 0, _data.Length);

            msgid = input[0];
            ack_msgid = input[1];
            timestamp = BitConverter.ToUInt32(input, 2);
            for (Int32 i = 0; i < spectral.Length; ++i)
            {
                // Float i starts at 6 + 4i, so the last one, i = 30, occupies offsets 126 to 129.
                spectral[i] = BitConverter.ToSingle(input, i * 4 + 6);
            }
            // Read from the end of input, which matches offset 130 only when exactly 131 bytes are
            // passed.
            result = input[input.Length - 1];

            return result == 0x01;
        }
        #endregion

        #region Implementation of IDeviceData

        public byte[] Data
        {
            get { return _data; }
        }

        #endregion

        #region Implementation of IRawSpectralData
        public float[] SpectralData
        {
            get
            {
                // The same array is refilled by each Process and returned directly, so callers
                // holding it see later values.
                return spectral;
            }
        }
        #endregion

        #region Implementation of ITimeStamped
        public DateTime Timestamp
        {
            get
            {
                return timestamp.FromQuavimex();
            }
        }
        #endregion
    }
}
