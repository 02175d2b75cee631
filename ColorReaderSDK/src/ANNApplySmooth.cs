/*
 * Holds a small network's weights, biases and min/max scaling ranges as float arrays, and converts
 * them to and from one flat block of SizeOfMe bytes. Each internal constructor stores the arrays
 * and then stamps a one-byte checksum over the Serialize output. Create reverses this: it rejects
 * input whose length or checksum is wrong, then slices the rest into arrays at fixed offsets.
 * Serialize and Create must keep the same field order and sizes, or blocks written by one will not
 * parse in the other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.LinearAlgebra;

namespace ColorReaderSDK
{
    public class ANNApplySmooth
    {
        /// <summary>
        /// Expected sizes, from SizeOfMe and Create: IW is 30 by 31, LW and B1 hold 30 each, B2
        /// holds 1, MaxTraining and MinTraining hold 31 each, and MaxTarget and MinTarget hold 1
        /// each.
        /// </summary>
        public float[ , ] IW { get; private set; }
        public float[ ] LW { get; private set; }
        public float[ ] B1 { get; private set; }
        public float[ ] B2 { get; private set; }
        public float[ ] MaxTraining { get; private set; }
        public float[ ] MinTraining { get; private set; }
        public float[ ] MaxTarget { get; private set; }
        public float[ ] MinTarget { get; private set; }
        /// <summary>
        /// Low eight bits of the sum of every serialized byte before it; for data bytes summing to
        /// 300 it is 44.
        /// </summary>
        internal byte Checksum;
        /// <summary>
        /// Totals 4221 bytes: 4220 bytes of floats in Serialize order, followed by the checksum
        /// byte.
        /// </summary>
        internal const int SizeOfMe = ( 930 * 4 ) +
                                      ( 30 * 4 ) +
                                      ( 30 * 4 ) +
                                      ( 1 * 4 ) +
                                      ( 31 * 4 ) +
                                      ( 31 * 4 ) +
                                      ( 1 * 4 ) +
                                      ( 1 * 4 ) +
                                      1; // 1 for a checksum
        /// <summary>
        /// Reached only through Create's object initializer, which fills the properties and copies
        /// the stored checksum instead of recomputing it.
        /// </summary>
        private ANNApplySmooth()
        {

        }
        /// <summary>
        /// Narrows each vector to float with a cast and hands the matrix to Matrix.ToSingle, then
        /// defers to the float constructor.
        /// </summary>
        internal ANNApplySmooth( double[ , ] iw, double[ ] lw, double[ ] b1, double[ ] b2, double[ ] maxTraining, double[ ] minTraining, double[ ] maxTarget, double[ ] minTarget )
            : this( Matrix.ToSingle( iw ), 
                    lw.Select( x => ( float )x ).ToArray( ),
                    b1.Select( x => ( float )x ).ToArray( ),
                    b2.Select( x => ( float )x ).ToArray( ),
                    maxTraining.Select( x => ( float )x ).ToArray( ),
                    minTraining.Select( x => ( float )x ).ToArray( ),
                    maxTarget.Select( x => ( float )x ).ToArray( ),
                    minTarget.Select( x => ( float )x ).ToArray( ) )
        {
            
        }
        /// <summary>
        /// The arrays are stored by reference without copying or length checks.
        /// </summary>
        internal ANNApplySmooth( float[ , ] iw, float[ ] lw, float[ ] b1, float[ ] b2, float[ ] maxTraining, float[ ] minTraining, float[ ] maxTarget, float[ ] minTarget )
        {
            IW = iw;
            LW = lw;
            B1 = b1;
            B2 = b2;
            MaxTraining = maxTraining;
            MinTraining = minTraining;
            MaxTarget = maxTarget;
            MinTarget = minTarget;
            // Serialize appends Checksum as its last byte, so it must be zero while the sum is
            // taken; otherwise the sum would include a stale value and disagree with Create, which
            // sums only the bytes before it.
            Checksum = 0;
            Checksum = ( byte )Serialize( ).Select( x => ( int )x ).Sum( );
        }
        internal IEnumerable<byte> Serialize( )
        {
            // Each float becomes four bytes in the platform byte order through BitConverter, and
            // Create decodes with BitConverter.ToSingle, so a round trip holds between machines of
            // the same endianness.
            return ArrayExtensions.Flatten( IW ).Select( i => BitConverter.GetBytes(i) )
                .Concat(LW.Select(i => BitConverter.GetBytes(i)))
                .Concat(B1.Select(i => BitConverter.GetBytes(i)))
                .Concat(B2.Select(i => BitConverter.GetBytes(i)))
                .Concat(MaxTraining.Select(i => BitConverter.GetBytes(i)))
                .Concat(MinTraining.Select(i => BitConverter.GetBytes(i)))
                .Concat(MaxTarget.Select(i => BitConverter.GetBytes(i)))
                .Concat(MinTarget.Select(i => BitConverter.GetBytes(i)))
                .SelectMany( x => x )
                // add checksum at the end
                .Concat( Checksum.ToEnumerable( ) );
        }
        public static Tuple< bool, ANNApplySmooth > Create( byte[ ] input )
        {
            // Any length other than 4221 returns false with a null model.
            int len = input.Length;
            if( len != SizeOfMe ) return Tuple.Create( false, ( ANNApplySmooth )null );
            byte c = input[ SizeOfMe - 1 ];
            byte checksum = ( byte )input.Take( SizeOfMe - 1 ).Select(x => (int)x).Sum();
            if( c != checksum ) return Tuple.Create( false, ( ANNApplySmooth )null );
            // Offsets are running sums of the SizeOfMe terms: 3720 bytes of IW, then 120, 120, 4,
            // 124, 124, 4 and 4 bytes, ending at 4220 just before the checksum.
            IEnumerable< byte > input0 = input.Skip( 0 ).Take( 3720 );
            IEnumerable< byte > input1 = input.Skip( 3720 ).Take( 120 );
            IEnumerable< byte > input2 = input.Skip( 3840 ).Take( 120 );
            IEnumerable< byte > input3 = input.Skip( 3960 ).Take( 4 );
            IEnumerable< byte > input4 = input.Skip( 3964 ).Take( 124 );
            IEnumerable< byte > input5 = input.Skip( 4088 ).Take( 124 );
            IEnumerable< byte > input6 = input.Skip( 4212 ).Take( 4 );
            IEnumerable< byte > input7 = input.Skip( 4216 ).Take( 4 );
            var ret = new ANNApplySmooth {
                IW = input0.Batch( 4 ).Select( x => BitConverter.ToSingle( x.ToArray( ), 0 ) ).ToArray( ).CreateRectangularArray( 30, 31 ),
                LW = input1.Batch( 4 ).Select( x => BitConverter.ToSingle( x.ToArray( ), 0 ) ).ToArray( ),
                B1 = input2.Batch( 4 ).Select( x => BitConverter.ToSingle( x.ToArray( ), 0 ) ).ToArray( ),
                B2 = input3.Batch( 4 ).Select( x => BitConverter.ToSingle( x.ToArray( ), 0 ) ).ToArray( ),
                MaxTraining = input4.Batch( 4 ).Select( x => BitConverter.ToSingle( x.ToArray( ), 0 ) ).ToArray( ),
                MinTraining = input5.Batch( 4 ).Select( x => BitConverter.ToSingle( x.ToArray( ), 0 ) ).ToArray( ),
                MaxTarget = input6.Batch( 4 ).Select( x => BitConverter.ToSingle( x.ToArray( ), 0 ) ).ToArray( ),
                MinTarget = input7.Batch( 4 ).Select( x => BitConverter.ToSingle( x.ToArray( ), 0 ) ).ToArray( ),
                Checksum = input.Skip( SizeOfMe - 1 ).First( )
            };
            return new Tuple< bool, ANNApplySmooth >( true, ret );
        }
    }
}
