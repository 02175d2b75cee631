using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace Backend.Tests
{
    /// <summary>JALRERIX.TaskScheduler.Net, run as a program on the Task Scheduler stand-in with a temporary store.</summary>
    public class TaskSchedulerNetTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "bm_tasks_" + Guid.NewGuid().ToString("N"));
        private string Store { get { return Path.Combine(_dir, "store"); } }

        public TaskSchedulerNetTests() { Directory.CreateDirectory(_dir); }
        public void Dispose() { Directory.Delete(_dir, true); }

        private int Run(params string[] args)
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "JALRERIX.TaskScheduler.Net.exe");
            var info = new ProcessStartInfo("mono", "\"" + exe + "\" " + string.Join(" ", args.Select(a => "\"" + a + "\"")))
            { UseShellExecute = false };
            info.EnvironmentVariables["TASKSCHEDULER_STORE"] = Store;
            info.EnvironmentVariables["MONO_EVENTLOG_TYPE"] = "local:" + Path.Combine(_dir, "events");
            using (Process p = Process.Start(info))
            {
                Assert.True(p.WaitForExit(60000));
                return p.ExitCode;
            }
        }

        private string TaskFile(string command, string arguments)
        {
            string file = Path.Combine(_dir, "Nightly.xml");
            File.WriteAllText(file, "<?xml version=\"1.0\"?><Task xmlns=\"http://schemas.microsoft.com/windows/2004/02/mit/task\">"
                + "<Triggers><CalendarTrigger><StartBoundary>2026-01-01T02:00:00</StartBoundary></CalendarTrigger></Triggers>"
                + "<Actions><Exec><Command>" + command + "</Command><Arguments>" + arguments + "</Arguments></Exec></Actions></Task>");
            return file;
        }

        [Fact]
        public void Registers_the_task_with_the_start_path_and_runs_it()
        {
            string marker = Path.Combine(_dir, "ran.txt");
            Run("/taskdef:" + TaskFile("JALRERIX.Update.Agent.exe", marker), "/folder:JALRERIX", "/name:Upload", "/start_0:/usr/bin/touch", "/run", "/silent");

            string stored = Path.Combine(Store, "JALRERIX", "Upload.xml");
            Assert.True(File.Exists(stored));
            string xml = File.ReadAllText(stored);
            Assert.Contains("<Command>/usr/bin/touch</Command>", xml);
            Assert.Contains("<StartBoundary>2026-01-01T02:00:00</StartBoundary>", xml);
            for (int i = 0; i < 100 && !File.Exists(marker); i++) Thread.Sleep(100);
            Assert.True(File.Exists(marker));
        }

        [Fact]
        public void The_name_defaults_to_the_file_and_a_missing_file_registers_nothing()
        {
            Run("/taskdef:" + TaskFile("/bin/true", ""));
            Assert.True(File.Exists(Path.Combine(Store, "Nightly.xml")));

            Run("/taskdef:" + Path.Combine(_dir, "missing.xml"), "/name:Other");
            Assert.False(File.Exists(Path.Combine(Store, "Other.xml")));
        }

        [Fact]
        public void A_malformed_definition_is_written_to_the_event_log()
        {
            string bad = Path.Combine(_dir, "bad.xml");
            File.WriteAllText(bad, "<Task><Actions>");
            Run("/taskdef:" + bad, "/silent");
            Assert.False(Directory.Exists(Store));
            string log = string.Concat(Directory.GetFiles(Path.Combine(_dir, "events"), "*.log", SearchOption.AllDirectories).Select(File.ReadAllText));
            Assert.Contains("JALRERIX.TaskScheduler.Net Error: System.Xml.XmlException", log);

            // an event log that cannot be written does not crash the program
            Directory.Delete(Path.Combine(_dir, "events"), true);
            File.WriteAllText(Path.Combine(_dir, "events"), "");
            Assert.Equal(0, Run("/taskdef:" + bad, "/silent"));
        }
    }
}
