/*
 * Decodes the fixed opening block of an aggregated flash header from a byte array, reading each
 * field at a running offset. A fandeck count of 0 or 255 stops parsing early, marks the header
 * invalid and zeroes the remaining fields. AggregateCompleteHeader then reads one fandeck header
 * per count, spaced by FandeckHeaderSize, but only when IsValid is true.
 */
using System;

namespace ColorReaderSDK
{
    /// <summary>
    /// Aggregated partial header.
    /// 
    /// </summary>
    internal struct AggregatedPartialHeader
    {
        public byte[] CreationDate { get; private set; }
        
        /// <summary>
        /// Number of fandecks.
        /// </summary>
        public byte NumberOfFandecks { get; private set; }
        public byte FandeckHeaderSize { get; private set; }
        public UInt16 NumberOfRecords { get; private set; }
        
        /// <summary>
        /// Size of a internal data record.
        /// </summary>
        public byte RecordSize { get; private set; }
        
        public byte[] IlluminantObserver { get; private set; }
        public UInt16 Fileversion { get; private set; }

        public Boolean IsValid { get; private set; }

        /// <summary>
        /// 27 is the number of bytes read on the valid path: 10 + 1 + 1 + 2 + 1 + 10 + 2.
        /// </summary>
        public static UInt16 SizeOfMe
        {
            get { return 27; }
        }

        public AggregatedPartialHeader(byte[] input)
        {
            var index = 0;

            CreationDate = new byte[10]; Array.Copy(input, index, CreationDate, 0, 10); index += 10;
            NumberOfFandecks = input[index]; ++index;

            // Either value ends parsing here, so only the date and the count are taken from input.
            if (NumberOfFandecks == 255 || NumberOfFandecks == 0)
            {
                IsValid = false;
                FandeckHeaderSize = 0;
                NumberOfRecords = 0;
                RecordSize = 0;
                // An empty 10-byte array rather than null, so IlluminantObserver is readable on
                // invalid headers too.
                IlluminantObserver = new byte[10];
                Fileversion = 0;
                return;
            }

            IsValid = true;
            FandeckHeaderSize = input[index]; ++index;
            NumberOfRecords = BitConverter.ToUInt16(input, index); index += 2;
            RecordSize = input[index]; ++index;
            IlluminantObserver = new byte[10]; Array.Copy(input, index, IlluminantObserver, 0, 10); index += 10;
            Fileversion = BitConverter.ToUInt16(input, index); index += 2;
        }
    }
}
