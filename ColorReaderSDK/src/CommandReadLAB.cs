/*
 * Builds a two-byte read request from message ID 0x95 and a caller-chosen index, with the checksum
 * as the plain sum of the two.
 */
using System;

namespace ColorReaderSDK
{
    internal class CommandReadLAB : IDeviceCommand
    {
        private const byte CP_MSGID_DT_READ_LAB = 0x95;

        private byte msgid;
        private byte datatype_id;

        private UInt16 _checksum;
        private byte[] _data;

        internal CommandReadLAB(byte index)
        {
            msgid = CP_MSGID_DT_READ_LAB;
            datatype_id = index;

            // Example: index 2 gives 0x95 + 2 = 151; the largest sum, 149 + 255 = 404, still fits
            // in a ushort.
            _checksum = (UInt16)(msgid + datatype_id);
            _data = new byte[]{msgid, datatype_id};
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
