namespace Selvera.Destiny.LchConversion
{
    /// <summary>
    /// Information about a region 
    /// </summary>
    public struct RegionInfo
    {
        /// <summary>
        /// The name of the region.
        /// </summary>
        public string Name;
        
        /// <summary>
        /// Whether or not the region is even desired to be sampled by the application.
        /// </summary>
        public bool IsWantedAsSample;
        
        /// <summary>
        /// The curve value of the region.
        /// </summary>
        public float[] Curve;
    }
}
