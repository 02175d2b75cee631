using System.IO;

using Selvera.Destiny.LchConversion.MathUtils;

namespace Selvera.Destiny.LchConversion.Serializables
{
    public class LchColorHeader
    {
        public uint ColorVersion => 5001;
        public ColorDescriptor ColorKind { get; internal set; }

        public LchColorHeader Copy()
        {
            return new LchColorHeader() { ColorKind = ColorKind };
        }

        public void Serialize(BinaryWriter bw)
        {
            bw.Write(ColorVersion.ToBigEndian());
            bw.Write(((uint)ColorKind).ToBigEndian());
        }
    }
}
