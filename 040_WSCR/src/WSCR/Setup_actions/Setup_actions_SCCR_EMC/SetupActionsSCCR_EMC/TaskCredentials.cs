using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using EllaVanLib;
using EllaVanLib.TaskScheduler;

/// <summary>
/// The accounts the product's scheduled tasks run under, asked once and offered again for the next tasks:
/// SharedAccountState.KnownAccount/KnownPassword is the account known before (the console's schedule account),
/// LastAccount/LastPassword the account given at the last prompt, OfferKnownAccount whether the known account is offered
/// at the prompt.
/// </summary>
internal static class TaskCredentials
{
    internal static class SharedAccountState
    {
        public static string KnownAccount;
        public static string KnownPassword;
        public static string LastAccount;
        public static string LastPassword;
        public static bool OfferKnownAccount;
    }

    /// <summary>Asks for an account; without questions (silent) the known account is taken, where there is one.</summary>
    public static DialogResult PromptCredentials(out string accountName, out string accountPassword, IWin32Window owner, Task task, bool silent, out bool useDefaultAccount, string displayName, string title)
    {
        accountName = accountPassword = string.Empty;
        useDefaultAccount = false;
        if (silent)
        {
            if (string.IsNullOrEmpty(SharedAccountState.KnownAccount))
                return DialogResult.Cancel;
            accountName = SharedAccountState.KnownAccount;
            accountPassword = SharedAccountState.KnownPassword;
        }
        else
        {
            string message = string.Format("Enter the account that runs the scheduled tasks of {0}.", string.IsNullOrEmpty(displayName) ? title : displayName);
            using (CredentialFormOnePass form = new CredentialFormOnePass(message, string.Empty, SharedAccountState.OfferKnownAccount ? SharedAccountState.KnownAccount : string.Empty, title))
            {
                form.Text = title;
                form.BtmLabel = true;
                form.WarnAboutWrongCreds = true;
                if (form.ShowDialog(owner) != DialogResult.OK)
                    return DialogResult.Cancel;
                accountName = form.ctrlUserName.Text.Trim();
                accountPassword = form.ctrlPasswd.Text;
            }
        }
        SharedAccountState.LastAccount = accountName;
        SharedAccountState.LastPassword = accountPassword;
        useDefaultAccount = UsesCachedCredentials();
        return DialogResult.OK;
    }

    /// <summary>Whether the account given last is the one known before.</summary>
    public static bool UsesCachedCredentials()
    {
        return !string.IsNullOrEmpty(SharedAccountState.KnownAccount) && SharedAccountState.LastAccount == SharedAccountState.KnownAccount && SharedAccountState.LastPassword == SharedAccountState.KnownPassword;
    }

    /// <summary>Asks for the account of a task being renamed and gives it to the task.</summary>
    public static DialogResult UpdateTaskCredentials(Task task, IWin32Window owner, bool silent, out bool stoppedTask, string managedObjectName, string title)
    {
        stoppedTask = task.Status == TaskStatus.Running;
        string name, password;
        bool useDefault;
        DialogResult result = PromptCredentials(out name, out password, owner, task, silent, out useDefault, managedObjectName, title);
        if (result == DialogResult.OK)
            task.SetAccountInformation(name, password);
        return result;
    }

    /// <summary>Asks for the schedule account of the console's tasks and creates its daily task with it.</summary>
    public static DialogResult EnsureTaskCredentials(IWin32Window owner, bool silent, string title)
    {
        string name, password;
        bool useDefault;
        DialogResult result = PromptCredentials(out name, out password, owner, null, silent, out useDefault, SCMLib.ResourcesEx.STR_CONSOLE_MANAGER, title);
        if (result == DialogResult.OK)
            CreateDailyTask(name, password);
        return result;
    }

    /// <summary>Creates the console manager's daily task (the report maintenance program, every day at 3:00).</summary>
    public static void CreateDailyTask(string user, string password)
    {
        using (ScheduledTasks tasks = new ScheduledTasks())
        {
            tasks.DeleteTask(SCMLib.ResourcesEx.STR_CONSOLE_MANAGER);
            Task task = tasks.CreateTask(SCMLib.ResourcesEx.STR_CONSOLE_MANAGER);
            task.WorkingDirectory = sessioninterfaces.Shared_Methods.GetProviderIntallPath(sessioninterfaces.eSessionProvider.ScExchProvider);
            task.ApplicationName = Path.Combine(task.WorkingDirectory, "CRReposMaintain.exe");
            task.Triggers.Add(new DailyTrigger(3, 0, 1));
            task.SetAccountInformation(user, password);
            task.Save();
            task.Close();
            Trace.TraceInformation("Task {0} created for {1}", SCMLib.ResourcesEx.STR_CONSOLE_MANAGER, user);
        }
    }
}
