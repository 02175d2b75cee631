/*
 * Holds one spectral reading and its timestamp. When smoothing is requested and a profile is
 * given, the curve is smoothed once at construction through WolverineCurveSmooth; otherwise the
 * caller's array is kept as it is.
 */
using System;

namespace ColorReaderSDK
{


    class SpectralDataImpl : ISpectralData
    {
        public SpectralDataImpl(float[] spectral, DateTime time, Boolean applySmoothing, SmoothingProfile smoothingProfile)
        {
            // Do we need to smooth?
            if (applySmoothing && smoothingProfile != null)
            {
                _spectral = WolverineCurveSmooth.Smooth(smoothingProfile, spectral);
            }
            else
            {
                // Stored by reference, so later changes the caller makes to the array show through
                // SpectralData.
                _spectral = spectral;
            }

            _datetime = time;
        }

        private float[] _spectral;

        private DateTime _datetime;

        public float[] SpectralData
        {
            get { return _spectral; }
        }

        public DateTime Timestamp
        {
            get { return _datetime; }
        }
    }
}
