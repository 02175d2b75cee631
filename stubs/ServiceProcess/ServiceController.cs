// Stand-in for the Windows service control manager as System.ServiceProcess exposes it. It holds
// only the members BM_WinService calls. A service is a program: its definition is the file
// <name>.service (one command line) in a service store folder (environment variable
// SERVICECONTROL_STORE, by default <local application data>/ServiceStore). Start runs that command
// line and keeps the process id in <name>.pid; the service is Running while that process lives.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace System.ServiceProcess
{
    public enum ServiceControllerStatus { Stopped = 1, Running = 4 }

    public class ServiceController : IDisposable
    {
        private readonly string _definition;
        private readonly string _pidFile;

        public ServiceController(string name)
        {
            string store = Environment.GetEnvironmentVariable("SERVICECONTROL_STORE");
            if (string.IsNullOrEmpty(store))
                store = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ServiceStore");
            _definition = Path.Combine(store, name + ".service");
            _pidFile = Path.Combine(store, name + ".pid");
            if (!File.Exists(_definition)) throw new InvalidOperationException("Service " + name + " was not found on computer '.'.");
        }

        private Process Running
        {
            get
            {
                if (!File.Exists(_pidFile)) return null;
                try
                {
                    Process process = Process.GetProcessById(int.Parse(File.ReadAllText(_pidFile).Trim()));
                    return process.HasExited ? null : process;
                }
                catch (ArgumentException) { return null; }
            }
        }

        public ServiceControllerStatus Status
        {
            get { return Running == null ? ServiceControllerStatus.Stopped : ServiceControllerStatus.Running; }
        }

        public void Start()
        {
            if (Running != null) throw new InvalidOperationException("An instance of the service is already running.");
            ProcessStartInfo info = new ProcessStartInfo("/bin/sh", "-c \"exec " + File.ReadAllText(_definition).Trim().Replace("\"", "\\\"") + "\"") { UseShellExecute = false };
            File.WriteAllText(_pidFile, Process.Start(info).Id.ToString());
        }

        public void Stop()
        {
            Process process = Running;
            if (process == null) throw new InvalidOperationException("The service has not been started.");
            process.Kill();
        }

        public void WaitForStatus(ServiceControllerStatus desiredStatus)
        {
            while (Status != desiredStatus) Thread.Sleep(100);
        }

        public void Dispose() { }
    }
}
