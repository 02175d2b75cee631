namespace Selvera.Destiny.LchConversion.Serializables
{
    using System;
    using System.Linq;

    /// <summary>
    /// Extension methods to serialize primitive types into big endian byte arrays.
    /// </summary>
    public static class SerializationExtensions
    {
        /// <summary>
        /// Converts a system endian <see cref="uint"/> to a big endian byte array.
        /// </summary>
        /// <param name="source">
        /// The <see cref="uint"/> that will be converted.
        /// </param>
        /// <returns>
        /// The equivalent byte array.
        /// </returns>
        /// <remarks>
        /// This method will only work on little endian system.
        /// </remarks>
        public static byte[] ToBigEndian(this uint source)
        {
            var result = BitConverter.GetBytes(source);

            Array.Reverse(result);

            return result;
        }

        /// <summary>
        /// Converts a system endian <see cref="int"/> to a big endian byte array.
        /// </summary>
        /// <param name="source">
        /// The <see cref="int"/> that will be converted.
        /// </param>
        /// <returns>
        /// The equivalent byte array.
        /// </returns>
        /// <remarks>
        /// This method will only work on little endian system.
        /// </remarks>
        public static byte[] ToBigEndian(this int source)
        {
            var result = BitConverter.GetBytes(source);

            Array.Reverse(result);

            return result;
        }

        /// <summary>
        /// Converts a system endian <see cref="ushort"/> to a big endian byte array.
        /// </summary>
        /// <param name="source">
        /// The <see cref="ushort"/> that will be converted.
        /// </param>
        /// <returns>
        /// The equivalent byte array.
        /// </returns>
        /// <remarks>
        /// This method will only work on little endian system.
        /// </remarks>
        public static byte[] ToBigEndian(this ushort source)
        {
            var result = BitConverter.GetBytes(source);

            Array.Reverse(result);

            return result;
        }

        /// <summary>
        /// Converts a system endian <see cref="short"/> to a big endian byte array.
        /// </summary>
        /// <param name="source">
        /// The <see cref="short"/> that will be converted.
        /// </param>
        /// <returns>
        /// The equivalent byte array.
        /// </returns>
        /// <remarks>
        /// This method will only work on little endian system.
        /// </remarks>
        public static byte[] ToBigEndian(this short source)
        {
            var result = BitConverter.GetBytes(source);

            Array.Reverse(result);

            return result;
        }

        /// <summary>
        /// Converts a system endian <see cref="float"/> to a big endian byte array.
        /// </summary>
        /// <param name="source">
        /// The <see cref="float"/> that will be converted.
        /// </param>
        /// <returns>
        /// The equivalent byte array.
        /// </returns>
        /// <remarks>
        /// This method will only work on little endian system.
        /// </remarks>
        public static byte[] ToBigEndian(this float source)
        {
            var result = BitConverter.GetBytes(source);

            Array.Reverse(result);

            return result;
        }

        /// <summary>
        /// Converts a set of system endian <see cref="float"/> to a continuous
        /// big endian byte array.
        /// </summary>
        /// <param name="source">
        /// The <see cref="float"/> that will be converted.
        /// </param>
        /// <returns>
        /// The equivalent continuous byte array.
        /// </returns>
        /// <remarks>
        /// This method will only work on little endian system.
        /// </remarks>
        public static byte[] ToBigEndian(this float[] source)
        {
            var concatenated = source.Select(f => BitConverter.GetBytes(f))
                .Select(bytes => bytes.Reverse())
                .Aggregate(Enumerable.Empty<byte>(), (bytes1, bytes2) => bytes1.Concat(bytes2));

            return concatenated.ToArray();
        }

        /// <summary>
        /// Converts a <see cref="bool"/> to its equivalent <see langword="byte"/>.
        /// </summary>
        /// <param name="source">
        /// The <see cref="bool"/> that will be converted.
        /// </param>
        /// <returns>
        /// 0 if the source is false and 1 if the source is true.
        /// </returns>
        public static byte ToByte(this bool source)
        {
            return source ? (byte)1 : (byte)0;
        }
    }
}
