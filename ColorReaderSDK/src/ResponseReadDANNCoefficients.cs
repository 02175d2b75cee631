using System;
using System.Linq;

namespace ColorReaderSDK
{
    /// <summary>
    /// Takes serial output from device and encodes it into a local object.  The
    /// raw data is then available to the user for processing.  The output from
    /// the serial port for this command is binary encoded data.
    /// 
    /// TX: e0 9e 00 9e
    /// RX: 00 e2 00 2c 00 0c 00 4c 04 0c 08 00 ...  ......d3 86 00 ...ac 00 42 99
    /// 
    /// Total lenght = 3 + 256 + 1 => see below
    /// </summary>
    internal class ResponseReadDANNCoefficients : IDeviceResponse
    {
        private const byte DT_MSGID_CP_ACK = 0xc4;

        private byte msgid;
        private byte ack_msgid;
        private byte index;
        private byte result;

        private const ushort _size = 3 + (256) + 1;
        private byte[] _data = new byte[256];


        internal ResponseReadDANNCoefficients()
        {
            msgid = DT_MSGID_CP_ACK;
        }

        public byte MessageID
        {
            get { return msgid; }
        }

        public ushort ResponseLength
        {
            get { return _size; }
        }

        public byte[] Data
        {
            get { return _data; }
        }

        /// <summary>
        /// Takes serial output from device and encodes it into a local object.  The
        /// raw data is then available to the user for processing.
        /// </summary>
        /// <param name="input">Raw output from serial port.</param>
        /// <returns>Returns bool indicting device did or did not execute command succesffuly.</returns>
        public bool Process(byte[] input)
        {
            if (input.Length < _size)
            {
                return false;
            }

            msgid = input[0];
            ack_msgid = input[1];
            index = input[2];

            Array.Copy(input, 3, _data, 0, 256);

            result = input[input.Length - 1];

            if (result == 0x1) return true; else return false;
        }
    }
}
