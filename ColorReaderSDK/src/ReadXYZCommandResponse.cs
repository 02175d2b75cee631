using System;

namespace ColorReaderSDK
{
    /// <summary>
    /// Command Response pairs for Set Raw CIE XYZ values.
    /// </summary>
    static class ReadXYZCommandResponse
    {
        /// <summary>
        /// Creates a commandresponsepair for CIE XYZ values.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public static Tuple<IDeviceCommand, IDeviceResponse> Create(byte index)
        {
            return new Tuple<IDeviceCommand, IDeviceResponse>(new CommandReadXYZ(index), new ResponseReadXYZ());
        }
    }
}
