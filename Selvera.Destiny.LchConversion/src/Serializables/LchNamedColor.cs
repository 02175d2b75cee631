using System.IO;

namespace Selvera.Destiny.LchConversion.Serializables
{
    public class LchNamedColor
    {
        public LchColor Color { get; internal set; }
        public LchString Name { get; internal set; }

        public LchNamedColor Copy()
        {
            return new LchNamedColor()
            {
                Color = this.Color.Copy(),
                Name = this.Name.Copy()
            };
        }

        public void Serialize(BinaryWriter bw)
        {
            this.Color.Serialize(bw);
            this.Name.Serialize(bw);
        }
    }
}
