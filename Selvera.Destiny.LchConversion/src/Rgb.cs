namespace Selvera.Destiny.LchConversion
{
    /// <summary>
    /// Describes a <see cref="Rgb"/> color triplet.
    /// </summary>
    public struct Rgb
    {
        /// <summary>
        /// The <see cref="Rgb"/> R value.
        /// </summary>
        public ushort R;

        /// <summary>
        /// The <see cref="Rgb"/> G value.
        /// </summary>
        public ushort G;

        /// <summary>
        /// The <see cref="Rgb"/> B value.
        /// </summary>
        public ushort B;
    }
}
