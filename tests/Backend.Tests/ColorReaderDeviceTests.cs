using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ColorReaderSDK;
using ColorReaderSimulation;
using Xunit;

namespace Backend.Tests
{
    /// <summary>ColorReaderSDK end to end: ColorReaderDevice over the WinRT stand-in and its simulated colour reader.</summary>
    public class ColorReaderDeviceTests
    {
        private const string Id = "BluetoothLE#sim-test";

        private static SimulatedColorReader Reader(SimulatedDeviceType type)
        {
            Peripherals.Clear();
            var reader = new SimulatedColorReader(Id, type, SimulatedColorReader.DefaultCurve());
            Peripherals.Add(reader);
            return reader;
        }

        private static ColorReaderDevice Connected(SimulatedDeviceType type, out SimulatedColorReader reader)
        {
            reader = Reader(type);
            ColorReaderDevice device = ColorReaderDevice.CreateColorReaderDevice(new DeviceInfo("DC_" + type, Id));
            Assert.True(device.ConnectAsync().Result);
            return device;
        }

        [Fact]
        public void Discovery_finds_the_reader_and_connect_reads_identity_configuration_and_calibration()
        {
            Reader(SimulatedDeviceType.ColorReaderPRO);
            var discovery = new BluetoothLEDeviceDiscovery();
            var done = new ManualResetEventSlim();
            discovery.EnumerationChanged += (s, e) => { if (!e.IsEnumerating) done.Set(); };
            discovery.StartEnumeration();
            Assert.True(done.Wait(10000));
            DeviceInfo info = Assert.Single(discovery.Devices);
            Assert.Equal(Id, info.DeviceId);

            using (ColorReaderDevice device = ColorReaderDevice.CreateColorReaderDevice(info))
            {
                Assert.True(device.ConnectAsync().Result);
                Assert.Equal(eDeviceConnectionStatus.Connected, device.ConnectionStatus);
                Assert.Equal(eDeviceType.ColorReaderPRO, device.DeviceType);
                Assert.Equal("2.04.1", device.FirmwareVersion);
                Assert.StartsWith("SIM", device.SerialNumber);
                Assert.Equal(1, device.AvailableFandecks);
                Assert.False(device.IsCalibrated);

                Assert.True(device.CalibrateAsync().Result);
                Assert.True(device.IsCalibrated);
                Assert.InRange(device.CalibrationStatus.CalibratedOn, DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            }
        }

        [Theory]
        [InlineData(SimulatedDeviceType.ColorReader)]     // LAB command
        [InlineData(SimulatedDeviceType.ColorReaderPRO)]  // XYZ command
        public void Measure_D50_2_through_the_device_command(SimulatedDeviceType type)
        {
            SimulatedColorReader reader;
            using (ColorReaderDevice device = Connected(type, out reader))
            {
                device.IlluminantObserver = eIlluminantObserver.D50_2Deg;
                var measured = device.MeasureAsync().Result;
                Assert.True(measured.Item1);
                Assert.InRange(measured.Item2.L, 54.90f, 54.95f);
                Assert.InRange(measured.Item2.a, 7.40f, 7.44f);
                Assert.InRange(measured.Item2.b, -37.47f, -37.43f);
            }
        }

        [Fact]
        public void Measure_D65_10_converts_the_spectral_reply_on_the_host()
        {
            SimulatedColorReader reader;
            using (ColorReaderDevice device = Connected(SimulatedDeviceType.ColorReader, out reader))
            {
                device.IlluminantObserver = eIlluminantObserver.D65_10Deg;
                var measured = device.MeasureAsync().Result;
                Assert.True(measured.Item1);
                // the curve converted independently (CIE D65, 1964 observer)
                Assert.InRange(measured.Item2.L, 57.03f, 57.07f);
                Assert.InRange(measured.Item2.a, 4.36f, 4.40f);
                Assert.InRange(measured.Item2.b, -33.42f, -33.38f);
            }
        }

        [Fact]
        public void A_Wolverine_returns_the_spectral_curve_and_its_Lab()
        {
            SimulatedColorReader reader;
            using (ColorReaderDevice device = Connected(SimulatedDeviceType.Wolverine, out reader))
            {
                Assert.True(device.IsSpectralCapable);
                var spectral = device.MeasureSpectralAsync().Result;
                Assert.True(spectral.Item1);
                Assert.Equal(reader.Curve, spectral.Item2.SpectralData);

                device.IlluminantObserver = eIlluminantObserver.D50_2Deg;
                var both = device.MeasureSpectralAndLabAsync().Result;
                Assert.True(both.Item1);
                Assert.Equal(reader.Curve, both.Item2.SpectralData);
                Assert.InRange(both.Item3.L, 54.90f, 54.95f);
            }
        }

        [Fact]
        public void A_PRO_finds_the_nearest_fandeck_colours()
        {
            SimulatedColorReader reader;
            using (ColorReaderDevice device = Connected(SimulatedDeviceType.ColorReaderPRO, out reader))
            {
                Assert.False(device.IsSpectralCapable);
                float[] far = reader.FandeckColors[4].Item2;
                var indices = device.KDSearchAsync(new[] { far[0] + 1, far[1], far[2] }).Result;
                Assert.True(indices.Item1);
                Assert.Equal(4, indices.Item2.ClosestIndices.First());

                var colors = device.ReadFandeckColorsAsync(new ColorimetricOutput { L = far[0], a = far[1] - 2, b = far[2] }).Result;
                Assert.True(colors.Item1);
                Assert.Equal(3, colors.Item2.Length);
                Assert.Equal("SIM-0005", colors.Item2[0].ColorNumber);
                Assert.Equal(2f, colors.Item2[0].DeltaE, 3);
                Assert.StartsWith("Simulated", colors.Item2[0].FandeckName);
            }
        }

        [Fact]
        public void The_measure_button_raises_its_event()
        {
            SimulatedColorReader reader;
            using (ColorReaderDevice device = Connected(SimulatedDeviceType.ColorReader, out reader))
            {
                var pressed = new ManualResetEventSlim();
                device.RemoteMeasureButtonPressed += (s, e) => pressed.Set();
                reader.PressMeasureButton();
                Assert.True(pressed.Wait(5000));
            }
        }

        [Fact]
        public void A_lost_link_reports_NotAvailable_and_reconnects_when_the_reader_is_seen_again()
        {
            SimulatedColorReader reader;
            ColorReaderDevice device = Connected(SimulatedDeviceType.ColorReader, out reader);
            var states = new List<eDeviceConnectionStatus>();
            var reconnected = new ManualResetEventSlim();
            device.DeviceConnectionStatusChanged += (s, e) => { lock (states) states.Add(e); if (e == eDeviceConnectionStatus.Connected) reconnected.Set(); };

            reader.DropLink();
            Assert.Equal(eDeviceConnectionStatus.NotAvailable, device.ConnectionStatus);
            Assert.False(device.MeasureAsync().Result.Item1);
            reader.RestoreLink();
            Assert.True(reconnected.Wait(15000));
            Assert.Equal(new[] { eDeviceConnectionStatus.NotAvailable, eDeviceConnectionStatus.Connected }, states.ToArray());
            device.IlluminantObserver = eIlluminantObserver.D50_2Deg;
            Assert.True(device.MeasureAsync().Result.Item1);

            // Disconnect during the search ends it: the device stays disconnected when the reader is back
            reader.DropLink();
            Assert.True(device.Disconnect());
            reconnected.Reset();
            reader.RestoreLink();
            Assert.False(reconnected.Wait(3000));
            Assert.Equal(eDeviceConnectionStatus.Disconnected, device.ConnectionStatus);

            // so does Dispose
            Assert.True(device.ConnectAsync().Result);
            reader.DropLink();
            device.Dispose();
            var discovery = (BluetoothLEDeviceDiscovery)typeof(ColorReaderDevice).GetField("_discovery", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(device);
            Assert.False(discovery.IsEnumerating);
        }

        [Fact]
        public void A_reply_shorter_than_the_expected_length_fails_at_the_timeout()
        {
            Reader(SimulatedDeviceType.ColorReader);
            var communicator = new BluetoothLECommunicator(new DeviceInfo("DC_ColorReader", Id));
            Assert.True(communicator.StartAsync().Result);
            byte[] identify = new CommandMaker(new CommandIdentify()).Command();
            Assert.True(communicator.ExecuteCommandAsync(identify, 2 * 22 + 4, 2000).Result.Item1);
            Assert.False(communicator.ExecuteCommandAsync(identify, 2 * 22 + 5, 300).Result.Item1);
            communicator.Stop();
        }

        [Fact]
        public void The_exported_enumeration_callback_can_fetch_the_devices_it_reports()
        {
            Reader(SimulatedDeviceType.ColorReaderPRO);
            var done = new ManualResetEventSlim();
            string name = null;
            EnumerationChanged callback = (count, isEnumerating) =>
            {
                var devices = new[] { new EnumeratedDevice { DeviceName = new byte[32], DeviceId = new byte[128] } };
                if (UnmanagedAccess.GetEnumeratedDevices(1, devices) == 1) name = System.Text.Encoding.ASCII.GetString(devices[0].DeviceName).TrimEnd('\0');
                if (!isEnumerating) done.Set();
            };
            UnmanagedAccess.StartEnumeration(System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(callback));
            Assert.True(done.Wait(10000));
            Assert.Equal("DC_ColorReaderPRO", name);
            GC.KeepAlive(callback);
        }

        [Fact]
        public void A_reader_answering_result_0_makes_the_call_return_false()
        {
            SimulatedColorReader reader;
            using (ColorReaderDevice device = Connected(SimulatedDeviceType.ColorReader, out reader))
            {
                reader.Result = 0;
                Assert.False(device.CalibrateAsync().Result);
                Assert.False(device.MeasureAsync().Result.Item1);
            }
        }
    }
}
