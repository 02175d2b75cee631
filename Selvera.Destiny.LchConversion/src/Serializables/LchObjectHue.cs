/*
 * Serializes one hue level of a baked color object: the big-endian hue offset, the chroma count,
 * then each chroma with its nested lightnesses and runs.
 */
using System;
using System.IO;

namespace Selvera.Destiny.LchConversion.Serializables
{
	public class LchObjectHue
	{
		public float OffsetFromBaseHue { get; set; }			// float

		public UInt32 ChromaCount { get { return (uint)Chromas.Length; } }
		public LchObjectChroma[] Chromas { get; set; }
		
		public void Serialize(BinaryWriter bw)
		{
			bw.Write(OffsetFromBaseHue.ToBigEndian());	// float
			bw.Write(ChromaCount.ToBigEndian());		// uint32
						
			foreach (var chroma in Chromas) {
				chroma.Serialize(bw);
			}
		}
	}
}
