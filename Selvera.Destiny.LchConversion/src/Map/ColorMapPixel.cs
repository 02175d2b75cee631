using System;

namespace Selvera.Destiny.LchConversion.Map
{
  public class ColorMapPixel
  {
    // Lch for a given pixel
    public Lch LCh;

    // Rgb for a given pixel (optional)
    public Rgb RGB;

    // Only required for sorting the array
    public UInt16 StartX;
    public UInt16 StartY;
    public UInt16 RunLength;  // Number of pixels included != lightness count

    public ColorMapPixel()
    {
    }
  }
}
