/*
 * Decodes fixed-length byte replies from a colour-reading device into sensor readings, and builds
 * the two-byte request for an XYZ reading. Each response class reports its expected length and
 * message id. Its Process method takes the raw reply, checks that it is long enough, splits out
 * the header bytes, the payload and the final status byte, and returns whether that status means
 * success. The generic raw reply hands its 40-byte payload to DT_MSG_CP_SENSOR, which stores
 * twelve 24-bit readings as separate byte planes and interleaves them again when asked. The other
 * raw reply wraps its 69-byte payload in WolverineRawData. Timestamps in the payloads are 32-bit
 * packed dates decoded by DateTimeExtensions, which yields DateTime.MinValue when the packing is
 * not a valid date.
 */
using System;

using System.Collections.Generic;

using System.Linq;

using System.Text;



namespace ColorReaderSDK

{

    /////////<GET DIAGNOSTICS>/////////////



    internal class ResponseReadRawMeasurementGeneric : IDeviceResponse, IRawSensorData

    {

        /// <summary>
        /// Message id expected at the start of this reply; MessageID reports it until Process
        /// overwrites msgid with the byte actually received.
        /// </summary>
        const byte DT_MSGID_CP_SENSOR = 0x0c3;





        private byte msgid;





        private byte ack_msgid;








        private DT_MSG_CP_SENSOR _data;





        private byte result;





        private ushort _size;





        internal ResponseReadRawMeasurementGeneric()

        {

            msgid = DT_MSGID_CP_SENSOR;

            _data = new DT_MSG_CP_SENSOR(0);

            // Expected reply length: 2 header bytes plus the 40-byte serialized record (4-byte
            // timestamp and twelve 3-byte arrays) plus 1 status byte, giving 43. The zeroed record
            // exists only so its serialized length can be measured.
            _size = (ushort)(2 + _data.Serialize().Length + 1);

        }





        #region IDeviceResponse Members



        public byte MessageID { get { return msgid; } }





        public ushort ResponseLength { get { return _size; } }





        public bool Process(byte[] input)

        {

            // Shorter replies are rejected before any indexing. Longer ones are accepted, and any
            // bytes between the payload and the last byte are ignored.
            if (input.Length < _size)

                return false;





            msgid = input[0];





            ack_msgid = input[1];





            // The record consumes 40 bytes starting at index 2, so it spans indices 2 to 41.
            _data = new DT_MSG_CP_SENSOR(input, 2);





            // Status is the last byte of the whole array, which is index 42 only when the reply is
            // exactly 43 bytes.
            result = input[input.Length - 1];





            // Any nonzero status counts as success. The fields are already overwritten at this
            // point, so Data and the readings reflect the reply even when it returns false.
            if (result != 0)

                return true;

            else

                return false;

        }





        #endregion



        #region IRawSensorData Members



        public byte[] Data { get { return _data.Serialize(); } }





        /// <summary>
        /// Twelve values interleaved per sensor as green, red, blue, clear; see
        /// DT_MSG_CP_SENSOR.S1S2S3.
        /// </summary>
        public uint[] S1S2S3 { get { return this._data.S1S2S3(); } }



        public DateTime Timestamp { get { return DateTimeExtensions.FromQuavimex(_data.Timestamp); } }



        public float[] RawData { get { return _data.S1S2S3().Select(x => (float)x).ToArray(); } }



        #endregion

    }





    internal class ResponseReadRawMeasurementWolverine : IDeviceResponse, IWolverineRawData, IRawSensorData

    {

        const byte DT_MSGID_CP_ACK = 0x0c4;





        private byte msgid;





        private byte ack_msgid;





        private byte[] _data;



        private byte result;





        private ushort _size;





        internal ResponseReadRawMeasurementWolverine()

        {

            msgid = DT_MSGID_CP_ACK;





            // 72 bytes: message id, ack id, the 69-byte WolverineRawData.SizeOfMe payload, and a
            // trailing status byte.
            _size = 72; /* MSGID(1) + ACKMSGID(1) + data(69) + TAIL(1)*/



        }





        #region IDeviceResponse Members



        public byte MessageID { get { return msgid; } }



        public ushort ResponseLength { get { return _size; } }



        public bool Process(byte[] input)

        {

            if (input.Length < _size)

                return false;





            msgid = input[0];





            ack_msgid = input[1];





            // Copies bytes 2 to 70. Because the length check guarantees at least 72 bytes, exactly
            // 69 bytes are taken and Create below cannot return null.
            _data = input.Skip(2).Take(WolverineRawData.SizeOfMe).ToArray();



            result = input[input.Length - 1];





            // On a failed status the parsed object is cleared, so S1S2S3 and RawData return null
            // and Timestamp returns DateTime.MinValue.
            if (result != 0)

            {

                WolverineRawData = WolverineRawData.Create(_data);

            }

            else

            {

                WolverineRawData = null;

            }





            if (result != 0)

                return true;

            else

                return false;

        }



        #endregion



        #region IRawSensorData Members



        public byte[] Data { get { return _data; }  }



        public WolverineRawData WolverineRawData { get; private set; }



        public uint[] S1S2S3 { get {

                var w = this.WolverineRawData;

                if (w == null)

                    return null;

                // The uint cast drops the fractional part of each float, e.g. 12.9 becomes 12.
                return w.RawData.Select(x => (uint)x).ToArray();

            } }



        public DateTime Timestamp { get {

                if (this.WolverineRawData != null)

                    return this.WolverineRawData.Timestamp;



                return DateTime.MinValue;

            } }



        public float[] RawData { get {

                return this.WolverineRawData?.RawData;         

            } }



        #endregion

    }





    #region CP Structures





    ///**

    // * Structure used to get LED raw values, used in diagnostics - DT_MSGID_CP_SENSOR

    // */

    internal class DT_MSG_CP_SENSOR

    {

        /// <summary>
        /// One reading from three sensors, each with green, red, blue and clear 24-bit values. Each
        /// value is split into most-significant, middle and least-significant bytes kept in
        /// separate arrays indexed by sensor. Declaration order matches the wire order that the
        /// byte-array constructor reads and Serialize writes.
        /// </summary>
        const int DT_MSGDF_CP_NUM_SENSORS = 3;





        private readonly UInt32 datetime;





        private byte[] green_ms = new byte[DT_MSGDF_CP_NUM_SENSORS];



        private byte[] green_mid = new byte[DT_MSGDF_CP_NUM_SENSORS];



        private byte[] green_ls = new byte[DT_MSGDF_CP_NUM_SENSORS];





        private byte[] red_ms = new byte[DT_MSGDF_CP_NUM_SENSORS];



        private byte[] red_mid = new byte[DT_MSGDF_CP_NUM_SENSORS];



        private byte[] red_ls = new byte[DT_MSGDF_CP_NUM_SENSORS];





        private byte[] blue_ms = new byte[DT_MSGDF_CP_NUM_SENSORS];



        private byte[] blue_mid = new byte[DT_MSGDF_CP_NUM_SENSORS];



        private byte[] blue_ls = new byte[DT_MSGDF_CP_NUM_SENSORS];





        private byte[] clear_ms = new byte[DT_MSGDF_CP_NUM_SENSORS];



        private byte[] clear_mid = new byte[DT_MSGDF_CP_NUM_SENSORS];



        private byte[] clear_ls = new byte[DT_MSGDF_CP_NUM_SENSORS];





        /// <summary>
        /// Wraps a single byte as a one-element sequence.
        /// </summary>
        private static IEnumerable<byte> ToArray(byte b)

        {

            yield return b;

        }





        /// <summary>
        /// Keeps only the low 24 bits, e.g. 0x010203 becomes {0x01, 0x02, 0x03}; any higher bits
        /// are discarded.
        /// </summary>
        private static byte[] SplitDataPoint(UInt32 point)

        {

            return new byte[] { (byte)(point >> 16), (byte)(point >> 8), (byte)(point >> 0) };

        }





        private static UInt32 CombineDataPoint(byte ms, byte mid, byte ls)

        {

            return ((UInt32)ms << 16 | (UInt32)mid << 8 | (UInt32)ls);

        }





        /// <summary>
        /// Rebuilds one 24-bit value per sensor from the three byte planes, so each array must hold
        /// at least three bytes.
        /// </summary>
        private static UInt32[] ToDataPointArray(byte[] ms, byte[] mid, byte[] ls)

        {

            UInt32[] data = new UInt32[3];

            for (int i = 0; i < 3; ++i)

            {

                data[i] = ((UInt32)ms[i] << 16 | (UInt32)mid[i] << 8 | (UInt32)ls[i]);

            }

            return data;

        }





        /// <summary>
        /// Index 8 of the interleaved array is sensor 2's green value. For a value of 100: 100 *
        /// 2.048 / 1024 = 0.2, then (0.7604 - 0.2) / 0.002046 is about 273.9, and minus 40 gives
        /// about 233.9. It returns 0 when S1S2S3 returns null.
        /// </summary>
        public float Temperature()

        {

            uint[] s = S1S2S3();

            if (s != null)

            {

                uint DataPnts = s[8];

                float Temperature = (float)((0.7604 - DataPnts * 2.048 / 1024) / 0.002046) - 40;

                return Temperature;

            }

            else

                return 0;

        }





        public uint[] S1S2S3()

        {

            // An empty least-significant green plane is treated as no data.
            if (this.green_ls.Length == 0)

            {

                return null;

            }

            UInt32[] green = ToDataPointArray(green_ms, green_mid, green_ls);

            UInt32[] red = ToDataPointArray(red_ms, red_mid, red_ls);

            UInt32[] blue = ToDataPointArray(blue_ms, blue_mid, blue_ls);

            UInt32[] clear = ToDataPointArray(clear_ms, clear_mid, clear_ls);



            // Output index is 4 * sensor + channel, with channels ordered green, red, blue, clear,
            // so the array has 12 entries.
            List<UInt32> data = new List<UInt32>();

            for (int i = 0; i < 3; ++i)

            {

                data.Add(green[i]);

                data.Add(red[i]);

                data.Add(blue[i]);



                data.Add(clear[i]);

            }



            return data.ToArray();

        }



        /// <summary>
        /// Same recombination as S1S2S3, but grouped as one ChannelData per sensor with arguments
        /// in green, red, blue, clear order.
        /// </summary>
        public IChannel[] SensorData()

        {

            if (green_ls.Length == 0)

            {

                return null;

            }

            UInt32[] green = ToDataPointArray(green_ms, green_mid, green_ls);

            UInt32[] red = ToDataPointArray(red_ms, red_mid, red_ls);

            UInt32[] blue = ToDataPointArray(blue_ms, blue_mid, blue_ls);

            UInt32[] clear = ToDataPointArray(clear_ms, clear_mid, clear_ls);



            List<IChannel> data = new List<IChannel>();



            for (int i = 0; i < 3; ++i)

            {

                ChannelData channel = new ChannelData(green[i], red[i], blue[i], clear[i]);

                data.Add(channel);

            }



            return data.ToArray();

        }





        public UInt32 Timestamp { get { return datetime; } }



        /// <summary>
        /// Writes the same 40-byte layout the byte-array constructor reads. The timestamp bytes
        /// follow BitConverter's machine byte order.
        /// </summary>
        public byte[] Serialize()

        {

            return BitConverter.GetBytes(datetime).Concat(green_ms).Concat(green_mid)

                                                  .Concat(green_ls).Concat(red_ms)

                                                  .Concat(red_mid).Concat(red_ls)

                                                  .Concat(blue_ms).Concat(blue_mid)

                                                  .Concat(blue_ls).Concat(clear_ms)

                                                  .Concat(clear_mid).Concat(clear_ls).ToArray();

        }





        /// <summary>
        /// The argument is not used. This builds an all-zero record whose timestamp of 0 decodes to
        /// DateTime.MinValue because month 0 is invalid.
        /// </summary>
        public DT_MSG_CP_SENSOR(int a)

        {

            datetime = 0;





            green_ms = new byte[DT_MSGDF_CP_NUM_SENSORS];



            green_mid = new byte[DT_MSGDF_CP_NUM_SENSORS];



            green_ls = new byte[DT_MSGDF_CP_NUM_SENSORS];





            red_ms = new byte[DT_MSGDF_CP_NUM_SENSORS];



            red_mid = new byte[DT_MSGDF_CP_NUM_SENSORS];



            red_ls = new byte[DT_MSGDF_CP_NUM_SENSORS];







            blue_ms = new byte[DT_MSGDF_CP_NUM_SENSORS];



            blue_mid = new byte[DT_MSGDF_CP_NUM_SENSORS];



            blue_ls = new byte[DT_MSGDF_CP_NUM_SENSORS];





            clear_ms = new byte[DT_MSGDF_CP_NUM_SENSORS];



            clear_mid = new byte[DT_MSGDF_CP_NUM_SENSORS];



            clear_ls = new byte[DT_MSGDF_CP_NUM_SENSORS];

        }



        /// <summary>
        /// Reads exactly 40 bytes from startIndex in the field order above; BitConverter or
        /// Array.Copy throws if fewer remain.
        /// </summary>
        public DT_MSG_CP_SENSOR(byte[] input, int startIndex)

        {

            int j = startIndex;





            datetime = BitConverter.ToUInt32(input, j);



            j += 4;



            green_ms = new byte[3];



            Array.Copy(input, j, green_ms, 0, 3);



            j += 3;



            green_mid = new byte[3];



            Array.Copy(input, j, green_mid, 0, 3);



            j += 3;



            green_ls = new byte[3];



            Array.Copy(input, j, green_ls, 0, 3);



            j += 3;







            red_ms = new byte[3];



            Array.Copy(input, j, red_ms, 0, 3);



            j += 3;



            red_mid = new byte[3];



            Array.Copy(input, j, red_mid, 0, 3);



            j += 3;



            red_ls = new byte[3];



            Array.Copy(input, j, red_ls, 0, 3);



            j += 3;







            blue_ms = new byte[3];



            Array.Copy(input, j, blue_ms, 0, 3);



            j += 3;



            blue_mid = new byte[3];



            Array.Copy(input, j, blue_mid, 0, 3);



            j += 3;



            blue_ls = new byte[3];



            Array.Copy(input, j, blue_ls, 0, 3);



            j += 3;







            clear_ms = new byte[3];



            Array.Copy(input, j, clear_ms, 0, 3);



            j += 3;



            clear_mid = new byte[3];



            Array.Copy(input, j, clear_mid, 0, 3);



            j += 3;



            clear_ls = new byte[3];



            Array.Copy(input, j, clear_ls, 0, 3);



            j += 3;

        }





        /// <summary>
        /// Inverse of S1S2S3: expects values interleaved green, red, blue, clear per sensor. It
        /// needs at least 12 entries or the loop indexes past d1 to d4. Only the first three per
        /// channel are used, each truncated to 24 bits.
        /// </summary>
        public DT_MSG_CP_SENSOR(UInt32[] data)

        {

            datetime = 0;





            green_ms = new byte[DT_MSGDF_CP_NUM_SENSORS];



            green_mid = new byte[DT_MSGDF_CP_NUM_SENSORS];



            green_ls = new byte[DT_MSGDF_CP_NUM_SENSORS];





            red_ms = new byte[DT_MSGDF_CP_NUM_SENSORS];



            red_mid = new byte[DT_MSGDF_CP_NUM_SENSORS];



            red_ls = new byte[DT_MSGDF_CP_NUM_SENSORS];







            blue_ms = new byte[DT_MSGDF_CP_NUM_SENSORS];



            blue_mid = new byte[DT_MSGDF_CP_NUM_SENSORS];



            blue_ls = new byte[DT_MSGDF_CP_NUM_SENSORS];





            clear_ms = new byte[DT_MSGDF_CP_NUM_SENSORS];



            clear_mid = new byte[DT_MSGDF_CP_NUM_SENSORS];



            clear_ls = new byte[DT_MSGDF_CP_NUM_SENSORS];







            // Indices 0, 4 and 8 are the green values of sensors 0, 1 and 2. The next three lines
            // pick red, blue and clear the same way.
            var d1 = data.Where((x, i) => i % 4 == 0).Select(s => SplitDataPoint(s)).ToArray();



            var d2 = data.Where((x, i) => i % 4 == 1).Select(s => SplitDataPoint(s)).ToArray();



            var d3 = data.Where((x, i) => i % 4 == 2).Select(s => SplitDataPoint(s)).ToArray();



            var d4 = data.Where((x, i) => i % 4 == 3).Select(s => SplitDataPoint(s)).ToArray();







            for (int i = 0; i < 3; ++i)

            {

                green_ms[i] = d1[i][0];

                green_mid[i] = d1[i][1];

                green_ls[i] = d1[i][2];



                red_ms[i] = d2[i][0];

                red_mid[i] = d2[i][1];

                red_ls[i] = d2[i][2];



                blue_ms[i] = d3[i][0];

                blue_mid[i] = d3[i][1];

                blue_ls[i] = d3[i][2];



                clear_ms[i] = d4[i][0];

                clear_mid[i] = d4[i][1];

                clear_ls[i] = d4[i][2];

            }

        }





    }

 

    /// <summary>
    /// Packs a DateTime into 32 bits and unpacks it: year minus 2000 in bits 26 to 31, month in
    /// bits 22 to 25, day in bits 17 to 21, hour in bits 12 to 16, minute in bits 6 to 11, and
    /// second in bits 0 to 5.
    /// </summary>
    internal static class DateTimeExtensions

    {

        public static byte[] ToQuavimex(this DateTime dt)

        {

            /*             *

             * union UN_FORMAT_TIME

             {

                  struct

             {

                 UI32 second   : 6;//(0~59)





                UI32 minute   : 6;//(0~59)





                UI32 hour     : 5;//(0~23)





                UI32 day      : 5;//(0~31)





                UI32 month    : 4;//[1,12]





                UI32 year     : 6;//[2007,2070]



            } ;

                  UI32 all;



             } ;             *             */



            uint dateTime = (uint)(dt.Year - 2000) << 26 | (uint)dt.Month << 22 |

                            (uint)dt.Day << 17 | (uint)dt.Hour << 12 |

                            (uint)dt.Minute << 6 | (uint)dt.Second << 0;



            // The year offset has 6 bits, so offsets from 0 to 63 survive. An offset of 64 is
            // shifted entirely out of the uint and reads back as 2000.
            return BitConverter.GetBytes(dateTime);

        }



        public static DateTime FromQuavimex(this uint time_stamp)

        {

            // The year needs no mask because it occupies the top 6 bits. The other fields mask
            // first and then shift, e.g. a month of 3 is stored as 0x00C00000 and shifting right
            // by 22 gives back 3.
            int year        =   (int)(time_stamp >> 26) + 2000;

            int month       =   (int)(time_stamp & 0x3c00000) >> 22;

            int day         =   (int)(time_stamp & 0x3e0000) >> 17;

            int hour        =   (int)(time_stamp & 0x1F000) >> 12;

            int minute      =   (int)(time_stamp & 0xFC0) >> 6;

            int second      =   (int)(time_stamp & 0x3f) >> 0;

            // Field values that form no valid date, such as month 0, day 0 or hour 24, make the
            // DateTime constructor throw; that is caught and reported as DateTime.MinValue.
            try

            {

                DateTime dt = new DateTime(year, month, day, hour, minute, second);

                return dt;

            }

            catch(Exception)

            {

                return DateTime.MinValue;

            }

        }





         internal static DateTime FromQuavimex(this byte[] _updateDateTime)

         {

             // Decodes the first four bytes in BitConverter's machine byte order and ignores the
             // rest.
             return FromQuavimex(BitConverter.ToUInt32(_updateDateTime, 0));

         }

    }





    /////////<GET CALIBRATED LEDS>/////////////



    public class WolverineRawData

    {

        /// <summary>
        /// Payload layout: a 4-byte packed timestamp, 32 bytes for LED1, 32 bytes for LED2 and a
        /// 1-byte checksum.
        /// </summary>
        private byte[] time_stamp;

        private byte checksum;



        /// <summary>
        /// 4 + 32 + 32 + 1 = 69.
        /// </summary>
        public const int SizeOfMe = 69;



        public DateTime Timestamp { get { return DateTimeExtensions.FromQuavimex(BitConverter.ToUInt32(this.time_stamp, 0)); } }



        public float[] RawData { get {

                // LED1 values come first, then LED2 values.
                return this.LED1.RawData.Concat(LED2.RawData).ToArray();

            } }



        public WolverineChannelRaw LED1 { get; private set; }



        public WolverineChannelRaw LED2 { get; private set; }

        

        private WolverineRawData()

        {

           

        }



        internal static WolverineRawData Create(byte[] input)

        {

            // Input shorter than 69 bytes yields null. Bytes beyond 69 are ignored, and the stored
            // checksum is not verified here.
            if (input.Length >= WolverineRawData.SizeOfMe)

            {

                WolverineRawData wolvie = new WolverineRawData();

                wolvie.time_stamp = input.Take(4).ToArray();

                wolvie.LED1 = new WolverineChannelRaw(input.Skip(4).Take(32).ToArray());

                wolvie.LED2 = new WolverineChannelRaw(input.Skip(36).Take(32).ToArray());

                wolvie.checksum = input[68];



                return wolvie;

            }



            return null;

        }



        internal static WolverineRawData Create(float[] refl)

        {

            // With at least 16 values, the first 8 go to LED1 and the next 8 to LED2. Anything
            // beyond 16 is dropped, and the timestamp is the current local time.
            if(refl.Length >= 16)

            {

                WolverineRawData wolvie = new WolverineRawData();

                wolvie.time_stamp = DateTime.Now.ToQuavimex();

                wolvie.LED1 = new WolverineChannelRaw(refl.Take(8).ToArray());

                wolvie.LED2 = new WolverineChannelRaw(refl.Skip(8).Take(8).ToArray());

                wolvie.checksum = 0;



                return wolvie;

            }



            // With fewer than 16 values, both channels receive the whole array.
            WolverineRawData fake = new WolverineRawData();

            fake.time_stamp = DateTime.Now.ToQuavimex();

            fake.LED1 = new WolverineChannelRaw(refl);

            fake.LED2 = new WolverineChannelRaw(refl);

            fake.checksum = 0;



            return fake;

        }



        /// <summary>
        /// The threshold fills the timestamp slot, so Timestamp decodes its bits as a packed date.
        /// LED2 receives every value after the first 8, with no upper limit.
        /// </summary>
        public static WolverineRawData Create(float[] refl, UInt32 threshold)

        {

            WolverineRawData wolvie = new WolverineRawData();

            wolvie.time_stamp = BitConverter.GetBytes(threshold);

            wolvie.LED1 = new WolverineChannelRaw(refl.Take(8).ToArray());

            wolvie.LED2 = new WolverineChannelRaw(refl.Skip(8).ToArray());

            wolvie.checksum = 0;



            return wolvie;

        }



        public byte[] Serialize()

        {

            var data = this.time_stamp.Concat(this.LED1.Serialize()).Concat(this.LED2.Serialize());



            // The checksum is the sum of the preceding bytes wrapped to a byte, e.g. 200 + 100
            // gives 44. It is stored back into the field and then concatenated after the data.
            this.checksum = (byte)data.Sum(x => x);

            return data.Concat(this.checksum.ToEnumerable()).ToArray();

        }

    }







    #endregion



    /////////<READ XYZ>/////////////

    /**

 * Command Summary

 * This command sends the command-id '0x0a1' (161), followed by a datatype identifier (byte)

 *

 {COMMAND} = a1



 * Response

 * {MSGID}{ACKMSGID}{TIMESTAMP(UInt32)}{X}{Y}{Z}{TAIL}

 */

    internal class CommandReadXYZ : IDeviceCommand

    {

        /// <summary>
        /// Request id; the request is sent as two bytes, this id followed by the datatype index.
        /// </summary>
        const byte CP_MSGID_DT_READ_XYZ = 0xa1;



        private byte msgid;

        private byte datatype_id;



        private ushort _checksum;

        private byte[] _data;



        internal CommandReadXYZ(byte index)

        {

            msgid = CP_MSGID_DT_READ_XYZ;



            datatype_id = index;



            // Checksum is the plain sum of the two bytes, e.g. index 2 gives 0xa1 + 2 = 163. The
            // maximum of 161 + 255 = 416 fits in a ushort.
            _checksum = (ushort)(msgid + datatype_id);



            _data = new byte[]{msgid, datatype_id};

        }



        #region IDeviceCommand Members



        public ushort Checksum { get { return _checksum; } }



        public byte[] Data { get { return _data; } }



        #endregion

    }





    internal class ResponseReadXYZ : IDeviceResponse, IXYZ

    {

        const byte DT_MSGID_CP_ID = 0xc2;

        private byte msgid;

        private byte ack_msgid;



        private uint timestamp;



        private float _X;



        private float _Y;



        private float _Z;



        private byte result;



        /// <summary>
        /// Holds a copy of the first 19 bytes of the last reply passed to Process.
        /// </summary>
        private byte[] _data = new byte[19];





        const ushort _size = 19;



        internal ResponseReadXYZ()

        {

            msgid = DT_MSGID_CP_ID;

        }



        #region IDeviceResponse Members



        public byte MessageID { get { return msgid; } }



        public ushort ResponseLength { get { return 19; } }



        public bool Process(byte[] input)

        {

            if (input.Length < 19)

                return false;





            Array.Copy(input, 0, _data, 0, _data.Length);



            msgid = input[0];

            ack_msgid = input[1];



            // Layout: message id at 0, ack id at 1, packed timestamp at 2 to 5, and X, Y and Z as
            // 4-byte floats at 6, 10 and 14.
            timestamp = BitConverter.ToUInt32(input, 2);



            _X = BitConverter.ToSingle(input, 6);



            _Y = BitConverter.ToSingle(input, 10);



            _Z = BitConverter.ToSingle(input, 14);



            // The status is the last byte, which is index 18 for an exact 19-byte reply.
            result = input[input.Length - 1];



            // Unlike the raw-measurement replies, only a status of exactly 1 counts as success.
            if (result == 1)

                return true;

            else

                return false;

        }



        #endregion



        #region IXYZ Members



        public byte[] Data { get { return _data; } }



        public float X { get { return _X; } }



        public float Y { get { return _Y; } }



        public float Z { get { return _Z; } }



        public DateTime Timestamp { get { return DateTimeExtensions.FromQuavimex(timestamp); } }



        #endregion

    }

}
