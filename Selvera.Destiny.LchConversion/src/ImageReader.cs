using System;
using System.Collections.Generic;
using System.IO;

using Accord.IO;
using Accord.Math;
using Selvera.Destiny.LchConversion.MathUtils;
using Selvera.Destiny.LchConversion.Serializables;
using System.Drawing;
using Selvera.Destiny.LchConversion.Map;

namespace Selvera.Destiny.LchConversion
{
    public class ImageReader
    {
        private int _width;
        private int _height;

        private List<int>[,] _regionMap;
        private Xyz[,] _pixelMap;
        List<String> _names = new List<string>();

        private readonly object _countLock = new object();
        private int _regionCount;

        #region Construction

        public ImageReader(int width, int height)
        {
            _width = width;
            _height = height;

            _regionMap = new List<int>[width, height];

            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    _regionMap[x, y] = new List<int>();
                }
            }

            _pixelMap = new Xyz[width, height];
        }
        #endregion

        /// <summary>
        /// Reads a single mask file and assigns every pixel with a zero blue component
        ///  to a new region.  To be called in sequence for all masks before GenerateObjects().
        /// </summary>
        /// <param name="maskPath"></param>
        /// <param name="regionName"></param>
        public void ReadMaskFile(string maskPath, string regionName)
        {
            int x;
            int y;

            int regId;

            lock (_countLock)
            {
                regId = ++_regionCount;
                _names.Add(regionName);
            }


            if (!File.Exists(maskPath))
            {
                throw new ArgumentException();
            }

            using (var fs = new FileStream(maskPath, FileMode.Open, FileAccess.Read))
            {
                using (var bmp = new Bitmap(fs))
                {
                    using (LockBitmap lockBmp = new LockBitmap(bmp))
                    {
                        for (x = 0; x < lockBmp.Width; x++)
                        {
                            for (y = 0; y < lockBmp.Height; y++)
                            {
                                Color pixel = lockBmp.GetPixel(x, y);

                                try
                                {
                                    if (pixel.B == 0)
                                    {
                                        _regionMap[x, y].Add(regId);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    var messg = ex.Message;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Generates one object per region read in ReadMaskFile, using the sample xyz matlab
        ///   files that belong to samplePath and the given illuminant and observer.
        /// </summary>
        /// <param name="sr"></param>
        /// <param name="illuminant"></param>
        /// <param name="observer"></param>
        /// <param name="samplePath"></param>
        /// <returns></returns>
        public LchObject[] GenerateObjects(StreamReader sr, int illuminant, int observer, string samplePath)
        {
            float[,] sampleX = null;
            float[,] sampleY = null;
            float[,] sampleZ = null;

            ColorMap[] objects = null;

            int regionCount = 0;

            lock (_countLock)
            {
                regionCount = _regionCount;
            }

            objects = new ColorMap[regionCount];

            int numPixels = _width * _height;

            for (int i = 0; i < objects.Length; i++)
            {
                objects[i] = new ColorMap(
                        numPixels,
                        _width,
                        _height
                    );
            }

            // Extract files from sample xyz matlab file.  Expects that X, Y, and Z are implied in path with
            // that naming convention.
            samplePath = samplePath.Remove(samplePath.Length - 4);
            string temp = samplePath + "_X.mat";
            using (MatReader reader = new MatReader(File.ReadAllBytes(temp), false, false))
            {
                sampleX = reader.Read<float[,]>("sampleXYZ_X");
            }

            temp = samplePath + "_Y.mat";
            using (MatReader reader = new MatReader(File.ReadAllBytes(temp), false, false))
            {
                sampleY = reader.Read<float[,]>("sampleXYZ_Y");
            }

            temp = samplePath + "_Z.mat";
            using (MatReader reader = new MatReader(File.ReadAllBytes(temp), false, false))
            {
                sampleZ = reader.Read<float[,]>("sampleXYZ_Z");
            }

            // Convert matlab structs to xyz map
            for (int x = 0; x < _width; x++)
            {
                for (int y = 0; y < _height; y++)
                {
                    _pixelMap[x, y] = new Xyz()
                    {
                        X = (float)Math.Round((sampleX[x, y]), 1),
                        Y = (float)Math.Round((sampleY[x, y]), 1),
                        Z = (float)Math.Round((sampleZ[x, y]), 1)
                    };
                }
            }


            for (int x = 0; x < _width; x++)
            {
                for (int y = 0; y < _height; y++)
                {
                    foreach (int regId in _regionMap[x, y])
                    {

                        // CS indexes from 0, creation indexes from 1, zero being background color,
                        // which is transparent.
                        int index = regId - 1;

                        if (index > -1)
                        {
                            objects[index].AddPixel(
                                    _pixelMap[x, y],
                                    (ushort)x,
                                    (ushort)y,
                                    1
                                );
                        }
                    }
                }
            }


            LchObject[] newObjects = new LchObject[regionCount];

            for (int i = 0; i < regionCount; i++)
            {
                newObjects[i] = LchObject.Create(
                            objects[i],
                            _names[i],
                            illuminant,
                            observer
                        );
            }

            return newObjects;
        }
    }
}
