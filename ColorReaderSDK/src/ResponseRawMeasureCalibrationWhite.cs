/*
 * Parses the three-byte acknowledgement to the raw white-calibration measure: byte 1 echoes an ID
 * and byte 2 is the result.
 */
namespace ColorReaderSDK
{
    using System;

    internal class ResponseRawMeasureCalibrationWhite : IResponse
    {
        private const byte DT_MSGID_CP_ACK = 0xc4;
        private byte msgid;
        private byte ack_msgid;
        private byte result;

        private const UInt16 _size = 3;

        internal ResponseRawMeasureCalibrationWhite()
        {
            this.msgid = DT_MSGID_CP_ACK;
        }

        public byte MessageID
        {
            get
            {
                return this.msgid;
            }
        }

        public UInt16 ResponseLength
        {
            get { return _size; }
        }

        /// <summary>
        /// Returns a fresh one-byte array on each call; it holds 0 until Process has read a reply.
        /// </summary>
        public byte[] Data
        {
            get
            {
                return new byte[]{this.result};
            }
        }

        /// <summary>
        /// Shorter input returns false without touching any field. Byte 0 is not compared with
        /// MessageID, and any nonzero result counts as success.
        /// </summary>
        public bool Process(byte[] input)
        {
            if (input.Length < _size)
            {
                return false;
            }

            this.ack_msgid = input[1];
            this.result = input[2];

            return result != 0;
        }
    }
}
