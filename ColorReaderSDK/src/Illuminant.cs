/*
 * Describes an illuminant-observer table: X, Y and Z weights sampled from StartingWaveLength in
 * StepOfWaveLength steps, plus the white point. TvSum packs that white point into a new XYZxy on
 * each read, and the L*a*b* conversions use it as the reference white.
 */
using System;
namespace ColorReaderSDK
{ 
    internal class Illuminant
    {
        internal eIlluminantObserver IlluminantObserver { get; set; }
        internal UInt16 StartingWaveLength { get; set; }
        internal byte StepOfWaveLength { get; set; }
        internal UInt16 NumberOfPoints { get; set; }
        internal float[] XValues { get; set; }
        internal float[] YValues { get; set; }
        internal float[] ZValues { get; set; }
        internal float X0 { get; set; }
        internal float Y0 { get; set; }
        internal float Z0 { get; set; }
        internal float x0 { get; set; }
        internal float y0 { get; set; }
        internal XYZxy TvSum { get { return new XYZxy() { Y = Y0, Z = Z0, X = X0, x = x0, y = y0 }; } }
    }
}
