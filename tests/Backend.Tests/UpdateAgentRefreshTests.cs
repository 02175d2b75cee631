using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Backend.Tests
{
    /// <summary>JALRERIX.Update.Agent.Refresh, run as a program on the service control manager and MsiExec stand-ins.</summary>
    public class UpdateAgentRefreshTests : IDisposable
    {
        private const string OldProduct = "{581D80EB-5ADF-4648-8AC0-43604DAE5EBE}";
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "bm_refresh_" + Guid.NewGuid().ToString("N"));
        private string Services { get { return Path.Combine(_dir, "services"); } }
        private string Products { get { return Path.Combine(_dir, "products"); } }
        private string PidFile { get { return Path.Combine(Services, "BMUpdateAgent.pid"); } }

        public UpdateAgentRefreshTests()
        {
            Directory.CreateDirectory(Services);
            Directory.CreateDirectory(Products);
            Directory.CreateDirectory(Path.Combine(_dir, "setup"));
            File.WriteAllText(Path.Combine(Services, "BMUpdateAgent.service"), "sleep 300");
            File.WriteAllText(Path.Combine(Products, OldProduct), "");
            Script("setup/setup.sh", "printf '%s\\n' \"$(pwd)\" \"$@\" > " + _dir + "/setup.txt");
            Script("program.sh", "printf '%s\\n' \"$@\" > " + _dir + "/program.txt");
        }

        public void Dispose()
        {
            if (File.Exists(PidFile)) Kill(int.Parse(File.ReadAllText(PidFile)));
            Directory.Delete(_dir, true);
        }

        private void Script(string name, string body)
        {
            File.WriteAllText(Path.Combine(_dir, name), "#!/bin/sh\n" + body + "\n");
            Process.Start("chmod", "+x " + Path.Combine(_dir, name)).WaitForExit();
        }

        private static bool Alive(int pid)
        {
            try { return !Process.GetProcessById(pid).HasExited; }
            catch (ArgumentException) { return false; }
        }

        private static void Kill(int pid)
        {
            if (Alive(pid)) Process.GetProcessById(pid).Kill();
        }

        private void Run()
        {
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            var info = new ProcessStartInfo("mono", "JALRERIX.Update.Agent.Refresh.exe \"" + _dir + "/setup/setup.sh\" \"" + _dir + "/program.sh\" \"--tab History\"")
            { UseShellExecute = false, WorkingDirectory = bin };
            info.EnvironmentVariables["SERVICECONTROL_STORE"] = Services;
            info.EnvironmentVariables["MSIEXEC_PRODUCTS"] = Products;
            using (Process p = Process.Start(info))
            {
                Assert.True(p.WaitForExit(60000));
                Assert.Equal(0, p.ExitCode);
            }
            for (int i = 0; i < 100 && !File.Exists(Path.Combine(_dir, "program.txt")); i++) System.Threading.Thread.Sleep(100);
        }

        [Fact]
        public void Stops_the_service_uninstalls_runs_setup_restarts_the_service_and_starts_the_program()
        {
            using (Process service = Process.Start("sleep", "300"))
            {
                File.WriteAllText(PidFile, service.Id.ToString());
                Run();
                Assert.True(service.WaitForExit(5000));
            }

            int restarted = int.Parse(File.ReadAllText(PidFile));
            Assert.True(Alive(restarted));
            Assert.False(File.Exists(Path.Combine(Products, OldProduct)));
            string[] setup = File.ReadAllLines(Path.Combine(_dir, "setup.txt"));
            Assert.Equal(Path.Combine(_dir, "setup"), setup[0]);
            Assert.Equal("/s", setup[1]);
            Assert.StartsWith("/v/qn /le ", setup[2]);
            Assert.Equal(new[] { "--tab", "History" }, File.ReadAllLines(Path.Combine(_dir, "program.txt")));
        }

        [Fact]
        public void A_service_that_is_not_running_is_neither_stopped_nor_started()
        {
            Run();

            Assert.False(File.Exists(PidFile));
            Assert.False(File.Exists(Path.Combine(Products, OldProduct)));
            Assert.True(File.Exists(Path.Combine(_dir, "setup.txt")));
            Assert.True(File.Exists(Path.Combine(_dir, "program.txt")));
        }
    }
}
