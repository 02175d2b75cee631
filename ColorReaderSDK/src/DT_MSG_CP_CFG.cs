/*
 * Holds the device configuration block: firmware version, serial number and per-sensor trim
 * tables, laid out as 81 bytes in that order. One constructor parses the block from a reply buffer
 * and another makes a zeroed block. Serialize writes the block back, flattened in the same
 * row-major order, so parsing and then serializing returns the original bytes. A default instance
 * has null arrays, so a constructor must run before SerialNumber or Serialize is used.
 */
namespace ColorReaderSDK
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    internal struct DT_MSG_CP_CFG
    {
        /// <summary>
        /// These sizes fix the wire layout: 11 + 10 + 3×4 + 3×4×4 = 81 bytes.
        /// </summary>
        private const int DT_MSGDF_CP_SIZ_FW_VERSION = 0xb;
        private const int DT_MSGDF_CP_SIZ_SERIAL_NUM = 10;
        private const int DT_MSGDF_CP_NUM_SENSORS = 3;
        private const int DT_MSGDF_CP_NUM_SENSOR_CHANS = 4;
        private const int DT_MSGDF_CP_NUM_SENSOR_GAINS = 4;

        private byte[] fw_version;
        private byte[] serial_num;

        /* TAOS nonvol trim variables */
        private byte[,] taos_trim;

        /* user DC trim variables */
        private byte[, ,] dc_trim;

        private static IEnumerable<byte> ToArray(byte b)
        {
            yield return b;
        }

        /// <summary>
        /// Drops every zero byte, not only trailing padding, before ASCII decoding. Bytes above 127
        /// decode as '?'. Serial bytes 'A','B',0,0 yield "AB".
        /// </summary>
        public string SerialNumber
        {
            get
            {
                // Any null bytes are converted to character code 0, so we filter those out
                return new string(Encoding.ASCII.GetChars(this.serial_num.Where(x => x != 0).ToArray()));
            }
        }

        /// <summary>
        /// Flattens taos_trim so that [i,j] lands at i*4+j, and dc_trim so that [i,j,k] lands at
        /// i*16+j*4+k. This matches the order in which the byte constructor reads them.
        /// </summary>
        public byte[] Serialize()
        {
            //initialize taos_trim to a 12 element array
            var taosTrim = new byte[12];

            int count = 0;
            //the nested loops will give us the order of the result array.
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    taosTrim[count++] = taos_trim[i, j];
                }
            }

            //initialize dc_trim to a 48 element array
            byte[] dcTrim = new byte[48];

            count = 0;
            //the nested loops will give us the order of the result array.
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    for (int k = 0; k < 4; k++)
                    {
                        dcTrim[count++] = dc_trim[i, j, k];
                    }
                }
            }

            return this.fw_version.Concat(this.serial_num).Concat(taosTrim).Concat(dcTrim).ToArray();
        }

        /// <summary>
        /// Allocates zero-filled arrays of the wire sizes, giving an empty block whose Serialize
        /// returns 81 zero bytes.
        /// </summary>
        public DT_MSG_CP_CFG(int a)
        {
            this.fw_version = new byte[DT_MSGDF_CP_SIZ_FW_VERSION];
            this.serial_num = new byte[DT_MSGDF_CP_SIZ_SERIAL_NUM];

            /* TAOS nonvol trim variables */

            this.taos_trim = new byte[DT_MSGDF_CP_NUM_SENSORS, DT_MSGDF_CP_NUM_SENSOR_GAINS];

            /* user DC trim variables */
            this.dc_trim = new byte[DT_MSGDF_CP_NUM_SENSORS, 4, DT_MSGDF_CP_NUM_SENSOR_GAINS];
        }

        /// <summary>
        /// Reads 81 bytes starting at startIndex, so input must hold at least startIndex + 81 bytes
        /// or the copy or indexing throws. Example: dc_trim[1,2,3] comes from offset 11 + 10 + 12 +
        /// 27 = 60 past startIndex.
        /// </summary>
        public DT_MSG_CP_CFG(byte[] input, int startIndex)
        {
            int index = startIndex;
            this.fw_version = new byte[DT_MSGDF_CP_SIZ_FW_VERSION];
            Array.Copy(input, index, fw_version, 0, DT_MSGDF_CP_SIZ_FW_VERSION);
            index += DT_MSGDF_CP_SIZ_FW_VERSION;
            this.serial_num = new byte[DT_MSGDF_CP_SIZ_SERIAL_NUM];
            Array.Copy(input, index, this.serial_num, 0, DT_MSGDF_CP_SIZ_SERIAL_NUM);
            index += DT_MSGDF_CP_SIZ_SERIAL_NUM;

            this.taos_trim = new byte[DT_MSGDF_CP_NUM_SENSORS, DT_MSGDF_CP_NUM_SENSOR_GAINS];
            for (int i = 0; i < DT_MSGDF_CP_NUM_SENSORS; i++)
            {
                for (int j = 0; j < DT_MSGDF_CP_NUM_SENSOR_GAINS; j++)
                {
                    this.taos_trim[i,j] = input[index++];
                }
            }

            this.dc_trim = new byte[DT_MSGDF_CP_NUM_SENSORS, 4, DT_MSGDF_CP_NUM_SENSOR_GAINS];

            for (int i = 0; i < DT_MSGDF_CP_NUM_SENSORS; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    for (int k = 0; k < DT_MSGDF_CP_NUM_SENSOR_GAINS; k++)
                    {
                        this.dc_trim[i, j, k] = input[index++];
                    }
                }
            }
        }




    }
}
