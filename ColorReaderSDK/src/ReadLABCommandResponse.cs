using System;

namespace ColorReaderSDK
{
    /// <summary>
    /// Command Response pairs for Set Raw CIE LAB values.
    /// </summary>
    static class ReadLABCommandResponse
    {
        /// <summary>
        /// Creates a commandresponsepair for Read Raw CIE LAB values.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public static Tuple<IDeviceCommand, IDeviceResponse> Create(byte index)
        {
            return new Tuple<IDeviceCommand, IDeviceResponse>(new CommandReadLAB(index), new ResponseReadLAB());
        }
    }
}
