namespace Selvera.Destiny.LchConversion
{
    /// <summary>
    /// Represents a point on a plane.
    /// </summary>
    public struct Point
    {
        /// <summary>
        /// The horizontal component value of the point.
        /// </summary>
        public int x;

        /// <summary>
        /// The vertical component value of the point.
        /// </summary>
        public int y;
    }
}
