/*
 * Parses a status reply into a DT_MSG_CP_STATUS record read from offset 1 and exposes its fields
 * through IStatus. The expected length is fixed at construction as one ID byte plus the serialized
 * size of a placeholder record. Gains are translated from codes to factors on every read.
 */
using System;
using System.Linq;

namespace ColorReaderSDK
{
    internal class ResponseStatus : IDeviceResponse, IStatus
    {
        private const byte DT_MSGID_CP_STATUS = 0xc0;

        private byte msgid;

        private DT_MSG_CP_STATUS _data;

        private UInt16 _size;

        internal ResponseStatus()
        {
            msgid = DT_MSGID_CP_STATUS;
            _data = new DT_MSG_CP_STATUS(0);
            // The placeholder record is what gives the length, and ResponseLength depends on it
            // before any input arrives.
            _size = (UInt16)(1 + _data.Serialize().Length);
        }

        #region Implementation of IDeviceResponse

        public byte MessageID
        {
            get { return msgid; }
        }

        public UInt16 ResponseLength
        {
            get { return _size; }
        }

        public bool Process(byte[] input)
        {
            if (input.Length < _size)
                return false;

            msgid = input[0];
            _data = new DT_MSG_CP_STATUS(input, 1);

            // Once the length suffices, the reply always counts as processed; byte 0 is stored but
            // not compared.
            return true;
        }

        public byte[] Data
        {
            get { return _data.Serialize(); }
        }

        public bool IsCalibrated
        {
            get
            {
                return _data.IsCalibrated;
            }
        }

        public UInt16 IntegrationTime
        {
            get
            {
                return _data.IntegrationTime;
            }
        }

        public UInt16[] LEDIntensities
        {
            get
            {
                return _data.LEDIntensities;
            }
        }

        UInt16 ToConvert(UInt16 value)
        {
            switch (value)
            {
                // Codes 0 to 3 map to powers of four: 1, 4, 16 and 64; any other code throws.
                case 0: return 1;
                case 1: return 4;
                case 2: return 16;
                case 3: return 64;
                default: throw new Exception("Invalid value passed for Gain!!!");
            }
        }

        public UInt16[] Gains
        {
            get
            {
                // Example: raw gains [0, 2] read as [1, 16]; a single unknown code makes the whole
                // getter throw.
                return _data.Gains.Select(x => ToConvert(x)).ToArray();
            }
        }

        public UInt16 BatteryVoltage
        {
            get
            {
                return _data.BatteryVoltage;
            }
        }

        public Byte SensorConfig
        {
            get { return _data.SensorConfig; }
        }
        #endregion
    }
}
