/*
 * Pairs an identify command with the response object that parses its reply.
 */
using System;

namespace ColorReaderSDK
{
    static class IdentifyCommandResponse
    {
        public static Tuple<IDeviceCommand, IDeviceResponse> Create()
        {
            return new Tuple<IDeviceCommand, IDeviceResponse>(new CommandIdentify(), new ResponseIdentify());
        }
    }
}
