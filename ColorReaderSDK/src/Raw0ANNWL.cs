/*
 * Holds eight float arrays named for training and target ranges, weights and biases, and converts
 * them to and from a 1293-byte block. Serialize writes each array as four-byte floats in property
 * order and then appends a checksum byte. The internal constructor computes that checksum. Create
 * checks the length and the checksum before slicing the block back into arrays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ColorReaderSDK
{
    public class Raw0ANNWL
    {
        public Single[] MaxTraining { get; private set; }
        public Single[] MinTraining { get; private set; }
        public Single[,] IW { get; private set; }
        public Single[] B1 { get; private set; }
        public Single[] LW { get; private set; }
        public Single[] B2 { get; private set; }
        public Single[] MaxTarget { get; private set; }
        public Single[] MinTarget { get; private set; }

        internal Byte Checksum;

        /// <summary>
        /// 64 + 64 + 1024 + 64 + 64 + 4 + 4 + 4 + 1 = 1293. That holds 16 floats twice, 256 floats,
        /// 16 floats twice, one float for each of the last three arrays, and the checksum byte.
        /// </summary>
        internal const Int32 SizeOfMe = 64 + 64 + 1024 + 64 + 64 + 4 + 4 + 4 + 1;

        private Raw0ANNWL() { }

        internal Raw0ANNWL(Single[,] iw, Single[] lw, Single[] b1, Single[] b2, Single[] maxTraining, Single[] minTraining, Single[] maxTarget, Single[] minTarget)
        {
            this.MaxTraining = maxTraining;
            this.MinTraining = minTraining;
            this.IW = iw;
            this.B1 = b1;
            this.LW = lw;
            this.B2 = b2;
            this.MaxTarget = maxTarget;
            this.MinTarget = minTarget;
            // Zeroing comes first because Serialize appends this byte, so the checksum covers only
            // the data bytes.
            this.Checksum = 0;
            Checksum = (Byte)this.Serialize().Select(x => (Int32)x).Sum();
        }

        internal IEnumerable<Byte> Serialize()
        {
            // This order must match the offsets read in Create: 0, 64, 128, 1152, 1216, 1280, 1284
            // and 1288, with the checksum at 1292.
            return MaxTraining.Select(i => BitConverter.GetBytes(i))
                .Concat(MinTraining.Select(i => BitConverter.GetBytes(i)))
                .Concat(IW.Flatten().Select(i => BitConverter.GetBytes(i)))
                .Concat(B1.Select(i => BitConverter.GetBytes(i)))
                .Concat(LW.Select(i => BitConverter.GetBytes(i)))
                .Concat(B2.Select(i => BitConverter.GetBytes(i)))
                .Concat(MaxTarget.Select(i => BitConverter.GetBytes(i)))
                .Concat(MinTarget.Select(i => BitConverter.GetBytes(i)))
                .SelectMany(x => x)
                .Concat(Checksum.ToEnumerable());
        }

        public static Tuple<Boolean, Raw0ANNWL> Create(Byte[] input)
        {
            if (input.Length != SizeOfMe)
                return Tuple.Create<Boolean, Raw0ANNWL>(false, null);
            Byte checksum = input[SizeOfMe - 1];
            // Truncating to a byte keeps the low eight bits of the sum; a sum of 1000 gives 232.
            Byte computedChecksum = (Byte)input.Take(SizeOfMe - 1).Select(x => (Int32)x).Sum();
            if (checksum != computedChecksum)
                return Tuple.Create<Boolean, Raw0ANNWL>(false, null);

            // Each field is sliced by offset and length and read four bytes at a time as floats;
            // the 256 floats of IW are arranged as 16 by 16.
            return new Tuple<bool, Raw0ANNWL>(true, new Raw0ANNWL()
            {
                MaxTraining = input.Skip(0).Take(64).Batch(4).Select(x => BitConverter.ToSingle(x.ToArray(), 0)).ToArray(),
                MinTraining = input.Skip(64).Take(64).Batch(4).Select(x => BitConverter.ToSingle(x.ToArray(), 0)).ToArray(),
                IW = (input.Skip(128).Take(1024).Batch(4).Select(x => BitConverter.ToSingle(x.ToArray(), 0)).ToArray()).CreateRectangularArray(16, 16),
                B1 = input.Skip(1152).Take(64).Batch(4).Select(x => BitConverter.ToSingle(x.ToArray(), 0)).ToArray(),
                LW = input.Skip(1216).Take(64).Batch(4).Select(x => BitConverter.ToSingle(x.ToArray(), 0)).ToArray(),
                B2 = input.Skip(1280).Take(4).Batch(4).Select(x => BitConverter.ToSingle(x.ToArray(), 0)).ToArray(),
                MaxTarget = input.Skip(1284).Take(4).Batch(4).Select(x => BitConverter.ToSingle(x.ToArray(), 0)).ToArray(),
                MinTarget = input.Skip(1288).Take(4).Batch(4).Select(x => BitConverter.ToSingle(x.ToArray(), 0)).ToArray(),
                Checksum = input.Skip(SizeOfMe - 1).First()
            });
        }
    }
}
