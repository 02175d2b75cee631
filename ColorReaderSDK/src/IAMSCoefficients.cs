namespace ColorReaderSDK
{
    /// <summary>
    /// IAMSCoefficients defines an immutable interface describing amplitude modulation sensitivity
    /// per amplitude moduluation channel for a Caran device.
    /// Note that amplitude modulation sensitivity is a device, device generation, and channel specific property.
    /// Conformance to this interface should be reflected in a static class serving as a singleton that returns
    /// an immutable structure specific to the device and device generation.
    /// </summary>
    public interface IAMSCoefficients
    {
        /// <summary>
        /// Returns coefficient for measured Violet opponent measurement value.
        /// </summary>
        float VIOLET { get; }

        /// <summary>
        /// Returns coefficient for measured Blue opponent measurement value.
        /// </summary>
        float BLUE { get; }

        /// <summary>
        /// Returns coefficient for measured Green opponent measurement value.
        /// </summary>
        float GREEN { get; }

        /// <summary>
        /// Returns coefficient for measured Yellow opponent measurement value.
        /// </summary>
        float YELLOW { get; }

        /// <summary>
        /// Returns coefficient for measured Orange opponent measurement value.
        /// </summary>
        float ORANGE { get; }

        /// <summary>
        /// Returns coefficient for measured Red opponent measurement value.
        /// </summary>
        float RED { get; } 
    }
}
