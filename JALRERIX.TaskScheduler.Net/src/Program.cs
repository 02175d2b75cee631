/*
 * Registers a Windows scheduled task from a task definition file named on the command line,
 * optionally overriding the executable of each Execute action and starting the task afterwards.
 * Arguments are parsed first, then the definition is loaded, adjusted and registered under the
 * root folder. Any exception is written to the Application event log and, unless /silent was
 * given, shown in a message box.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;
using System.Text;
using Microsoft.Win32.TaskScheduler;

namespace JALRERIX.TaskScheduler.Net
{
    class Program
    {
        static void Main()
        {
            string _key = "";
            string _path = "";
            string _task = "";
            string _path_def = "";
            bool _silent = false;
            bool _run = false;

            var args = Environment.GetCommandLineArgs();

            var ts = new Microsoft.Win32.TaskScheduler.TaskService();

            try
            {
                // Options are matched as case-insensitive prefixes, and the loop also sees
                // args[0], the executable path; when an option appears twice, the last one wins.
                foreach (var item in args)
                {
                    _key = "/silent";
                    if (string.Compare(item, 0, _key, 0, _key.Length, true) == 0) _silent = true;

                    _key = "/run";
                    if (string.Compare(item, 0, _key, 0, _key.Length, true) == 0) _run = true;

                    _key = "/folder:";
                    if (string.Compare(item, 0, _key, 0, _key.Length, true) == 0) _path = item.Substring(_key.Length);

                    _key = "/name:";
                    if (string.Compare(item, 0, _key, 0, _key.Length, true) == 0) _task = item.Substring(_key.Length);

                    _key = "/taskdef:";
                    if (string.Compare(item, 0, _key, 0, _key.Length, true) == 0)
                    {
                        _path_def = item.Substring(_key.Length);

                        // A bare file name is resolved against the executable's directory, so
                        // "/taskdef:job.xml" becomes "<exe dir>\job.xml".
                        if (Path.GetDirectoryName(_path_def) == "") _path_def = Path.Combine(Path.GetDirectoryName(args[0]), _path_def);
                    }
                }

                if (Environment.OSVersion.Version.Major < 6) throw new Exception("Current version of Windows is not supported");

                // A missing or unspecified definition file ends the program without an error.
                if (File.Exists(_path_def))
                {
                    var td = ts.NewTaskFromFile(_path_def);

                    for (int i = 0; i <= td.Actions.Count - 1; i++)
                    {
                        if (td.Actions[i].ActionType == TaskActionType.Execute)
        
                        {
                            ExecAction action = (ExecAction)td.Actions[i];
                            // The index counts all actions, not only Execute ones, so "/start_1:"
                            // targets the second action in the definition.
                            _key = "/start_" + i.ToString() + ":";

                            var items = args.Where(item => string.Compare(item, 0, _key, 0, _key.Length, true) == 0).ToArray();

                            // Only the first matching argument is used.
                            if (items.Count() > 0) action.Path = items[0].Substring(_key.Length);
                        }
                    }

                    // Without /name:, "job.xml" registers as "job".
                    if (_task == "") _task = Path.GetFileNameWithoutExtension(_path_def);

                    // An empty folder registers the task directly under the root; "/folder:Apps"
                    // with name "job" gives "Apps\job".
                    var t = ts.RootFolder.RegisterTaskDefinition(Path.Combine(_path, _task), td);

                    if (_run == true && t != null) t.Run();
                }
            }
            catch (Exception ex)
            {
                // an event log that cannot be written must not keep the error from being shown
                try { LogEvent(ex); } catch (Exception) { }
                if (!_silent)
                {
                    var err = new StringBuilder();
                    err.AppendLine("JALRERIX.TaskScheduler completed with errors.");
                    err.AppendLine("Please review the event log for more information.");
                    err.AppendLine("");
                    err.AppendLine(ex.Message);

                    MessageBox.Show(err.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Writes two Error entries to the Application log: the full exception text, then its stack
        /// trace alone.
        /// </summary>
        static void LogEvent(Exception ex)
        {
            var logEvent = new EventLog("Application");
            logEvent.Source = "JALRERIX.TaskScheduler.Net";
            logEvent.WriteEntry("JALRERIX.TaskScheduler.Net Error: " + ex.ToString(), EventLogEntryType.Error);
            logEvent.WriteEntry("JALRERIX.TaskScheduler.Net Stack Trace: " + ex.StackTrace, EventLogEntryType.Error);
        }
    }
}
