using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using Windows.Storage;
using Windows.Storage.Streams;

namespace ColorReaderSDK
{
    /// <summary>
    /// Debugging utilities
    /// </summary>
    public static class Debugger
    {
        private static DateTime _start = DateTime.Now;

        /// <summary>
        /// Print information prefixed with a timestamp delta from the time at which the app was launched
        /// </summary>
        /// <param name="text"></param>
        public static void PrintWithTimeStamp(string text)
        {
            var diff = DateTime.Now.Subtract(_start);
            Print(diff + ", " + diff.Ticks + ", " + text); // formatted as d.hh:mm:ss so fractional seconds can't be read - add ticks so we can measure to 100ns accuracy
        }

        /// <summary>
        /// Debug output sink. Messages are discarded.
        /// </summary>
        /// <param name="message"></param>
        public static void Print(string message)
        {
        }

        /// <summary>
        /// convert string to byte array. Useful for creating hex byte strings.
        /// </summary>
        /// <param name="hex"></param>
        /// <returns></returns>
        public static byte[] StringToByteArray(string hex)
        {
            return Enumerable.Range(0, hex.Length)
                 .Where(x => x % 2 == 0)
                 .Select(x => Convert.ToByte(hex.Substring(x, 2), 16))
                 .ToArray();
        }

        /// <summary>
        /// formats buffer as a string of hex bytes.
        /// </summary>
        /// <param name="buffer"></param>
        public static string ByteArrayToHexString(byte[] buffer)
        {
            char[] lookup = "0123456789ABCDEF".ToCharArray();
            string hex = "";
            if (buffer!=null)
            {
                foreach (var b in buffer)
                {
                    hex += new string(new char[] { lookup[(b & 0xF0) >> 4], lookup[b & 0x0F], ' ' });
                }
            }
            return hex;
        }

        public static void Print(string tag, byte[] buffer)
        {
            var diff = DateTime.Now.Subtract(_start);
            PrintWithTimeStamp(diff + ", " + diff.Ticks + ", " + tag + ByteArrayToHexString(buffer));
        }
        

        static public void Print(byte[] message, int upto, bool asASCII = false)
        {
            if (asASCII)
            {
                PrintWithTimeStamp(new string(Encoding.UTF8.GetChars(message, 0, upto)));
            }
            else
            {
                char[] lookup = "0123456789ABCDEF".ToCharArray();
                String hex = "";

                for (int i = 0; i < upto; i++)
                {
                    hex += new string(new char[] { '0', 'x', lookup[(message[i] & 0xF0) >> 4], lookup[message[i] & 0x0F] , ','});
                }
                PrintWithTimeStamp(hex);
            }

        }

        /// <summary>
        /// For code performance debugging
        /// </summary>
        /// <param name="text"></param>
        /// <param name="start">The time at which the measurement begins</param>
        public static void Time(string text, ref DateTime start)
        {
            var elapsed = DateTime.Now.Subtract(start);
            var elapsedms = (int)elapsed.TotalMilliseconds;
            PrintWithTimeStamp("Time: "+text + " " + elapsedms + " ms"); 
            start = DateTime.Now;
        }

    }
    
}
