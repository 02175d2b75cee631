/*
 * Builds the two-byte request that reads stored white-calibration sensor data, with its checksum
 * precomputed.
 */
namespace ColorReaderSDK
{
    using System;

    internal class CommandReadCalibrationWhite : ICommand
    {
        private const byte CP_MSGID_DT_READMEAS_W_TIMESTAMP = 0x93;
        private const byte FIELD_WT_CAL = 0xff;

        private byte msgid;
        private byte datatype_id;
        private UInt16 _checksum;
        private byte[] _data;

        internal CommandReadCalibrationWhite()
        {
            this.msgid = CP_MSGID_DT_READMEAS_W_TIMESTAMP;
            this.datatype_id = FIELD_WT_CAL;
            // Computed in int: 0x93 + 0xff = 147 + 255 = 402, which fits UInt16 without
            // truncation.
            this._checksum = (UInt16)(this.msgid + this.datatype_id);
            this._data = new byte[] { this.msgid, this.datatype_id };
        }

        public UInt16 Checksum
        {
            get
            {
                return this._checksum;
            }
        }

        public byte[] Data
        {
            get
            {
                // Returns the same array each time, so a caller who changes it alters this
                // command's packet.
                return this._data;
            }
        }
    }
}
