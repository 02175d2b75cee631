/*
 * Builds the six-byte raw white-calibration measure packet: message ID, measure type, then four
 * timestamp bytes. The checksum is computed once, at construction.
 */
namespace ColorReaderSDK
{
    using System;
    using System.Linq;

    internal class CommandRawMeasureCalibrationWhite : ICommand
    {
        private const byte CP_MSGID_DT_RAWMSR_W_TIMESTAMP = 0x92;
        private const byte FIELD_WT_CAL = 0xff;

        private byte msgid;
        private byte measure_type;
        private UInt16 _checksum;
        private byte[] _data = new byte[6];

        internal CommandRawMeasureCalibrationWhite()
        {
            this.msgid = CP_MSGID_DT_RAWMSR_W_TIMESTAMP;	//0x92
            this.measure_type = FIELD_WT_CAL;	            //0xff (255)
            this._data[0] = this.msgid;
            this._data[1] = this.measure_type;
            // The clock is read here, so the packet carries its creation time, not its send time;
            // ToQuavimex must return at least four bytes.
            Array.Copy(DateTime.Now.ToQuavimex(), 0, this._data, 2, 4);
            // Sums the six bytes as int. The most it can reach is 6 × 255 = 1530, so the UInt16
            // cast never truncates.
            this._checksum = (UInt16)(this._data.Select(x=>(int)x).Aggregate((x,y)=>x+y));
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
                return this._data;
            }
        }
    }
}
