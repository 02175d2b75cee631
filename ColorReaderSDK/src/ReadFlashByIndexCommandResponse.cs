/*
 * Builds a read-flash command for an index and size, paired with a response built from that same
 * size.
 */
using System;

namespace ColorReaderSDK
{
    /// <summary>
    /// Command Response pairs for ReadFlashByIndex.
    /// </summary>
    static class ReadFlashByIndexCommandResponse
    {
        public static Tuple<IDeviceCommand, IDeviceResponse> Create(uint index, UInt16 size)
        {
            return new Tuple<IDeviceCommand, IDeviceResponse>(new CommandReadFlashByIndex(index, size), new ResponseReadFlashByIndex(size));
        }
    }
}
