/*
 * Fixed byte and element counts that Interfaces.cs uses as SizeConst for marshalled names, IDs,
 * serials, firmware strings and spectra.
 */
namespace ColorReaderSDK
{
    internal static class Defines
    {
        internal const int MAX_SPECTRAL_DATA_LENGTH = 80;
        internal const int ENUMERATED_DEVICE_NAME_LENGTH = 32;
        internal const int ENUMERATED_DEVICE_ID_LENGTH = 128;

        internal const int DEVICE_SERIAL_LENGTH = 32;
        internal const int DEVICE_FW_LENGTH = 32;
    }
}
