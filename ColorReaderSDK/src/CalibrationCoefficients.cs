/*
 * Holds two scalar factors and a two-dimensional coefficient table, set once by the constructor
 * and exposed only through getters.
 */
using System;

namespace ColorReaderSDK
{
    public struct CalibrationCoefficients : ICalibrationCoefficients
    {
        private double _k1;
        private double _k2;
        private Double[,] _coeff;

        public double k1
        {
            get
            {
                return _k1;
            }
        }
        public double k2
        {
            get
            {
                return _k2;
            }
        }
        public Double[,] Coefficients
        {
            get
            {
                // Returns the array given to the constructor, not a copy, so element edits are
                // shared with every holder; a default instance returns null.
                return _coeff;
            }
        }
        public CalibrationCoefficients(Double k1, Double k2, Double[,] coeff)
        {
            this._k1 = k1;
            this._k2 = k2;
            this._coeff = coeff;
        }
    }
}
