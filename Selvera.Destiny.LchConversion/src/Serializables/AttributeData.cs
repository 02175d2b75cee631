using System.IO;

namespace Selvera.Destiny.LchConversion.Serializables
{
    public abstract class AttributeData
    {
        public abstract AttributeData Copy();
        public abstract void Serialize(BinaryWriter bw);
    }

    public class EmptyAttributeData : AttributeData
    {
        public override AttributeData Copy()
        {
            return new EmptyAttributeData();
        }

        public override void Serialize(BinaryWriter bw)
        {
            bw.Write(0);
        }
    }
}
