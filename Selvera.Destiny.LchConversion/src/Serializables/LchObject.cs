/*
 * Bakes a ColorMap into a color object: the map's pixels are filtered and sorted, a header is
 * built from the map's bounds and ranges, the pixels are grouped into a hue, chroma and lightness
 * tree whose leaves hold pixel runs, and the hue span is derived. Create must keep this order,
 * because InstallColors relies on the sorted pixels and the header's offsets, and
 * ResetHueBoundaries relies on the hue order. SetBaseColor moves the base color while keeping each
 * pixel's color, and Serialize writes the header and then the tree.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;

using Selvera.Destiny.LchConversion.Map;
using Selvera.Destiny.LchConversion.MathUtils;

namespace Selvera.Destiny.LchConversion.Serializables
{
	// Basic information shared by each color object item.
	public class LchObject // LchImageObjectData
	{
		#region Create from a populated ColorMap
		public static LchObject Create(ColorMap map, String name, int illuminant, int observer) // LchImageObjectDataBakerWithRun
		{
			var obj = new LchObject();

			// Empty slots of the map are dropped and PixelCount is reset to the real number of
			// pixels, so the walks in InstallColors never meet a null.
			if (map.Pixels.Any(px => px == null))
        map.Pixels = map.Pixels.Where(px => px != null).ToArray();

      // Modifies the map
			map.PixelCount = (uint)map.Pixels.Length;
			// The sort orders pixels by hue, chroma, lightness, then row and column, which puts
			// pixels of one color together and, within a color, the runs of a row in left-to-right
			// order.
			map.Sort();

			obj.Header = CreateHeader(map, name, illuminant, observer);
			obj.InstallColors(map);
			obj.Header.FoundHueBoundaries = obj.ResetHueBoundaries();
			return obj;
		}

		private static LchObjectHeader CreateHeader(ColorMap map, String name, int illuminant, int observer)
		{
			var header = new LchObjectHeader();

			// Image object header information:
			var objName = new LchString(name);
			// The object's origin is the top-left corner of the map's bounding box; pixel runs
			// store their positions relative to it.
			var xOffset = map.MinX;
			var yOffset = map.MinY;

			UInt16 width, height;
			#region Width and Height
			if (map.MinX > map.MaxX) {
				width = 0;
			} else {
				width = (UInt16)(map.MaxX - map.MinX + 1);    // Width is the distance from the starting point to the end point
			}
			if (map.MinY > map.MaxY) {
				height = 0;
			} else {
				height = (UInt16)(map.MaxY - map.MinY + 1);
			}
			#endregion

      #region Curve Data Override - square curve into the Object Height and Width fields
      width = 821;
      height = 821;
      #endregion

      #region Curve Data
      float[] valsOverride = new float[35];
      for (int i = 0; i < valsOverride.Length; i++) valsOverride[i] = 50.0f;

      var curveData = ColorReflectanceData.CreateColor(360, 10, SpectralDataKind.Measured, valsOverride).ToNamedColor(null);
      #endregion
		
			#region Speculative Generation
			// The base color starts at zero L, C and h, so the offsets that InstallColors stores
			// equal the absolute LCh values until SetBaseColor moves the base.
			var meanColor = LchPointData.CreateColor(new Lch() { L = 0.0f, C = 0.0f, h = 0.0f }, illuminant, observer);
			#endregion

			// These values _should_ be populated _as_ the objects array is constructed.
			var colorCount = 0u;
			// colorCount and pixelCount are set later by InstallColors, and the zero hue range
			// here is replaced by ResetHueBoundaries.
			var pixelCount = 0u;
			var minLightness = map.MinL;
			var maxLightness = map.MaxL;
			var minChroma = map.MinC;
			var maxChroma = map.MaxC;
			var foundHueBoundaries = false;
			var minHue = 0.0f;
			var maxHue = 0.0f;

			// Milliseconds since local midnight stay below 86,400,000 and so fit in the unsigned
			// 32-bit field.
			var msecsSinceMidnight = (long)DateTime.Now.TimeOfDay.TotalMilliseconds;
			var timeOfLastCalibration = (uint)msecsSinceMidnight;
			var machineOfLastCalibration = 0;

			// Compound values that are calculated after the objects array is constructed.
			uint compoundLightnessCount = 0;
			uint compoundChromaCount = 0;
			uint compoundHueCount = 0;
			uint compoundRunCount = 0;

			#region Object Header Object Creation
			header.ObjectName = objName;
      header.XOffset = xOffset;
      header.YOffset = yOffset;
      header.Width = width;
      header.Height = height;
      header.Curve = curveData;
      header.Lch = meanColor;
      header.ColorCount = colorCount;
      header.PixelCount = pixelCount;
      header.MinLightness = minLightness;
      header.MaxLightness = maxLightness;
			header.MinChroma = minChroma;
			header.MaxChroma = maxChroma;
			header.MinHue = minHue;
			header.MaxHue = maxHue;
			header.FoundHueBoundaries = foundHueBoundaries;
			header.TimeOfLastCalibration = timeOfLastCalibration;
			header.MachineOfLastCalibration = machineOfLastCalibration;

			header.CompoundLightnessCount = compoundLightnessCount;
			header.CompoundChromaCount = compoundChromaCount;
			header.CompoundHueCount = compoundHueCount;
			header.CompoundRunCount = compoundRunCount;
			#endregion

			return header;
		}
		#endregion

		public LchObjectHeader Header { get; internal set; }
    
    public UInt32 HueCount { get { return Hues == null ? 0 : (UInt32)Hues.Length; } }
    public LchObjectHue[] Hues { get; internal set; }

    public LchObject Copy()
    {
      return new LchObject()
      {
        Header = Header.Copy(),
        Hues = Hues
      };
    }

    public void SetBaseColor(ColorReflectanceData curve, int illuminant, int observer)
    {
      // The cast holds for headers built by CreateHeader, whose color data is an LchPointData.
      var lch = (LchPointData)Header.Lch.Data;
      var newLch = ColorMath.ToXyz(curve).ToLab().ToLch();

      // Each delta is the old base minus the new base; adding it to every offset keeps base plus
      // offset, the actual color, unchanged. Example: base hue 0 and a hue offset of 1.2 with a
      // new base hue of 0.5 give an offset of 0.7, and 0.5 + 0.7 is still 1.2.
      var deltaL = lch.LCh.L - newLch.L;
      var deltaC = lch.LCh.C - newLch.C;
      var deltaH = lch.LCh.h - newLch.h;

      // First apply the deltas to the individual pixels of the image...
      for (int i = 0; i < HueCount; i++) {
        var hue = Hues[i];
        hue.OffsetFromBaseHue += deltaH;

        for (int j = 0; j < hue.ChromaCount; j++) {
          var chroma = hue.Chromas[j];
          chroma.OffsetFromBaseChroma += deltaC;

          for (int k = 0; k < chroma.LightnessCount; k++) {
            chroma.Lightnesses[k].OffsetFromBaseLightness += deltaL;
          }
        }
      }

      // Second, apply the deltas to the mean and range details of the LchImageMapInfo
      Header.Curve.Color.Data = curve;
      Header.Lch.Data = LchPointData.Create(newLch, illuminant, observer);
      Header.MinHue += deltaH;
      Header.MaxHue += deltaH;
      Header.MinChroma += deltaC;
      Header.MaxChroma += deltaC;
      Header.MinLightness += deltaL;
      Header.MaxLightness += deltaL;
    }

    public void Serialize(BinaryWriter bw)
    {
      // An object whose colors were never installed writes no bytes at all, not even its header.
      if (Hues == null)
        return;

      Header.Serialize(bw);
      bw.Write(HueCount.ToBigEndian());	// uint32

      foreach (var hue in Hues) {
        hue.Serialize(bw);
      }
    }

		private void InstallColors(ColorMap map)
		{
			#region No pixels means there are NO colors to map.
			if (map.Pixels.Length < 1) {
        Hues = new LchObjectHue[0];   // still written, as a header with no hues
        return;
      }
			#endregion

			#region OK -- lets bake the pipo objects
			// First pass: walk the sorted pixels and build a list of hues, each a list of chromas,
			// each holding one (pixel total, run count) tuple per distinct lightness. Colors are
			// compared with the FloatMath tolerance, not exactly.
			var hues = new System.Collections.Generic.List<System.Collections.Generic.List<System.Collections.Generic.List<Tuple<int, int>>>>();
      var curHue = new System.Collections.Generic.List<System.Collections.Generic.List<Tuple<int, int>>>();
			var chromas = new System.Collections.Generic.List<Tuple<int, int>>();

			var currentRunLength = (int)map.Pixels[0].RunLength;
			var currentLightnessIndex = 1;
			ColorMapPixel last = map.Pixels[0];
			ColorMapPixel current;

      ColorMapPixel prev = last;
			for (var i = 1; i < map.PixelCount; i++) {
				// Here current is the previously visited pixel and last the one just read; prev is
				// the run that the newly read pixel may be appended to.
				current = last;
        last = map.Pixels[i];

        // The nested checks find the first component that changed: a new lightness closes the
        // current tuple, a new chroma also closes the chroma list, and a new hue closes the hue
        // list as well.
        if (last.LCh.h.IsEqual(current.LCh.h)) {
          if (last.LCh.C.IsEqual(current.LCh.C)) {
            if (last.LCh.L.IsEqual(current.LCh.L)) {
              currentRunLength += last.RunLength;
              // last row start y == pixel end X
              if (last.StartY == prev.StartY && last.StartX == (prev.StartX + prev.RunLength) && (last.RunLength + prev.RunLength) < UInt16.MaxValue) {
                prev.RunLength += last.RunLength;
                last.RunLength = 0;
              } else {
                currentLightnessIndex++;
                prev = last;
              }
            } else {
              chromas.Add(Tuple.Create(currentRunLength, currentLightnessIndex));
              currentRunLength = last.RunLength;
							currentLightnessIndex = 1;
              prev = last;
            }

          } else {
            chromas.Add(Tuple.Create(currentRunLength, currentLightnessIndex));
            currentRunLength = last.RunLength;
						currentLightnessIndex = 1;
            curHue.Add(chromas);
            chromas = new List<Tuple<int, int>>();
            prev = last;
          }

        } else {
          chromas.Add(Tuple.Create(currentRunLength, currentLightnessIndex));
          currentRunLength = last.RunLength;
					currentLightnessIndex = 1;
          curHue.Add(chromas);
          chromas = new List<Tuple<int, int>>();
          hues.Add(curHue);
          curHue = new List<List<Tuple<int, int>>>();
          prev = last;
        }
      }

      // The loop closes a group only when the next color differs, so the final tuple, chroma list
      // and hue list are closed here.
      chromas.Add(Tuple.Create(currentRunLength, currentLightnessIndex));
      curHue.Add(chromas);
      hues.Add(curHue);

      var hueCount = hues.Count;
      var chromaCount = 0;
      var lightnessCount = 0;
      var pixelRunCount = 0;
      var pixelCount = 0;
      // The second pass walks the same sorted array again with imageIndex, following the counts
      // from the first pass, and takes each hue, chroma and lightness value from the pixel it has
      // reached when that level is created.
      var imageIndex = 0; // map.Pixels is sorted as the object is constructed.
      
      Hues = new LchObjectHue[hueCount];

			last = map.Pixels[imageIndex];
			for (var h = 0; h < hueCount; h++) {
        var chromaCountPerHue = hues[h].Count;
        var hue = new LchObjectHue()
        {
          OffsetFromBaseHue = last.LCh.h,
          Chromas = new LchObjectChroma[chromaCountPerHue]
        };

        for (int c = 0; c < chromaCountPerHue; c++) {
					var chroma = hues[h][c].Count;
					var chr = new LchObjectChroma()
					{
						OffsetFromBaseChroma = last.LCh.C,
						Lightnesses = new LchObjectLightness[chroma]
					};

					for (int l = 0; l < chroma; l++) {
						var lightnessAndCount = hues[h][c][l];
            var lightness = new LchObjectLightness()
            {
              OffsetFromBaseLightness = last.LCh.L,
              R = last.RGB.R,
              G = last.RGB.G,
              B = last.RGB.B,
              PixelRuns = new LchObjectPixelRun[lightnessAndCount.Item2]
            };

						for (int r = 0; r < lightnessAndCount.Item2; r++) {
							var run = new LchObjectPixelRun()
							{
								PixelOffsetX = (UInt16)(last.StartX - Header.XOffset),
								PixelOffsetY = (UInt16)(last.StartY - Header.YOffset),
								RunLength = last.RunLength
							};

              var success = false;
							// The loop advances at least once and then keeps skipping pixels whose
							// run was merged away (length zero), so the next run starts at a real
							// run; at the end of the array it stops on the last pixel.
							while (last.RunLength == 0 || !success) {
								if (++imageIndex >= map.PixelCount) {
									break;
								}

								last = map.Pixels[imageIndex];
                success = true;
							}

							lightness.PixelRuns[r] = run;
              pixelCount += run.RunLength;   // number of pixels in this run equal its run length
              pixelRunCount += 1;
            }

            chr.Lightnesses[l] = lightness;
						lightnessCount += 1;
					}

          hue.Chromas[c] = chr;
          chromaCount += 1;
        }
        
        Hues[h] = hue;
			}

			Header.CompoundHueCount = (uint)hueCount;
			Header.CompoundChromaCount = (uint)chromaCount;
			Header.CompoundLightnessCount = (uint)lightnessCount;
      Header.ColorCount = Header.CompoundLightnessCount;
      Header.PixelCount = (uint)pixelCount;
      Header.CompoundRunCount = (uint)pixelRunCount;
			#endregion
		}

		/// <summary>
		/// Finds the largest gap between neighbouring hues of the sorted hue list, including the
		/// wrap-around gap from the last hue to the first plus 2π. The hue after the gap becomes
		/// MinHue and the hue before it becomes MaxHue, so the occupied arc runs from MinHue
		/// forward to MaxHue.
		/// </summary>
		private Boolean ResetHueBoundaries()
		{
			float currentHue = 0.0f;
			float previousHue = 0.0f;

			float currentDistance = 0.0f;
			float maxDistance = 0.0f;
			float maxHue = 0.0f;
			float minHue = 0.0f;

			if (HueCount < 1) {
				// Degenerate case:  nothing was baked into the object.
				return true;
			}

			for (var i = 0; i < HueCount - 1; i++) {
				previousHue = Hues[i].OffsetFromBaseHue;
				currentHue = Hues[i + 1].OffsetFromBaseHue;
				currentDistance = currentHue - previousHue;

				if (currentDistance > maxDistance) {
					maxHue = previousHue;
					minHue = currentHue;
					maxDistance = currentDistance;
				}
			}
			
			// Don't compare pixel->pixel, we also want beginning -> end distance checked.
			previousHue = Hues[HueCount - 1].OffsetFromBaseHue;
			currentHue = Hues[0].OffsetFromBaseHue;
			// Example: hues 0.1, 0.2 and 3.0 have gaps of 0.1 and 2.8, and the wrap gap 2π + 0.1 −
			// 3.0 ≈ 3.38 is larger, so MinHue is 0.1 and MaxHue is 3.0. With a single hue the loop
			// does nothing and MinHue equals MaxHue.
			currentDistance = (float)(2 * System.Math.PI) + currentHue - previousHue;

			if (currentDistance > maxDistance) {
				maxHue = previousHue;
				minHue = currentHue;
			}
			
			Header.MinHue = minHue;
			Header.MaxHue = maxHue;

			return true;
		}
	}
}
