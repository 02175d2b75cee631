/*
 * Defines the public result of a fandeck lookup and the parser for one 32-byte KD-tree record read
 * from device flash. The record's point is the stored Lab colour, and its fandeck id selects a
 * fandeck header.
 */
using System;
using System.Text;

namespace ColorReaderSDK
{
    public struct FandeckColor
    {
        public float L { get; set; }
        public float a { get; set; }
        public float b { get; set; }
        public string ColorNumber { get; set; }
        public string FandeckName { get; set; }
        /// <summary>
        /// Filled on the host by Calculations.ComputerDelta from the measured Lab and the stored
        /// point.
        /// </summary>
        public float DeltaE { get; set; }
    };


    struct KDTreeRecord
    {
        private readonly byte[] name;
        private readonly float[] point;
        private readonly UInt16 leftIndex;
        private readonly UInt16 rightIndex;

        private readonly byte dim;
        private readonly byte fandeckId;
        private readonly UInt16 reserved;
        private readonly byte checksum;

        public byte Dim { get { return dim; } }
        public UInt16 LeftIndex { get { return leftIndex; } }
        public UInt16 RightIndex { get { return rightIndex; } }
        public byte[] Name { get { return name; } }
        public float[] Point { get { return point; } }
        public byte FandeckId { get { return fandeckId; } }
        /// <summary>
        /// Name is 11 ASCII bytes. Trailing NUL padding is removed, so "A12" followed by eight zero
        /// bytes comes back as "A12".
        /// </summary>
        public string NameAs { get { return new string(Encoding.ASCII.GetChars(this.Name)).TrimEnd('\0'); } }
        public static UInt16 SizeOfMe { get { return 32; } }

        public KDTreeRecord(byte[] input)
        {
            // Fields are read in a fixed order: name, three floats, two UInt16 child indices, dim,
            // fandeck id, two reserved bytes and checksum, which is 11 + 12 + 4 + 1 + 1 + 2 + 1 =
            // 32 bytes and matches SizeOfMe. BitConverter reads in the machine's byte order.
            int offset = 0;

            this.name = new byte[11];
            Array.Copy(input, offset, this.name, 0, 11); offset += 11;
            this.point = new float[3];
            this.point[0] = BitConverter.ToSingle(input, offset); offset += 4;
            this.point[1] = BitConverter.ToSingle(input, offset); offset += 4;
            this.point[2] = BitConverter.ToSingle(input, offset); offset += 4;
            this.leftIndex = BitConverter.ToUInt16(input, offset); offset += 2;
            this.rightIndex = BitConverter.ToUInt16(input, offset); offset += 2;
            this.dim = input[offset]; offset += 1;
            this.fandeckId = input[offset]; offset += 1;
            this.reserved = BitConverter.ToUInt16(input, offset); offset += 2;
            this.checksum = input[offset];
        }
    };
}
