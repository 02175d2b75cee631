using System.IO;

namespace Selvera.Destiny.LchConversion.Serializables
{
    public abstract class LchColorData
    {
        public abstract LchColorData Copy();
        public abstract void Serialize(BinaryWriter bw);
    }


    public class ColorReflectanceData : LchColorData
    {
        public static ColorReflectanceData Create(int firstWavelength, int interval, SpectralDataKind kind, float[] curve)
        {
            return new ColorReflectanceData()
            {
                FirstWavelength = (uint)firstWavelength,
                Interval = (uint)interval,
                Points = (uint)curve.Length,
                Kind = kind,
                Curve = curve
            };
        }

        public static LchColor CreateColor(int firstWavelength, int interval, SpectralDataKind kind, float[] curve)
        {
            LchColorHeader colorHeader = new LchColorHeader()
            {
                ColorKind = ColorDescriptor.ReflectanceData
            };

            return new LchColor()
            {
                Header = colorHeader,
                Data = ColorReflectanceData.Create(firstWavelength, interval, kind, curve),
                Attributes = new EmptyAttributeData()
            };
        }

        public uint Placeholder1 => 0;
        public uint FirstWavelength { get; internal set; }
        public uint Interval { get; internal set; }
        public uint Points { get; internal set; }
        public SpectralDataKind Kind { get; internal set; }
        public uint SourceType => 0;
        public uint Placeholder2 => 0;
        public uint BandpassCorrected => 0x01000000;
        public float[] Curve { get; internal set; }
        public LchString DetailsOrDesigner { get { return new LchString("[]"); } }

        public override LchColorData Copy()
        {
            return new ColorReflectanceData()
            {
                FirstWavelength = this.FirstWavelength,
                Interval = this.Interval,
                Points = this.Points,
                Kind = this.Kind,
                Curve = (float[])this.Curve.Clone()
            };
        }

        public override void Serialize(BinaryWriter bw)
        {
            bw.Write(Placeholder1.ToBigEndian());
            bw.Write(FirstWavelength.ToBigEndian());
            bw.Write(Interval.ToBigEndian());
            bw.Write(Points.ToBigEndian());
            bw.Write(((uint)Kind).ToBigEndian());
            bw.Write(SourceType.ToBigEndian());
            bw.Write(Placeholder2.ToBigEndian());
            bw.Write(BandpassCorrected.ToBigEndian());

            bw.Write(Curve.ToBigEndian());

            DetailsOrDesigner.Serialize(bw);
        }
    }
}
