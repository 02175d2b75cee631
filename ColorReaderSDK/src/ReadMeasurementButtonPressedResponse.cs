/*
 * Factory returning a new ReadMeasurementButtonPressed handler on each call.
 */
namespace ColorReaderSDK
{
    internal static class ReadMeasurementButtonPressedResponse
    {
        public static IDeviceResponse Create()
        {
            return new ReadMeasurementButtonPressed();
        }
    }
}
