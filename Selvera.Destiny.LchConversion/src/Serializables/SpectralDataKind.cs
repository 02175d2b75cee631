namespace Selvera.Destiny.LchConversion.Serializables
{
    /// <summary>
    /// Defines whether data is synthetic, measured or designed.
    /// The measured setting must not be used unless the data has been validated.
    /// </summary>
    public enum SpectralDataKind : uint
    {
        /// <summary>
        /// Undefined spectral data kind.
        /// </summary>
        Undefined,

        /// <summary>
        /// Data was read from a device.
        /// </summary>
        Measured,

        /// <summary>
        /// Data was produced by synthesis algorithm.
        /// </summary>
        Synthetic,

        /// <summary>
        /// Data was designed to be a particular value.
        /// </summary>
        Designed,

        /// <summary>
        /// Data kind is unknown.
        /// </summary>
        Unknown
    }
}
