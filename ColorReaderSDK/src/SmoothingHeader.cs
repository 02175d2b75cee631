/*
 * Builds, serializes and parses a 32-byte header: version, an offset address, an apply flag, a
 * 22-byte ASCII description and a one-byte checksum. The internal constructor fixes Version and
 * ApplySmoothing at 1 and stamps the checksum as the low byte of the sum of all preceding bytes.
 * Create checks the length and the checksum before reading fields at offsets 0, 4, 8 and 9.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ColorReaderSDK
{
    public class SmoothingHeader
    {
        public UInt32 Version { get; private set; }
        public UInt32 OffsetAddress { get; private set; } // points to a SmoothingProfile
        public Byte ApplySmoothing { get; private set; }
        public Byte[ ] Description { get; private set; }
        private Byte Checksum;
        internal static int SizeOfMe = sizeof( UInt32 ) +  // version
                                      sizeof( UInt32 ) +  // offset address
                                      sizeof( Byte ) +  // apply smoothing
                                      22 + // description
                                      1; // checksum
        private SmoothingHeader( )
        {
            // do not allow default initialization from outside the class, it needs to be created by the Create function
        }
        /// <summary>
        /// Adds one to a valid checksum so that Create will reject the bytes; a checksum of 255
        /// wraps to 0, which still differs from the sum.
        /// </summary>
        internal static IEnumerable<Byte> CreateInvalidDummy()
        {
            var t = new SmoothingHeader( 0, "dummy" );
            t.Checksum += 0x01; // to make the original checksum invalid
            return t.Serialize();
        }
        internal SmoothingHeader( UInt32 offsetAddress, string description )
        {
            Version = 1;
            OffsetAddress = offsetAddress;
            ApplySmoothing = 1;
            // Description must end up 22 bytes long, or the serialized header would not match
            // SizeOfMe and Create would reject it.
            Description = System.Text.Encoding.ASCII.GetBytes(description).MakeSize(22).ToArray();
            // Zeroed first because Serialize appends Checksum, and the sum must not include a
            // previous value.
            Checksum = 0;
            Checksum = ( byte )Serialize( ).Select( x => ( int )x ).Sum( );
        }
        internal IEnumerable<Byte> Serialize()
        {
            return BitConverter.GetBytes(Version).Concat(
            BitConverter.GetBytes(OffsetAddress)).Concat(
            ApplySmoothing.ToEnumerable()).Concat(
            Description).Concat(
            Checksum.ToEnumerable());
        }
        public static Tuple<bool, SmoothingHeader> Create( Byte[ ] input )
        {
            int len = input.Length;
            if( len != SizeOfMe ) return System.Tuple.Create( false, ( SmoothingHeader )null );
            byte c = input[ SizeOfMe - 1 ];
            byte checksum = ( byte )input.Take( SizeOfMe - 1 ).Select(x => (int)x).Sum();
            if( c != checksum ) return System.Tuple.Create( false, ( SmoothingHeader )null );
            var ret = new SmoothingHeader
            {
                Version = BitConverter.ToUInt32(input, 0),
                OffsetAddress = BitConverter.ToUInt32(input, 4),
                ApplySmoothing = input[ 8 ],
                Description = input.Skip(9).Take(22).ToArray(),
                Checksum = input.Skip(SizeOfMe - 1).First()
            };
            return Tuple.Create( true, ret );
        }
    }
}
