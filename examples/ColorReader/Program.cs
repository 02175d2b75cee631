// Example of ColorReaderSDK: discovers a colour reader (here the simulated one of stubs/WinRT, set by
// COLORREADER_SIM_TYPE), connects, calibrates, measures and disconnects.
using System;
using System.Linq;
using System.Threading;
using ColorReaderSDK;

static class Program
{
    // Environment.Exit ends the process at once; Mono 6.8 may otherwise wait for an idle
    // thread-pool worker after the last line.
    static void Main() { Environment.Exit(Run()); }

    static int Run()
    {
        var discovery = new BluetoothLEDeviceDiscovery();
        var done = new ManualResetEventSlim();
        discovery.EnumerationChanged += (s, e) => { if (!e.IsEnumerating) done.Set(); };
        discovery.StartEnumeration();
        done.Wait(10000);
        DeviceInfo info = discovery.Devices.FirstOrDefault();
        if (!info.IsValid) { Console.WriteLine("No colour reader found"); return 1; }
        Console.WriteLine("Found {0} ({1})", info.Name, info.DeviceId);

        using (ColorReaderDevice device = ColorReaderDevice.CreateColorReaderDevice(info))
        {
            if (!device.ConnectAsync().Result) { Console.WriteLine("Connect failed"); return 1; }
            Console.WriteLine("Serial {0}, firmware {1}, type {2}", device.SerialNumber, device.FirmwareVersion, device.DeviceType);
            Console.WriteLine("Calibrate: {0}, calibrated: {1}", device.CalibrateAsync().Result, device.IsCalibrated);

            device.IlluminantObserver = eIlluminantObserver.D50_2Deg;
            var measured = device.MeasureAsync().Result;
            Console.WriteLine("Measure D50/2: {0}  L* {1:F2}  a* {2:F2}  b* {3:F2}", measured.Item1, measured.Item2.L, measured.Item2.a, measured.Item2.b);

            if (device.DeviceType == eDeviceType.Wolverine)
            {
                var spectral = device.MeasureSpectralAsync().Result;
                Console.WriteLine("Spectral 400..700 nm: {0}", string.Join(" ", spectral.Item2.SpectralData.Select(v => v.ToString("F1"))));
            }
            if (device.AvailableFandecks > 0)
            {
                var colors = device.ReadFandeckColorsAsync(measured.Item2).Result;
                foreach (FandeckColor c in colors.Item2)
                    Console.WriteLine("Fandeck {0} {1}: dE {2:F2}", c.FandeckName, c.ColorNumber, c.DeltaE);
            }
            Console.WriteLine("Disconnect: {0}", device.Disconnect());
        }
        return 0;
    }
}
