using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Text.RegularExpressions;
using System.IO.Ports;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

using Selvera.Destiny.LchConversion.MathUtils;
using Selvera.Destiny.LchConversion.Serializables;
using Selvera.Destiny.LchConversion.Map;


namespace Selvera.Destiny.LchConversion
{
    public class ImageGenerator
    {
        private string _sourceRootPath;
        private string _targetRootPath;
        private string _csvName;
        private string _sampleXYZName;
        private RegionInfo[] _regions;
        private LchObject[] _objects;
        private ImageReader _imgReader;
        private string path;
        private bool success;
        private int illumiantId;

        public ImageGenerator(string rootPath, string csvName, string sampleXYZName)
        {
            _sourceRootPath = rootPath;
            _targetRootPath = rootPath;
            _csvName = csvName;
            _sampleXYZName = sampleXYZName;
        }

        public ImageGenerator(string sourceRootPath, string targetRootPath, string csvName, string sampleXYZName)
        {
            _sourceRootPath = sourceRootPath;
            _targetRootPath = targetRootPath;
            _csvName = csvName;
            _sampleXYZName = sampleXYZName;
        }

        private static Assembly MyResolveEventHandler(object sender, ResolveEventArgs args)
        {
            Assembly current = Assembly.GetExecutingAssembly();

            string assemblyName = args.Name;

            if (args.Name.Contains(","))
            {
                assemblyName = assemblyName.Substring(0, assemblyName.IndexOf(",")).Trim();
            }

            if (assemblyName.ToLower().Contains(".resources"))
            {
                return null;
            }

            assemblyName += ".dll";


            string currentLocation = Path.GetDirectoryName(current.Location);

            string assemblyPath = Path.Combine(currentLocation, assemblyName);

            return Assembly.LoadFile(assemblyPath);
        }

        public bool Generate()
        {
            try
            {

                string rootPath = _sourceRootPath;
                string targetRootPath = _targetRootPath;
                string[] directories = Directory.GetDirectories(rootPath);
                foreach (string directory in directories)
                {
                    _sourceRootPath = directory;
                    _targetRootPath = Path.Combine(targetRootPath, Path.GetFileName(directory));

                    success = false;
                    GenerateFolder();

                    if (!success)
                    {
                        break;
                    }
                }
            }
            catch (Exception ex)
            {

            }

            return success;
        }
            
        private bool GenerateFolder()
        {
            success = false;

            path = Path.Combine(_sourceRootPath, _sampleXYZName);

            if (!File.Exists(path))
            {
                return false;
            }

            ResolveEventHandler eventHandler = new ResolveEventHandler(MyResolveEventHandler);
            AppDomain.CurrentDomain.AssemblyResolve += eventHandler;
            GenerateImages(null);
            AppDomain.CurrentDomain.AssemblyResolve -= eventHandler;

            return success;
        }

        private void GenerateImages(object status)
        {
            try
            {
                using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    using (StreamReader sr = new StreamReader(fs))
                    {
                        // Read cie standards (illuminantNum, observerNum)
                        NumberStyles styles = NumberStyles.Integer;
                        CultureInfo provider = CultureInfo.InvariantCulture;
                        bool flag = int.TryParse(sr.ReadLine(), styles, provider, out illumiantId);
                        string[] cieSpecs = sr.ReadLine().Split(',');

                        // Get CIE standards (illuminant, observer)
                        int illuminant = 0;
                        int observer = 0;
                        flag &= int.TryParse(cieSpecs[0], styles, provider, out illuminant);
                        flag &= int.TryParse(cieSpecs[1], styles, provider, out observer);
                        if (!flag)
                        {
                            return;
                        }

                        // Load ColorMath Weighting functions for current illuminant and observer
                        success = ColorMath.LoadWeightingFunctions(sr);

                        // Load dimensions to configure loading of mask files
                        string[] dimStrings = sr.ReadLine().Split(',');
                        int width = 0, height = 0;
                        flag = int.TryParse(dimStrings[0], styles, provider, out width);
                        flag &= int.TryParse(dimStrings[1], styles, provider, out height);
                        if (!flag)
                        {
                            success = false;
                            return;
                        }

                        // Load sample info from csv file
                        success &= ReadSampleCsv();

                        // Load mask files to generate map information.
                        success &= ReadImageRegions(width, height);

                        // Generate map data and calculate rgb and cielab
                        success &= GenerateObjects(sr, illuminant, observer, path);

                        // Apply curves to ColoringObjects to calculate rgb and cielab values.
                        success &= ApplyCurves(illuminant, observer);
                    }
                }


                if (!success)
                {
                    return;
                }

                // Create directory if it does not exist.
                if (!Directory.Exists(_targetRootPath))
                {
                    Directory.CreateDirectory(_targetRootPath);
                }


                // WriteToFiles
                List<LchImage> lchImages = new List<LchImage>();
                ushort y_offset = 0;
                int cnt = 0;
                for (int i = 0; i < _regions.Length; i++)
                {
                    if (_regions[i].IsWantedAsSample)
                    {
                        string imgName = Regex.Replace(_regions[i].Name, @"[/]", "-");
                        lchImages.Add(LchImage.Create(imgName));

                        foreach (var obj in _objects)
                        {
                            lchImages[cnt].InstallObject(obj);
                        }

                        if (y_offset == 0)
                        {
                            y_offset = (ushort)(lchImages[0].Header.ImageHeight + 50);
                        }

                        var sampleObject = _objects[i].Copy();
                        sampleObject.Header.YOffset += y_offset;

                        lchImages[cnt].InstallObject(sampleObject);

                        using (FileStream fs = new FileStream(Path.Combine(_targetRootPath, _regions[i].Name + "-" + illumiantId.ToString() + ".lch"), FileMode.Create))
                        {
                            lchImages[cnt++].WriteToStream(fs);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                success = false;
            }
        }

        private bool ReadSampleCsv()
        {
            List<RegionInfo> regions = new List<RegionInfo>();
            string csvPath = Path.Combine(_sourceRootPath, _csvName);

            if (!File.Exists(csvPath))
            {
                return false;
            }


            using (FileStream fs = new FileStream(csvPath, FileMode.Open, FileAccess.Read))
            {
                using (StreamReader sr = new StreamReader(fs))
                {
                    while (!sr.EndOfStream)
                    {
                        string[] attributes = sr.ReadLine().Split(',');

                        if (attributes.Length == 7)
                        {
                            continue;
                        }

                        int lefted = -1;
                        bool flag = false;
                        int attrNum = 2;
                        int trueOrFalseLength = 0;

                        if (attributes[0] != "BitsLeftOut")
                        {
                            flag = int.TryParse(attributes[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out lefted);

                            if (!flag)
                            {
                                return false;
                            }

                            if (lefted != 1)
                            {
                                continue;
                            }

                            attrNum = 4;
                            trueOrFalseLength = 2;
                        }

                        RegionInfo info = new RegionInfo();
                        info.Name = attributes[0];
                        info.IsWantedAsSample = (lefted == 1) ? true : false;
                        info.Curve = new float[attributes.Length - attrNum];
                        float x = 0;
                        for (int i = 2; i < attributes.Length - trueOrFalseLength; i++)
                        {
                            flag = float.TryParse(attributes[i], NumberStyles.Float, CultureInfo.InvariantCulture, out x);

                            if (!flag)
                            {
                                return false;
                            }

                            info.Curve[i - 2] = x;
                        }

                        regions.Add(info);
                    }
                }
            }



            _regions = regions.ToArray();

            return true;
        }

        private bool ReadImageRegions(int width, int height)
        {
            _imgReader = new ImageReader(width, height);
            for (int i = 0; i < _regions.Length; i++)
            {
                string name = _regions[i].Name;
                _imgReader.ReadMaskFile(Path.Combine(_sourceRootPath, name + ".png"), name);
            }

            return true;
        }

        private bool GenerateObjects(StreamReader sr, int illuminant, int observer, string path)
        {
            _objects = _imgReader.GenerateObjects(sr, illuminant, observer, path);
            return true;
        }

        private bool ApplyCurves(int illuminant, int observer)
        {
            for (int i = 0; i < _regions.Length; i++)
            {
                ColorReflectanceData curve = ColorReflectanceData.Create(400, 10, SpectralDataKind.Measured, _regions[i].Curve);
                _objects[i].SetBaseColor(curve, illuminant, observer);
            }
            return true;
        }
    }

    /// <summary>
    /// Lock Bitmap Data from System.Drawing.Bitmap source. 
    /// You should call the constructor to instantiate this class.
    /// You can even access the raw bytes of that image or modify it's value.
    /// Make sure you have called UnlockBits() once you are done working with that bitmap.
    /// You can use this class to access function like GetPixel() and SetPixel()
    /// </summary>
    public sealed class LockBitmap : IDisposable
    {
        private Bitmap source = null;
        private IntPtr Iptr = IntPtr.Zero;
        private BitmapData bitmapData = null;

        public byte[] Pixels { get; set; }
        public int Depth { get; private set; }
        public int Width { get; private set; }
        public int Height { get; private set; }

        public LockBitmap(Bitmap source)
        {
            this.source = source;
            LockBits();
        }

        /// <summary>
        /// Lock bitmap data
        /// </summary>
        public void LockBits()
        {
            try
            {
                // Get width and height of bitmap
                Width = source.Width;
                Height = source.Height;

                // Create rectangle to lock
                Rectangle rect = new Rectangle(0, 0, Width, Height);

                // get source bitmap pixel format size
                Depth = System.Drawing.Image.GetPixelFormatSize(source.PixelFormat);

                // Check if bpp (Bits Per Pixel) is 8, 24, or 32
                if (Depth != 8 && Depth != 24 && Depth != 32)
                {
                    throw new ArgumentException("Only 8, 24 and 32 bpp images are supported.");
                }

                // Lock bitmap and return bitmap data
                bitmapData = source.LockBits(rect, ImageLockMode.ReadWrite,
                                             source.PixelFormat);

                // create byte array to copy pixel values
                int step = Depth / 8;
                Pixels = new byte[bitmapData.Stride * Height];
                Iptr = bitmapData.Scan0;

                // Copy data from pointer to array
                Marshal.Copy(Iptr, Pixels, 0, Pixels.Length);
            }

            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Unlock bitmap data
        /// </summary>
        public void UnlockBits()
        {
            try
            {
                // Copy data from byte array to pointer
                Marshal.Copy(Pixels, 0, Iptr, Pixels.Length);

                // Unlock bitmap data
                source.UnlockBits(bitmapData);
            }

            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Get the color of the specified pixel
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public Color GetPixel(int x, int y)
        {
            Color clr = Color.Empty;

            // Get color components count
            int step = Depth / 8;

            // Get start index of the specified pixel
            int i = y * bitmapData.Stride + x * step;

            if (i > Pixels.Length - step)
                throw new IndexOutOfRangeException();

            if (Depth == 32) // For 32 bpp get Red, Green, Blue and Alpha
            {
                byte b = Pixels[i];
                byte g = Pixels[i + 1];
                byte r = Pixels[i + 2];
                byte a = Pixels[i + 3]; // a
                clr = Color.FromArgb(a, r, g, b);
            }
            if (Depth == 24) // For 24 bpp get Red, Green and Blue
            {
                byte b = Pixels[i];
                byte g = Pixels[i + 1];
                byte r = Pixels[i + 2];
                clr = Color.FromArgb(r, g, b);
            }
            if (Depth == 8)
            // For 8 bpp get color value (Red, Green and Blue values are the same)
            {
                byte c = Pixels[i];
                clr = Color.FromArgb(c, c, c);
            }

            return clr;
        }

        /// <summary>
        /// Set the color of the specified pixel
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="color"></param>
        public void SetPixel(int x, int y, Color color)
        {
            // Get color components count
            int step = Depth / 8;

            // Get start index of the specified pixel
            int i = y * bitmapData.Stride + x * step;

            if (Depth == 32) // For 32 bpp set Red, Green, Blue and Alpha
            {
                Pixels[i] = color.B;
                Pixels[i + 1] = color.G;
                Pixels[i + 2] = color.R;
                Pixels[i + 3] = color.A;
            }
            if (Depth == 24) // For 24 bpp set Red, Green and Blue
            {
                Pixels[i] = color.B;
                Pixels[i + 1] = color.G;
                Pixels[i + 2] = color.R;
            }
            if (Depth == 8)
            // For 8 bpp set color value (Red, Green and Blue values are the same)
            {
                Pixels[i] = color.B;
            }
        }

        public void Dispose()
        {
            UnlockBits();
        }
    }
}
