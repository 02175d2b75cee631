namespace Selvera.Destiny.LchConversion
{
    /// <summary>
    /// Describes a <see cref="Lch"/> color triplet.
    /// </summary>
    public struct Lch
    {
        /// <summary>
        /// The <see cref="Lch"/> L value.
        /// </summary>
        public float L;

        /// <summary>
        /// The <see cref="Lch"/> C value.
        /// </summary>
        public float C;

        /// <summary>
        /// The <see cref="Lch"/> h value.
        /// </summary>
        public float h;
    }
}
