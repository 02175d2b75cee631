/*
 * Exposes four device-stored trim bytes named X, Y, Z and C, read-only to callers.
 */
namespace ColorReaderSDK
{
    /// <summary>
    /// Interface for device-stored values used to modulate raw sensor values towards a standardized
    /// representation of the actual measured value.
    /// </summary>
    public interface ITrimValues
    {
        byte X { get; }
        byte Y { get; }
        byte Z { get; }
        byte C { get; }
    }
}
