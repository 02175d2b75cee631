namespace ColorReaderSDK
{
    internal class CommandReadDANNCoefficients : IDeviceCommand
    {
        private const byte CP_MSGID_UT_READ_DANN_COEFFS = 0x9e;

        private byte msgid;
        private byte _index;

        private ushort _checksum;
        private byte[] _data;

        /// <summary>
        /// Provides a packet to a user for requesting stored DANN coefficient configurations base on
        /// the provided index.  
        /// </summary>
        /// <param name="index">
        /// Used to represent an index of a stored calibration array.  The
        /// device will use this number, say 1, to lookup a previously stored
        /// calibration in flash addresses just for calibrations.  .
        /// </param>
        internal CommandReadDANNCoefficients(byte index)
        {
            msgid = CP_MSGID_UT_READ_DANN_COEFFS;
            _index = index;

            _checksum = (ushort)(msgid + _index);
            _data = new byte[]{msgid, _index};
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
