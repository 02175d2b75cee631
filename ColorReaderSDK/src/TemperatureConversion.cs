/*
 * Converts a raw ushort linearly; T = 512 gives about −168.8, and a larger T gives a smaller
 * result.
 */
namespace ColorReaderSDK
{
    internal static class TemperatureConversion
    {
        public static float FromCaran(this ushort T)
        {
            return (float)((0.7604 - T * 2.048 / 1024) / 0.002046) - 40;
        }
    }
}
