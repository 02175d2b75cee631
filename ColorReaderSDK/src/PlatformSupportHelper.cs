/*
 * Checks the host for Bluetooth LE support and for a Windows 10 build of at least 16299, reading
 * the version string through a WMI query.
 */
using System;
using System.Linq;
using System.Management;
using System.Threading.Tasks;
using Windows.Devices.Bluetooth;

namespace ColorReaderSDK
{
    public class PlatformSupportHelper
    {
        public static async Task<bool> IsBluetoothLowEnergySupported()
        {
            // ConfigureAwait(false) lets the continuation run off the caller's synchronization
            // context; a missing default adapter means no support.
            var adapter = await BluetoothAdapter.GetDefaultAsync().AsTask().ConfigureAwait(false);
            if (adapter == null)
                return false;
            return adapter.IsLowEnergySupported;
        }

        public static bool IsOSSupported()
        {
            // Parts that fail to parse count as 0; for example "10.0.19045" gives [10, 0, 19045],
            // which passes.
            var osVersion = GetOSVersion().Split('.').Select(item => { int value; if (Int32.TryParse(item, out value)) return value; return 0; }).ToArray();
            // An empty version string splits into one part, so a failed query returns false.
            if (osVersion.Count() >= 3)
            {
                if (osVersion[0] == 10 && osVersion[2] >= 16299)
                    return true;
            }
            return false;
        }

        public static String GetOSVersion()
        {
            String s = "";
            try
            {
                ManagementObjectSearcher query1 = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_OperatingSystem");

                // If several objects are returned, the Version read last wins; any exception is
                // logged and the empty string is returned.
                foreach (ManagementObject mo in query1.Get())
                {
                    s = mo["Version"].ToString();
                    mo.Dispose();
                }
            }
            catch (Exception e)
            {
                Debugger.PrintWithTimeStamp(e.Message);
            }

            return s;
        }
    }
}
