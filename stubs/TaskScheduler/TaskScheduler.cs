// Stand-in for the Windows Task Scheduler as the TaskScheduler package exposes it
// (Microsoft.Win32.TaskScheduler). It holds only the members JALRERIX.TaskScheduler.Net calls.
// A task definition is read from a task XML file; registering writes it as XML into a task store
// folder (environment variable TASKSCHEDULER_STORE, by default <local application data>/TaskStore),
// and running a task starts its exec actions.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml;

namespace Microsoft.Win32.TaskScheduler
{
    public enum TaskActionType { Execute, ComHandler, SendEmail, ShowMessage }

    public abstract class Action
    {
        public abstract TaskActionType ActionType { get; }
    }

    public class ExecAction : Action
    {
        private readonly XmlElement _exec;

        internal ExecAction(XmlElement exec) { _exec = exec; }

        public override TaskActionType ActionType { get { return TaskActionType.Execute; } }

        public string Path
        {
            get { return Text("Command"); }
            set { Element("Command").InnerText = value; }
        }

        internal string Arguments { get { return Text("Arguments"); } }

        private string Text(string name)
        {
            XmlElement e = _exec[name, _exec.NamespaceURI];
            return e == null ? "" : e.InnerText;
        }

        private XmlElement Element(string name)
        {
            XmlElement e = _exec[name, _exec.NamespaceURI];
            if (e == null) e = (XmlElement)_exec.PrependChild(_exec.OwnerDocument.CreateElement(name, _exec.NamespaceURI));
            return e;
        }
    }

    /// <summary>An action of another kind, kept as read.</summary>
    public class OtherAction : Action
    {
        private readonly TaskActionType _type;
        internal OtherAction(TaskActionType type) { _type = type; }
        public override TaskActionType ActionType { get { return _type; } }
    }

    public class ActionCollection
    {
        private readonly List<Action> _actions = new List<Action>();
        internal void Add(Action action) { _actions.Add(action); }
        public int Count { get { return _actions.Count; } }
        public Action this[int index] { get { return _actions[index]; } }
    }

    public class TaskDefinition
    {
        internal readonly XmlDocument Xml;
        private readonly ActionCollection _actions = new ActionCollection();

        internal TaskDefinition(XmlDocument xml)
        {
            Xml = xml;
            XmlElement actions = xml.DocumentElement["Actions", xml.DocumentElement.NamespaceURI];
            if (actions == null) return;
            foreach (XmlNode node in actions.ChildNodes)
            {
                XmlElement e = node as XmlElement;
                if (e == null) continue;
                switch (e.LocalName)
                {
                    case "Exec": _actions.Add(new ExecAction(e)); break;
                    case "ComHandler": _actions.Add(new OtherAction(TaskActionType.ComHandler)); break;
                    case "SendEmail": _actions.Add(new OtherAction(TaskActionType.SendEmail)); break;
                    case "ShowMessage": _actions.Add(new OtherAction(TaskActionType.ShowMessage)); break;
                }
            }
        }

        public ActionCollection Actions { get { return _actions; } }
    }

    public class Task
    {
        private readonly TaskDefinition _definition;
        internal Task(TaskDefinition definition) { _definition = definition; }

        public void Run()
        {
            for (int i = 0; i < _definition.Actions.Count; i++)
            {
                ExecAction exec = _definition.Actions[i] as ExecAction;
                if (exec == null) continue;
                Process.Start(new ProcessStartInfo(exec.Path, exec.Arguments) { UseShellExecute = false });
            }
        }
    }

    public class TaskFolder
    {
        private readonly string _store;
        internal TaskFolder(string store) { _store = store; }

        /// <summary>Writes the definition to the store at path (folder\name, either separator) and returns the task.</summary>
        public Task RegisterTaskDefinition(string path, TaskDefinition definition)
        {
            string file = _store;
            foreach (string part in path.Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries))
                file = System.IO.Path.Combine(file, part);
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(file));
            definition.Xml.Save(file + ".xml");
            return new Task(definition);
        }
    }

    public class TaskService
    {
        public TaskDefinition NewTaskFromFile(string xmlFile)
        {
            XmlDocument xml = new XmlDocument();
            xml.Load(xmlFile);
            return new TaskDefinition(xml);
        }

        public TaskFolder RootFolder
        {
            get
            {
                string store = Environment.GetEnvironmentVariable("TASKSCHEDULER_STORE");
                if (string.IsNullOrEmpty(store))
                    store = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TaskStore");
                return new TaskFolder(store);
            }
        }
    }
}
