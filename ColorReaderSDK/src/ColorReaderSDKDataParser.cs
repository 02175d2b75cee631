/*
 * Holds measurement results in memory. ReflectanceData carries a spectrum as a starting
 * wavelength, a step, a point count and the sample array. XYZData and LABData each wrap one colour
 * triple plus the time it was taken. Their fields are set only in the constructor and exposed
 * through get-only properties for IXYZ and ILAB, so a built result cannot change.
 */
using System;

namespace ColorReaderSDK
{
    
    /// <summary>
    /// Copies of this struct share one RefData array, since arrays are reference types, and nothing
    /// here checks that RefData holds NumberOfPoints values.
    /// </summary>
    internal struct ReflectanceData
    {
        internal UInt16 StartingWaveLength { get; set; }

        internal byte StepOfWaveLength { get; set; }

        internal UInt16 NumberOfPoints { get; set; }

        internal float[] RefData { get; set; }
    }

    internal class XYZData : IXYZ
    {
        ///<inheritDoc/>
        public float X
        {
            get { return this._X; }
        }

        ///<inheritDoc/>
        public float Y
        {
            get { return this._Y; }
        }

        ///<inheritDoc/>
        public float Z
        {
            get { return this._Z; }
        }

        ///<inheritDoc/>
        public DateTime Timestamp
        {
            get { return this._datetime; }
        }

        private float _X;
        private float _Y;
        private float _Z;
        private DateTime _datetime;

        public XYZData(float X, float Y, float Z, DateTime time)
        {
            this._X = X;
            this._Y = Y;
            this._Z = Z;
            this._datetime = time;
        }
    }

    internal class LABData : ILAB
    {
        ///<inheritDoc/>
        public float L
        {
            get {return this._L;}
        }

        ///<inheritDoc/>
        public float a
        {
            get { return this._a; }
        }

        /// <inheritDoc/>
        public float b
        {
            get { return this._b; }
        }

        ///<inheritDoc/>
        public DateTime Timestamp
        {
            get { return this._datetime;}
        }

        private float _L;
        private float _a;
        private float _b;
        private DateTime _datetime;

        public LABData(float L, float a, float b, DateTime time)
        {
            this._L = L;
            this._a = a;
            this._b = b;
            this._datetime = time;
        }
    }
}
