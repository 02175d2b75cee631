using System;

namespace ColorReaderSDK
{
    /// <summary>
    /// Command Response pairs for Set Timeout.
    /// </summary>
    static class SetTimeoutCommandResponse
    {
        /// <summary>
        /// Creates a commandresponsepair for SetTimeout.
        /// </summary>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public static Tuple<IDeviceCommand, IDeviceResponse> Create(uint timeout)
        {
            return new Tuple<IDeviceCommand, IDeviceResponse>(new CommandSetTimeout(timeout), new ResponseSetTimeout());
        }
    }
}
