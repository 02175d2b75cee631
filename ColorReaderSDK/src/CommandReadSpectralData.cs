/*
 * Builds a two-byte read request from message ID 0x94 and a caller-chosen index, with the checksum
 * as the plain sum of the two bytes.
 */
using System;

namespace ColorReaderSDK
{
    internal class CommandReadSpectralData: IDeviceCommand
    {
        private const byte CP_MSGID_DT_READ_SPECTRAL = 0x94;

        private byte msgid;
        private byte datatype_id;

        private UInt16 _checksum;
        private byte[] _data;

        internal CommandReadSpectralData(byte index)
        {
            msgid = CP_MSGID_DT_READ_SPECTRAL;
            datatype_id = index;

            // Example: index 0 gives 148; the largest sum, 148 + 255 = 403, still fits in a
            // ushort.
            _checksum = (UInt16)(msgid + datatype_id);
            _data = new byte[] { msgid, datatype_id };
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
