// Part of the Bluetooth stand-in: a simulated colour reader that speaks the framed protocol of the
// real device over its GATT characteristics (see the README). Its measurements come from one
// sample reflectance curve; its fandeck flash image holds five fixed colours. Settings:
// COLORREADER_SIM_TYPE (ColorReader, ColorReaderPRO, Wolverine) and COLORREADER_SIM_CURVE
// (31 comma-separated percentages, 400..700 nm).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Windows.Devices.Bluetooth.GenericAttributeProfile;

namespace ColorReaderSimulation
{
    public enum SimulatedDeviceType { ColorReader, ColorReaderPRO, Wolverine }

    public class SimulatedColorReader : Peripheral
    {
        public static readonly Guid Service = new Guid("DA2B84F1-6279-48DE-BDC0-AFBEA0226079");
        public static readonly Guid Rx = new Guid("BF03260C-7205-4C25-AF43-93B1C299D159");
        public static readonly Guid Tx = new Guid("18CDA784-4BD3-4370-85BB-BFED91EC86AF");
        public static readonly Guid Mode = new Guid("A87988B9-694C-479C-900E-95DFA6C00A24");

        private readonly List<byte> _incoming = new List<byte>();
        private readonly PeripheralCharacteristic _tx;
        private byte[] _flash;
        private uint _calibratedOn;

        public SimulatedColorReader(string id, SimulatedDeviceType type, float[] curve) : base(id, "DC_" + type)
        {
            Type = type;
            Curve = curve;
            Serial = "SIM" + (id.Length % 10000000).ToString("0000000");
            Firmware = "2.04.1";
            Result = 1;
            Characteristics.Add(new PeripheralCharacteristic(this, Rx, GattCharacteristicProperties.Write, OnWrite));
            _tx = new PeripheralCharacteristic(this, Tx, GattCharacteristicProperties.Indicate, null);
            Characteristics.Add(_tx);
            Characteristics.Add(new PeripheralCharacteristic(this, Mode, GattCharacteristicProperties.Read | GattCharacteristicProperties.Write, null));
            if (type == SimulatedDeviceType.ColorReaderPRO)
            {
                float[][] colors = { new[] { 92f, 0f, 4f }, new[] { 55f, 8f, -38f }, new[] { 48f, 52f, 30f }, new[] { 68f, -35f, 42f }, new[] { 30f, 3f, -6f } };
                for (int i = 0; i < colors.Length; i++)
                    FandeckColors.Add(Tuple.Create("SIM-000" + (i + 1), colors[i]));
            }
        }

        /// <summary>The simulator the settings describe (type and curve from the environment).</summary>
        public static SimulatedColorReader FromSettings()
        {
            SimulatedDeviceType type;
            if (!Enum.TryParse(Environment.GetEnvironmentVariable("COLORREADER_SIM_TYPE") ?? "", true, out type)) type = SimulatedDeviceType.ColorReaderPRO;
            string curve = Environment.GetEnvironmentVariable("COLORREADER_SIM_CURVE");
            return new SimulatedColorReader("BluetoothLE#BluetoothLE00:00:00:00:00:01-c0:ff:ee:00:00:01", type,
                string.IsNullOrEmpty(curve) ? DefaultCurve() : curve.Split(',').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray());
        }

        /// <summary>A mid blue: 20 % with a peak of 60 % at 460 nm.</summary>
        public static float[] DefaultCurve()
        {
            return Enumerable.Range(0, 31).Select(i => (float)(20 + 40 * Math.Exp(-Math.Pow((400 + 10 * i - 460) / 40.0, 2)))).ToArray();
        }

        public SimulatedDeviceType Type { get; private set; }
        /// <summary>Reflectance in percent, 400..700 nm in 10 nm steps.</summary>
        public float[] Curve { get; set; }
        public string Serial { get; set; }
        public string Firmware { get; set; }
        /// <summary>The result byte of every reply (1 = ok).</summary>
        public byte Result { get; set; }
        /// <summary>DANN coefficients (1792 bytes) the device holds, or null for none.</summary>
        public byte[] DannCoefficients { get; set; }
        /// <summary>The fandeck colours (name, L, a, b) of the PRO's flash image, all of fandeck 1; none on the other types.</summary>
        public List<Tuple<string, float[]>> FandeckColors { get; private set; } = new List<Tuple<string, float[]>>();

        public override Guid ServiceUuid { get { return Service; } }

        /// <summary>Presses the remote measure button.</summary>
        public void PressMeasureButton()
        {
            _tx.Indicate(new byte[] { 0x02, 0x3C, 0x36, 0x3C, 0x36, 0x03 });
        }

        private void OnWrite(byte[] chunk)
        {
            byte[] frame = null;
            lock (_incoming)
            {
                _incoming.AddRange(chunk);
                int end = _incoming.IndexOf(0x03);
                if (end < 0) return;
                frame = _incoming.Take(end + 1).ToArray();
                _incoming.Clear();
            }
            byte[] payload = Unframe(frame);
            byte[] reply = payload == null ? null : Answer(payload);
            if (reply == null) return;
            byte[] framed = Frame(reply);
            for (int i = 0; i < framed.Length; i += 20)
                _tx.Indicate(framed.Skip(i).Take(20).ToArray());
        }

        /// <summary>Frames a payload as the device does: STX, ASCII nibbles, checksum nibbles, ETX.</summary>
        public static byte[] Frame(params byte[] payload)
        {
            var frame = new List<byte> { 0x02 };
            int sum = 0;
            foreach (byte b in payload) { frame.Add((byte)((b >> 4) + 0x30)); frame.Add((byte)((b & 0xF) + 0x30)); sum += b; }
            frame.Add((byte)(((sum >> 4) & 0xF) + 0x30));
            frame.Add((byte)((sum & 0xF) + 0x30));
            frame.Add(0x03);
            return frame.ToArray();
        }

        private static byte[] Unframe(byte[] frame)
        {
            if (frame.Length < 4 || frame[0] != 0x02 || frame.Length % 2 != 0) return null;
            var payload = new byte[(frame.Length - 4) / 2];
            int sum = 0;
            for (int i = 0; i < payload.Length; i++) { payload[i] = (byte)(((frame[1 + 2 * i] - 0x30) << 4) | (frame[2 + 2 * i] - 0x30)); sum += payload[i]; }
            int checksum = ((frame[frame.Length - 3] - 0x30) << 4) | (frame[frame.Length - 2] - 0x30);
            return checksum == (sum & 0xFF) ? payload : null;
        }

        private byte[] Answer(byte[] p)
        {
            switch (p[0])
            {
                case 0x80: return p[1] == 0x01 ? Identify() : p[1] == 0x04 ? Config() : null;
                case 0x92:
                    if (p[1] == 0xFF && Result != 0) _calibratedOn = BitConverter.ToUInt32(p, 2);
                    return new byte[] { 0xC4, p[0], Result };
                case 0x93: return p[1] == 0xFC ? WolverineWhite() : GenericWhite();
                case 0x94: return Reply(0xC2, 131, 2, Timestamp().Concat(Curve.SelectMany(BitConverter.GetBytes)).ToArray());
                case 0x95: return Reply(0xC2, 19, 2, Timestamp().Concat(Lab(Xyz()).SelectMany(BitConverter.GetBytes)).ToArray());
                case 0xA1: return Reply(0xC2, 19, 2, Timestamp().Concat(Xyz().SelectMany(BitConverter.GetBytes)).ToArray());
                case 0x9E:
                    if (DannCoefficients == null) return Reply(0xC4, 260, 2, new byte[] { p[1] }, 0);
                    return Reply(0xC4, 260, 2, new[] { p[1] }.Concat(DannCoefficients.Skip(256 * p[1]).Take(256)).ToArray());
                case 0x9A:
                    uint address = BitConverter.ToUInt32(p, 1);
                    int n = BitConverter.ToUInt16(p, 5);
                    byte[] flash = Flash();
                    return Reply(0xC4, n + 3, 2, Enumerable.Range((int)address, n).Select(a => a < flash.Length ? flash[a] : (byte)0xFF).ToArray());
                case 0x96: return Reply(0xC2, 9, 2, Nearest(new[] { BitConverter.ToSingle(p, 1), BitConverter.ToSingle(p, 5), BitConverter.ToSingle(p, 9) }));
                case 0x97: return new byte[] { 0xC4, p[0], Result };
                default: return null;
            }
        }

        /// <summary>A reply of the given length: id, echo byte, data at offset, result byte last.</summary>
        private byte[] Reply(byte id, int length, int offset, byte[] data, byte? result = null)
        {
            var reply = new byte[length];
            reply[0] = id;
            reply[1] = id;
            Array.Copy(data, 0, reply, offset, Math.Min(data.Length, length - offset - 1));
            reply[length - 1] = result ?? Result;
            return reply;
        }

        private byte[] Timestamp() { return BitConverter.GetBytes(_calibratedOn); }

        private byte[] Identify()
        {
            var reply = new byte[22];
            reply[0] = 0xC2;
            Encoding.ASCII.GetBytes(Firmware).CopyTo(reply, 1);
            string digits = Type == SimulatedDeviceType.ColorReaderPRO ? "3" : Type == SimulatedDeviceType.ColorReader ? "4" : "8";
            Encoding.ASCII.GetBytes(digits.PadRight(10, ' ')).CopyTo(reply, 12);
            return reply;
        }

        private byte[] Config()
        {
            var reply = new byte[82];
            reply[0] = 0xC5;
            reply[1] = 1;
            reply[2] = (byte)(Type == SimulatedDeviceType.ColorReader ? 1 : 0);      // LAB command
            reply[4] = 0xFF;                                                          // settings present
            reply[6] = (byte)(DannCoefficients != null ? 1 : 0);                      // DANN coefficients
            reply[7] = (byte)(Type == SimulatedDeviceType.ColorReaderPRO ? 1 : 0);   // XYZ command
            Encoding.ASCII.GetBytes(Serial.PadRight(10, '\0').Substring(0, 10)).CopyTo(reply, 12);
            var settings = new byte[32];
            Encoding.ASCII.GetBytes("SIM" + Type).Take(8).ToArray().CopyTo(settings, 0);
            settings[31] = (byte)settings.Take(31).Sum(b => b);
            settings.CopyTo(reply, 22);
            return reply;
        }

        private byte[] GenericWhite()
        {
            // 12 channels of 3 bytes: the counts a white tile gives
            var channels = Enumerable.Range(0, 12).SelectMany(i => BitConverter.GetBytes(40000 + 1000 * i).Take(3));
            return Reply(0xC3, 43, 2, Timestamp().Concat(channels).ToArray());
        }

        private byte[] WolverineWhite()
        {
            var block = Timestamp().Concat(Enumerable.Range(0, 16).SelectMany(i => BitConverter.GetBytes(0.9f + 0.005f * i))).ToList();
            block.Add((byte)block.Sum(b => b));
            return Reply(0xC4, 72, 2, block.ToArray());
        }

        /// <summary>XYZ of the curve under D50/2, with the weights ColorReaderSDK's IlluminantManager uses.</summary>
        public float[] Xyz() { return Xyz(Curve); }

        public static float[] Xyz(float[] curve)
        {
            object illuminant = Type_("ColorReaderSDK.IlluminantManager").GetMethod("GetIlluminantObserver", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { 1 });
            Func<string, float[]> weights = name => (float[])illuminant.GetType().GetProperty(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(illuminant);
            return new[] { "XValues", "YValues", "ZValues" }.Select(name =>
            {
                float[] w = weights(name);
                double sum = 0;
                for (int i = 0; i < w.Length; i++)
                    sum += w[i] * curve[Math.Min(Math.Max(i - 4, 0), 30)];  // 360..780 nm, ends folded into 400 and 700 nm
                return (float)(sum / 100);
            }).ToArray();
        }

        /// <summary>CIE L*a*b* of an XYZ against the D50/2 white (a perfect reflector).</summary>
        public static float[] Lab(float[] xyz)
        {
            float[] white = Xyz(Enumerable.Repeat(100f, 31).ToArray());
            Func<double, double> f = t => t > 0.008856 ? Math.Pow(t, 1.0 / 3) : 7.787 * t + 16.0 / 116;
            double fx = f(xyz[0] / white[0]), fy = f(xyz[1] / white[1]), fz = f(xyz[2] / white[2]);
            return new[] { (float)(116 * fy - 16), (float)(500 * (fx - fy)), (float)(200 * (fy - fz)) };
        }

        private static Type Type_(string name)
        {
            return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).First(t => t != null);
        }

        /// <summary>The PRO's flash: partial header at 256, one fandeck header at 283, KD records at 1024.</summary>
        private byte[] Flash()
        {
            if (_flash != null) return _flash;
            var flash = Enumerable.Repeat((byte)0xFF, 1024 + 32 * FandeckColors.Count).ToArray();
            if (FandeckColors.Count > 0)
            {
                var header = new List<byte>(Encoding.ASCII.GetBytes("2026-01-01"));
                header.Add(1);                                  // fandeck count
                header.Add(53);                                 // fandeck header size
                header.AddRange(BitConverter.GetBytes((ushort)FandeckColors.Count));
                header.Add(32);                                 // record size
                header.AddRange(Encoding.ASCII.GetBytes("D50/2     "));
                header.AddRange(BitConverter.GetBytes((ushort)1));
                header.Add(1);                                  // fandeck id
                header.AddRange(Encoding.ASCII.GetBytes("Simulated ").Take(10));
                header.AddRange(Encoding.ASCII.GetBytes("simulated-fandeck-1".PadRight(40, '\0')));
                header.AddRange(BitConverter.GetBytes((ushort)1));
                header.CopyTo(flash, 256);
                for (int k = 0; k < FandeckColors.Count; k++)
                {
                    var record = new List<byte>(Encoding.ASCII.GetBytes(FandeckColors[k].Item1.PadRight(11, '\0').Substring(0, 11)));
                    record.AddRange(FandeckColors[k].Item2.SelectMany(BitConverter.GetBytes));
                    record.AddRange(BitConverter.GetBytes((ushort)0xFFFF));
                    record.AddRange(BitConverter.GetBytes((ushort)0xFFFF));
                    record.Add(0);                              // dimension
                    record.Add(1);                              // fandeck id
                    record.AddRange(new byte[2]);
                    record.Add((byte)record.Sum(b => b));
                    record.CopyTo(flash, 1024 + 32 * k);
                }
            }
            return _flash = flash;
        }

        /// <summary>The indices of the three records nearest to the point (Euclidean distance in L*a*b*).</summary>
        private byte[] Nearest(float[] point)
        {
            return FandeckColors.Select((c, i) => new { i, d = c.Item2.Zip(point, (x, y) => (x - y) * (x - y)).Sum() })
                .OrderBy(c => c.d).Take(3).SelectMany(c => BitConverter.GetBytes((ushort)c.i)).ToArray();
        }
    }
}
