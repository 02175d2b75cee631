/*
 * Pairs the 0x9e command for a stored index with a new response parser, so a caller sends one and
 * decodes with the other.
 */
using System;
using System.Timers;

namespace ColorReaderSDK
{
    internal static class ReadDANNCoefficientsCommandResponse
    {
        public static Tuple<IDeviceCommand, IDeviceResponse> Create(byte index)
        {
            var cmd = new CommandReadDANNCoefficients(index);
            var response = new ResponseReadDANNCoefficients();
            return new Tuple<IDeviceCommand, IDeviceResponse>(cmd, response);
        }
    }
}
