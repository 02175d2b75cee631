/*
 * Read-only contract for a lifetime measurement total; as a uint it cannot be negative and ranges
 * from 0 to 4,294,967,295.
 */
namespace ColorReaderSDK
{
    /// <summary>
    /// IMeasurementCount interface defines a measurement count suffix instance
    /// reflecting the total measurement count in a device's lifetime.  This may be appended as
    /// a suffix with varying headers to a measurement or calibration message
    /// from a device.
    /// </summary>
    public interface IMeasurementCount
    {
        uint MeasurementCount { get; }
    }
}
