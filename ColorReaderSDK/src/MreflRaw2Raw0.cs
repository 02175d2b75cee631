/*
 * Holds a float matrix and converts it to and from a 1089-byte block. The block is 1088 bytes of
 * four-byte floats written in transposed order, then one checksum byte. The constructor derives
 * the checksum through Serialize, and Create checks length and checksum before it rebuilds the
 * matrix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ColorReaderSDK
{
    public class MreflRaw2Raw0
    {
        public Single[,] Matrix { get; private set; }
        public Byte Checksum;

        internal const Int32 SizeOfMe = 16 * 17 * 4 + 1;

        private MreflRaw2Raw0() { }

        internal MreflRaw2Raw0(Single[,] matrix)
        {
            this.Matrix = matrix;
            // Zeroing comes first because Serialize appends this byte, and a zero adds nothing to
            // the sum.
            this.Checksum = 0;
            Checksum = (Byte)this.Serialize().Select(x => (Int32)x).Sum();
        }

        internal IEnumerable<Byte> Serialize()
        {
            return Matrix.Transpose().Flatten().Select(i => BitConverter.GetBytes(i))
                .SelectMany(x => x)
                .Concat(Checksum.ToEnumerable());
        }

        public static Tuple<Boolean, MreflRaw2Raw0> Create(Byte[] input)
        {
            if (input.Length != SizeOfMe)
                return Tuple.Create<Boolean, MreflRaw2Raw0>(false, null);
            Byte checksum = input[SizeOfMe - 1];
            // The byte cast keeps the low eight bits, so a data sum of 300 gives a checksum of 44.
            Byte computedChecksum = (Byte)input.Take(SizeOfMe - 1).Select(x => (Int32)x).Sum();
            if (checksum != computedChecksum)
                return Tuple.Create<Boolean, MreflRaw2Raw0>(false, null);
            // Every four bytes are read as a float, laid out as a 16 by 17 array and transposed,
            // which undoes the transpose applied in Serialize.
            return new Tuple<Boolean, MreflRaw2Raw0>(true, new MreflRaw2Raw0()
            {
                Matrix = (input.Take(16 * 17 * 4)).Batch(4).Select(x => BitConverter.ToSingle(x.ToArray(), 0)).ToArray().CreateRectangularArray(16, 17).Transpose(),
                Checksum = input.Skip(1088).First()
            });
        }
    }
}
