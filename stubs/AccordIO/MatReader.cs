// Stand-in for Accord.IO's MatReader: only the members Selvera.Destiny.LchConversion calls. Reads
// MAT-file level 5 (little-endian) variables of the real numeric classes, from plain or
// zlib-compressed (miCOMPRESSED) elements. With autoTranspose false a variable comes back with its
// dimensions reversed and its column-major data copied as is.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Accord.IO
{
    public class MatReader : IDisposable
    {
        private readonly Dictionary<string, object> _variables = new Dictionary<string, object>();
        private readonly bool _autoTranspose;

        public MatReader(byte[] input, bool autoTranspose, bool lazy)
        {
            _autoTranspose = autoTranspose;
            if (input.Length < 128 || input[126] != (byte)'I' || input[127] != (byte)'M')
                throw new FormatException("Not a little-endian MAT-file level 5");
            int position = 128;
            while (position + 8 <= input.Length)
                position = ReadElement(input, position);
        }

        public T Read<T>(string name)
        {
            return (T)_variables[name];
        }

        public void Dispose() { }

        private int ReadElement(byte[] data, int position)
        {
            int type = BitConverter.ToInt32(data, position);
            int size = BitConverter.ToInt32(data, position + 4);
            if (type == 15)        // miCOMPRESSED: a zlib stream holding one element
            {
                using (var inflated = new MemoryStream())
                {
                    using (var deflate = new DeflateStream(new MemoryStream(data, position + 10, size - 2), CompressionMode.Decompress))
                        deflate.CopyTo(inflated);
                    byte[] element = inflated.ToArray();
                    ReadElement(element, 0);
                }
                return position + 8 + size;
            }
            if (type == 14)        // miMATRIX
                ReadMatrix(data, position + 8, position + 8 + size);
            return position + 8 + ((size + 7) / 8) * 8;
        }

        /// <summary>A sub-element: its type and bytes, in the full or the small (4-byte) format.</summary>
        private static int SubElement(byte[] data, int position, out int type, out byte[] bytes)
        {
            int first = BitConverter.ToInt32(data, position);
            if ((first >> 16) != 0)
            {
                type = first & 0xFFFF;
                bytes = new byte[first >> 16];
                Array.Copy(data, position + 4, bytes, 0, bytes.Length);
                return position + 8;
            }
            type = first;
            bytes = new byte[BitConverter.ToInt32(data, position + 4)];
            Array.Copy(data, position + 8, bytes, 0, bytes.Length);
            return position + 8 + ((bytes.Length + 7) / 8) * 8;
        }

        private void ReadMatrix(byte[] data, int position, int end)
        {
            int type;
            byte[] flags, dims, name, real;
            position = SubElement(data, position, out type, out flags);
            position = SubElement(data, position, out type, out dims);
            position = SubElement(data, position, out type, out name);
            position = SubElement(data, position, out type, out real);

            Type clrType = ClassType(flags[0]);
            int[] dimensions = new int[dims.Length / 4];
            for (int i = 0; i < dimensions.Length; i++)
                dimensions[i] = BitConverter.ToInt32(dims, 4 * i);
            double[] values = Numbers(type, real);

            int[] lengths = (int[])dimensions.Clone();
            if (!_autoTranspose) Array.Reverse(lengths);
            Array result = Array.CreateInstance(clrType, lengths);
            int[] index = new int[lengths.Length];
            for (int n = 0; n < values.Length; n++)
            {
                if (_autoTranspose)
                {
                    // column-major: the first index runs fastest
                    for (int d = 0, rest = n; d < lengths.Length; d++) { index[d] = rest % lengths[d]; rest /= lengths[d]; }
                }
                else
                {
                    // copied as is into the reversed dimensions: the last index runs fastest
                    for (int d = lengths.Length - 1, rest = n; d >= 0; d--) { index[d] = rest % lengths[d]; rest /= lengths[d]; }
                }
                result.SetValue(Convert.ChangeType(values[n], clrType), index);
            }
            _variables[Encoding.ASCII.GetString(name)] = result;
        }

        private static Type ClassType(byte matlabClass)
        {
            switch (matlabClass)
            {
                case 6: return typeof(double);
                case 7: return typeof(float);
                case 8: return typeof(sbyte);
                case 9: return typeof(byte);
                case 10: return typeof(short);
                case 11: return typeof(ushort);
                case 12: return typeof(int);
                case 13: return typeof(uint);
                case 14: return typeof(long);
                case 15: return typeof(ulong);
                default: throw new NotSupportedException("MAT class " + matlabClass + " is not a real numeric class");
            }
        }

        private static double[] Numbers(int type, byte[] bytes)
        {
            int width = type == 1 || type == 2 ? 1 : type == 3 || type == 4 ? 2 : type == 9 || type == 12 || type == 13 ? 8 : 4;
            var values = new double[bytes.Length / width];
            for (int i = 0; i < values.Length; i++)
            {
                int at = i * width;
                switch (type)
                {
                    case 1: values[i] = (sbyte)bytes[at]; break;
                    case 2: values[i] = bytes[at]; break;
                    case 3: values[i] = BitConverter.ToInt16(bytes, at); break;
                    case 4: values[i] = BitConverter.ToUInt16(bytes, at); break;
                    case 5: values[i] = BitConverter.ToInt32(bytes, at); break;
                    case 6: values[i] = BitConverter.ToUInt32(bytes, at); break;
                    case 7: values[i] = BitConverter.ToSingle(bytes, at); break;
                    case 9: values[i] = BitConverter.ToDouble(bytes, at); break;
                    case 12: values[i] = BitConverter.ToInt64(bytes, at); break;
                    case 13: values[i] = BitConverter.ToUInt64(bytes, at); break;
                    default: throw new NotSupportedException("MAT data type " + type);
                }
            }
            return values;
        }
    }
}

namespace Accord.Math
{
    // The namespace ImageReader imports; nothing in it is used.
    internal static class Namespace { }
}
