using System;
using System.Linq;
using System.Timers;

namespace ColorReaderSDK
{
    internal static class ReadFlashCommandResponse
    {
        public static Tuple<IDeviceCommand, IDeviceResponse> Create(ushort index256ByteChunk)
        {
            var cmd = new CommandReadFlash(index256ByteChunk);
            var response = new ResponseReadFlash();
            return new Tuple<IDeviceCommand, IDeviceResponse>(cmd, response);
        }
    }


    /// <summary>
    /// This command will contain the logic used to send messages that will
    /// interface with the device.  It will include a serial port interface
    /// through which the data will be sent.
    /// </summary>
    internal class CommandReadFlash : IDeviceCommand
    {
        private const byte CP_MSGID_DT_READ_BYTES = 0x8e;
        private const ushort BUFFER_SIZE = 256;

        private byte msgid;
        private byte read_index_msb;
        private byte read_index_lsb;
        private byte num_bytes_msb;
        private byte num_bytes_lsb;

        private ushort _checksum;
        private byte[] _data;

        /// <param name="index256ByteChunk">
        /// Indicates which 256-byte chuck of color measurement info
        /// to be read starting at.
        /// </param>
        internal CommandReadFlash(ushort index256ByteChunk)
        {
            msgid = CP_MSGID_DT_READ_BYTES;
            read_index_msb = (byte)(index256ByteChunk >> 8);
            read_index_lsb = (byte)(index256ByteChunk & 0xff);
            num_bytes_msb = 1;
            num_bytes_lsb = 0;
            _data = new byte[] { msgid, read_index_msb, read_index_lsb, num_bytes_msb, num_bytes_lsb };
            _checksum = (ushort)_data.Select(x => (int)x).Aggregate((x, y) => x + y);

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

    /// <summary>
    /// This is clearly one command/response signature of what will be many.  This
    /// command/response combination asks for the saved reflectance data.  The values
    /// of the reflecance data is given in ScanData Structure of the device
    /// 
    /// TX: If we wanted the whole thing back, e0 8e 00 00 00 01 8f
    /// RX: each byte output in the ascii hex, reperesents 256 bytes of info.
    /// </summary>
    internal class ResponseReadFlash : IDeviceResponse
    {
        private const byte DT_MSGID_CP_ACK = 0xc4;
        private const ushort BUFFER_SIZE = 256;

        private byte msgid;
        private byte ack_msgid;
        private byte[] _data;
        private byte result;
        private const ushort _size = BUFFER_SIZE + 3;

        internal ResponseReadFlash()
        {
            msgid = DT_MSGID_CP_ACK;
            _data = new byte[BUFFER_SIZE];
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
        /// The returned raw data internal to this command.
        /// </summary>
        public byte[] Data
        {
            get { return _data; }
        }


        /// <summary>
        /// Called to take in serial response of data command and copies
        /// the serial port response as raw data contents of
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public bool Process(byte[] input)
        {
            // Expecting more than or equal to what the response size tells us to expect.
            if (input.Length < _size)
            {
                return false;
            }


            ack_msgid = input[1];
            Array.Copy(input, 2, _data, 0, BUFFER_SIZE);
            result = input[258];

            // success.
            if (result == 0x1) return true; else return false;
        }
    }

}
