using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Selvera.Destiny.LchConversion;
using Selvera.Destiny.LchConversion.MathUtils;
using Selvera.Destiny.LchConversion.Serializables;
using Xunit;

namespace Backend.Tests
{
    /// <summary>Selvera.Destiny.LchConversion: Generate on a tiny input, the ColorMath chain.</summary>
    public class LchConversionTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "lch_" + Guid.NewGuid().ToString("N"));
        private const int W = 5, H = 2;

        // smooth weighting functions, 360..780 nm; the white point is that of a perfect reflector
        private static readonly double[][] Weights = Enumerable.Range(0, 43).Select(i =>
        {
            double nm = 360 + 10 * i;
            Func<double, double, double> g = (mu, s) => Math.Exp(-Math.Pow((nm - mu) / s, 2));
            return new[] { g(600, 40) + 0.35 * g(450, 25), g(555, 45), 1.8 * g(450, 25) };
        }).ToArray();
        private static double[] White { get { return Enumerable.Range(0, 3).Select(c => 100 * Weights.Sum(w => w[c]) / Weights.Sum(w => w[1])).ToArray(); } }

        private static readonly float[] CurveA = Enumerable.Range(0, 31).Select(i => (float)(20 + 40 * Math.Exp(-Math.Pow((400 + 10 * i - 460) / 40.0, 2)))).ToArray();
        private static readonly float[] CurveB = Enumerable.Range(0, 31).Select(i => (float)(15 + 60 * Math.Exp(-Math.Pow((400 + 10 * i - 620) / 50.0, 2)))).ToArray();

        // pixel XYZ: RegionA is x >= 1, RegionB is x = 0; (1,0) and (2,0) share one colour
        private static double[] PixelXyz(int x, int y)
        {
            double[] w = White;
            double f = (x == 2 && y == 0) ? 0.3 : 0.2 + 0.1 * x + 0.05 * y;
            return new[] { w[0] * f, w[1] * (f + 0.02 * y), w[2] * f * 0.9 };
        }

        public LchConversionTests() { Directory.CreateDirectory(_dir); }
        public void Dispose() { Directory.Delete(_dir, true); }

        private static string F(double v) { return v.ToString("R", CultureInfo.InvariantCulture); }

        internal static byte[] Mat(string name, float[,] values, bool compressed)
        {
            // MAT level 5, class single; values[row, column], written column-major
            Func<int, byte[], byte[]> element = (type, data) =>
                BitConverter.GetBytes(type).Concat(BitConverter.GetBytes(data.Length)).Concat(data).Concat(new byte[(8 - data.Length % 8) % 8]).ToArray();
            int rows = values.GetLength(0), cols = values.GetLength(1);
            var data_ = new List<byte>();
            for (int c = 0; c < cols; c++) for (int r = 0; r < rows; r++) data_.AddRange(BitConverter.GetBytes(values[r, c]));
            byte[] body = element(6, BitConverter.GetBytes(7L)).Concat(element(5, BitConverter.GetBytes(rows).Concat(BitConverter.GetBytes(cols)).ToArray()))
                .Concat(element(1, Encoding.ASCII.GetBytes(name))).Concat(element(7, data_.ToArray())).ToArray();
            byte[] matrix = BitConverter.GetBytes(14).Concat(BitConverter.GetBytes(body.Length)).Concat(body).ToArray();
            if (compressed)
            {
                var z = new MemoryStream();
                z.WriteByte(0x78); z.WriteByte(0x9C);
                using (var deflate = new DeflateStream(z, CompressionMode.Compress, true)) deflate.Write(matrix, 0, matrix.Length);
                z.Write(new byte[4], 0, 4);   // adler32, not checked
                matrix = BitConverter.GetBytes(15).Concat(BitConverter.GetBytes((int)z.Length)).Concat(z.ToArray()).ToArray();
            }
            byte[] header = Encoding.ASCII.GetBytes("MATLAB 5.0 MAT-file".PadRight(116)).Concat(new byte[8]).Concat(new byte[] { 0, 1, (byte)'I', (byte)'M' }).ToArray();
            return header.Concat(matrix).ToArray();
        }

        private string WriteJob(string root, string job, bool withMaskB = true)
        {
            string dir = Path.Combine(root, job);
            Directory.CreateDirectory(dir);
            double[] white = White;
            var text = new StringBuilder("65\n1,1\n" + string.Join(",", white.Select(F)) + "\n");
            foreach (double[] w in Weights) text.Append(string.Join(",", w.Select(F)) + "\n");
            text.Append(W + "," + H + "\n");
            File.WriteAllText(Path.Combine(dir, "sampleXYZ.txt"), text.ToString());
            File.WriteAllText(Path.Combine(dir, "regions.csv"), "Name,Flag,a,b,c,d,e\n"
                + "RegionA,1," + string.Join(",", CurveA.Select(v => F(v))) + ",0,0\n"
                + "RegionB,1," + string.Join(",", CurveB.Select(v => F(v))) + ",0,0\n");
            for (int c = 0; c < 3; c++)
            {
                var values = new float[H, W];
                for (int x = 0; x < W; x++) for (int y = 0; y < H; y++) values[y, x] = (float)PixelXyz(x, y)[c];
                File.WriteAllBytes(Path.Combine(dir, "sampleXYZ_" + "XYZ"[c] + ".mat"), Mat("sampleXYZ_" + "XYZ"[c], values, c == 1));
            }
            Mask(Path.Combine(dir, "RegionA.png"), x => x >= 1);
            if (withMaskB) Mask(Path.Combine(dir, "RegionB.png"), x => x == 0);
            return dir;
        }

        private static void Mask(string file, Func<int, bool> inside)
        {
            using (var bmp = new Bitmap(W, H, PixelFormat.Format24bppRgb))
            {
                for (int x = 0; x < W; x++) for (int y = 0; y < H; y++) bmp.SetPixel(x, y, inside(x) ? Color.Black : Color.White);
                bmp.Save(file, ImageFormat.Png);
            }
        }

        // ---- independent colour maths ----
        private static double[] Lch(double[] xyz)
        {
            double[] w = White;
            Func<double, double> f = t => t > 0.008856 ? Math.Pow(t, 1.0 / 3) : 7.787 * t + 16.0 / 116;
            double L = 116 * f(xyz[1] / w[1]) - 16, a = 500 * (f(xyz[0] / w[0]) - f(xyz[1] / w[1])), b = 200 * (f(xyz[1] / w[1]) - f(xyz[2] / w[2]));
            return new[] { L, Math.Sqrt(a * a + b * b), Math.Atan2(b, a) };
        }

        private static double[] CurveXyz(float[] curve)
        {
            return Enumerable.Range(0, 3).Select(c => Enumerable.Range(0, 43).Sum(i => Weights[i][c] * curve[Math.Min(Math.Max(i - 4, 0), 30)]) / Weights.Sum(w => w[1])).ToArray();
        }

        // ---- the .lch layout (big-endian) ----
        private class Reader
        {
            private readonly byte[] _b; public int At;
            public Reader(byte[] b) { _b = b; }
            private byte[] Take(int n) { var r = _b.Skip(At).Take(n).Reverse().ToArray(); At += n; return r; }
            public uint U32() { return BitConverter.ToUInt32(Take(4), 0); }
            public ushort U16() { return BitConverter.ToUInt16(Take(2), 0); }
            public float F32() { return BitConverter.ToSingle(Take(4), 0); }
            public byte U8() { return _b[At++]; }
            public string Str() { uint n = U32(); string s = n == 0 ? "" : Encoding.ASCII.GetString(_b, At, (int)n - 1); At += (int)n; return s; }
        }

        private class Run { public float L, C, h; public int X, Y, Length; }
        private class Obj { public string Name; public int XOffset, YOffset; public float[] Curve, Lch, Bounds; public uint ColorCount, PixelCount, RunCount; public List<Run> Runs = new List<Run>(); }

        private static List<Obj> ReadLch(string file, out string imageName, out uint startX)
        {
            var r = new Reader(File.ReadAllBytes(file));
            Assert.Equal(0x00035DFBu, r.U32());
            Assert.Equal(7.0f, r.F32());
            imageName = r.Str();
            r.U16(); int count = r.U16(); r.U16(); r.U16(); r.U16(); startX = r.U32(); r.U32();
            var objects = new List<Obj>();
            for (int o = 0; o < count; o++)
            {
                var obj = new Obj();
                r.U16(); obj.Name = r.Str(); obj.XOffset = r.U16(); obj.YOffset = r.U16(); r.U16(); r.U16();
                r.U32(); r.U32(); r.U32(); Assert.Equal(400u, r.U32()); Assert.Equal(10u, r.U32()); uint points = r.U32(); r.U32(); r.U32(); r.U32(); r.U32();
                obj.Curve = Enumerable.Range(0, (int)points).Select(i => r.F32()).ToArray();
                r.Str(); r.U32(); r.Str();
                r.U32(); r.U32(); obj.Lch = new[] { r.F32(), r.F32(), r.F32() }; r.U32(); r.U32(); r.U32();
                r.U32(); r.U8(); r.U32(); r.U8(); r.U32(); r.F32(); r.U16();
                obj.ColorCount = r.U32(); obj.PixelCount = r.U32();
                obj.Bounds = new[] { r.F32(), r.F32(), r.F32(), r.F32() };
                r.U8(); r.F32(); r.F32(); r.U16(); r.U32(); r.U32(); r.U32(); obj.RunCount = r.U32(); r.U32(); r.U32();
                uint hues = r.U32();
                for (int h = 0; h < hues; h++)
                {
                    float hue = r.F32(); uint chromas = r.U32();
                    for (int c = 0; c < chromas; c++)
                    {
                        float chroma = r.F32(); uint lightnesses = r.U32();
                        for (int l = 0; l < lightnesses; l++)
                        {
                            float lightness = r.F32(); r.U16(); r.U16(); r.U16(); r.U32(); uint runs = r.U32();
                            for (int n = 0; n < runs; n++)
                                obj.Runs.Add(new Run { h = hue, C = chroma, L = lightness, X = r.U16(), Y = r.U16(), Length = r.U16() });
                        }
                    }
                }
                objects.Add(obj);
            }
            return objects;
        }

        [Fact]
        public void Generate_writes_one_lch_per_wanted_region_with_its_pixels_relative_to_the_curve()
        {
            string job = WriteJob(_dir, "sample1");
            Assert.True(new ImageGenerator(_dir, "regions.csv", "sampleXYZ.txt").Generate());
            Assert.Equal(new[] { "RegionA-65.lch", "RegionB-65.lch" }, Directory.GetFiles(job, "*.lch").Select(Path.GetFileName).OrderBy(n => n));

            string imageName;
            uint startX;
            List<Obj> objects = ReadLch(Path.Combine(job, "RegionA-65.lch"), out imageName, out startX);
            Assert.Equal("RegionA", imageName);
            Assert.Equal(new[] { "RegionA", "RegionB", "RegionA" }, objects.Select(o => o.Name));
            Obj a = objects[0];
            Assert.Equal(CurveA, a.Curve);
            Assert.Equal(1, a.XOffset);
            Assert.Equal(821 + 50, a.YOffset);
            Assert.Equal(0, objects[1].XOffset);

            double[] curve = Lch(CurveXyz(CurveA));
            Assert.Equal(curve[0], a.Lch[0], 2);
            Assert.Equal(curve[1], a.Lch[1], 2);
            Assert.Equal(curve[2], a.Lch[2], 3);

            // every pixel of the region, as offsets from the curve's LCh; (1,0) and (2,0) make one run
            var pixels = new List<Tuple<int, int, double[]>>();
            for (int x = 1; x < W; x++) for (int y = 0; y < H; y++)
                pixels.Add(Tuple.Create(x, y, Lch(PixelXyz(x, y).Select(v => Math.Round((double)(float)v, 1)).ToArray())));
            Assert.Equal(8u, a.PixelCount);
            Assert.Equal(7u, a.RunCount);
            Assert.Equal(7u, a.ColorCount);
            Assert.Equal(pixels.Min(p => p.Item3[0]) - curve[0], a.Bounds[0], 1);
            Assert.Equal(pixels.Max(p => p.Item3[0]) - curve[0], a.Bounds[1], 1);
            Assert.Equal(pixels.Min(p => p.Item3[1]) - curve[1], a.Bounds[2], 1);
            foreach (Run run in a.Runs)
            {
                var pixel = pixels.Single(p => p.Item1 == run.X + 1 && p.Item2 == run.Y);
                Assert.Equal(run.X == 0 && run.Y == 0 ? 2 : 1, run.Length);
                Assert.Equal(pixel.Item3[0] - curve[0], run.L, 2);
                Assert.Equal(pixel.Item3[1] - curve[1], run.C, 2);
                Assert.Equal(pixel.Item3[2] - curve[2], run.h, 2);
            }
            Assert.DoesNotContain(a.Runs, r => r.X == 1 && r.Y == 0);

            // offsets are relative to the image's start, the leftmost object
            Mask(Path.Combine(job, "RegionB.png"), x => x == 4);
            Assert.True(new ImageGenerator(_dir, "regions.csv", "sampleXYZ.txt").Generate());
            objects = ReadLch(Path.Combine(job, "RegionA-65.lch"), out imageName, out startX);
            Assert.Equal(1u, startX);
            Assert.Equal(new[] { 0, 3, 0 }, objects.Select(o => o.XOffset));

            // a region with no pixels is an object without runs
            Mask(Path.Combine(job, "RegionB.png"), x => false);
            Assert.True(new ImageGenerator(_dir, "regions.csv", "sampleXYZ.txt").Generate());
            objects = ReadLch(Path.Combine(job, "RegionA-65.lch"), out imageName, out startX);
            Assert.Equal(new[] { "RegionA", "RegionB", "RegionA" }, objects.Select(o => o.Name));
            Assert.Empty(objects[1].Runs);
            Assert.Equal(7, objects[2].Runs.Count);
        }

        [Fact]
        public void A_color_map_sorts_by_hue_with_empty_slots_last_and_an_image_copy_keeps_its_objects()
        {
            var map = new Selvera.Destiny.LchConversion.Map.ColorMap(6, 2, 3);
            map.AddPixel(new Lch { L = 50, C = 10, h = 0.3f }, 0, 0);
            map.AddPixel(new Lch { L = 50, C = 10, h = 0.2f }, 0, 2);
            map.AddPixel(new Lch { L = 50, C = 10, h = 0.1f }, 1, 1);
            map.Sort();
            Assert.Equal(new float?[] { 0.1f, 0.2f, 0.3f, null, null, null }, map.Pixels.Select(p => p == null ? (float?)null : p.LCh.h));

            LchImage image = LchImage.Create("image");
            foreach (string name in new[] { "first", "second", "third" })
            {
                var objectMap = new Selvera.Destiny.LchConversion.Map.ColorMap(1, 1, 1);
                objectMap.AddPixel(new Lch { L = 50, C = 10, h = 10 }, 0, 0);
                image.InstallObject(LchObject.Create(objectMap, name, 1, 1));
            }
            LchImage copy = image.Copy();
            Assert.Equal(3, copy.Header.ObjectCount);
            Assert.Equal(image.Header.NextObjectId, copy.Header.NextObjectId);
            Assert.Equal(image.Objects.Select(o => o.Header.ObjectId), copy.Objects.Select(o => o.Header.ObjectId));
            Assert.Equal(image.Objects.Select(o => o.Header.ObjectName.Value), copy.Objects.Select(o => o.Header.ObjectName.Value));
        }

        [Fact]
        public void Generate_writes_to_the_target_root_and_fails_on_missing_or_malformed_input()
        {
            string source = Path.Combine(_dir, "source"), target = Path.Combine(_dir, "target");
            WriteJob(source, "job1");
            Assert.True(new ImageGenerator(source, target, "regions.csv", "sampleXYZ.txt").Generate());
            Assert.True(File.Exists(Path.Combine(target, "job1", "RegionB-65.lch")));
            Assert.Empty(Directory.GetFiles(Path.Combine(source, "job1"), "*.lch"));

            string noMask = Path.Combine(_dir, "nomask");
            WriteJob(noMask, "job2", withMaskB: false);
            Assert.False(new ImageGenerator(noMask, "regions.csv", "sampleXYZ.txt").Generate());

            string noSample = Path.Combine(_dir, "nosample");
            File.Delete(Path.Combine(WriteJob(noSample, "job3"), "sampleXYZ.txt"));
            Assert.False(new ImageGenerator(noSample, "regions.csv", "sampleXYZ.txt").Generate());

            string badSize = Path.Combine(_dir, "badsize");
            string sample = Path.Combine(WriteJob(badSize, "job4"), "sampleXYZ.txt");
            File.WriteAllText(sample, File.ReadAllText(sample).Replace("\n" + W + "," + H + "\n", "\n7,x\n"));
            Assert.False(new ImageGenerator(badSize, "regions.csv", "sampleXYZ.txt").Generate());
        }

        [Fact]
        public void ColorMath_turns_a_curve_into_XYZ_Lab_and_LCh()
        {
            string job = WriteJob(_dir, "weights");
            using (var sr = new StreamReader(Path.Combine(job, "sampleXYZ.txt")))
            {
                sr.ReadLine(); sr.ReadLine();
                Assert.True(ColorMath.LoadWeightingFunctions(sr));
            }
            Xyz xyz = ColorReflectanceData.Create(400, 10, SpectralDataKind.Measured, CurveB).ToXyz();
            double[] expected = CurveXyz(CurveB);
            Assert.Equal(expected[0], xyz.X, 3);
            Assert.Equal(expected[2], xyz.Z, 3);
            Lch lch = xyz.ToLab().ToLch();
            double[] lchExpected = Lch(expected);
            Assert.Equal(lchExpected[0], lch.L, 3);
            Assert.Equal(lchExpected[1], lch.C, 3);
            Assert.Equal(lchExpected[2], lch.h, 3);

            Lch grey = ColorReflectanceData.Create(400, 10, SpectralDataKind.Measured, Enumerable.Repeat(50f, 31).ToArray()).ToXyz().ToLab().ToLch();
            Assert.Equal(76.069f, grey.L, 2);
            Assert.Equal(0f, grey.C, 3);

            Rgb rgb = new Rgb { R = 200, G = 120, B = 40 }.ToXyz().ToRgb();
            Assert.Equal(new[] { 200, 120, 40 }, new int[] { rgb.R, rgb.G, rgb.B });
        }
    }
}
