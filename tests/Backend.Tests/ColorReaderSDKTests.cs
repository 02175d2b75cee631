using System;
using System.Linq;
using ColorReaderSDK;
using ColorReaderSimulation;
using Xunit;

namespace Backend.Tests
{
    /// <summary>ColorReaderSDK: framing, date codec, colour maths and DANN coefficients through the library's own code.</summary>
    public class ColorReaderSDKTests
    {
        [Fact]
        public void Commands_and_replies_are_framed_as_ascii_nibbles_with_a_checksum()
        {
            Assert.Equal(new byte[] { 0x02, 0x38, 0x30, 0x30, 0x31, 0x38, 0x31, 0x03 }, new CommandMaker(new CommandIdentify()).Command());
            Assert.Equal(SimulatedColorReader.Frame(0x80, 0x01), new CommandMaker(new CommandIdentify()).Command());

            var when = new DateTime(2026, 7, 8, 9, 10, 11);
            byte[] payload = new byte[] { 0xC2, 0x95 }.Concat(when.ToQuavimex())
                .Concat(BitConverter.GetBytes(52.5f)).Concat(BitConverter.GetBytes(-3.25f)).Concat(BitConverter.GetBytes(18f)).Concat(new byte[] { 1 }).ToArray();
            var lab = new ResponseReadLAB();
            var receiver = new ResponseReciever(lab);
            Assert.Equal(2 * 19 + 4, receiver.GetResponseLength());
            Assert.True(receiver.Process(SimulatedColorReader.Frame(payload)));
            Assert.Equal(new[] { 52.5f, -3.25f, 18f }, new[] { lab.L, lab.a, lab.b });
            Assert.Equal(when, lab.Timestamp);

            byte[] corrupt = SimulatedColorReader.Frame(payload);
            corrupt[corrupt.Length - 2]++;
            Assert.False(new ResponseReciever(new ResponseReadLAB()).Process(corrupt));
            Assert.False(new ResponseReciever(new ResponseReadLAB()).Process(SimulatedColorReader.Frame(payload).Take(20).ToArray()));
            payload[payload.Length - 1] = 0;
            Assert.False(new ResponseReciever(new ResponseReadLAB()).Process(SimulatedColorReader.Frame(payload)));
        }

        [Fact]
        public void The_measure_button_frame_is_recognised_and_nothing_else()
        {
            Assert.True(new ResponseReciever(ReadMeasurementButtonPressedResponse.Create()).Process(new byte[] { 0x02, 0x3C, 0x36, 0x3C, 0x36, 0x03 }));
            Assert.False(new ResponseReciever(ReadMeasurementButtonPressedResponse.Create()).Process(SimulatedColorReader.Frame(0xC5)));
            Assert.False(new ResponseReciever(ReadMeasurementButtonPressedResponse.Create()).Process(new byte[] { 0x02, 0x3C, 0x36, 0x3C, 0x37, 0x03 }));
        }

        [Fact]
        public void Timestamps_pack_local_time_into_a_little_endian_word()
        {
            var when = new DateTime(2031, 12, 31, 23, 59, 58);
            byte[] packed = when.ToQuavimex();
            uint word = BitConverter.ToUInt32(packed, 0);
            Assert.Equal((31u << 26) | (12u << 22) | (31u << 17) | (23u << 12) | (59u << 6) | 58u, word);
            Assert.Equal(when, word.FromQuavimex());
            Assert.Equal(when, packed.FromQuavimex());
            Assert.Equal(DateTime.MinValue, 0u.FromQuavimex());
        }

        [Theory]
        [InlineData(eIlluminantObserver.D65_10Deg, 57.052f, 4.384f, -33.397f, 24.976f)]
        [InlineData(eIlluminantObserver.D50_2Deg, 54.923f, 7.419f, -37.448f, 22.855f)]
        public void Spectral_reflectance_becomes_Lab_for_the_illuminant_and_observer(eIlluminantObserver observer, float L, float a, float b, float Y)
        {
            ColorimetricOutput white = Calculations.SpectralToColorimetricOutput(Enumerable.Repeat(100f, 31).ToArray(), observer, null);
            Assert.Equal(100f, white.L, 2);
            Assert.Equal(0f, white.a, 2);
            Assert.Equal(0f, white.b, 2);
            Assert.Equal(100f, white.Y, 2);

            // expected values computed independently from the CIE tables (ASTM E308 end-folding)
            ColorimetricOutput blue = Calculations.SpectralToColorimetricOutput(SimulatedColorReader.DefaultCurve(), observer, null);
            Assert.Equal(observer, blue.IlluminantObserver);
            Assert.InRange(blue.L, L - 0.02f, L + 0.02f);
            Assert.InRange(blue.a, a - 0.02f, a + 0.02f);
            Assert.InRange(blue.b, b - 0.02f, b + 0.02f);
            Assert.InRange(blue.Y, Y - 0.02f, Y + 0.02f);
        }

        [Fact]
        public void Lab_becomes_colorimetric_output_with_chroma_hue_and_XYZ()
        {
            ColorimetricOutput o = Calculations.LABToColorimetricOutput(new LABData(50f, 20f, -30f, DateTime.UtcNow), eIlluminantObserver.D50_2Deg);
            Assert.Equal(50f, o.L, 3);
            Assert.Equal(20f, o.a, 3);
            Assert.Equal(-30f, o.b, 3);
            Assert.Equal(36.056f, o.C, 3);
            Assert.Equal(303.69f, o.h, 2);
            Assert.Equal(18.419f, o.Y, 3);
            Assert.Equal(180f, Calculations.LABToColorimetricOutput(new LABData(50f, -20f, 0f, DateTime.UtcNow), eIlluminantObserver.D65_10Deg).h, 3);
        }

        [Fact]
        public void A_Set_that_meets_a_timed_out_waiter_before_it_leaves_is_not_lost()
        {
            var signal = new ColorReaderSDK.Helpers.AsyncAutoResetEvent(false);
            var waiters = (System.Collections.Generic.LinkedList<System.Threading.Tasks.TaskCompletionSource<bool>>)typeof(ColorReaderSDK.Helpers.AsyncAutoResetEvent)
                .GetField("waiters", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(signal);
            System.Threading.Tasks.Task<bool> wait = signal.WaitAsync(TimeSpan.FromMilliseconds(200));
            lock (waiters)
            {
                Assert.Single(waiters);
                System.Threading.Thread.Sleep(800);   // the wait has timed out and waits for the lock
                signal.Set();
            }
            Assert.True(wait.Result);
        }

        internal static DANNCoefficients Dann(DateTime when)
        {
            float[,] iw = new float[20, 3], lw = new float[3, 20];
            for (int i = 0; i < 20; i++) for (int j = 0; j < 3; j++) { iw[i, j] = i * 0.1f + j; lw[j, i] = j - i * 0.05f; }
            float[,] square = { { 0, -100 }, { 100, -100 }, { 100, 100 }, { 0, 100 } };
            return DANNCoefficients.Create(new[] { 100f, 80f, 80f }, new[] { 0f, -80f, -80f }, iw, Enumerable.Range(0, 20).Select(i => i * 0.5f).ToArray(), lw,
                new[] { 0.1f, 0.2f, 0.3f }, new[] { 100f, 80f, 80f }, new[] { 0f, -80f, -80f }, square, square, square, "test set", when);
        }

        [Fact]
        public void DANN_coefficients_serialise_and_parse_back()
        {
            var when = new DateTime(2026, 2, 3, 4, 5, 6);
            DANNCoefficients made = Dann(when);
            byte[] bytes = made.Serialize();
            Assert.Equal(1792, bytes.Length);

            DANNCoefficients parsed = DANNCoefficients.Create(bytes);
            Assert.Equal(made.IW, parsed.IW);
            Assert.Equal(made.LW, parsed.LW);
            Assert.Equal(new[] { 0.1f, 0.2f, 0.3f }, parsed.B2);
            Assert.Equal(4, parsed.Polygon_La_Length);
            Assert.Equal(100f, parsed.Polygon_ab[2, 0]);
            Assert.Equal(when, parsed.UpdatedDateTime);
            Assert.StartsWith("test set", parsed.Descriptor);

            bytes[100]++;
            Assert.Null(DANNCoefficients.Create(bytes));
            Assert.Null(DANNCoefficients.Create(new byte[10]));
        }
    }
}
