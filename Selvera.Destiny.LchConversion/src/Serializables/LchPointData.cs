using System.IO;
using Selvera.Destiny.LchConversion.Serializables;

namespace Selvera.Destiny.LchConversion.Serializables
{
	public class LchPointData : LchColorData
	{
		// The base color for a spot color object.  The LCh value is also the mean color of an area color object.
		public Lch LCh { get; internal set; }

		public int Illuminant { get; internal set; }
    
		public int Observer { get; internal set; }
				
		public static LchPointData Create(Lch lch, int illuminant, int observer)
		{
			return new LchPointData() {
				LCh = lch,
				Illuminant = illuminant,
				Observer = observer
			};
		}

		public static LchColor CreateColor(Lch lch, int illuminant, int observer)
		{
			var header = new LchColorHeader() { ColorKind = ColorDescriptor.CieLch };
			return new LchColor() { Header = header, Data = Create(lch, illuminant, observer), Attributes = new EmptyAttributeData() };
		}

    public override LchColorData Copy()
    {
      return new LchPointData()
      {
        LCh = new Lch() { L = LCh.L, C = LCh.C, h = LCh.h },
        Illuminant = Illuminant,
        Observer = Observer
      };
    }

    public override void Serialize(BinaryWriter bw)
		{
			bw.Write(LCh.L.ToBigEndian());		// float
			bw.Write(LCh.C.ToBigEndian());		// float
			bw.Write(LCh.h.ToBigEndian());		// float
			bw.Write(((uint)Illuminant).ToBigEndian());	// uint32
			bw.Write(((uint)Observer).ToBigEndian());		// uint32
		}
	}
}
