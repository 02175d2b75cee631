/*
 * Public fixed field lengths for color names, library names, creation dates, unique IDs and
 * illuminant names, plus the CFG_CHKSUM_XOR byte.
 */
namespace ColorReaderSDK {
    public static class Definitions {
        public const int COLORNAME_LENGTH = 11;
        public const int LIBRARY_NAME_LENGTH = 10;
        public const int CREATION_DATE_LENGTH = 10;
        public const int UNIQUE_ID_LENGTH = 40;
        public const int ILLUMINANT_NAME_LENGTH = 10;
        public const byte CFG_CHKSUM_XOR = 0xA5;
    }
}
