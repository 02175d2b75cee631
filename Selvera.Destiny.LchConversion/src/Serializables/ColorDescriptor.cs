namespace Selvera.Destiny.LchConversion.Serializables
{
    /// <summary>
    /// Identifies the color encoding of image data.
    /// </summary>
    public enum ColorDescriptor : uint
    {
        /// <summary>
        /// Undefined color descriptor
        /// </summary>
        Undefined,

        /// <summary>
        /// Reflectance data color descriptor
        /// </summary>
        ReflectanceData,

        /// <summary>
        /// CieXyz color descriptor
        /// </summary>
        CieXyz,

        /// <summary>
        /// CieLxyz color descriptor
        /// </summary>
        CieLxyz,

        /// <summary>
        /// CieXyy color descriptor
        /// </summary>
        CieXyy,

        /// <summary>
        /// CieLab color descriptor
        /// </summary>
        CieLab,

        /// <summary>
        /// CieLuv color descriptor
        /// </summary>
        CieLuv,

        /// <summary>
        /// CieLch color descriptor
        /// </summary>
        CieLch,

        /// <summary>
        /// HunterLab color descriptor
        /// </summary>
        HunterLab,

        /// <summary>
        /// RgbNorm color descriptor
        /// </summary>
        RgbNorm,

        /// <summary>
        /// CmyNorm color descriptor
        /// </summary>
        CmyNorm,

        /// <summary>
        /// CmykNorm color descriptor
        /// </summary>
        CmykNorm,

        /// <summary>
        /// RgbDevice color descriptor
        /// </summary>
        RgbDevice,

        /// <summary>
        /// CmyDevice color descriptor
        /// </summary>
        CmyDevice,

        /// <summary>
        /// CmykDevice color descriptor
        /// </summary>
        CmykDevice
    }
}
