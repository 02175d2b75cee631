/*
 * Holds one spectral measurement: the sample array, its descriptor and a UTC timestamp, with a
 * local-time view derived from it. Because this is a struct holding an array reference, copies
 * share the same SpectralData elements.
 */
namespace ColorReaderSDK
{
    using System;

    /// <summary>
    /// Represents the results from a single spectral measurement.
    /// </summary>
    public struct SpectralOutput
    {
        /// <summary>
        /// Gets or sets the spectral data from a single measurement.
        /// </summary>
        public float[] SpectralData { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="SpectralDescriptor"/> of the data.
        /// </summary>
        public SpectralDescriptor Descriptor { get; set; }

        /// <summary>
        /// Gets or sets the timestamp of the measurement.  Timestamps are kept in UTC and converted to
        /// and from local time at display. *NOTE* certain time formats from the ColorReader cannot be
        /// converted to events that occurred prior to 1970.
        /// </summary>
        public DateTime TimeStampUTC { get; set; }

        /// <summary>
        /// Gets the measurement timestamp in local time.
        /// </summary>
        public DateTime TimeStampLocal
        {
            get
            {
                // Recomputed on every read; ToLocalTime returns a Local-kind value unchanged and
                // treats an Unspecified-kind value as UTC.
                return this.TimeStampUTC.ToLocalTime();
            }
        }
    }
}
