using System;
using System.IO;

namespace Selvera.Destiny.LchConversion.Serializables
{
	public class LchObjectLightness
	{
		public float OffsetFromBaseLightness { get; internal set; }		// float
		public UInt16 R { get; internal set; }
		public UInt16 G { get; internal set; }
		public UInt16 B { get; internal set; }

		public UInt32 PixelCount {
			get {
				uint count = 0;
				foreach (var run in PixelRuns) {
					count += run.RunLength;
				}

				return count;
			}
		}
		
		// Calculated as the number of LchImageObjectPixelRuns that are part of this object.
		public UInt32 RunCount { get { return (uint)PixelRuns.Length; } }
    
    public LchObjectPixelRun[] PixelRuns { get; internal set; } // LchObjectPixelRun[ RunCount ]

		public void Serialize(BinaryWriter bw)
		{
			bw.Write(OffsetFromBaseLightness.ToBigEndian());	// float
			bw.Write(R.ToBigEndian());							// ushort
			bw.Write(G.ToBigEndian());							// ushort
			bw.Write(B.ToBigEndian());							// ushort
			bw.Write(PixelCount.ToBigEndian());					// uint32
			bw.Write(RunCount.ToBigEndian());					// uint32
			
			foreach (var run in PixelRuns) {
				run.Serialize(bw);
			}
		}
	}	
}
