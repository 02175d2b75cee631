using System.ServiceProcess;

namespace JALRERIX.Common.System
{
    #region BM_WinService class
    /// <summary>
    /// Queries, stops and starts a Windows service by name, waiting for the new status.
    /// </summary>
    public static class BM_WinService
    {
        public static bool IsServiceRunning(string serviceName)
        {
            using (ServiceController service = new ServiceController(serviceName))
            {
                return service.Status == ServiceControllerStatus.Running;
            }
        }

        public static void StopService(string serviceName)
        {
            using (ServiceController service = new ServiceController(serviceName))
            {
                service.Stop();
                service.WaitForStatus(ServiceControllerStatus.Stopped);
            }
        }

        public static void StartService(string serviceName)
        {
            using (ServiceController service = new ServiceController(serviceName))
            {
                service.Start();
                service.WaitForStatus(ServiceControllerStatus.Running);
            }
        }
    }
    #endregion
}
