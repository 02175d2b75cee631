/*
 * Builds the 0x9a request for a span of device bytes at a 32-bit index. The packet is the message
 * id, the index and the byte count, and its checksum is the 16-bit sum of those bytes.
 */
using System;
using System.Linq;
using System.Text;

namespace ColorReaderSDK
{
    internal class CommandReadFlashByIndex : IDeviceCommand
    {
        private const byte CP_MSGID_UT_READ_BYTES_AT_INDEX = 0x9a;

        private byte msgid;
        private uint read_index;
        private ushort num_bytes;

        private ushort _checksum;
        private byte[] _data;

        internal CommandReadFlashByIndex(uint index, ushort size)
        {
            msgid = CP_MSGID_UT_READ_BYTES_AT_INDEX;
            read_index = index;
            num_bytes = size;
            // Yields seven bytes: one for the id, four for the index and two for the count, each
            // produced by BitConverter in host byte order.
            _data = new byte[] { msgid }.ToList().AppendAll(BitConverter.GetBytes(read_index).ToList()).AppendAll(BitConverter.GetBytes(num_bytes).ToList()).ToArray();
            _checksum = (ushort)_data.Select(x => (int)x).Aggregate((x, y) => x + y);

        }

        public ushort Checksum
        {
            get { return _checksum; }
        }
        public byte[] Data
        {
            get { return _data; }
        }
    }
}
