using System;
using System.Collections.Generic;
using System.Linq;

namespace ColorReaderSDK
{
    /// <summary>
    /// Smoothprofile
    /// 
    /// </summary>
    public class SmoothingProfile
    {
        internal byte Checksum;

        /// <summary>
        /// Gets the smooth threshold.
        /// </summary>
        /// <value>The smooth threshold.</value>
        public float SmoothThreshold { get; private set; }

        /// <summary>
        /// Gets the ANN Smoothing Needed parameters.
        /// </summary>
        /// <value>The ANN smoothing needed parameter.</value>
        public ANNSmoothingNeeded ANNSmoothingNeededParam { get; private set; }

        /// <summary>
        /// Gets the ANN parameters of smoothing.
        /// </summary>
        /// <value>The ANN smoothing parameters.</value>
        public ANNApplySmooth[] ANNSmoothParams { get; private set; }

        /// <summary>
        /// This memory is reserved for future use and shall NOT be touched!! -.-
        /// </summary>
        internal byte[] Reserved { get; private set; }

        private SmoothingProfile()
        {
        }

        /// <summary>
        /// Creates a new smoothprofile.
        /// </summary>
        /// <param name="smoothThreshold">The smooth threshold.</param>
        /// <param name="annSmoothingNeededParam">The ANN smoothing needed parameter.</param>
        /// <param name="annSmoothParams">The ANN smooth parameters.</param>
        /// <returns>The just created smoothprofile object.</returns>
        public static SmoothingProfile Create(float smoothThreshold, ANNSmoothingNeeded annSmoothingNeededParam, ANNApplySmooth[] annSmoothParams)
        {
            var ret = new SmoothingProfile
            {
                SmoothThreshold = smoothThreshold,
                ANNSmoothingNeededParam = annSmoothingNeededParam,
                ANNSmoothParams = annSmoothParams,
                Reserved = Enumerable.Repeat((byte)0, 151).ToArray(),
                Checksum = 0
            };

            ret.Checksum = (byte)ret.Serialize().Select(x => (int)x).Sum();

            return ret;
        }

        /// <summary>
        /// Serializes this instance into a byte-array.
        /// </summary>
        /// <returns>A byte array.</returns>
        internal IEnumerable<byte> Serialize()
        {
            return BitConverter.GetBytes(SmoothThreshold)
                .Concat(ANNSmoothingNeededParam.Serialize())
                .Concat(ANNSmoothParams.Select(x => x.Serialize()).SelectMany(y => y))
                .Concat(Reserved)
                .Concat(Checksum.ToEnumerable())
                ;
        }

        /// <summary>
        /// Creates a smoothprofile away from a byte-array.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns>Tuple&lt;System.Boolean, SmoothingProfile&gt;.</returns>
        public static Tuple<bool, SmoothingProfile> Create(byte[] input)
        {
            if (input.Length != SizeOfMe)
            {
                return Tuple.Create(false, default(SmoothingProfile));
            }

            var cs = input.Last();
            var ccs = (byte)(input.Take(SizeOfMe - 1).Select(x => (int)x).Sum());

            // Checksum is invalid
            if (cs != ccs)
            {
                return Tuple.Create(false, default(SmoothingProfile));
            }

            var ret = new SmoothingProfile();

            // 4
            ret.SmoothThreshold = BitConverter.ToSingle(input, 0);

            // 4161
            var annSmoothingNeededParam = ANNSmoothingNeeded.Create(input.Skip(4).Take(4161).ToArray());
            if (!annSmoothingNeededParam.Item1)
            {
                return Tuple.Create(false, default(SmoothingProfile));
            }

            ret.ANNSmoothingNeededParam = annSmoothingNeededParam.Item2;

            // 31 * 4221
            ret.ANNSmoothParams = new ANNApplySmooth[31];
            for (var i = 0; i < 31; ++i)
            {
                var j = ANNApplySmooth.Create(input.Skip(4 + 4161 + (i * 4221)).Take(4221).ToArray());
                if (!j.Item1)
                {
                    return Tuple.Create(false, default(SmoothingProfile));
                }

                ret.ANNSmoothParams[i] = j.Item2;
            }

            // 151
            ret.Reserved = input.Skip(4 + 4161 + (31 * 4221)).Take(151).ToArray();

            ret.Checksum = input.Skip(4 + 4161 + (31 * 4221) + 151).First();

            return Tuple.Create(true, ret);
        }

        /// <summary>
        /// This value is mandatory and depends on the serialized memory structure for C# and C++.
        /// </summary>
        internal static int SizeOfMe = 135168;
    }
}
