/*
 * Parses the reply to a read-white-calibration request: two header bytes, a DT_MSG_CP_SENSOR
 * block, then a result byte. The expected length comes from serializing an empty sensor block. The
 * accessors forward to the block that Process parsed.
 */
namespace ColorReaderSDK
{
    using System;
    using System.Linq;

    internal class ResponseReadCalibrationWhite : IResponse, IRawSensorData
    {
        private const byte DT_MSGID_CP_SENSOR = 0xc3;
        private byte msgid;
        private byte ack_msgid;
        private DT_MSG_CP_SENSOR _data;
        private byte result;
        private UInt16 _size;

        internal ResponseReadCalibrationWhite()
        {
            this.msgid = DT_MSGID_CP_SENSOR;
            this._data = new DT_MSG_CP_SENSOR(0);
            this._size = (UInt16)(2 + _data.Serialize().Length + 1); //(ResponseID + SensorOutput + Result)
        }

        public byte MessageID
        {
            get { return this.msgid; }
        }

        public UInt16 ResponseLength
        {
            get { return _size; }
        }

        public bool Process(byte[] input)
        {
            if (input.Length < _size)
            {
                return false;
            }

            // Overwrites MessageID with the received byte, so after Process it reports what
            // arrived rather than 0xc3.
            this.msgid = input[0];
            this.ack_msgid = input[1];
            this._data = new DT_MSG_CP_SENSOR(input, 2);
            // Taken from the last byte of input whatever its length, not from position
            // ResponseLength - 1.
            this.result = input[input.Length - 1];

            // Only a result of exactly 1 succeeds; the block and the IDs are stored even when
            // false is returned.
            return this.result == 1 ? true : false;
        }

        public byte[] Data
        {
            get { return this._data.Serialize(); }
        }

        float[] IRawSensorData.RawData
        {
            get { return _data.S1S2S3().Select(x => (float)x).ToArray(); }
        }

        public IChannel[] SensorData
        {
            get
            {
                return this._data.SensorData();
            }
        }

        public uint[] S1S2S3
        {
            get
            {
                return _data.S1S2S3();
            }
        }
        public DateTime Timestamp
        {
            get
            {
                return DateTimeExtensions.FromQuavimex(_data.Timestamp);
            }
        }

        public float Temperature
        {
            get
            {
                return _data.Temperature();
            }
        }
    }
}
