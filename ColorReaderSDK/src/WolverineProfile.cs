/*
 * Bundles a coefficient block, 31 Raw0ANNWL parameter sets, an index byte and 42 reserved bytes
 * into a 41216-byte block ending in a one-byte additive checksum. Serialize concatenates the
 * nested serializations. Create checks the length and checksum, then passes each fixed-size slice
 * to the nested type's Create and fails if any of those fail.
 */
namespace ColorReaderSDK
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class WolverineProfile
    {
        /// <summary>
        /// 1089 coefficient bytes, 31 blocks of 1293, the index byte, 42 reserved bytes and the
        /// checksum: 41216 bytes.
        /// </summary>
        internal static int SizeOfMe = 1+1089*1+1293*31+42+1;

        public MreflRaw2Raw0 Coefficients { get; private set; }
        public Raw0ANNWL[] ANNParams { get; private set; }
        public byte Index { get; private set; }
        internal byte[] Reserved { get; private set; }
        internal byte Checksum;

        private WolverineProfile()
        { }

        internal WolverineProfile(byte index, MreflRaw2Raw0 coeff, Raw0ANNWL[] annParams)
        {
            this.Coefficients = coeff;
            this.ANNParams = annParams; 
            this.Index = index;
            // Zero-filled here; Create keeps whatever reserved bytes the input holds.
            this.Reserved = Enumerable.Repeat((byte)0, 42).ToArray();
            // Zero so that the trailing byte of Serialize adds nothing to the sum.
            this.Checksum = 0; // to make sure the checksum calc works
            this.Checksum = (Byte)Serialize().Select(x => (int)x).Sum(); //doesn't work on byte; pain
        }

        internal IEnumerable<byte> Serialize()
        {
            //checksum is at the end... yay

            return Coefficients.Serialize()
                .Concat(ANNParams.Select(x => x.Serialize()).SelectMany(y => y))
                .Concat(Index.ToEnumerable())
                .Concat(Reserved)
                .Concat(Checksum.ToEnumerable());
        }

        /// <summary>
        /// Returns (false, null) on a wrong length, a bad checksum or any failed nested Create.
        /// </summary>
        public static Tuple<bool, WolverineProfile> Create(byte[] input)
        {
            if (input.Length != SizeOfMe)
            {
                return Tuple.Create<bool, WolverineProfile>(false, null);
            }

            var byteChecksum = input[WolverineProfile.SizeOfMe - 1];
            //have to convert to int or the sum overflows
            var calcedChecksum = input.Take(WolverineProfile.SizeOfMe - 1).Select(x => (int)x).Sum(); //doesn't work on byte
            if (byteChecksum != (byte)calcedChecksum)
            {
                return Tuple.Create<bool, WolverineProfile>(false, null);
            }


            var ret = new WolverineProfile();
            int o;

            var coefficientsOutput = MreflRaw2Raw0.Create(input.Skip(0).Take(1089).ToArray());
            if (!coefficientsOutput.Item1)
            {
                return Tuple.Create<bool, WolverineProfile>(false, null);
            }
            ret.Coefficients = coefficientsOutput.Item2;

            ret.ANNParams = new Raw0ANNWL[31];
            // Block o starts at 1089 + 1293*o, so block 30 ends at byte 41171.
            for (o = 0; o < 31; ++o)
            {
                var annOutput = Raw0ANNWL.Create(input.Skip(1089+1293*o).Take(1293).ToArray());

                if (!annOutput.Item1)
                {
                    return Tuple.Create<bool, WolverineProfile>(false, null);
                }
                ret.ANNParams[o] = annOutput.Item2;
            }

            // 41172 is 1089 + 31*1293, right after the last block; Reserved runs to 41214 and the
            // checksum is byte 41215.
            ret.Index = input[41172];
            ret.Reserved = input.Skip(41173).Take(42).ToArray();
            ret.Checksum = input.Skip(41215).First();

            return Tuple.Create<bool, WolverineProfile>(true, ret);
        }
    }
}
