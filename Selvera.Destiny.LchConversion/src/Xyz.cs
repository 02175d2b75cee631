namespace Selvera.Destiny.LchConversion
{
    /// <summary>
    /// Describes a <see cref="Xyz"/> color triplet.
    /// </summary>
    public struct Xyz
    {
        /// <summary>
        /// The <see cref="Xyz"/> X value.
        /// </summary>
        public float X;

        /// <summary>
        /// The <see cref="Xyz"/> Y value.
        /// </summary>
        public float Y;

        /// <summary>
        /// The <see cref="Xyz"/> Z value.
        /// </summary>
        public float Z;
    }
}
