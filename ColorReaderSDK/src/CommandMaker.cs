/*
 * Builds a device command frame from an IDeviceCommand: a start byte, then every data byte and
 * then the checksum, each sent as two bytes (one per nibble, offset by MessageAdder), then an end
 * byte.
 */
using System.Collections.Generic;
using System.Linq;
using static ColorReaderSDK.LinqExtensions;

namespace ColorReaderSDK
{
    class CommandMaker : ICommandMaker
    {
        IDeviceCommand _msg;

        public CommandMaker(IDeviceCommand msg)
        {
            _msg = msg;
        }

        public byte[] Command()
        {
            // Example: data byte 0x3A becomes 3 + MessageAdder followed by 10 + MessageAdder; an
            // empty Data sequence makes Aggregate throw.
            return new List<byte>()
                .Append(CommandConstants.MessageStart)
                .AppendAll(new List<List<byte>>(_msg.Data.Select(x => new List<byte>() { (byte)(((x & 0xF0) >> 4) + CommandConstants.MessageAdder), (byte)((x & 0xF) + CommandConstants.MessageAdder) })).Aggregate((a, b) => a.AppendAll(b)))
                .AppendAll(new List<byte>() { (byte)(((_msg.Checksum & 0xF0) >> 4) + CommandConstants.MessageAdder), (byte)((_msg.Checksum & 0xF) + CommandConstants.MessageAdder) })
                .Append(CommandConstants.MessageEnd)
                .ToArray();
        }
    }
}
