using System;

namespace ColorReaderSDK
{
    /// <summary>
    /// Command Response pairs for KD Search.
    /// </summary>
    static class KDSearchCommandResponse
    {
        /// <summary>
        /// Creates a commandresponsepair for KD-Search.
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public static Tuple<IDeviceCommand, IDeviceResponse> Create(float[] point)
        {
            return new Tuple<IDeviceCommand, IDeviceResponse>(new CommandKDSearch(point), new ResponseKDSearch());
        }
    }
}
