/*
 * Builds a five-byte request from message ID 0x97 and the 32-bit timeout from BitConverter, with a
 * checksum that sums all five bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ColorReaderSDK
{
    internal class CommandSetTimeout : IDeviceCommand
    {
        private const byte CP_MSGID_DT_SET_TIMEOUT = 0x97;

        private byte msgid;
        private UInt32 timeout;

        private UInt16 _checksum;
        private byte[] _data = new byte[5];

        internal CommandSetTimeout(UInt32 _timeout)
        {
            msgid = CP_MSGID_DT_SET_TIMEOUT;
            timeout = _timeout;

            List<Byte> temp = new List<Byte>();
            temp.Add(msgid);
            // BitConverter follows the machine's byte order, so on little-endian hardware 1000
            // becomes E8 03 00 00.
            temp.AddRange(BitConverter.GetBytes(timeout));
            _data = temp.ToArray();
            // Example: 1000 gives 0x97 + 0xE8 + 0x03 = 151 + 232 + 3 = 386; the maximum, 5 × 255,
            // fits in a ushort.
            _checksum = (UInt16)(_data.Select(x => (Int32)x).Aggregate((x, y) => x + y));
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
