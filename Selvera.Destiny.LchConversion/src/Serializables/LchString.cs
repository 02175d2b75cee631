/*
 * Writes a string as a big-endian length followed by ASCII bytes and a zero terminator, with the
 * length counting the terminator, so "ab" is written as 3, 'a', 'b', 0. A null or empty value
 * writes only a zero length.
 */
using System;
using System.IO;
using System.Text;

namespace Selvera.Destiny.LchConversion.Serializables
{
	public class LchString // LchStringData
	{
		// (4 byte length, as an unsigned int) + (each byte + 1 for a null terminator)
		public UInt32 Length { 
			get {
				return (Value != null)
					? (UInt32)Value.Length
					: 0;
			}
		}
		public String Value { get; internal set; }

    public LchString()
    {
    }

    public LchString(String val)
    {
      Value = val;
    }

    public LchString Copy()
    {
      return new LchString(Value);
    }
  
    public void Serialize(BinaryWriter bw)
		{
			if (Length < 1) {
				bw.Write(Length.ToBigEndian());
				return;
			}

			bw.Write((Length + 1).ToBigEndian());
			bw.Write(Encoding.ASCII.GetBytes(Value));
			bw.Write((byte)0x00);
		}
	}	
}
