using System;
using System.IO;

namespace Selvera.Destiny.LchConversion.Serializables
{
	public class LchObjectPixelRun
	{
		public UInt16 PixelOffsetX { get; internal set; }
		public UInt16 PixelOffsetY { get; internal set; }
		
		// The number of pixels to be painted into the image that share
		// this null terminated color.
		public UInt16 RunLength { get; internal set; }

		public void Serialize(BinaryWriter bw)
		{
			bw.Write(PixelOffsetX.ToBigEndian());	// ushort
			bw.Write(PixelOffsetY.ToBigEndian());	// ushort
			bw.Write(RunLength.ToBigEndian());	// ushort
		}
	}
}
