/*
 * Holds the weights, biases and min/max scaling vectors of a four-layer network as float arrays,
 * and converts them to and from a fixed 4161-byte block. Serialize writes each array as 4-byte
 * floats in BitConverter order, then a one-byte additive checksum. Create does the reverse: it
 * checks the length and checksum, then slices the block at fixed offsets. The constructor computes
 * the checksum by running Serialize, so Serialize and Create must keep the same field order.
 */
namespace ColorReaderSDK
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class ANNSmoothingNeeded
    {
        public float[,] IW1 { get; private set; }
        public float[,] LW2 { get; private set; }
        public float[,] LW3 { get; private set; }
        public float[,] LW4 { get; private set; }
        public float[,] B1 { get; private set; }
        public float[,] B2 { get; private set; }
        public float[,] B3 { get; private set; }
        public float[,] B4 { get; private set; }
        public float[] MaxTraining { get; private set; }
        public float[] MinTraining { get; private set; }
        public float[] MaxTarget { get; private set; }
        public float[] MinTarget { get; private set; }
        /// <summary>
        /// Low 8 bits of the sum of every byte before it in the serialized block; it is the last
        /// byte written.
        /// </summary>
        internal byte Checksum;

        /// <summary>
        /// The block is laid out as 1860 bytes for IW1 and 1800 for LW2 and LW3 together. LW4 and
        /// B1 to B3 take 240, B4 takes 4, MaxTraining and MinTraining take 124 each, and MaxTarget
        /// and MinTarget take 4 each. One checksum byte brings the total to 4161, so the checksum
        /// sits at index 4160.
        /// </summary>
        internal const int SizeOfMe = 4 * 31 * 15 + 2 * 4 * 15 * 15 + 4 * 4 * 15 + 4 + 124 + 124 + 4 + 4 + 1;

        /// <summary>
        /// Used only by Create, which fills the properties through an object initializer.
        /// </summary>
        private ANNSmoothingNeeded() { }

        internal ANNSmoothingNeeded(
            float[,] iw1, 
            float[,] lw2, 
            float[,] lw3, 
            float[,] lw4, 
            float[,] b1, 
            float[,] b2, 
            float[,] b3, 
            float[,] b4, 
            float[] maxTraining, 
            float[] minTraining, 
            float[] maxTarget, 
            float[] minTarget)
        {
            this.IW1 = iw1;
            this.LW2 = lw2;
            this.LW3 = lw3;
            this.LW4 = lw4;
            this.B1 = b1;
            this.B2 = b2;
            this.B3 = b3;
            this.B4 = b4;
            this.MaxTraining = maxTraining;
            this.MinTraining = minTraining;
            this.MaxTarget = maxTarget;
            this.MinTarget = minTarget;
            // Serialize appends the current Checksum last; holding it at zero makes that byte add
            // nothing to the sum.
            this.Checksum = 0; // to make sure the checksum calc works
            // Summing as int and then casting keeps the low 8 bits; a byte total of 300 gives a
            // checksum of 44.
            this.Checksum = (Byte)Serialize().Select(x => (int)x).Sum(); //doesn't work on byte; pain
        }

        /// <summary>
        /// Arrays whose lengths differ from those counted in SizeOfMe shift every later field, and
        /// Create would then reject the block.
        /// </summary>
        internal IEnumerable<byte> Serialize()
        {
            return IW1.Flatten().Select(i => BitConverter.GetBytes(i))
                .Concat(LW2.Flatten().Select(i => BitConverter.GetBytes(i)))
                .Concat(LW3.Flatten().Select(i => BitConverter.GetBytes(i)))
                .Concat(LW4.Flatten().Select(i => BitConverter.GetBytes(i)))
                .Concat(B1.Flatten().Select(i => BitConverter.GetBytes(i)))
                .Concat(B2.Flatten().Select(i => BitConverter.GetBytes(i)))
                .Concat(B3.Flatten().Select(i => BitConverter.GetBytes(i)))
                .Concat(B4.Flatten().Select(i => BitConverter.GetBytes(i)))
                .Concat(MaxTraining.Select(i => BitConverter.GetBytes(i)))
                .Concat(MinTraining.Select(i => BitConverter.GetBytes(i)))
                .Concat(MaxTarget.Select(i => BitConverter.GetBytes(i)))
                .Concat(MinTarget.Select(i => BitConverter.GetBytes(i)))
                .SelectMany(x => x)
                .Concat(Checksum.ToEnumerable());
        }
        /// <summary>
        /// Returns (false, null) for a wrong length or a bad checksum; otherwise returns (true,
        /// instance).
        /// </summary>
        public static Tuple<bool, ANNSmoothingNeeded> Create(byte[] input)
        {
            if (input.Length != SizeOfMe)
            {
                return Tuple.Create<bool, ANNSmoothingNeeded>(false, null);
            }

            // 4160 is SizeOfMe - 1, the trailing checksum byte.
            var byteChecksum = input[4160];
            //have to convert to int or the sum overflows
            var calcedChecksum = input.Take(4160).Select(x => (int)x).Sum(); //doesn't work on byte
            // Only the low 8 bits are compared, matching how the constructor computes the
            // checksum.
            if (byteChecksum != (byte)calcedChecksum)
            {
                return Tuple.Create<bool, ANNSmoothingNeeded>(false, null);
            }

            // IW1 starts at 0, LW2 at 1860, LW3 at 2760, LW4 at 3660, B1 at 3720, B2 at 3780, B3
            // at 3840 and B4 at 3900. The scaling vectors of 31, 31, 1 and 1 floats follow from
            // 3904. Each slice is cut into 4-byte groups decoded with BitConverter.ToSingle.
            return new Tuple<bool, ANNSmoothingNeeded>(true, new ANNSmoothingNeeded
            {
                                                                                     //1860/4=465
                IW1 = input.Skip(0)    .Take(1860)   .Batch(4).Select(x => BitConverter.ToSingle(x.ToArray(), 0)).ToArray().CreateRectangularArray(15,31),
                LW2 = input.Skip(1860) .Take(15*15*4).Batch(4).Select(x => BitConverter.ToSingle(x.ToArray(), 0)).ToArray().CreateRectangularArray(15,15),
                LW3 = input.Skip(2760) .Take(15*15*4).Batch(4).Select(x => BitConverter.ToSingle(x.ToArray(), 0)).ToArray().CreateRectangularArray(15,15),
                LW4 = input.Skip(3660) .Take(1*15*4) .Batch(4).Select(x => BitConverter.ToSingle(x.ToArray(), 0)).ToArray().CreateRectangularArray(15,1),
                B1  = input.Skip(3720) .Take(15*4)   .Batch(4).Select(x => BitConverter.ToSingle(x.ToArray(), 0)).ToArray().CreateRectangularArray(15,1),
                B2  = input.Skip(3780) .Take(15*4)   .Batch(4).Select(x => BitConverter.ToSingle(x.ToArray(), 0)).ToArray().CreateRectangularArray(15,1),
                B3  = input.Skip(3840) .Take(15*4)   .Batch(4).Select(x => BitConverter.ToSingle(x.ToArray(), 0)).ToArray().CreateRectangularArray(15,1),
                B4  = input.Skip(3900) .Take(4)      .Batch(4).Select(x => BitConverter.ToSingle(x.ToArray(), 0)).ToArray().CreateRectangularArray(1,1),

                MaxTraining = input.Skip(3904)   .Take(31*4).Batch(4).Select(x => BitConverter.ToSingle(x.ToArray(), 0)).ToArray(),
                MinTraining = input.Skip(3904+124).Take(31*4).Batch(4).Select(x => BitConverter.ToSingle(x.ToArray(), 0)).ToArray(),
                MaxTarget = input.Skip(3904+124+124).Take(4).Batch(4).Select(x => BitConverter.ToSingle(x.ToArray(), 0)).ToArray(),
                MinTarget = input.Skip(3904+124+124+4).Take(4).Batch(4).Select(x => BitConverter.ToSingle(x.ToArray(), 0)).ToArray(),
                Checksum = input.Skip(3904+124+124+4+4).First()});
        }
    }
}
