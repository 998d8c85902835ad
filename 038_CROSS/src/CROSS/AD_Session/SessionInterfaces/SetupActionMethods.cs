using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Runtime.Remoting;
using System.Windows.Forms;
using EllaVanLib;
using EllaVanLib.TaskScheduler;

namespace sessioninterfaces
{
    /// <summary>
    /// What the products' setup and upgrade actions share: the products' scheduled tasks, the account of their main
    /// task, the products' upgrade actions (class NCM_Setup_Actions.NCM_Setup_Actions_Class) and moving a repository.
    /// </summary>
    public static class SetupActionMethods
    {
        /// <summary>The account given for the products' main task.</summary>
        public static class props
        {
            public static string _accNameMainTask;
            public static string _passMainTask;
        }

        private const string UpgradeActionsClassName = "NCM_Setup_Actions.NCM_Setup_Actions_Class";

        /// <summary>
        /// The process whose window owns the setup's dialogs: the setup (msiexec) when it shows a window, else this
        /// program. isReposit2012 tells whether the NCM repository of the 2012 versions is on this computer.
        /// </summary>
        public static Process GetSetupWindowOwner(ref bool isReposit2012)
        {
            isReposit2012 = Directory.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "NCM"));
            foreach (Process setup in Process.GetProcessesByName("msiexec"))
            {
                if (setup.MainWindowHandle != IntPtr.Zero)
                    return setup;
            }
            return Process.GetCurrentProcess();
        }

        /// <summary>
        /// The tasks of a product among the registered ones (taskFiles): name → true for a task of the old layout
        /// (named after the product code), false for one named by the new pattern ("...{0}", {0} the managed object).
        /// </summary>
        public static Hashtable GetTasksToProcess(string[] taskFiles, string productCode, string pattern)
        {
            Hashtable tasks = new Hashtable();
            int moIndex = pattern.IndexOf("{0}");
            string newPrefix = moIndex < 0 ? pattern : pattern.Substring(0, moIndex);
            foreach (string taskFile in taskFiles)
            {
                string taskName = Shared_Methods.GetLongTaskName(taskFile);
                if (taskName.StartsWith(newPrefix, StringComparison.OrdinalIgnoreCase))
                    tasks[taskName] = false;
                else if (taskName.StartsWith(productCode, StringComparison.OrdinalIgnoreCase))
                    tasks[taskName] = true;
            }
            return tasks;
        }

        /// <summary>Asks for the account of the product's main task, unless the upgrade runs without questions.</summary>
        public static void InitMainTaskCredentionals(IWin32Window owner, bool interactive, string productCode)
        {
            if (interactive)
                return;
            string user = Environment.UserDomainName + "\\" + Environment.UserName;
            using (CredentialFormOnePass form = new CredentialFormOnePass(string.Format("Enter the account that runs the scheduled tasks of {0}.", productCode), string.Empty, user, productCode))
            {
                form.BtmLabel = true;
                form.WarnAboutWrongCreds = true;
                if (form.ShowDialog(owner) == DialogResult.OK)
                {
                    props._accNameMainTask = form.ctrlUserName.Text;
                    props._passMainTask = form.ctrlPasswd.Text;
                }
            }
        }

        /// <summary>Deletes the task of that name, left from an earlier upgrade, so a task can be saved under it.</summary>
        public static void DeleteExistedNewTask(string taskName, ScheduledTasks tasks)
        {
            if (tasks.DeleteTask(taskName))
                Trace.TraceInformation("Deleted the existing task {0}", taskName);
        }

        /// <summary>The upgrade actions of a product, from its library in its install folder.</summary>
        public static INCMProductUpgrageActions GetNCMProductUpgrageActions(eSessionProvider provider)
        {
            ObjectHandle handle = Activator.CreateInstanceFrom(Path.Combine(Shared_Methods.GetProviderIntallPath(provider), Shared_Methods.GetProviderLibName(provider)), UpgradeActionsClassName);
            return (INCMProductUpgrageActions)handle.Unwrap();
        }

        /// <summary>Whether the management console is installed here, so repositories move under its own.</summary>
        public static bool IsEMCIstalled()
        {
            string corePath = Shared_Methods.GetEMC_CorePath();
            return !string.IsNullOrEmpty(corePath) && Directory.Exists(corePath);
        }

        public static string GetNewReposMovingFilesPhrase(eSessionProvider provider)
        {
            return string.Format("The collected data of {0} is in the repository folder of the earlier version. Move it to the new repository folder now?", Shared_Methods.GetProviderProductCode(provider));
        }

        /// <summary>
        /// Moves the files and folders of the old repository into the new one, then gives the product its new
        /// repository path; what cannot move is told in a message.
        /// </summary>
        public static void MoveRepository(string newPath, string oldPath, IWin32Window owner, INCMProductUpgrageActions upgrader, eSessionProvider provider)
        {
            try
            {
                Directory.CreateDirectory(newPath);
                foreach (string dir in Directory.GetDirectories(oldPath))
                    Directory.Move(dir, Path.Combine(newPath, Path.GetFileName(dir)));
                foreach (string file in Directory.GetFiles(oldPath))
                    File.Move(file, Path.Combine(newPath, Path.GetFileName(file)));
                if (upgrader != null)
                    upgrader.StoreNewRepositoryPathAndMoveProfile(newPath);
                Trace.TraceInformation("Repository moved from {0} to {1}", oldPath, newPath);
            }
            catch (Exception ex)
            {
                Trace.TraceError("Cannot move the repository from {0} to {1}: {2}", oldPath, newPath, ex);
                MessageBox.Show(owner, string.Format("Cannot move the repository from {0} to {1}: {2}", oldPath, newPath, ex.Message), Shared_Methods.GetProviderProductCode(provider), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>Whether a task's working folder is not the product's install folder any more (the product moved).</summary>
        public static bool IsNecessaryInstallPathReset(Task task, eSessionProvider provider)
        {
            return !ArePathesEqual(task.WorkingDirectory, Shared_Methods.GetProviderIntallPath(provider));
        }

        /// <summary>A folder's full path without a trailing separator; an empty path stays as it is.</summary>
        public static string NormalizePath(string path)
        {
            if (string.IsNullOrEmpty(path))
                return path;
            return Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        }

        public static bool ArePathesEqual(string first, string second)
        {
            return string.Equals(NormalizePath(first) ?? string.Empty, NormalizePath(second) ?? string.Empty, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Moves the SQL settings of a product's managed object from the product's old key to the new one.</summary>
        public static void UpdateSQLSettings(eSessionProvider provider, string managedObjectName, string encodedManagedObjectName)
        {
            Shared_Methods.UpgradeSQLSettings(provider, managedObjectName);
        }

        /// <summary>Moves a repository of a product that has no upgrade actions of its own.</summary>
        public static void MoveRepository(string newPath, string oldPath, IWin32Window owner, eSessionProvider provider)
        {
            MoveRepository(newPath, oldPath, owner, null, provider);
        }
    }
}
