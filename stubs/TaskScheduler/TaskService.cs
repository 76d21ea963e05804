// Stand-in for the Windows Task Scheduler service and the TaskScheduler package, which don't run
// on this OS. It keeps the registered tasks in memory for the life of the process and runs none
// of them; only the members that SchedulingDialog calls are here.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Win32.TaskScheduler
{
    public enum TaskLogonType { None, Password, S4U, InteractiveToken }
    public enum TaskCreation { Create = 2, Update = 4, CreateOrUpdate = 6 }
    public enum TaskActionType { Execute }
    public enum TaskState { Unknown, Disabled, Queued, Ready, Running }

    public class TaskService
    {
        public static TaskService Instance { get; } = new TaskService();

        internal readonly List<Task> tasks = new List<Task>();
        internal readonly List<string> folders = new List<string> { @"\" };

        public TaskFolder RootFolder => new TaskFolder(this, @"\");

        public TaskFolder GetFolder(string path) => folders.Contains(path) ? new TaskFolder(this, path) : null;

        public TaskDefinition NewTask() => new TaskDefinition();

        public Task GetTask(string path) => tasks.Find(t => t.Path == path);
    }

    public class TaskFolder
    {
        private readonly TaskService service;

        internal TaskFolder(TaskService service, string path)
        {
            this.service = service;
            Path = path;
        }

        public string Path { get; }

        public IEnumerable<Task> Tasks => service.tasks.Where(t => t.Folder == Path).ToList();

        private string Combine(string name) => name.StartsWith(@"\") && Path == @"\" ? name : Path.TrimEnd('\\') + @"\" + name;

        public TaskFolder CreateFolder(string subFolderName, string sddlForm, bool exceptionOnExists)
        {
            string path = Combine(subFolderName);
            if (service.folders.Contains(path))
            {
                if (exceptionOnExists)
                    throw new InvalidOperationException("The folder " + path + " already exists.");
            }
            else
            {
                service.folders.Add(path);
            }
            return new TaskFolder(service, path);
        }

        /// <summary>
        /// createType, password and sddl are ignored. A task already at the path is always replaced
        /// and no password is checked, whereas the Windows service rejects TaskCreation.Create for
        /// an existing task and validates the credentials.
        /// </summary>
        public Task RegisterTaskDefinition(string path, TaskDefinition definition, TaskCreation createType, string userId, string password, TaskLogonType logonType, string sddl)
        {
            definition.Principal.Account = userId;
            definition.Principal.LogonType = logonType;
            service.tasks.RemoveAll(t => t.Path == Combine(path));
            var task = new Task(Path, path, definition);
            service.tasks.Add(task);
            return task;
        }

        public void DeleteTask(string name, bool exceptionOnNotExists)
        {
            if (service.tasks.RemoveAll(t => t.Path == Combine(name)) == 0 && exceptionOnNotExists)
                throw new System.IO.FileNotFoundException("The task " + name + " does not exist.");
        }
    }

    public class Task
    {
        internal Task(string folder, string name, TaskDefinition definition)
        {
            Folder = folder;
            Name = name;
            Definition = definition;
        }

        internal string Folder { get; }
        internal string Path => Folder.TrimEnd('\\') + @"\" + Name;
        public string Name { get; }
        public TaskDefinition Definition { get; }
        /// <summary>
        /// Fixed at Ready, and LastRunTime below is fixed at MinValue, because nothing runs here.
        /// The library reports the service's live values.
        /// </summary>
        public TaskState State => TaskState.Ready;
        // SCHED_S_TASK_HAS_NOT_RUN: the stand-in runs no task.
        public int LastTaskResult => 0x41303;
        public DateTime LastRunTime => DateTime.MinValue;

        public DateTime NextRunTime
        {
            get
            {
                var next = Definition.Triggers.Select(t => t.NextRunAfter(DateTime.Now)).Where(d => d != DateTime.MinValue);
                return next.Any() ? next.Min() : DateTime.MinValue;
            }
        }
    }

    public class TaskDefinition
    {
        public TaskRegistrationInfo RegistrationInfo { get; } = new TaskRegistrationInfo();
        public TaskPrincipal Principal { get; } = new TaskPrincipal();
        public List<Trigger> Triggers { get; } = new List<Trigger>();
        public List<Action> Actions { get; } = new List<Action>();
    }

    public class TaskRegistrationInfo
    {
        public string Description { get; set; }
    }

    public class TaskPrincipal
    {
        public string Account { get; set; } = Environment.UserName;
        public TaskLogonType LogonType { get; set; } = TaskLogonType.InteractiveToken;
        public bool RequiresPassword() => LogonType == TaskLogonType.Password;
    }

    /// <summary>
    /// Starts at StartBoundary and repeats every DaysInterval days; 0 runs once.
    /// </summary>
    public class Trigger
    {
        public DateTime StartBoundary { get; set; } = DateTime.Now;
        public int DaysInterval { get; set; }

        internal DateTime NextRunAfter(DateTime now)
        {
            if (StartBoundary > now)
                return StartBoundary;
            if (DaysInterval == 0)
                return DateTime.MinValue;
            // Rounds up to the next whole period. For a start 9 days 2 hours ago with interval 7,
            // ceiling(9.08 / 7) = 2, so the next run is 14 days after the start. The library reads
            // NextRunTime from the service instead.
            int periods = (int)Math.Ceiling((now - StartBoundary).TotalDays / DaysInterval);
            return StartBoundary.AddDays(periods * DaysInterval);
        }

        public override string ToString()
        {
            string at = "At " + StartBoundary.ToString("HH:mm");
            if (DaysInterval == 0)
                return at + " on " + StartBoundary.ToString("d");
            return at + (DaysInterval == 1 ? " every day" : " every " + DaysInterval + " days") + " starting " + StartBoundary.ToString("d");
        }
    }

    public abstract class Action
    {
        public abstract TaskActionType ActionType { get; }
    }

    public class ExecAction : Action
    {
        public ExecAction(string path, string arguments, string workingDirectory)
        {
            Path = path;
            Arguments = arguments;
            WorkingDirectory = workingDirectory;
        }

        public string Path { get; set; }
        public string Arguments { get; set; }
        public string WorkingDirectory { get; set; }
        public override TaskActionType ActionType => TaskActionType.Execute;
    }
}
