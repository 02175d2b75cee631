/*
 * Two fixed address offsets: 0x100 for a header and 0x400 for records.
 */
namespace ColorReaderSDK
{
    internal class KDTREEStorageConstants
    {
        internal const int HeaderStartAddress = 0x100;
        internal const int RecordStartAddress = 0x400;
    }
}
