/*
 * Maps a decimal device ID string to an eDeviceType. The values 3, 4, 8 and 12 map to named types,
 * and any other number, null or non-numeric text gives Unknown.
 */
using System;

namespace ColorReaderSDK
{
    internal class MessageConstants
    {
        internal static eDeviceType ToDeviceType(String ID)
        {
            Int32 _ID;
            // TryParse accepts surrounding whitespace and leading zeros, so "03" and " 3" both map
            // the same way as 3.
            if(Int32.TryParse(ID, out _ID))
            {
                if (_ID == 3)
                    return eDeviceType.ColorReaderPRO;
                if (_ID == 4)
                    return eDeviceType.ColorReader;
                if (_ID == 8)
                    return eDeviceType.Wolverine;
                if (_ID == 12)
                    return eDeviceType.BIC;
                return eDeviceType.Unknown;
            }
            return eDeviceType.Unknown;
        }
    }
}
