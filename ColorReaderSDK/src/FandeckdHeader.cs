/*
 * Reads one 53-byte fandeck entry from a shared buffer at a given offset and writes it back in the
 * same layout: a one-byte id, a 10-byte name, a 40-byte unique id and a UInt16 version.
 * AggregateCompleteHeader creates these, stepping the offset by FandeckHeaderSize.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ColorReaderSDK
{
    /// <summary>
    /// Fandeck header.
    /// 
    /// </summary>
    internal struct FandeckdHeader
    {
        public byte InternalId { get; private set; }
        public byte[] LibraryName { get; private set; }
        public byte[] UniqueID { get; private set; }
        public UInt16 Fandeckversion { get; private set; }

        public string NameAs
        {
            // Decodes the name as ASCII and strips trailing NUL padding, so a name shorter than 10
            // bytes comes back without zeros.
            get { return new string(Encoding.ASCII.GetChars(LibraryName)).TrimEnd('\0'); }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="input"></param>
        /// <param name="startIndex"></param>
        public FandeckdHeader(byte[] input, int startIndex)
        {
            var inputIndex = startIndex;

            InternalId = input[inputIndex]; ++inputIndex;
            LibraryName = new byte[10]; Array.Copy(input, inputIndex, LibraryName, 0, 10); inputIndex += 10;
            UniqueID = new byte[40]; Array.Copy(input, inputIndex, UniqueID, 0, 40); inputIndex += 40;
            Fandeckversion = BitConverter.ToUInt16(input, inputIndex);
        }

        public byte[] Serialize()
        {
            var d = new List<byte> { InternalId };
            d.AddRange(LibraryName);
            d.AddRange(UniqueID);
            // GetBytes emits two bytes in machine order, which matches how the constructor read
            // them.
            d.AddRange(BitConverter.GetBytes(Fandeckversion));
            return d.ToArray();
        }
    }
}
