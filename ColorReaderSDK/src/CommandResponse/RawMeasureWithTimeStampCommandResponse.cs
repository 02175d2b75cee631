/*
 * Pairs a timestamped raw-measure command of the given type with a new response parser, ready for
 * BuildCommandResponseBuilder.
 */
using System;

namespace ColorReaderSDK.CommandResponse
{
    /// <summary>
    /// Raw measure command for Wolverine.
    /// </summary>
    internal static class RawMeasureWithTimeStampCommandResponse
    {
        public static Tuple<IDeviceCommand, IDeviceResponse> Create(RawMeasureType type)
        {
            return new Tuple<IDeviceCommand, IDeviceResponse>(new CommandRawMeasureWithTimeStamp(type), new ResponseRawMeasureWithTimeStamp());
        }
    }
}
