using System;
using System.IO;
using Selvera.Destiny.LchConversion.Serializables;

namespace Selvera.Destiny.LchConversion.Serializables
{
	public class LchObjectHeader
	{
		// Objects are assigned these values when they are added to the LchImage container.
		public UInt16 ObjectId { get; internal set; }

		// A null terminated string
		public LchString ObjectName { get; internal set; }

		// How far from the top left corner of the screen (as if it were an image) is this object?
		public UInt16 XOffset { get; internal set; }
		public UInt16 YOffset { get; internal set; }

		// These refer to the flat, rectilinear represetation of the object
		// and NOT its height and width when it has been baked into the 3 dimensional
		// color object pipo object.
		public UInt16 Width { get; internal set; }
		public UInt16 Height { get; internal set; }

		// The spectral curve and the LCh color of this object.
		public LchNamedColor Curve { get; internal set; }
		public LchColor Lch { get; internal set; }

		// Information that rarely changes.
		public UInt32 Generator { get { return 0; } }

		public Boolean Changed { get { return false; } }

		public UInt32 DepthInImage { get { return 1000; } }

		public Boolean Visible { get { return true; } }

		public UInt32 GamutMethod { get { return 0; } }
		public float PercentInGamut { get { return 100.0f; } }

		public LchObject NextObject { get; internal set; }

		// Information that never changes, so always set 
		// it to zero.
		public UInt16 InvalidObjectId { get { return 0; } }

		// For the whole object these indicate how many and the
		// smallest and largest and some other sundry values.
		public UInt32 ColorCount { get; internal set; }
		public UInt32 PixelCount { get; internal set; }
		public float MinLightness { get; internal set; }
		public float MaxLightness { get; internal set; }
		public float MinChroma { get; internal set; }
		public float MaxChroma { get; internal set; }
		public Boolean FoundHueBoundaries { get; internal set; }
		public float MinHue { get; internal set; }
		public float MaxHue { get; internal set; }

		// Pipo specific information.
		public UInt16 CurrentLchImageObjectVersion { get { return 6; } }	// Unsigned16
		
		public UInt32 CompoundHueCount { get; internal set; }
		public UInt32 CompoundChromaCount { get; internal set; }
		public UInt32 CompoundLightnessCount { get; internal set; }
		public UInt32 CompoundRunCount { get; internal set; }
		public UInt32 TimeOfLastCalibration { get; internal set; }
		public Int32 MachineOfLastCalibration { get; internal set; }


    public LchObjectHeader Copy()
    {
      return new LchObjectHeader()
      {
        ObjectId = ObjectId,
        ObjectName = ObjectName,
        XOffset = XOffset,
        YOffset = YOffset,
        Width = Width,
        Height = Height,
        Curve = Curve.Copy(),
        Lch = Lch.Copy(),
        NextObject = null,
        ColorCount = ColorCount,
        PixelCount = PixelCount,
        MinLightness = MinLightness,
        MaxLightness = MaxLightness,
        MinChroma = MinChroma,
        MaxChroma = MaxChroma,
        FoundHueBoundaries = FoundHueBoundaries,
        MinHue = MinHue,
        MaxHue = MaxHue,
        CompoundHueCount = CompoundHueCount,
        CompoundChromaCount = CompoundChromaCount,
        CompoundLightnessCount = CompoundLightnessCount,
        CompoundRunCount = CompoundRunCount,
        TimeOfLastCalibration = TimeOfLastCalibration,
        MachineOfLastCalibration = MachineOfLastCalibration
      };
    }
    
	  public void Serialize(BinaryWriter bw)
		{
			bw.Write(ObjectId.ToBigEndian());			// ushort -> depends on #set information

			ObjectName.Serialize(bw);					// String

			bw.Write(XOffset.ToBigEndian());			// ushort -> assigned when objects are added to the LchImage
			bw.Write(YOffset.ToBigEndian());			// ushort
			bw.Write(Width.ToBigEndian());				// ushort -> max x
			bw.Write(Height.ToBigEndian());				// ushort -> max y

			Curve.Serialize(bw);

			Lch.Serialize(bw);

			bw.Write(Generator.ToBigEndian());			// uint
			bw.Write(Changed.ToByte());					// bool
			bw.Write(DepthInImage.ToBigEndian());		// int32
			bw.Write(Visible.ToByte());					// bool
			bw.Write(GamutMethod.ToBigEndian());		// uint
			bw.Write(PercentInGamut.ToBigEndian());		// float
			bw.Write(InvalidObjectId.ToBigEndian());	// ushort

			bw.Write(ColorCount.ToBigEndian());			// uint
			bw.Write(PixelCount.ToBigEndian());			// uint
			bw.Write(MinLightness.ToBigEndian());		// float
			bw.Write(MaxLightness.ToBigEndian());		// float
			bw.Write(MinChroma.ToBigEndian());			// float
			bw.Write(MaxChroma.ToBigEndian());			// float

			bw.Write(FoundHueBoundaries.ToByte());		// bool
			bw.Write(MinHue.ToBigEndian());				// float
			bw.Write(MaxHue.ToBigEndian());				// float

			bw.Write(CurrentLchImageObjectVersion.ToBigEndian());		// unsigned short

			bw.Write(CompoundHueCount.ToBigEndian());	// uint
			bw.Write(CompoundChromaCount.ToBigEndian());	// uint
			bw.Write(CompoundLightnessCount.ToBigEndian());	// uint
			bw.Write(CompoundRunCount.ToBigEndian());	// uint

			bw.Write(TimeOfLastCalibration.ToBigEndian());	// unsigned int
			bw.Write(MachineOfLastCalibration.ToBigEndian());	// int
		}

	}
}
