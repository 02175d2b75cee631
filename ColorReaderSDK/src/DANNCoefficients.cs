/*
 * Holds one calibration record as a fixed 1792-byte image, and each getter slices and decodes a
 * section of that image on every call. The Create overloads either pack typed arrays into the
 * image in a set order and append a one-byte checksum, or adopt a received byte array after
 * checking that checksum. A table of static IndexSize entries gives each section's offset, with
 * every entry starting where the previous one ends. The packing order in Create and the getters
 * both rely on that table staying in step. Serialize hands back the stored image.
 */
using System;
using System.Linq;
using System.Text;

namespace ColorReaderSDK
{
    /// <summary>
    /// The primary responsibility of this class is to pack and unpack binary data for storage
    /// in non-volative memory addresses for DANN coefficents.  These coefficients are used
    /// in a proprietary application and are useful to be able to pass to device.
    ///
    /// DANN Coefficients:
    /// Below is the data structure we expect to receive. The order of variable
    /// definition is critical for the memory alignment issue. All the data need to
    /// be aligned along 4-byte or 2-byte.
    /// ----------------------------------------------------------
    /// | Block Size | IW, LW, b1, b2, BChecksum |
    /// ----------------------------------------------------------
    ///
    /// Block Size: Defined outside of this structure,
    /// Block Checksum: Defined outside of this structure
    /// </summary>
    public class DANNCoefficients : IDANNCoefficients
    {
        /// <summary>
        /// Together with POINT_LENGTH this sizes IW and LW at 3 × 20 = 60 floats (240 bytes) each,
        /// and B1 at 20 floats.
        /// </summary>
        public const int C_LENGTH = 20;
        public const int POINT_LENGTH = 3;
        public const int DESCRIPTOR_SIZE = 297;
        /// <summary>
        /// Each polygon slot is sized for this many x/y pairs, 60 floats or 240 bytes, and the
        /// separate count byte written by Create is capped at this value.
        /// </summary>
        public const int MAX_POLYGON_COLORS = 30;
        public const int DATE_LENGTH = 4;
        public const int RESERVED_SIZE = 146;

        /// <summary>
        /// Sized from the static SizeOfMe, and replaced by Create with the packed or received
        /// image.
        /// </summary>
        private byte[] _localBuffer = new byte[SizeOfMe];


        /// <summary>
        /// Skips to BeginIndex, takes TotalSize bytes and decodes each Size-byte group with
        /// BitConverter.ToSingle in host byte order, which matches the GetBytes calls in Create.
        /// For example, _b2IndexSize reads bytes 584–595 as three floats.
        /// </summary>
        private float[] selectorSingle(byte[] from, IndexSize indexSize)
        {
            var selection = from.Skip(indexSize.BeginIndex)
                .Take(indexSize.TotalSize)
                .Batch(size: indexSize.Size)
                .Select(batch => BitConverter.ToSingle(batch.ToArray(), 0))
                .ToArray();
            return selection;
        }

        /// <summary>
        /// Returns a new copy of the section's raw bytes, and the one-byte fields take First() of
        /// it.
        /// </summary>
        private byte[] selectorByte(byte[] from, IndexSize indexSize)
        {
            var selection = from.Skip(indexSize.BeginIndex)
                .Take(indexSize.TotalSize)
                .ToArray();
            return selection;
        }

        /// <summary>
        /// Every getter decodes again from the buffer and returns a new array on each call.
        /// </summary>
        public float[] MaxTraining
        { get { return selectorSingle(_localBuffer,_maxTrainingIndexSize); } }

        public float[] MinTraining
        { get { return selectorSingle(_localBuffer, _minTrainingIndexSize); } }

        public float[,] IW
        { get
            {
                // The 60 floats are batched in threes, giving 20 groups that become the rows of
                // the 2-D result, in the order Create wrote them with iw.Flatten().
                var IW = selectorSingle(_localBuffer, _iwIndexSize)
                                .Batch(size: POINT_LENGTH)
                                .Select(x=>x.ToArray())
                                .ToList();
                return IW.CreateRectangularArray();
            }

        }

        public float[] B1
        { get { return selectorSingle(_localBuffer, _b1IndexSize); } }

        public float[,] LW
        {
            get
            {
                // Batched in twenties, giving 3 groups, then transposed, which reverses the
                // lw.Transpose() that Create applies before flattening.
                var LW = selectorSingle(_localBuffer, _lwIndexSize).Batch(size: C_LENGTH)
                                .Select(x=>x.ToArray())
                                .ToList();
                return LW.CreateRectangularArray().Transpose();
            }
        }

        public float[] B2
        { get { return selectorSingle(_localBuffer, _b2IndexSize); } }

        public float[] MaxTarget
        { get { return selectorSingle(_localBuffer, _maxTargetIndexSize); } }

        public float[] MinTarget
        { get { return selectorSingle(_localBuffer, _minTargetIndexSize); } }

        /// <summary>
        /// A single byte at offset 620 holding the La row count that Create wrote.
        /// </summary>
        public byte Polygon_La_Length
        { get { return selectorByte(_localBuffer, _polygon_La_LengthIndexSize).First(); } }

        /// <summary>
        /// All 30 pair slots are returned, because Polygon_La_Length is read separately and not
        /// applied here.
        /// </summary>
        public float[,] Polygon_La
        { get{return selectorSingle(_localBuffer,_polygon_LaIndexSize).Batch(size:2).Select(x=>x.ToArray()).ToList().CreateRectangularArray();} }

        public byte Polygon_Lb_Length
        { get { return selectorByte(_localBuffer, _polygon_Lb_LengthIndexSize).First(); } }

        public float[,] Polygon_Lb
        { get { return selectorSingle(_localBuffer, _polygon_LbIndexSize).Batch(size: 2).Select(x => x.ToArray()).ToList().CreateRectangularArray(); } }

        public byte Polygon_ab_Length
        { get { return selectorByte(_localBuffer, _polygon_ab_LengthIndexSize).First(); } }

        public float[,] Polygon_ab
        { get { return selectorSingle(_localBuffer, _polygon_abIndexSize).Batch(size: 2).Select(x => x.ToArray()).ToList().CreateRectangularArray(); } }

        public DateTime UpdatedDateTime
        { get { return selectorByte(_localBuffer, _updatedDateTimeIndexSize).FromQuavimex(); } }
        /// <summary>
        /// Decodes all 297 slot bytes as ASCII, so whatever fills the slot after the text becomes
        /// part of the string.
        /// </summary>
        public string Descriptor
        { get { return new string(Encoding.ASCII.GetChars(selectorByte(_localBuffer, _descriptorIndexSize))); } }
        /// <summary>
        /// Last data byte, at offset 1790, which Create sets to 1 unless told otherwise.
        /// </summary>
        public byte Apply
        { get { return selectorByte(_localBuffer, _applyIndexSize).First(); } }

        // Make constructor private to enforce validation via public Create method
        private DANNCoefficients()
        {
        }

        /// <summary>
        /// Stamps the record with the current local time and passes everything to the overload
        /// below.
        /// </summary>
        public static DANNCoefficients Create(float[] maxTraining, float[] minTraining, float[,] iw, float[] b1, float[,] lw, float[] b2, float[] maxTarget, float[] minTarget, float[,] polygon_La, float[,] polygon_Lb, float[,] polygon_ab, string descriptor, byte apply = 1)
        {
            return Create(maxTraining, minTraining, iw, b1, lw, b2, maxTarget, minTarget, polygon_La, polygon_Lb, polygon_ab, descriptor, DateTime.Now, apply);
        }
        
        public static DANNCoefficients Create(float[] maxTraining, float[] minTraining, float[,] iw, float[] b1, float[,] lw, float[] b2, float[] maxTarget, float[] minTarget, float[,] polygon_La, float[,] polygon_Lb, float[,] polygon_ab, string descriptor, DateTime updateTime, byte apply = 1)
        {
            // Converted to the bytes that fill the DATE_LENGTH slot, which UpdatedDateTime reads
            // back with FromQuavimex.
            var updatedDateTime = updateTime.ToQuavimex();
            // Sections are concatenated in exactly the order of the IndexSize table, so reordering
            // either side shifts every later offset. Each polygon is preceded by a count byte
            // equal to its row count capped at MAX_POLYGON_COLORS, so 35 rows gives 30.
            var buffer =
                maxTraining.Select(m=> BitConverter.GetBytes(m))
                .Concat(minTraining.Select(m => BitConverter.GetBytes(m)))
                .Concat(iw.Flatten().Select(i => BitConverter.GetBytes(i)))
                .Concat(b1.Select(b =>BitConverter.GetBytes(b)))
                .Concat(lw.Transpose().Flatten().Select(l => BitConverter.GetBytes(l)))
                .Concat(b2.Select(b =>BitConverter.GetBytes(b)))
                .Concat(maxTarget.Select(m => BitConverter.GetBytes(m)))
                .Concat(minTarget.Select(m => BitConverter.GetBytes(m)))
                .Concat(((byte)(polygon_La.GetLength(0)<=MAX_POLYGON_COLORS?polygon_La.GetLength(0):MAX_POLYGON_COLORS)).ToEnumerableEnumerable())
                .Concat(polygon_La.Flatten().MakeSize(size:MAX_POLYGON_COLORS*2).Select(v=>BitConverter.GetBytes(v)))
                .Concat(((byte)(polygon_Lb.GetLength(0) <= MAX_POLYGON_COLORS ? polygon_Lb.GetLength(0) : MAX_POLYGON_COLORS)).ToEnumerableEnumerable())
                .Concat(polygon_Lb.Flatten().MakeSize(size: MAX_POLYGON_COLORS * 2).Select(v => BitConverter.GetBytes(v)))
                .Concat(((byte)(polygon_ab.GetLength(0) <= MAX_POLYGON_COLORS ? polygon_ab.GetLength(0) : MAX_POLYGON_COLORS)).ToEnumerableEnumerable())
                .Concat(polygon_ab.Flatten().MakeSize(size: MAX_POLYGON_COLORS * 2).Select(v => BitConverter.GetBytes(v)))
                .Concat(updatedDateTime.ToEnumerable())
                .Concat(Encoding.ASCII.GetBytes(descriptor).MakeSize(size:DESCRIPTOR_SIZE).ToEnumerable())
                .Concat(new byte[RESERVED_SIZE].ToEnumerable())
                .Concat(apply.ToEnumerableEnumerable())
                .SelectMany(x => x)
                .ToList();

            // The sum of the packed bytes is cast to byte, which keeps it modulo 256: a sum of
            // 0x1234 stores 0x34.
            var checksum = (byte)buffer.Select(x => (int) x).Sum();

            // Add checksum to end
            buffer.Add(checksum);

            var DANN = new DANNCoefficients();
            // An input array of the wrong length moves the total away from 1792, and the method
            // then returns null rather than an object. For example, a maxTraining of 4 floats adds
            // 4 bytes.
            if (buffer.Count() != DANNCoefficients.SizeOfMe)
            {
                return null;
            }
            DANN._localBuffer = buffer.ToArray();
            return DANN;
        }

        /// <summary>
        /// Returns null when input is shorter than 1792 bytes, or when the byte at offset 1791
        /// differs from the low byte of the sum of bytes 0–1790.
        /// </summary>
        public static DANNCoefficients Create(byte[] input)
        {
            if (input.Length < SizeOfMe)
            {
                return null;
            }

            var checksum = input[SizeOfMe - 1];
            var value = (byte)input.Take(SizeOfMe - 1).Select(x => (int)x).Sum();
            if (checksum != value)
            {
                return null;
            }

            var DANN = new DANNCoefficients();
            // The whole input is copied, so any bytes beyond 1792 stay in the image and come back
            // from Serialize.
            DANN._localBuffer = input.ToArray();
            return DANN;
        }

        public byte[] Serialize()
        {
            // Returns the stored array itself rather than a copy, so a caller's changes to it
            // alter what every getter returns.
            return _localBuffer;
        }
        /// <summary>
        /// Total image size, and the IndexSize chain below ends exactly here with the checksum at
        /// offset 1791. Create rejects any other packed length.
        /// </summary>
        public static int SizeOfMe = 1792;
        /// <summary>
        /// Define the data offsets for parameter portion of coefficients;
        /// </summary>
        private struct IndexSize
        {
            /// <summary>
            /// A section is Count elements of Size bytes each, starting at BeginIndex, and EndIndex
            /// gives the next section's BeginIndex.
            /// </summary>
            public int BeginIndex { get; set; }
            public int Count { get; set; }
            public int Size { get; set; }
            public int TotalSize
            {
                get
                {
                    return Count * Size;
                }
            }
            public int EndIndex
            {
                get
                {
                    return BeginIndex + TotalSize;
                }
            }
        }

        /// <summary>
        /// Static fields initialize in textual order, so each entry must come after the one whose
        /// EndIndex it reads, or it would see an offset of zero. Layout: training bounds 0–23, IW
        /// 24–263, B1 264–343, LW 344–583, B2 584–595, target bounds 596–619.
        /// </summary>
        private static IndexSize _maxTrainingIndexSize = new IndexSize { BeginIndex = 0, Count = POINT_LENGTH, Size = sizeof(float) };
        private static IndexSize _minTrainingIndexSize = new IndexSize { BeginIndex = _maxTrainingIndexSize.EndIndex, Count = POINT_LENGTH, Size = sizeof(float) };
        private static IndexSize _iwIndexSize = new IndexSize
        {
            BeginIndex = _minTrainingIndexSize.EndIndex,
            Count = POINT_LENGTH * C_LENGTH,
            Size = sizeof(float)
        };
        private static IndexSize _b1IndexSize = new IndexSize
        {
            BeginIndex = _iwIndexSize.EndIndex,
            Count = C_LENGTH,
            Size = sizeof(float)
        };
        private static IndexSize _lwIndexSize = new IndexSize
        {
            BeginIndex = _b1IndexSize.EndIndex,
            Count = POINT_LENGTH * C_LENGTH,
            Size = sizeof(float)
        };
        private static IndexSize _b2IndexSize = new IndexSize
        {
            BeginIndex = _lwIndexSize.EndIndex,
            Count = POINT_LENGTH,
            Size = sizeof(float)
        };
        private static IndexSize _maxTargetIndexSize = new IndexSize { BeginIndex = _b2IndexSize.EndIndex, Count = POINT_LENGTH, Size = sizeof(float) };
        private static IndexSize _minTargetIndexSize = new IndexSize { BeginIndex = _maxTargetIndexSize.EndIndex, Count = POINT_LENGTH, Size = sizeof(float) };
        /// <summary>
        /// Count bytes sit at 620, 861 and 1102, each directly before its 240-byte polygon block at
        /// 621, 862 and 1103.
        /// </summary>
        private static IndexSize _polygon_La_LengthIndexSize = new IndexSize {BeginIndex = _minTargetIndexSize.EndIndex
            , Count = 1, Size = sizeof(byte) };
        private static IndexSize _polygon_LaIndexSize = new IndexSize { BeginIndex = _polygon_La_LengthIndexSize.EndIndex, Count = MAX_POLYGON_COLORS*2, Size = sizeof(float) };
        private static IndexSize _polygon_Lb_LengthIndexSize = new IndexSize {BeginIndex = _polygon_LaIndexSize.EndIndex, 
            Count = 1, Size = sizeof(byte) };
        private static IndexSize _polygon_LbIndexSize = new IndexSize { BeginIndex = _polygon_Lb_LengthIndexSize.EndIndex, Count = MAX_POLYGON_COLORS * 2, Size = sizeof(float) };
        private static IndexSize _polygon_ab_LengthIndexSize = new IndexSize {BeginIndex = _polygon_LbIndexSize.EndIndex
            , Count = 1, Size = sizeof(byte) };
        private static IndexSize _polygon_abIndexSize = new IndexSize { BeginIndex = _polygon_ab_LengthIndexSize.EndIndex, Count = MAX_POLYGON_COLORS * 2, Size = sizeof(float) };
        /// <summary>
        /// Date occupies 1343–1346, descriptor 1347–1643, reserved 1644–1789, Apply 1790 and
        /// checksum 1791.
        /// </summary>
        private static IndexSize _updatedDateTimeIndexSize = new IndexSize { BeginIndex = _polygon_abIndexSize.EndIndex, Count = DATE_LENGTH, Size = sizeof(byte) };
        private static IndexSize _descriptorIndexSize = new IndexSize { BeginIndex = _updatedDateTimeIndexSize.EndIndex, Count = DESCRIPTOR_SIZE, Size = sizeof(byte) };
        /// <summary>
        /// Used only as the anchor for Apply, since no getter reads the reserved bytes.
        /// </summary>
        private static IndexSize _reservedIndexSize = new IndexSize { BeginIndex = _descriptorIndexSize.EndIndex, Count = RESERVED_SIZE, Size = sizeof(byte) };
        private static IndexSize _applyIndexSize = new IndexSize { BeginIndex = _reservedIndexSize.EndIndex, Count = 1, Size = sizeof(byte) };
        private static IndexSize _checksumIndexSize = new IndexSize { BeginIndex = _applyIndexSize.EndIndex, Count = 1, Size = sizeof(byte) };
    }
}
