using System;
using System.Collections.Generic;
using Microsoft.Win32.TaskScheduler;
using MSTask = Microsoft.Win32.TaskScheduler.Task;

namespace EllaVanLib.TaskScheduler
{
    /// <summary>
    /// The scheduled tasks of this computer: lists, opens, creates and deletes them. Task names are listed as the
    /// task files ("name.job"); the other calls take a name with or without that extension. Where there is no Task
    /// Scheduler (elsewhere than on Windows) there are no tasks, and creating one fails.
    /// </summary>
    public class ScheduledTasks : IDisposable
    {
        private const string TaskFileExtension = ".job";
        private readonly TaskService service;

        public ScheduledTasks()
        {
            // Elsewhere than on Windows the package's TaskService fails in its type initializer and leaves an object
            // whose finalizer throws again, which ends the process at the next garbage collection.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                service = new TaskService();
        }

        public string[] GetTaskNames()
        {
            List<string> names = new List<string>();
            if (service != null)
                foreach (MSTask task in service.RootFolder.Tasks)
                    names.Add(task.Name + TaskFileExtension);
            return names.ToArray();
        }

        /// <summary>The task of that name, or null when there is none.</summary>
        public Task OpenTask(string name)
        {
            name = TaskName(name);
            MSTask registered = service == null ? null : service.GetTask(name);
            if (registered == null)
                return null;
            return new Task(service, name, registered.Definition, registered);
        }

        /// <summary>The task of that name; when there is none, a new one if create is set, else null.</summary>
        public Task OpenTask(string name, bool create)
        {
            Task task = OpenTask(name);
            return task != null || !create ? task : CreateTask(name);
        }

        /// <summary>A new task of that name, written by its Save; a task of that name must not exist.</summary>
        public Task CreateTask(string name)
        {
            name = TaskName(name);
            if (service == null)
                throw new PlatformNotSupportedException("The Task Scheduler is a service of Windows.");
            if (service.GetTask(name) != null)
                throw new ArgumentException("The task already exists.", name);
            return new Task(service, name, service.NewTask(), null);
        }

        public bool DeleteTask(string name)
        {
            name = TaskName(name);
            if (service == null || service.GetTask(name) == null)
                return false;
            service.RootFolder.DeleteTask(name, false);
            return true;
        }

        public void Dispose()
        {
            if (service != null)
                service.Dispose();
        }

        private static string TaskName(string name)
        {
            if (name.EndsWith(TaskFileExtension, StringComparison.OrdinalIgnoreCase))
                return name.Substring(0, name.Length - TaskFileExtension.Length);
            return name;
        }
    }
}
