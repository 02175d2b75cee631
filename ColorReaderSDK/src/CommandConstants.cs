/*
 * Compile-time byte and integer constants named for message start and end markers, an adder, a
 * retry count, acknowledgement codes and two field sizes.
 */
using System;

namespace ColorReaderSDK
{
    internal class CommandConstants
    {
        internal const Byte MessageStart = 0x02;
        internal const Byte MessageEnd = 0x03;
        internal const byte MessageAdder = 0x30;

        internal const Byte RetryCount = 0x03;

        internal const Byte DT_MSGDF_CP_ACK = 0x01;
        internal const Byte DT_MSGDF_CP_NAK = 0x00;

        internal const Int32 CP_SIZ_SERIALNUM = 10;
        internal const Int32 CP_SIZ_MODELNAME = 8;
    }
}
