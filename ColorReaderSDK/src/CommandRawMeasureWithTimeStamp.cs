/*
 * Builds a six-byte measurement request from the message ID, the measure type and a four-byte
 * timestamp from the local clock, plus a checksum over all six bytes.
 */
using System;
using System.Linq;

namespace ColorReaderSDK
{
    internal class CommandRawMeasureWithTimeStamp : IDeviceCommand
    {
        private const byte CP_MSGID_DT_RAWMSR_W_TIMESTAMP = 0x92;

        private byte msgid;
        private byte measure_type;

        private UInt16 _checksum;
        private byte[] _data = new byte[6];

        internal CommandRawMeasureWithTimeStamp(RawMeasureType type)
        {
            msgid = CP_MSGID_DT_RAWMSR_W_TIMESTAMP;
            measure_type = (byte)type;

            _data[0] = msgid;
            _data[1] = measure_type;

            // The time is captured once, at construction, so a command built early and sent later
            // carries its creation time.
            byte[] time = DateTime.Now.ToQuavimex();

            Array.Copy(time, 0, _data, 2, 4);

            // The six bytes are summed as ints; the sum is at most 6 × 255 = 1530, so the ushort
            // cast never truncates.
            _checksum = (ushort)(_data.Select(x => x * 1).Aggregate((x, y) => x + y));
        }
        #region Implementation of IDeviceCommand

        public UInt16 Checksum
        {
            get { return _checksum; }
        }

        public byte[] Data
        {
            get { return _data; }
        }

        #endregion
    }
}
