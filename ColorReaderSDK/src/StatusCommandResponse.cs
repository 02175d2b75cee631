using System;

namespace ColorReaderSDK
{
    /// <summary>
    /// Command Response pairs for GetStatus.
    /// </summary>
    static class StatusCommandResponse
    {
        /// <summary>
        /// Creates a command-response-pair for GetStatus.
        /// </summary>
        /// <returns></returns>
        public static Tuple<IDeviceCommand, IDeviceResponse> Create()
        {
            return new Tuple<IDeviceCommand, IDeviceResponse>(new CommandStatus(), new ResponseStatus());
        }
    }
}
