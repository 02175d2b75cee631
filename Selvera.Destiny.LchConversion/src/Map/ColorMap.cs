using System;
using System.Linq;
using Selvera.Destiny.LchConversion.MathUtils;

namespace Selvera.Destiny.LchConversion.Map
{
  public class ColorMap
	{
		// All active pixels in the map
		public ColorMapPixel[] Pixels;

		public int Width;
		public int Height;

		public UInt16 MinX;
		public UInt16 MinY;
		public UInt16 MaxX;
		public UInt16 MaxY;

		public float MinL;
		public float MinC;
		public float MaxL;
		public float MaxC;

		// The number of active pixels in the map
		public uint PixelCount { get; internal set; }

		// Indicates if the Pixels have been sorted
		public bool IsSorted { get; private set; }

		public ColorMap(int maxPixels, int width, int height)
    {
			Pixels = new ColorMapPixel[maxPixels];

			Width = width;
			Height = height;
    }

		#region Sorting
		public void Sort()
		{
			if (!IsSorted) {
				Array.Sort(Pixels, new Comparison<ColorMapPixel>(ComparePixels));
				IsSorted = true;
			}
		}
		#endregion

		#region Adding pixels to the collection
		public void AddPixel(Rgb rgb, UInt16 x, UInt16 y, UInt16 runLength = 1)
    {
      AddPixel(ColorMath.ToXyz(rgb).ToLab().ToLch(), rgb, x, y, runLength);
		}

		public void AddPixel(Lch lch, UInt16 x, UInt16 y, UInt16 runLength = 1)
		{
			AddPixel(lch, new Rgb() { R = 0, G = 0, B = 0 }, x, y, runLength);
    }

    public void AddPixel(Xyz XYZ, UInt16 x, UInt16 y, UInt16 runLength = 1)
    {
        AddPixel(XYZ.ToLab().ToLch(), new Rgb() { R = 0, G = 0, B = 0 }, x, y, runLength);
    }

    private void AddPixel(Lch lch, Rgb rgb, UInt16 x, UInt16 y, UInt16 runLength)
		{
			ColorMapPixel current = new ColorMapPixel();
			Lch currentLCh = new Lch() { L = lch.L, C = lch.C, h = lch.h };
      int index = x * Height + y;

			// Don't need to ensure the LCh values of the added pixel stand up to scrutiny if silly values are going in.
			currentLCh.h = currentLCh.h.WrapHue();
      currentLCh.L = (float)Math.Round(currentLCh.L, 3);
      currentLCh.C = (float)Math.Round(currentLCh.C, 3);
      currentLCh.h = (float)Math.Round(currentLCh.h, 3);

      current.LCh = currentLCh;
			current.RGB = rgb;
			current.StartX = x;
			current.StartY = y;
			current.RunLength = runLength;

			Pixels[index] = current;
			
			// New Map
			if (PixelCount++ == 0) {
				MinX = MaxX = x;
				MinY = MaxY = y;

				MinL = MaxL = lch.L;
				MinC = MaxC = lch.C;
				return;
			}

			// Compare Other Pixel
			MinX = Math.Min(MinX, x);
			MaxX = Math.Max(MaxX, (UInt16)(x + runLength - 1));
			MinY = Math.Min(MinY, y);
			MaxY = Math.Max(MaxY, y);

			MinL = Math.Min(MinL, currentLCh.L);
			MaxL = Math.Max(MaxL, currentLCh.L);
			MinC = Math.Min(MinC, currentLCh.C);
			MaxC = Math.Max(MaxC, currentLCh.C);
		}
		#endregion

		#region Sorting Helpers
		// Pixels are sorted by hue first, then chroma, lightness and position.
		private int ComparePixels(ColorMapPixel a, ColorMapPixel b)
		{
			// Empty slots sort last.
			if (a == null || b == null)
				return a == b ? 0 : (a == null ? 1 : -1);

			if (a.LCh.h > b.LCh.h)
				return 1;
			if (a.LCh.h < b.LCh.h)
				return -1;
			if (a.LCh.C > b.LCh.C)
				return 1;
			if (a.LCh.C < b.LCh.C)
				return -1;
			if (a.LCh.L > b.LCh.L)
				return 1;
			if (a.LCh.L < b.LCh.L)
				return -1;
			if (a.StartY > b.StartY)
				return 1;
			if (a.StartY < b.StartY)
				return -1;
			if (a.StartX > b.StartX)
				return 1;
			if (a.StartX < b.StartX)
				return -1;

			return 0;
		}
		#endregion
	}
}
