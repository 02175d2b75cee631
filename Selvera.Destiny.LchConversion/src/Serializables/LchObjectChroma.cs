/*
 * Serializes one chroma level of a baked color object as big-endian data: its chroma offset, the
 * number of lightness entries, then each entry in array order.
 */
using System;
using System.IO;

namespace Selvera.Destiny.LchConversion.Serializables
{
	public class LchObjectChroma
	{
		public float OffsetFromBaseChroma { get; internal set; }			// float      

		public UInt32 LightnessCount { get { return (uint)Lightnesses.Length; } }
		public LchObjectLightness[] Lightnesses { get; internal set; }

    public void Serialize(BinaryWriter bw)
		{
			bw.Write(OffsetFromBaseChroma.ToBigEndian());	// float
			bw.Write(LightnessCount.ToBigEndian());			// uint32
			
			foreach (var lightness in Lightnesses) {
				lightness.Serialize(bw);
			}
		}
	}
}
