using System;
using System.Linq;
using System.Text;

namespace ColorReaderSDK
{
    /// <summary>
    /// Performs lookup of closest indices for point given k-d tree comprised
    /// from user stored calibration set on device.  Required packet construction
    /// for FW to correctly interpret packet to ouput response.
    /// </summary>
    internal class CommandKDSearch : IDeviceCommand
    {

        private const byte CP_MSGID_DT_KDSEARCH = 0x96;

        private byte msgid;
        float[] point = new float[3];

        ushort _checksum;
        byte[] _data;
        internal CommandKDSearch(float[] point)
        {

            msgid = CP_MSGID_DT_KDSEARCH;
            this.point[0] = point[0];
            this.point[1] = point[1];
            this.point[2] = point[2];

            // Construct buffer for packet that will be passed by firmware
            _data = new byte[1 + 3 * 4]; //single byte for msgid + size of three float's

            _data[0] = msgid; // inject msgid


            //Calvary implementation of byte[] concatenation for use in linq aggregate
            var t = point.Select(x => BitConverter.GetBytes(x)).Aggregate((a, b) => a.Concat(b).ToArray());
            Array.Copy(t, 0, _data, 1, t.Length);

            // Checksum is just a byte representation of the flat structure so we add up the bytes of the packet.
            _checksum = (UInt16)_data.Select(x => (int)x).Aggregate((x, y) => x + y);


        }

        public ushort Checksum
        {
            get { return _checksum; }
        }
        public byte[] Data
        {
            get { return _data; }
        }

    }

}
