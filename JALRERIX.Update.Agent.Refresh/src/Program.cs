/*
 * Replaces an installed agent and then launches a program, given exactly three arguments: an
 * installer path, a program path and that program's arguments. It stops the BMUpdateAgent service
 * and kills the agent and agent UI processes. Only if they are gone does it uninstall, reinstall
 * silently and launch the program. A wait cursor shows throughout, and the earlier cursor is
 * restored even on failure.
 */
using JALRERIX.Common.System;
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;

namespace JALRERIX.Update.Agent.Refresh
{
    class Program
    {
        static void Main(string[] args)
        {
            // Any other argument count does nothing.
            if (args.Count() == 3)
            {
                Cursor myCursor = Cursor.Current;
                Cursor.Current = Cursors.WaitCursor;
                Cursor.Show();
                try
                {
                    // Kept so the service is restarted at the end only if it was running before.
                    bool restartAgent = BM_WinService.IsServiceRunning("BMUpdateAgent");
                    if (restartAgent == true) BM_WinService.StopService("BMUpdateAgent");
                    var agentProcesses = Process.GetProcessesByName("JALRERIX.Update.Agent");
                    foreach (var agentProcess in agentProcesses)
                    {
                        agentProcess.Kill();
                    }
                    agentProcesses = Process.GetProcessesByName("JALRERIX.Update.Agent.UI");
                    foreach (var agentProcess in agentProcesses)
                    {
                        agentProcess.Kill();
                    }
                    // Polls once a second. Starting at 1 and looping while below 60 allows at most
                    // 59 sleeps, after which it goes on even if processes remain.
                    int waitSeconds = 1;
                    while ((Process.GetProcessesByName("JALRERIX.Update.Agent").Count() != 0 || Process.GetProcessesByName("JALRERIX.Update.Agent.UI").Count() != 0) && waitSeconds < 60)
                    {
                        System.Threading.Thread.Sleep(1000);
                        waitSeconds += 1;
                    }
                    agentProcesses = Process.GetProcessesByName("JALRERIX.Update.Agent.UI");
                    if(BM_WinService.IsServiceRunning("BMUpdateAgent") == false && agentProcesses.Count() == 0)
                    {
                        Process P = new Process();
                        P.StartInfo.CreateNoWindow = false;
                        P.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;

                        P.StartInfo.WorkingDirectory = "";
                        P.StartInfo.FileName = "MsiExec.exe";
                        P.StartInfo.Arguments = "/qn /X{581D80EB-5ADF-4648-8AC0-43604DAE5EBE} MSIRESTARTMANAGERCONTROL=Disable";
                        P.Start();
                        // Returns after at most five minutes (300000 ms), whether or not the
                        // process has exited. The same Process object is then reused with new
                        // start info.
                        P.WaitForExit(300000);

                        P.StartInfo.WorkingDirectory = System.IO.Path.GetDirectoryName(args[0]);
                        P.StartInfo.FileName = args[0];
                        // Expands to /s /v"/qn /le ".\setup.log"", so the log is written in the
                        // installer's folder, which is set as the working directory.
                        P.StartInfo.Arguments = string.Format(@"/s /v""/qn /le ""{0}""""", @".\setup.log");
                        P.Start();
                        P.WaitForExit(300000);
                        if (restartAgent == true) BM_WinService.StartService("BMUpdateAgent");

                        P.StartInfo.WorkingDirectory = System.IO.Path.GetDirectoryName(args[1]);
                        P.StartInfo.FileName = args[1];
                        P.StartInfo.Arguments = args[2];
                        P.Start();
                    }
                    else if (restartAgent == true && BM_WinService.IsServiceRunning("BMUpdateAgent") == false) BM_WinService.StartService("BMUpdateAgent");
                }
                finally
                {
                    Cursor.Current = myCursor;
                }
            }
        }
    }
}
