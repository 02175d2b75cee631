/*
 * Contract for parsing a fixed-length device reply and exposing its payload bytes.
 */
namespace ColorReaderSDK
{
    using System;

    internal interface IResponse
    {
        byte MessageID { get; }
        UInt16 ResponseLength { get; }
        bool Process(byte[] input);

        byte[] Data { get; }
    }
}
