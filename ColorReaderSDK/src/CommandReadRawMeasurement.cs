using System.Linq;

namespace ColorReaderSDK
{
    /// <summary>
    /// This command will contain the logic used to send messages that will
    /// interface with the device.  It will include a serial port interface
    /// through which the data will be sent.  Essentailly we pass an
    /// index calculated based on where the color measurement action would
    /// have performed based on the above logge we retreived from the device.
    /// </summary>
    internal class CommandReadRawMeasurement : IDeviceCommand
    {
        private const byte CP_MSGID_DT_READMEAS_W_TIMESTAMP = 0x93;

        private byte msgid;
        private byte datatype_id;

        private ushort _checksum;
        private byte[] _data;

        /// <param name="type">The type of measurement you want</param>
        internal CommandReadRawMeasurement(RawMeasureType type)
        {
            msgid = CP_MSGID_DT_READMEAS_W_TIMESTAMP;
            datatype_id = (byte)type;
            _checksum = (ushort)(msgid + datatype_id);
            _data = new byte[] { msgid, datatype_id };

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
