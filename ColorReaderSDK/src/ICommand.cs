/*
 * Contract for outgoing packets: raw bytes plus their precomputed checksum.
 */
namespace ColorReaderSDK
{
    using System;

    internal interface ICommand
    {
        UInt16 Checksum { get; }
        byte[] Data { get; }
    }
}
