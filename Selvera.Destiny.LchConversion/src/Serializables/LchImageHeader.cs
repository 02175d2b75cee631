using System;
using System.IO;
namespace Selvera.Destiny.LchConversion.Serializables
{
	// (4 byte fixed) + (4 byte float) + (LCHSz) + (UINT16) + (UINT16) + (UINT16) + (UINT16) + (UINT16) + (UINT32) + (UINT32)

	public class LchImageHeader
	{
		public UInt32 BostonLchMagicId
		{
			get {
				return 0x00035DFB;
			}
		}

		public float LchVersion {
			get {
				return 7.0f;
			}
		}

		public LchString ImageName { get; internal set; }

		public UInt16 ImageKind {
			get {
				return 1; // Always 1
			}
		}

		public UInt16 ObjectCount { get; internal set; }	// How many objects are contained in the array

		public UInt16 NextObjectId { get; internal set; } // The next identifying number assigned to an object.

		public UInt16 ImageWidth { get; internal set; }	// The image width

		public UInt16 ImageHeight { get; internal set; }	// The image height

		public UInt32 StartX { get; internal set; }		// The image starts at this x offset

		public UInt32 StartY { get; internal set; }		// The image starts at this y offset

    public LchImageHeader Copy()
    {
      var header = new LchImageHeader()
      {
        ImageName = ImageName,
        ObjectCount = ObjectCount,
        NextObjectId = NextObjectId,
        ImageWidth = ImageWidth,
        ImageHeight = ImageHeight,
        StartX = StartX,
        StartY = StartY
      };
      return header;
    }

		public void Serialize(BinaryWriter bw)
		{
			bw.Write(BostonLchMagicId.ToBigEndian());	// uint32
			bw.Write(LchVersion.ToBigEndian());	// float

			ImageName.Serialize(bw);

			bw.Write(ImageKind.ToBigEndian());	// ushort
			bw.Write(ObjectCount.ToBigEndian());	// ushort
			bw.Write(NextObjectId.ToBigEndian()); // ushort
			bw.Write(ImageWidth.ToBigEndian());		// ushort
			bw.Write(ImageHeight.ToBigEndian());	// ushort
			bw.Write(StartX.ToBigEndian());		// uint32
			bw.Write(StartY.ToBigEndian());		// uint32
		}
	}
}
