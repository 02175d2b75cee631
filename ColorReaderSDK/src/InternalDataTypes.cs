/*
 * Mutable value types passed between the conversion steps: tristimulus values with chromaticity x
 * and y, and L*a*b* with chroma C and hue h in degrees.
 */
namespace ColorReaderSDK
{
    #region internal data types
    internal struct XYZxy
    {
        internal float X { get; set; }
        internal float Y { get; set; }
        internal float Z { get; set; }
        internal float x { get; set; }
        internal float y { get; set; }
    }
    internal struct CIELabCh
    {
        internal float L { get; set; }
        internal float a { get; set; }
        internal float b { get; set; }
        internal float C { get; set; }
        internal float h { get; set; }
    }
    #endregion
}
