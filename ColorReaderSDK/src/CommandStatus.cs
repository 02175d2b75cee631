/*
 * Builds the fixed two-byte status request, message ID 0x80 and data type 0x00, whose checksum is
 * their sum, 128.
 */
using System;

namespace ColorReaderSDK
{
    internal class CommandStatus : IDeviceCommand
    {
        private const byte CP_MSGID_DT_DATA_REQ = 0x80;
        private const byte CP_MSGDF_DT_DATREQ_ID = 0x00;

        private byte msgid;
        private byte datatype_id;

        private UInt16 _checksum;
        private byte[] _data;

        /// <summary>
        /// Takes no arguments, so every instance carries identical bytes and an identical checksum.
        /// </summary>
        internal CommandStatus()
        {
            msgid = CP_MSGID_DT_DATA_REQ;
            datatype_id = CP_MSGDF_DT_DATREQ_ID;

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
