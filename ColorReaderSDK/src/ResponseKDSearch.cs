using System;
using System.Linq;
using System.Timers;

namespace ColorReaderSDK
{
    /// <summary>
    /// Decodes serial port response for kdsearch and returns closest indicies
    /// 
    /// TX: c0 00 b2 00 00 00 c0 00 00 00 00 00 b9
    /// RX: 00 c2 00 20 00 20 00 01 d2 00 00 00 00 bf 9f 20 1b bf 00 00 00 00 bf 6b d1 68
    /// </summary>
    internal class ResponseKDSearch : IDeviceResponse, IClosestIndices
    {
        private const byte DT_MSGID_CP_ID = 0xc2;

        private byte msgid;
        private byte ack_msgid;
        private ushort[] outindices;
        private byte result;

        private const ushort _size = 3 * 2 + 3;
        private byte[] _data = new byte[_size];

        internal ResponseKDSearch()
        {
            msgid = DT_MSGID_CP_ID;
        }

        public byte MessageID
        {
            get { return msgid; }
        }

        public ushort ResponseLength
        {
            get { return _size; }
        }

        /// <summary>
        /// Takes the input response buffer and extracts data from received
        /// packet and preserves it in the public members of the response
        /// of the instance.  Also sets the raw data of the instance to the
        /// provided input.
        /// </summary>
        /// <param name="input"></param>
        public bool Process(byte[] input)
        {
            if (input.Length < _size)
            {
                return false;
            }
            Array.Copy(input, 0, this._data, 0, this._data.Length);

            msgid = input[0];
            ack_msgid = input[1];
            outindices = new ushort[3];
            outindices[0] = BitConverter.ToUInt16(input, 2);
            outindices[1] = BitConverter.ToUInt16(input, 4);
            outindices[2] = BitConverter.ToUInt16(input, 6);
            result = input[_size - 1];

            if (result == 0x1) return true; else return false;
        }

        public byte[] Data
        {
            get { return _data; }
        }


        //Defining parameters

        /// <summary>
        /// Only public exposed member of this class and probably the primary reason
        /// for the response handling class.  Gives access to the user to parsed result
        /// of the k-d tree closest indices lookup.
        /// </summary>
        public ushort[] ClosestIndices
        {
            get { return outindices; }
        }


    }
}
