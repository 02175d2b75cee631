// Stand-in for Windows Installer's MsiExec.exe with the one command JALRERIX.Update.Agent.Refresh
// gives: "/qn /X{product code} [PROPERTY=value ...]". Installed products are the entries of a
// folder (environment variable MSIEXEC_PRODUCTS, by default <local application data>/InstalledProducts),
// one file per product code; uninstalling deletes that entry. An unknown product ends with 1605
// as Windows Installer does (69 where exit codes are one byte).
using System;
using System.IO;
using System.Linq;

namespace MsiExec
{
    class Program
    {
        static int Main(string[] args)
        {
            string folder = Environment.GetEnvironmentVariable("MSIEXEC_PRODUCTS");
            if (string.IsNullOrEmpty(folder))
                folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "InstalledProducts");
            string uninstall = args.FirstOrDefault(a => a.StartsWith("/X", StringComparison.OrdinalIgnoreCase));
            string entry = uninstall == null || uninstall.Length < 3 ? null : Path.Combine(folder, uninstall.Substring(2));
            if (entry == null || !File.Exists(entry))
            {
                Console.Error.WriteLine("MsiExec: this action is only valid for products that are currently installed: " + string.Join(" ", args));
                return 1605;
            }
            File.Delete(entry);
            Console.WriteLine("MsiExec: removed product " + uninstall.Substring(2));
            return 0;
        }
    }
}
