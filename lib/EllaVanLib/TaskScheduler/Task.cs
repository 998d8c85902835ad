using System;
using Microsoft.Win32.TaskScheduler;
using MSTask = Microsoft.Win32.TaskScheduler.Task;

namespace EllaVanLib.TaskScheduler
{
    /// <summary>
    /// A scheduled task of the product: one program with its parameters and working folder, run by triggers under an
    /// account. Kept in the Windows Task Scheduler through the TaskScheduler package.
    /// </summary>
    public class Task : IDisposable
    {
        /// <summary>The pages of the task property sheet.</summary>
        public enum PropPages
        {
            Task = 0,
            Schedule = 1,
            Settings = 2
        }

        private readonly TaskService service;
        private readonly string name;
        private readonly TaskDefinition definition;
        private MSTask registered;
        private string password;
        private readonly TriggerList triggers = new TriggerList();

        internal Task(TaskService service, string name, TaskDefinition definition, MSTask registered)
        {
            this.service = service;
            this.name = name;
            this.definition = definition;
            this.registered = registered;
            foreach (Microsoft.Win32.TaskScheduler.Trigger trigger in definition.Triggers)
                triggers.Add(Trigger.FromTaskTrigger(trigger));
        }

        public string Name
        {
            get { return name; }
        }

        public string ApplicationName
        {
            get { return Action.Path; }
            set { Action.Path = value; }
        }

        public string Parameters
        {
            get { return Action.Arguments ?? string.Empty; }
            set { Action.Arguments = value; }
        }

        public string WorkingDirectory
        {
            get { return Action.WorkingDirectory ?? string.Empty; }
            set { Action.WorkingDirectory = value; }
        }

        public string Creator
        {
            get { return definition.RegistrationInfo.Author ?? string.Empty; }
            set { definition.RegistrationInfo.Author = value; }
        }

        public string AccountName
        {
            get { return definition.Principal.UserId ?? string.Empty; }
        }

        public TriggerList Triggers
        {
            get { return triggers; }
        }

        public TaskFlags Flags
        {
            get
            {
                TaskFlags flags = 0;
                if (!definition.Settings.Enabled)
                    flags |= TaskFlags.Disabled;
                if (definition.Principal.LogonType == TaskLogonType.InteractiveToken)
                    flags |= TaskFlags.RunOnlyIfLoggedOn;
                if (definition.Principal.LogonType == TaskLogonType.InteractiveTokenOrPassword)
                    flags |= TaskFlags.RequireProvideUserCredentialsEveryStart;
                return flags;
            }
            set
            {
                definition.Settings.Enabled = (value & TaskFlags.Disabled) == 0;
                if ((value & TaskFlags.RunOnlyIfLoggedOn) != 0)
                    definition.Principal.LogonType = TaskLogonType.InteractiveToken;
                else if ((value & TaskFlags.RequireProvideUserCredentialsEveryStart) != 0)
                    definition.Principal.LogonType = TaskLogonType.InteractiveTokenOrPassword;
                else
                    definition.Principal.LogonType = TaskLogonType.Password;
            }
        }

        public TaskStatus Status
        {
            get
            {
                if (registered == null)
                    return TaskStatus.STH_TASK_NOT_READY;
                switch (registered.State)
                {
                    case TaskState.Running:
                        return TaskStatus.STH_TASK_RUNNING;
                    case TaskState.Disabled:
                        return TaskStatus.STH_TASK_DISABLED;
                    case TaskState.Queued:
                        return TaskStatus.STH_TASK_QUEUED;
                    case TaskState.Ready:
                        return TaskStatus.STH_TASK_READY;
                    default:
                        return TaskStatus.STH_TASK_NOT_READY;
                }
            }
        }

        /// <summary>The result code of the last run.</summary>
        public int ExitCode
        {
            get { return registered == null ? 0 : registered.LastTaskResult; }
        }

        public void SetAccountInformation(string accountName, string password)
        {
            definition.Principal.UserId = accountName;
            this.password = password;
        }

        public void Run()
        {
            registered.Run();
        }

        /// <summary>Writes the task into the Task Scheduler.</summary>
        public void Save()
        {
            Save(name);
        }

        /// <summary>Writes the task into the Task Scheduler under a name (another name adds a copy).</summary>
        public void Save(string taskName)
        {
            definition.Triggers.Clear();
            foreach (Trigger trigger in triggers)
                definition.Triggers.Add(trigger.ToTaskTrigger());
            string user = string.IsNullOrEmpty(definition.Principal.UserId) ? null : definition.Principal.UserId;
            TaskLogonType logonType = password == null && definition.Principal.LogonType == TaskLogonType.Password
                ? TaskLogonType.InteractiveToken
                : definition.Principal.LogonType;
            registered = service.RootFolder.RegisterTaskDefinition(taskName, definition, TaskCreation.CreateOrUpdate, user, password, logonType);
        }

        public void Delete()
        {
            service.RootFolder.DeleteTask(name, false);
            registered = null;
        }

        /// <summary>Shows the task editor of the Task Scheduler; true when the task was changed.</summary>
        public bool DisplayPropertySheet(PropPages page, IntPtr hwnd, string title)
        {
            return registered != null && registered.ShowEditor();
        }

        public void Close()
        {
            if (registered != null)
                registered.Dispose();
            registered = null;
        }

        public void Dispose()
        {
            Close();
        }

        private ExecAction Action
        {
            get
            {
                foreach (Microsoft.Win32.TaskScheduler.Action action in definition.Actions)
                {
                    ExecAction exec = action as ExecAction;
                    if (exec != null)
                        return exec;
                }
                return (ExecAction)definition.Actions.Add(new ExecAction());
            }
        }
    }
}
