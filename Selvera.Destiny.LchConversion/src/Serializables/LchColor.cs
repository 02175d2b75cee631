using System;
using System.IO;
using System.IO.Compression;
using System.Drawing;

namespace Selvera.Destiny.LchConversion.Serializables
{
    public class LchColor
    {
        /// <summary>
        /// Adds color descriptor information to binary format as defined
        /// by the Lch Matlab Spec.
        /// </summary>
        public LchColorHeader Header { get; internal set; }

        /// <summary>
        /// Appends Current Color Type to serialized Lch binary as defined by
        /// the Lch Matlab Spec.
        /// </summary>
        public LchColorData Data { get; internal set; }

        /// <summary>
        /// Appends informaton from the attributes associated with the color. Includes 
        ///  mask name, date of measurement, etc.
        /// </summary>
        public AttributeData Attributes { get; internal set; }

        public LchColor Copy()
        {
            return new LchColor()
            {
                Header = this.Header.Copy(),
                Data = this.Data.Copy(),
                Attributes = this.Attributes.Copy()
            };
        }

        public void Serialize(BinaryWriter bw)
        {
            this.Header.Serialize(bw);
            this.Data.Serialize(bw);
            this.Attributes.Serialize(bw);
        }

        /// <summary>
        /// Makes a named color of the path associated with the segments of the image.
        ///  If the name is not set, it simply sets the name to empty.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public LchNamedColor ToNamedColor(string name = null)
        {
            return new LchNamedColor()
            {
                Color = this,
                Name = new LchString(name)
            };
        }
    }
}
