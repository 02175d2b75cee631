using System;

namespace ColorReaderSDK
{
    /// <summary>
    /// Command Response pairs for Set Config.
    /// </summary>
    static class ConfigCommandResponse
    {
        /// <summary>
        /// Creates a commandresponsepair for Config.
        /// </summary>
        /// <param name="deviceType"></param>
        /// <returns></returns>
        public static Tuple<IDeviceCommand, IDeviceResponse> Create(eDeviceType deviceType)
        {
            return new Tuple<IDeviceCommand, IDeviceResponse>(new CommandConfig(), new ResponseConfig(deviceType));
        }
    }
}
