using System;

namespace ColorReaderSDK
{
    /// <summary>
    /// Command Response pairs for Set SpectralData.
    /// </summary>
    static class ReadSpectralDataCommandResponse
    {
        /// <summary>
        /// Creates a commandresponsepair for Read SpectralData.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public static Tuple<IDeviceCommand, IDeviceResponse> Create(byte index)
        {
            return new Tuple<IDeviceCommand, IDeviceResponse>(new CommandReadSpectralData(index), new ResponseReadSpectralData());
        }
    }
}
