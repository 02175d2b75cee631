namespace Selvera.Destiny.LchConversion
{
    /// <summary>
    /// Describes a <see cref="Lab"/> color triplet.
    /// </summary>
    public struct Lab
    {
        /// <summary>
        /// The <see cref="Lab"/> L value.
        /// </summary>
        public float L;

        /// <summary>
        /// The <see cref="Lab"/> a value.
        /// </summary>
        public float a;

        /// <summary>
        /// The <see cref="Lab"/> b value.
        /// </summary>
        public float b;
    }
}
