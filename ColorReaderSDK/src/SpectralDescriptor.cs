/*
 * Plain value struct holding three integer spectral band settings.
 */
namespace ColorReaderSDK
{
    public struct SpectralDescriptor 
    {
        public int SpectralBandStart { get; set; }
        public int SpectralBandWidth { get; set; }
        public int SpectralBands { get; set; }
    }
}
