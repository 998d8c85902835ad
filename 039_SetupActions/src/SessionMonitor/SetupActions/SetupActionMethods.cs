/*
 * Runs as a setup helper whose Main picks an action from the first argument, an integer provider
 * from the second and an interactive or optimize mode from the third. Every action except
 * CheckDotnet and changecredentials starts EMC_CMDInvoker.exe with the install-actions DLL. The
 * upgrade action then waits until the console window is closed and walks the scheduled tasks that
 * GetTasksToProcess returns, rewriting each task's parameters, triggers, working directory and
 * run-as account, and saving old-format tasks under a new name. It may then move repository data.
 * Credentials typed once in PromptForCredentials are cached in static fields and reused for later
 * tasks. Main must set the static settings before the helpers run, because they read them.
 */
#define TRACE
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Collections;
using System.Windows.Forms;
using EllaVanLib.TaskScheduler;
using EllaVanLib;
using sessioninterfaces;
using System.Runtime.Remoting;
using Microsoft.Win32;
using System.Web;

using System.Text.RegularExpressions;

/// <summary>
/// All members are static, and the static fields carry state from one task to the next inside the
/// upgrade loop in Main, so the order in which helpers are called matters.
/// </summary>
internal sealed class UpgradeRunner
{
    /// <summary>
    /// Picks what InitConfigLogon does after it sets the account: onExit also calls the module's
    /// store method, while onChange only assigns the account name and password properties.
    /// </summary>
    internal enum ConfigAction
    {
        onExit = 1,
        onChange = 2
    }

    /// <summary>
    /// Cached account name from the last accepted credential form. It is null until a form returns
    /// OK, and while both it and accPass are non-null, PromptForCredentials reuses them instead of
    /// showing the form again.
    /// </summary>
    private static string accName;
    /// <summary>
    /// Cached password paired with accName. need_SetAppHost and Main's confirmation logic both test
    /// that the two are non-null together.
    /// </summary>
    private static string accPass;
    /// <summary>
    /// Account text taken from the task currently being processed. It is shown in the confirmation
    /// and credential prompts, and its first dot-separated part is the last fallback for the
    /// default login name.
    /// </summary>
    private static string loginForNewRepositValidation;

    /// <summary>
    /// Declares the user32 EnableWindow function, which turns mouse and keyboard input to a window
    /// handle on or off.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "EnableWindow", SetLastError = true)]
    static extern bool EnableWindow(IntPtr hWnd, bool bEnable);

    /// <summary>
    /// Holds true here, so the upgrade branch always goes on to the console check, task processing
    /// and repository moves.
    /// </summary>
    static bool showUpgradeWarn = true;
    /// <summary>
    /// Set only from the third argument: true for any value other than the exact text OPTIMIZE.
    /// While true, PromptForCredentials returns DialogResult.None without asking, and Main skips
    /// repository relocation.
    /// </summary>
    static bool interactiveUpgrade = false;
    /// <summary>
    /// Starts as the current directory and is replaced by the core install path in Main. It is both
    /// the invoker's working directory and the folder that holds the install-actions DLL.
    /// </summary>
    static string setupDir = string.Empty;
    /// <summary>
    /// Title for message boxes and the name of the main task that gets deleted when a processed
    /// task has another name. It defaults to the same localized strings as the ETP case of
    /// LoadSettingsForProvider.
    /// </summary>
    static string productCode = string.Empty;
    /// <summary>
    /// Format pattern for new task names. Filling {0} with the encoded account name gives the
    /// target name, and filling it with an empty string gives the prefix used to find hotfix tasks.
    /// </summary>
    static string currRepositPath = string.Empty;
    /// <summary>
    /// Profile path filled in per provider by LoadSettingsForProvider and not read again in this
    /// class.
    /// </summary>
    static string oldProfilePath = string.Empty;
    /// <summary>
    /// Folder name appended to the base repository path when building a new repository location for
    /// ETP, NCM, OM, DES and ACG, and to the old path when OM or NCM_uber_Reposit lack rights.
    /// </summary>
    static string newProfileFolderName = string.Empty;
    /// <summary>
    /// Appended to the invoker command line right after a localized argument string.
    /// </summary>
    static string presentETPPrecVersion = "1004";
    /// <summary>
    /// When true, the next cached-credential request shows a yes/no confirmation before reusing
    /// accName. PromptForCredentials clears it, so each time it is set, the confirmation appears
    /// only once.
    /// </summary>
    static bool confirmAccount = false;
    /// <summary>
    /// When true, PromptForCredentials returns DialogResult.None without asking. Main sets it to
    /// false once credentials are cached.
    /// </summary>
    static bool logonAsSystem = false;

    /// <summary>
    /// Loads the provider's synchronization module from its install path with
    /// Activator.CreateInstanceFrom, sets the account on it and, for onExit, tells it to store the
    /// configuration. It returns false if loading, casting or any member call throws, and true
    /// otherwise.
    /// </summary>
    static bool InitConfigLogon(eSessionProvider sessionProvider, ConfigAction accReaderClosingType, string acn, string acp, bool isLogonAsSystem, string scTaskName)
    {
        bool res = true;
        IConsoleConfigurationSetup configGetter = null;
        string CCAssemblyInstallPath = Shared_Methods.GetProviderIntallPath(sessionProvider);
        string CCLibName = Shared_Methods.GetSyncronizationModuleName(sessionProvider);
        CCAssemblyInstallPath = System.IO.Path.Combine(CCAssemblyInstallPath, CCLibName);
        string className = "EllaVan.NMCSynchronizationClass.NCM_Synchronization";

        // The outer try catches failures to load the assembly or create the type. The inner try
        // catches failures to cast the unwrapped object or to call its members, and logs them with
        // a localized prefix.
        try
        {
            ObjectHandle oh = Activator.CreateInstanceFrom(CCAssemblyInstallPath, className);
            try
            {
                // A system logon, or any provider other than ETP, uses the first interface, whose
                // store method takes no arguments. ETP with a named account uses the second
                // interface, which stores against the given scheduled task name.
                if (isLogonAsSystem || sessionProvider != eSessionProvider.ETP)
                {
                    configGetter = (IConsoleConfigurationSetup)oh.Unwrap();
                    configGetter.Account_Name = acn;
                    configGetter.Account_Password = acp;
                    // With onChange, only the account properties are set on the object, and
                    // nothing here asks the module to persist them.
                    if (accReaderClosingType == ConfigAction.onExit)
                    {
                        configGetter.ProcessStoringConfiguration();
                    }
                }
                else
                {
                    IConsoleConfigurationSetup2 configGetter2 = (IConsoleConfigurationSetup2)oh.Unwrap();
                    configGetter2.Account_Name = acn;
                    configGetter2.Account_Password = acp;
                    if (accReaderClosingType == ConfigAction.onExit)
                    {
                        configGetter2.ProcessStoringConfiguration2(scTaskName);
                    }
                }
            }
            catch (Exception e)
            {
                res = false;
                Trace.TraceError(StringTable.l(-2024262886) + e.ToString());
            }
        }
        catch (Exception e)
        {
            Trace.TraceError(e.ToString());
            res = false;
        }
        return res;
    }

    /// <summary>
    /// Passes true to the repository lookup. Main uses the result as the base folder for a new
    /// repository location.
    /// </summary>
    static string getEMCCfgRepository()
    {
        return Repository.GetConfigurationRepositaryFromEMC(true);
    }

    /// <summary>
    /// The main entry point for the application.
    /// </summary>
    static int Main(string[] args)
    {
        // The provider defaults to the enum value 0 when only one argument is given. A non-numeric
        // second argument makes int.Parse throw here, before the try block that maps errors to
        // result 2.
        eSessionProvider sessionProvider = 0;
        if (args.Length > 1)
        {
            sessionProvider = (eSessionProvider)int.Parse(args[1].ToString());
        }
        // Visual styles and text rendering must be configured before any form or message box is
        // created, and several branches below show dialogs.
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
        int res = 0;
        EllaVanLib.TraceHelper.InitTracing();
        // The third argument switches mode by exact, case-sensitive comparison, so "OPTIMIZE"
        // keeps the upgrade non-interactive while "optimize" or any other text makes it
        // interactive.
        if (args.Length >= 3)
        {
            if (args[2] != "OPTIMIZE")
            {
                interactiveUpgrade = true;
                Trace.TraceInformation("SessionMonitor.TestConsoleSimplifier received command line parameter. Argument 3 is defined. Its value is:" + args[2]);
            }
            else
            {
                Trace.TraceInformation("Argument 3 is defined. It's value is:" + args[2]);
                interactiveUpgrade = false;
            }
        }
        // CheckDotnet is compared case-sensitively and untrimmed, unlike the other action words.
        // It only stores the secret and returns 0 before the install directory is resolved.
        if (args.Length > 0 && args[0] == "CheckDotnet")
        {
            SetUserRightsToDotNetFx();
            return 0;
        }
        setupDir = Environment.CurrentDirectory;
        try
        {
            // An empty or null core path ends the run with result 4 before any process is started.
            setupDir = GetEMC_Core_Path();

            if (String.IsNullOrEmpty(setupDir))
            {
                Trace.TraceError(@"Cannot determine the path to the install directory. Incorrect command line was provided.");
                return 4;
            }

            IDictionary environmentVariables = Environment.GetEnvironmentVariables();
            Trace.TraceInformation(string.Format("Installation directory will be {0} ", setupDir));
            // EMC_SharedPath must be defined. If it is missing, the Hashtable lookup yields null,
            // ToString throws, and the outer catch returns result 2.
            string fileName = environmentVariables["EMC_SharedPath"].ToString() + @"\EMC_CMDInvoker.exe";

            Trace.TraceInformation(string.Format("File name is {0}", fileName));
            ProcessStartInfo psi = new ProcessStartInfo();
            psi.WorkingDirectory = setupDir;
            psi.FileName = fileName;
            // The invoker's argument line is the quoted full path of
            // SessionInterfaces.InstallActions.dll, followed by the localized argument text and
            // presentETPPrecVersion.
            string cpArgStr = StringTable.l(-2024262957) + presentETPPrecVersion;
            psi.Arguments = "\"" + Path.Combine(setupDir, "SessionInterfaces.InstallActions.dll") + "\"" + cpArgStr;
            psi.CreateNoWindow = true;
            psi.WindowStyle = ProcessWindowStyle.Hidden;
            // Runs through the shell with a hidden window, and the install, upgrade and optimize
            // branches each start it once.
            psi.UseShellExecute = true;
            res = 0;

            // ORed with the old-format flag of every processed task. When any task was old-format,
            // the main-task logon is changed once after the loop.
            bool isFirstUpgrade = false;
            // With no arguments, or with install or inst in any case and with surrounding spaces
            // trimmed, the program only launches the invoker. WaitForExit(20000) returns after 20
            // seconds even if the invoker is still running.
            if (args.Length == 0 || args[0].ToLower().Trim() == "install" || args[0].ToLower().Trim() == "inst")
            {
                Process pr = Process.Start(psi);
                pr.WaitForExit(20000);
                Trace.TraceInformation(string.Format("{0} {1} started successfully.", psi.FileName, psi.Arguments));
            }
            else if (args.Length == 0 || args[0].ToLower().Trim() == "upgrade" || args[0].ToLower().Trim() == "upg")
            {
                Trace.TraceInformation("Entered Upgrade");

                // Defaults are the four strings that the ETP case of LoadSettingsForProvider
                // assigns. They stay in place when no provider argument is passed.
                productCode = LocalizedStrings.GetLocalizedString04();
                currRepositPath = LocalizedStrings.GetLocalizedString02();
                oldProfilePath = LocalizedStrings.GetLocalizedString03();
                newProfileFolderName = LocalizedStrings.GetLocalizedString01();

                Trace.TraceInformation("Num args: " + args.Length.ToString());
                // Provider-specific names replace the defaults only when a provider argument
                // exists. For Other_Reposits and ACS, newProfileFolderName keeps its ETP default.
                if (args.Length > 1)
                {
                    Trace.TraceInformation("Arg 1: " + args[1]);
                    LoadSettingsForProvider(sessionProvider, ref productCode, ref currRepositPath, ref oldProfilePath, ref newProfileFolderName);
                }

                // The invoker is started and given up to 20 seconds before any task is touched,
                // just as in the install branch.
                Process pr = Process.Start(psi);
                pr.WaitForExit(20000);
                Trace.TraceInformation(string.Format("{0} {1} started successfully.", psi.FileName, psi.Arguments));

                if (showUpgradeWarn)
                {
                    // With no console process running at all, the upgrade returns 3 at once and no
                    // scheduled task is processed.
                    Process[] processesOfEmcGuiProcess = Process.GetProcessesByName("EMCConsole.CommonTool");
                    if (processesOfEmcGuiProcess.Length == 0)
                    {
                        return 3; //EMC is not opened.
                    }

                    // The owner form wraps the main window handle of the setup window's owner
                    // process so that later dialogs are parented to it. GetSetupWindowOwner also
                    // sets isReposit2012, which later decides whether hotfix tasks are renamed.
                    ownerFormClass mf = new ownerFormClass();
                    bool isReposit2012 = false;
                    IntPtr normalWindow;
                    normalWindow = IntPtr.Zero;
                    normalWindow = SetupActionMethods.GetSetupWindowOwner(ref isReposit2012).MainWindowHandle;
                    mf.Handle = normalWindow;
                    bool EMCConsoleOpened;
                    // Each pass looks up the console processes again and treats the console as
                    // open when a main window title equals the fixed title or contains a localized
                    // fragment. Retry loops to check again and Cancel returns 2, so the loop only
                    // ends once no matching window is found.
                    do
                    {
                        Process[] processes = Process.GetProcessesByName("EMCConsole.CommonTool");
                        EMCConsoleOpened = false;
                        foreach (Process p in processes)
                        {
                            if (p.MainWindowTitle.Equals("Prism: EMC Console") || p.MainWindowTitle.Contains(StringTable.l(-2024260488)))
                            {
                                EMCConsoleOpened = true;
                                break;
                            }
                        }

                        if (EMCConsoleOpened &&
                            MessageBox.Show(mf, LocalizedStrings.GetLocalizedString38(), productCode, MessageBoxButtons.RetryCancel, MessageBoxIcon.Exclamation) == DialogResult.Cancel)
                        {
                            return 2;
                        }
                    } while (EMCConsoleOpened);

                    // For ETP, SV.CopyRepositories.exe from the ETP install path runs to
                    // completion with no time limit. If the file is missing or the run fails, the
                    // error is logged and the upgrade goes on.
                    if (sessionProvider == eSessionProvider.ETP)
                    {
                        try
                        {
                            string copyReposToolPath = Shared_Methods.GetProviderIntallPath(eSessionProvider.ETP);
                            copyReposToolPath = System.IO.Path.Combine(copyReposToolPath, "SV.CopyRepositories.exe");
                            executeAppLogonExe(copyReposToolPath);
                        }
                        catch (Exception e)
                        {
                            Trace.TraceError("Process of restoring existed custom databases schemes started but finished with error: ", e.Message);
                        }
                    }

                    Trace.TraceInformation("Preparing for upgrade actions on Scheduled Tasks...");
                    //update scheduled tasks

                    ScheduledTasks sc = new ScheduledTasks();
                    // Task names come back as file names. Each key is later opened with its .task
                    // extension stripped.
                    string[] taskFileNames = sc.GetTaskNames();
                    string oldRepositPath = string.Empty;
                    string newRepositPath = string.Empty;
                    // These values are declared outside the loop, so the repository move after the
                    // loop uses the paths from the last task that set them. Once
                    // needMoveRepository becomes true, or askRepoMovig becomes false, neither is
                    // changed back.
                    bool needMoveRepository = false;
                    bool askRepoMovig = true;
                    INCMProductUpgrageActions productUpgrader = null;

                    // Keys are task file names and values are booleans. A true value marks an
                    // old-format task that gets new credentials and is saved under a new name.
                    Hashtable tasksToProcess = SetupActionMethods.GetTasksToProcess(taskFileNames, productCode, currRepositPath);

                    // ETP and UPM collect main-task credentials only when the main task named by
                    // localized string 39 does not exist and at least one task is waiting. Every
                    // other provider always collects them.
                    switch (sessionProvider)
                    {
                        case eSessionProvider.ETP:
                        case eSessionProvider.UPM:
                            {
                                Task mt = sc.OpenTask(LocalizedStrings.GetLocalizedString39());
                                if (mt == null && tasksToProcess.Count != 0)
                                {
                                    SetupActionMethods.InitMainTaskCredentionals(mf, interactiveUpgrade, productCode);
                                }
                                break;
                            }
                        default:
                            {
                                SetupActionMethods.InitMainTaskCredentionals(mf, interactiveUpgrade, productCode);
                                break;
                            }
                    }

                    // Set when an NCM_uber_Reposit task carries the self-task marker. It then
                    // stops hotfix tasks from being rewritten after the loop.
                    bool processSelfTask = false;
                    foreach (string taskKey in tasksToProcess.Keys)
                    {
                        string repositPath = string.Empty;
                        string installPath = string.Empty;
                        bool isOldTask = (bool)tasksToProcess[taskKey];
                        isFirstUpgrade |= isOldTask;

                        if (taskKey.IndexOf(productCode, StringComparison.CurrentCultureIgnoreCase) >= 0)
                        {
                            Trace.TraceInformation(string.Format("Current provider's driving task {0}", taskKey));
                        }
                        else
                        {
                            Trace.TraceInformation(string.Format("Not current provider's driving task {0}", taskKey));
                        }

                        // The working directory is read as the task's repository path. For OM and
                        // NCM_uber_Reposit the task's parameter text is also the source folder for
                        // the dump copy.
                        Task oldTask = sc.OpenTask(taskKey.Replace(".task", String.Empty));
                        installPath = oldTask.Parameters;

                        string oldRepositPathFrTask = string.Empty;
                        repositPath = oldTask.WorkingDirectory;
                        string specTaskName;

                        // Extracts the account and old repository path from the parameters.
                        // loginForNewRepositValidation is refreshed on every task so that the
                        // prompts name the task being processed.
                        Match reposMatch = retrieveAccNameAndRepositPath(sessionProvider, oldTask);
                        repositoryPathFromScedTask(sessionProvider, reposMatch, ref oldRepositPathFrTask, ref oldRepositPath, oldTask);
                        loginForNewRepositValidation = oldRepositPathFrTask;
                        // The encoded account name forms the new task name and the rewritten
                        // parameters for every provider.
                        specTaskName = Shared_Methods.ConvertNormalToEncodedManObjName(oldRepositPathFrTask);

                        // An NCM_uber_Reposit task whose parameters contain the localized marker
                        // has its parameters rewritten and is saved under the name from the
                        // pattern plus a localized suffix. Then continue skips the SQL, repository
                        // and logon steps that follow for other tasks.
                        if (sessionProvider == eSessionProvider.NCM_uber_Reposit && oldTask.Parameters.Contains(StringTable.l(-2024260450)))
                        {
                            processSelfTask = true;
                            oldTask.Parameters = StringTable.l(-2024259730) + Shared_Methods.ConvertNormalToEncodedManObjName(oldRepositPathFrTask);
                            string newTargetTaskName = string.Format(currRepositPath, specTaskName) + StringTable.l(-2024259728);
                            bool needToSave = false;
                            // For an old-format task, credentials are requested first, and any
                            // task already saved under the target name is removed before the save
                            // below writes that name.
                            if (isOldTask)
                            {
                                Trace.TraceInformation("Select user creds");
                                if (SetTaskCredentials(oldTask, mf, sessionProvider, interactiveUpgrade, logonAsSystem) == DialogResult.OK)
                                {
                                    needToSave = true;
                                }
                                SetupActionMethods.DeleteExistedNewTask(newTargetTaskName, sc);
                            }

                            // The compound OR still calls both helpers, so both always run, and
                            // each may ask for credentials again, which comes straight from the
                            // cache once accName and accPass are set.
                            needToSave |= ApplyTaskTriggers(oldTask, sessionProvider, mf, interactiveUpgrade, logonAsSystem);
                            needToSave |= RelocateTaskToInstallPath(sessionProvider, oldTask, mf, interactiveUpgrade, logonAsSystem);

                            // Old-format tasks are saved under the new target name, while other
                            // tasks are saved in place under their current name.
                            if (needToSave)
                            {
                                if (isOldTask)
                                {
                                    oldTask.Save(newTargetTaskName);
                                }
                                else
                                {
                                    oldTask.Save();
                                }
                            }

                            // Whenever the processed task has another name, the main product task
                            // with the localized suffix is deleted.
                            if (oldTask.Name != productCode)
                            {
                                sc.DeleteTask(productCode + StringTable.l(-2024259728));
                            }

                            oldTask.Close();
                            continue;
                        }

                        // Only UPM, OM and NCM_uber_Reposit get an upgrader object, so for every
                        // other provider currentUpgrader stays null. productUpgrader keeps the
                        // first one created and is later used for the repository move and the
                        // install action.
                        INCMProductUpgrageActions currentUpgrader = null;
                        if (
                            sessionProvider == eSessionProvider.UPM
                            || sessionProvider == eSessionProvider.OM
                            || sessionProvider == eSessionProvider.NCM_uber_Reposit)
                        {
                            currentUpgrader = SetupActionMethods.GetNCMProductUpgrageActions(sessionProvider);

                            currentUpgrader.Init(specTaskName, repositPath);
                            if (productUpgrader == null)
                            {
                                productUpgrader = currentUpgrader;
                            }

                            // OM and NCM_uber_Reposit copy dumps and extensions from the task's
                            // parameter text. NCM_uber_Reposit also passes the all-users
                            // application data folder, and a failed copy is logged as information
                            // so processing goes on.
                            if (sessionProvider == eSessionProvider.OM || sessionProvider == eSessionProvider.NCM_uber_Reposit)
                            {
                                try
                                {
                                    if (sessionProvider == eSessionProvider.NCM_uber_Reposit)
                                    {
                                        string allUsersAppDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                                        currentUpgrader.PerformCopyDumpsAndExtensions(installPath, allUsersAppDataFolder);
                                    }
                                    else
                                        currentUpgrader.PerformCopyDumpsAndExtensions(installPath, null);
                                }
                                catch (Exception ex)
                                {
                                    Trace.TraceInformation("Upgrader can't copy dumps from " + installPath + " because it doesn't exist: " + ex.StackTrace);
                                }
                            }
                            else
                            {
                                // For UPM the whole matched parameter text, group 0, is the source
                                // path. If the pattern did not match, it is an empty string.
                                string instPath = reposMatch.Groups.Count > 0 ? reposMatch.Groups[0].Value : string.Empty;
                                currentUpgrader.PerformCopyDumpsAndExtensions(instPath, string.Empty);
                            }
                            // The upgrader's own idea of the old repository path replaces the
                            // value read from the task.
                            oldRepositPath = currentUpgrader.OldRepositaryPath;
                        }

                        // Decided before the SQL settings are upgraded. For UPM it relies on
                        // currentUpgrader, which is always created for that provider above.
                        bool moveToNewPattern = needToMoveToNewPattern(sessionProvider, currentUpgrader, oldRepositPath);

                        // Whether the IsEMCIstalled check passes decides where a new repository
                        // goes. Without it, OM and NCM_uber_Reposit nest the new folder under the
                        // old path, and other providers keep the old path.
                        bool eRights = SetupActionMethods.IsEMCIstalled();
                        try
                        {
                            try
                            {
                                // Upgrades the SQL settings for this account and then deletes a
                                // localized settings key under the provider's product code. Any
                                // failure is only logged, so the task is still processed.
                                Shared_Methods.UpgradeSQLSettings(sessionProvider, oldRepositPathFrTask);

                                string providerRegPath = Shared_Methods.GetProviderProductCode(sessionProvider);
                                string privateKeyName = Path.Combine(providerRegPath, specTaskName);

                                DB_Utils.DeleteSQLSettings(StringTable.l(-2024259616), providerRegPath);
                                Trace.TraceInformation("Deleted private key in: " + oldRepositPathFrTask);
                            }
                            catch (Exception ex)
                            {
                                Trace.TraceError("Promblem with private key " + ex.ToString());
                            }

                            // New task name made by placing the encoded account in the pattern.
                            // For example, a pattern "Sync_{0}" with account "abc" gives
                            // "Sync_abc".
                            string newTaskName = string.Format(currRepositPath, specTaskName);

                            // Collects whether anything changed on the task. Only when it ends up
                            // true is the task saved below.
                            bool needToChangeRepoPathInCore = false;
                            if (isOldTask)
                            {
                                Trace.TraceInformation("Select user creds");
                                if (SetTaskCredentials(oldTask, mf, sessionProvider, interactiveUpgrade, logonAsSystem) == DialogResult.OK)
                                {
                                    needToChangeRepoPathInCore = true;
                                }
                                SetupActionMethods.DeleteExistedNewTask(newTaskName, sc);
                            }

                            needToChangeRepoPathInCore |= ApplyTaskTriggers(oldTask, sessionProvider, mf, interactiveUpgrade, logonAsSystem);
                            needToChangeRepoPathInCore |= RelocateTaskToInstallPath(sessionProvider, oldTask, mf, interactiveUpgrade, logonAsSystem);

                            // Repository relocation is only planned when an old repository path is
                            // known and the upgrade is not interactive.
                            if (!String.IsNullOrEmpty(oldRepositPath) && !interactiveUpgrade)
                            {
                                string etpProgDataRepoPath = getEMCCfgRepository();

                                // UPM and NCM_uber_Reposit use the base repository as it is, and
                                // the others add newProfileFolderName. NCM and OM also add the
                                // encoded account, so base C:\R, folder F and account a give
                                // C:\R\F\a for OM.
                                if (sessionProvider == eSessionProvider.UPM || sessionProvider == eSessionProvider.NCM_uber_Reposit)
                                {
                                    newRepositPath = etpProgDataRepoPath;
                                }
                                else
                                {
                                    newRepositPath = Path.Combine(etpProgDataRepoPath, newProfileFolderName);
                                }
                                if (sessionProvider == eSessionProvider.NCM || sessionProvider == eSessionProvider.OM)
                                {
                                    newRepositPath = Path.Combine(newRepositPath, Shared_Methods.ConvertNormalToEncodedManObjName(oldRepositPathFrTask));
                                }
                                // Without rights, OM and NCM_uber_Reposit move into old
                                // path\folder\account and skip the confirmation question. Other
                                // providers set the new path equal to the old one, so nothing
                                // moves.
                                if (!eRights)
                                {
                                    if (sessionProvider == eSessionProvider.OM || sessionProvider == eSessionProvider.NCM_uber_Reposit)
                                    {
                                        newRepositPath = Path.Combine(Path.Combine(oldRepositPath, newProfileFolderName), Shared_Methods.ConvertNormalToEncodedManObjName(oldRepositPathFrTask));
                                        needMoveRepository = true;
                                        askRepoMovig = false;
                                    }
                                    else
                                    {
                                        newRepositPath = oldRepositPath;
                                    }
                                }

                                // With rights and data worth moving, a move is flagged only if the
                                // two paths still differ after full-path normalization, a
                                // case-insensitive comparison and removal of a trailing backslash.
                                if (moveToNewPattern)
                                {
                                    if (eRights)
                                    {
                                        if (!compareDirsPaths(newRepositPath, oldRepositPath))
                                        {
                                            Trace.TraceInformation("Move repository setup.dir = {0} , oldRepositPath= {1}", oldRepositPath, newRepositPath);
                                            needMoveRepository = true;
                                        }
                                    }
                                }

                                // NCM_uber_Reposit always gets its parameters rebuilt from the
                                // localized prefix and encoded account, new credentials and a
                                // save.
                                if (sessionProvider == eSessionProvider.NCM_uber_Reposit)
                                {
                                    oldTask.Parameters = StringTable.l(-2024260033) + Shared_Methods.ConvertNormalToEncodedManObjName(oldRepositPathFrTask);
                                    SetTaskCredentials(oldTask, mf, sessionProvider, interactiveUpgrade, logonAsSystem);
                                    needToChangeRepoPathInCore = true;
                                }

                                // When a move is planned, the task's parameters are changed to
                                // point at the new location. DES swaps the /config_path value for
                                // the URL-encoded new path, and NCM swaps the text after
                                // "configpath " for the URL-encoded base repository path.
                                if (needMoveRepository && sessionProvider != eSessionProvider.ETP)
                                {
                                    if (sessionProvider == eSessionProvider.DES)
                                    {
                                        newRepositPath = replaceSpecs(newRepositPath);

                                        oldTask.Parameters = oldTask.Parameters.Replace(@"/config_path " + reposMatch.Groups[1].Value, @"/config_path " + HttpUtility.UrlEncode(newRepositPath));
                                        Trace.TraceInformation("Uber DES Parameters are " + oldTask.Parameters);
                                    }
                                    else if (sessionProvider == eSessionProvider.NCM)
                                    {
                                        etpProgDataRepoPath = replaceSpecs(etpProgDataRepoPath);

                                        oldTask.Parameters = oldTask.Parameters.Replace("configpath " + reposMatch.Groups[2].Value, "configpath " + HttpUtility.UrlEncode(etpProgDataRepoPath));
                                        Trace.TraceInformation("Uber NCM Parameters are " + oldTask.Parameters);
                                    }
                                    else if (sessionProvider == eSessionProvider.OM)
                                    {
                                        oldTask.Parameters = @"/config_path " + Shared_Methods.ConvertNormalToEncodedManObjName(oldRepositPathFrTask);
                                    }
                                    else if (sessionProvider == eSessionProvider.NCM_uber_Reposit)
                                    {
                                        oldTask.Parameters = StringTable.l(-2024260033) + Shared_Methods.ConvertNormalToEncodedManObjName(oldRepositPathFrTask);
                                    }
                                    SetTaskCredentials(oldTask, mf, sessionProvider, interactiveUpgrade, logonAsSystem);
                                    needToChangeRepoPathInCore = true;
                                }

                                // For UPM the parameters are always set to /CP followed by the
                                // encoded account name, whether or not a move was flagged.
                                if (sessionProvider == eSessionProvider.UPM)
                                {
                                    oldTask.Parameters = @"/CP " + specTaskName;
                                }

                                Trace.TraceInformation("Storing new repository settings in registry and moving profiles");

                                try
                                {
                                    // OM, UPM and NCM_uber_Reposit pass the full normalized new
                                    // path to their upgrader, which records it and moves profiles.
                                    // Failures there are logged as information and do not stop the
                                    // save below.
                                    if (currentUpgrader != null)
                                    {
                                        if (sessionProvider == eSessionProvider.OM ||
                                            sessionProvider == eSessionProvider.UPM ||
                                            sessionProvider == eSessionProvider.NCM_uber_Reposit)
                                        {
                                            DirectoryInfo dinfo = new DirectoryInfo(newRepositPath);
                                            currentUpgrader.StoreNewRepositoryPathAndMoveProfile(dinfo.FullName);
                                        }
                                    }
                                }
                                catch (Exception se)
                                {
                                    Trace.TraceInformation("Exception while storing new repository settings in registry and moving profiles: " + se.Message);
                                }
                            }

                            // Old-format tasks are saved under the new pattern name, and other
                            // tasks overwrite themselves.
                            if (needToChangeRepoPathInCore)
                            {
                                if (isOldTask)
                                {
                                    oldTask.Save(newTaskName);
                                }
                                else
                                {
                                    oldTask.Save();
                                }
                            }
                            Trace.TraceInformation(string.Format("Task has been saved with name: {0}", newTaskName));
                        }
                        catch
                        {
                            Trace.TraceWarning(StringTable.l(-2024261364));
                        }

                        // The task named exactly productCode is deleted each time a task with
                        // another name is processed.
                        if (oldTask.Name != productCode)
                        {
                            sc.DeleteTask(productCode);
                            Trace.TraceInformation(string.Format("Remove {0}", productCode));
                        }

                        // Because && binds tighter than ||, UPM always calls InitConfigLogon.
                        // Other providers call it only when a main-task account is set and the
                        // task is not old-format, passing false for the system logon so ETP takes
                        // the named-task path.
                        if (SetupActionMethods.props._accNameMainTask != null && SetupActionMethods.props._accNameMainTask != null && !isOldTask || sessionProvider == eSessionProvider.UPM)
                        {
                            bool restartManObj = InitConfigLogon(sessionProvider, ConfigAction.onExit, SetupActionMethods.props._accNameMainTask, SetupActionMethods.props._passMainTask, false, oldTask.Name);
                            Trace.TraceInformation(string.Format("Change credential for {0}, restart = {1}", sessionProvider.ToString(), restartManObj ? "Sucsesfull" : "Failed"));
                        }

                        // For ETP non-old tasks the parameters are normalized to "/mode 1
                        // /Account_Name <account> /elapse 60". Only when they differ are new
                        // credentials and the cached account applied before a save, and a failure
                        // is logged.
                        if (sessionProvider == eSessionProvider.ETP && !isOldTask)
                        {
                            string parameters = string.Format("/mode 1 /Account_Name {0} /elapse 60", oldRepositPathFrTask);
                            if (!oldTask.Parameters.Equals(parameters))
                            {
                                oldTask.Parameters = parameters;
                                try
                                {
                                    SetTaskCredentials(oldTask, mf, sessionProvider, interactiveUpgrade, logonAsSystem);

                                    oldTask.SetAccountInformation(accName, accPass);

                                    oldTask.Save();
                                }
                                catch (Exception e)
                                {
                                    Trace.TraceError("3 attept to save EMC_Power_Tools has failed: " + e.ToString());
                                }
                            }
                        }

                        // After credentials have been cached, the next prompt first asks the user
                        // to confirm that account. Later tasks are no longer treated as system
                        // logons.
                        if (accName != null && accPass != null)
                        {
                            confirmAccount = true;
                            logonAsSystem = false;
                        }

                        oldTask.Close();
                    } //end foreach task

                    // Runs once after the loop when at least one old-format task was processed,
                    // updating the configuration module with the cached account.
                    if (isFirstUpgrade && !EMCConsoleOpened)
                    {
                        ChangeMainTaskLogon(sessionProvider, mf);
                    }

                    // The move uses the paths left by the last task that set them. The user is
                    // asked first unless a no-rights OM or NCM_uber_Reposit task turned the
                    // question off, and answering No skips the move.
                    if (needMoveRepository && sessionProvider != eSessionProvider.ETP)
                    {
                        DialogResult moveFilesResponce = DialogResult.Yes;

                        if (askRepoMovig)
                        {
                            Trace.TraceInformation("Asking user before moving repository...");
                            moveFilesResponce = MessageBox.Show(mf, SetupActionMethods.GetNewReposMovingFilesPhrase(sessionProvider), productCode, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                        }

                        if (moveFilesResponce == DialogResult.Yes)
                        {
                            SetupActionMethods.MoveRepository(newRepositPath, oldRepositPath, mf, productUpgrader, sessionProvider);
                        }
                    }

                    // Upgraders that also implement the second interface get a final install
                    // action, which is run once no matter how many tasks were processed.
                    if (productUpgrader != null)
                    {
                        if (productUpgrader is INCMProductUpgrageActions2)
                        {
                            ((INCMProductUpgrageActions2)productUpgrader).PerformInstallAction();
                        }
                        if (sessionProvider == eSessionProvider.NCM_uber_Reposit)
                        {
                            #region processingNCMtasks
                            // Hotfix tasks are rewritten only for NCM_uber_Reposit on a 2012
                            // repository when no self-task was seen in the loop.
                            if (isReposit2012 && !processSelfTask)
                            {
                                #region check if Hotfix Tasks exists
                                // A hotfix task is any task whose name starts with the pattern
                                // filled with an empty string. For example, the pattern "Sync_{0}"
                                // gives the prefix "Sync_".
                                ScheduledTasks ltask = new ScheduledTasks();
                                string[] tasks = ltask.GetTaskNames();
                                foreach (string nameTask in tasks)
                                {
                                    if (nameTask.IndexOf(String.Format(currRepositPath, string.Empty)) == 0)
                                    {
                                        Task ncmHotFixTask = sc.OpenTask(nameTask.Replace(".task", String.Empty));
                                        string accountName = string.Empty;
                                        string presentRepositoryPath = string.Empty;
                                        Match m = retrieveAccNameAndRepositPath(sessionProvider, ncmHotFixTask);
                                        repositoryPathFromScedTask(sessionProvider, m, ref accountName, ref presentRepositoryPath, ncmHotFixTask);
                                        string specTaskName = Shared_Methods.ConvertNormalToEncodedManObjName(accountName);
                                        // Each hotfix task gets rebuilt parameters, a working
                                        // directory of NCM under the all-users application data
                                        // folder, credentials and triggers. It is then saved under
                                        // the pattern name plus the localized suffix.
                                        ncmHotFixTask.Parameters = StringTable.l(-2024259730) + Shared_Methods.ConvertNormalToEncodedManObjName(accountName);
                                        ncmHotFixTask.WorkingDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "NCM");
                                        SetTaskCredentials(ncmHotFixTask, mf, sessionProvider, interactiveUpgrade, logonAsSystem);
                                        ApplyTaskTriggers(ncmHotFixTask, sessionProvider, mf, interactiveUpgrade, logonAsSystem);
                                        string newHotFixTaskName = String.Format(currRepositPath, specTaskName) + StringTable.l(-2024259728);
                                        ncmHotFixTask.Save(newHotFixTaskName);
                                        ncmHotFixTask.Close();
                                        Trace.TraceInformation(string.Format("Hot Fix task processed  {0}", newHotFixTaskName));
                                    }
                                }
                                #endregion check if Hotfix Tasks exists
                            }
                            #endregion
                        }
                    }

                    Trace.TraceInformation(StringTable.l(-2024261424));
                    // For ETP, three localized registry values are repaired after the task work. A
                    // failure is logged and does not change the result.
                    if (sessionProvider == eSessionProvider.ETP)
                    {
                        try
                        {
                            Shared_Methods.RepairRegistryValue(StringTable.l(-2024261493), sessionProvider);
                            Shared_Methods.RepairRegistryValue(StringTable.l(-2024261487), sessionProvider);
                            Shared_Methods.RepairRegistryValue(StringTable.l(-2024260738), sessionProvider);
                            Trace.TraceInformation(StringTable.l(-2024260786));
                        }
                        catch (Exception ex)
                        {
                            Trace.TraceError(StringTable.l(-2024260803) + ex.Message);
                        }
                    }
                }
            }
            else if (args.Length != 0 && args[0].ToLower().Trim() == "changecredentials")
            {
                Trace.TraceInformation("Process result" + sessionProvider.ToString());
                bool done = InitConfigLogon(eSessionProvider.ETP, ConfigAction.onChange, string.Empty, string.Empty, true, string.Empty);
                Trace.TraceInformation("Process result {0}", done);
            }
            else if (args.Length != 0 && args[0].ToLower().Trim() == "optimize")
            {
                SetUserRightsToDotNetFx();
                System.Diagnostics.Trace.TraceInformation("OPTIMIZATION...");
                psi.Arguments += " OPTIMIZE";
                Process pr = Process.Start(psi);
                pr.WaitForExit(20000);
                System.Diagnostics.Trace.TraceInformation(string.Format("{0} {1} started successfully.", psi.FileName, psi.Arguments));

                System.Diagnostics.Trace.TraceInformation("OPTIMIZATION is END");
                System.Diagnostics.Trace.TraceInformation("STARTING_AGENTS");
            }
        }
        catch (Exception ex)
        {
            Trace.TraceError(ex.Message);
            Trace.TraceError(ex.StackTrace);
            // Any exception escaping the branches above turns the result into 2. The other results
            // are 0 for a normal run, 2 when the user cancels while the console is open, 3 when no
            // console runs and 4 when the install path is missing.
            res = 2;
        }
        finally
        {
            // The finally block logs on every exit from the try, including the early returns.
            Trace.TraceInformation("TestConsoleSimplifier stoped. Result: {0}.", res);
            Trace.TraceInformation("##################################################################################");
        }
        return res;
    }

    /// <summary>
    /// Loads the configurator assembly from the core path, passes its Sec value to LSA_Utils and
    /// saves private data under the fixed key name. All exceptions are swallowed, so callers
    /// continue even if this fails.
    /// </summary>
    private static void SetUserRightsToDotNetFx()
    {
        try
        {
            string emC_Core_Path = GetEMC_Core_Path();
            string asmpath = Path.Combine(emC_Core_Path, "EllaVan.ChangeReporterConfigurator.dll");

            ObjectHandle oh = Activator.CreateInstanceFrom(asmpath, "EllaVan.ChangeReporterConfigurator.ExportingValues");
            IConsoleSec conSec = (IConsoleSec)oh.Unwrap();
            LSA_Utils lsaUtil = new LSA_Utils(conSec.Sec);
            lsaUtil.SavePrivateData("EMC_SECRET_KEY");
        }
        catch
        {
        }
    }

    /// <summary>
    /// Replaces the four settings with the localized strings for the given provider. Other_Reposits
    /// and ACS leave profileFolderName untouched, and unknown providers leave all four as the
    /// caller passed them.
    /// </summary>
    public static void LoadSettingsForProvider(eSessionProvider seprov, ref string prodCode, ref string repositPathPattern, ref string profilePath, ref string profileFolderName)
    {
        eSessionProvider enumSessionProvider = seprov;
        switch (enumSessionProvider)
        {
            case eSessionProvider.ETP:
                prodCode = LocalizedStrings.GetLocalizedString04();
                repositPathPattern = LocalizedStrings.GetLocalizedString02();
                profilePath = LocalizedStrings.GetLocalizedString03();
                profileFolderName = LocalizedStrings.GetLocalizedString01();
                break;
            case eSessionProvider.OM:
                prodCode = LocalizedStrings.GetLocalizedString17();
                repositPathPattern = LocalizedStrings.GetLocalizedString15();
                profilePath = LocalizedStrings.GetLocalizedString16();
                profileFolderName = LocalizedStrings.GetLocalizedString14();
                break;
            case eSessionProvider.Other_Reposits:
                prodCode = LocalizedStrings.GetLocalizedString20();
                repositPathPattern = LocalizedStrings.GetLocalizedString18();
                profilePath = LocalizedStrings.GetLocalizedString19();
                break;
            case eSessionProvider.ACS:
                prodCode = LocalizedStrings.GetLocalizedString24();
                repositPathPattern = LocalizedStrings.GetLocalizedString22();
                profilePath = LocalizedStrings.GetLocalizedString23();
                break;
            case eSessionProvider.NCM:
                prodCode = LocalizedStrings.GetLocalizedString37();
                repositPathPattern = LocalizedStrings.GetLocalizedString35();
                profilePath = LocalizedStrings.GetLocalizedString36();
                profileFolderName = LocalizedStrings.GetLocalizedString33();
                break;
            case eSessionProvider.UPM:
                prodCode = LocalizedStrings.GetLocalizedString13();
                repositPathPattern = LocalizedStrings.GetLocalizedString11();
                profilePath = LocalizedStrings.GetLocalizedString12();
                profileFolderName = LocalizedStrings.GetLocalizedString10();
                break;
            case eSessionProvider.DES:
                prodCode = LocalizedStrings.GetLocalizedString08();
                repositPathPattern = LocalizedStrings.GetLocalizedString06();
                profilePath = LocalizedStrings.GetLocalizedString07();
                profileFolderName = LocalizedStrings.GetLocalizedString05();
                break;
            case eSessionProvider.NCM_uber_Reposit:
                prodCode = LocalizedStrings.GetLocalizedString28();
                repositPathPattern = LocalizedStrings.GetLocalizedString26();
                profilePath = LocalizedStrings.GetLocalizedString27();
                profileFolderName = LocalizedStrings.GetLocalizedString25();
                break;
            case eSessionProvider.ACG:
                prodCode = LocalizedStrings.GetLocalizedString32();
                repositPathPattern = LocalizedStrings.GetLocalizedString30();
                profilePath = LocalizedStrings.GetLocalizedString31();
                profileFolderName = LocalizedStrings.GetLocalizedString29();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Normalizes both paths with replaceSpecs and compares them case-insensitively, so "C:\Data\"
    /// and "c:\data" count as equal. An empty or null path makes GetFullPath throw.
    /// </summary>
    private static bool compareDirsPaths(string setupDir, string oldRepositPath)
    {
        setupDir = replaceSpecs(setupDir);
        oldRepositPath = replaceSpecs(oldRepositPath);
        return setupDir.Equals(oldRepositPath, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Reports and returns whether both cached credentials are non-null.
    /// </summary>
    private static bool need_SetAppHost()
    {
        Trace.TraceInformation("Adding ACA and / or SRS cfgeration postprocess globals are needed: " + (accName != null && accPass != null));
        return (accName != null && accPass != null);
    }

    /// <summary>
    /// Acts only when a main-task account and password are recorded. It then passes the cached
    /// accName and accPass with a system logon, so InitConfigLogon uses the first interface and
    /// stores on exit.
    /// </summary>
    private static void ChangeMainTaskLogon(eSessionProvider sessionProvider, ownerFormClass mf)
    {
        if (SetupActionMethods.props._passMainTask != null && SetupActionMethods.props._accNameMainTask != null)
        {
            bool done = InitConfigLogon(sessionProvider, ConfigAction.onExit, accName, accPass, true, string.Empty);
            Trace.TraceInformation(string.Format("Change credential for {0}, restart = {1}", sessionProvider.ToString(), done ? "Sucsesfull" : "Failed"));
        }
    }

    /// <summary>
    /// When the task's working directory differs from the provider install path, asks for
    /// credentials. On OK it points the working directory and program at the install path, keeping
    /// the file name, so D:\Old\svc.exe under C:\P\ becomes C:\P\svc.exe with working directory
    /// C:\P.
    /// </summary>
    public static bool RelocateTaskToInstallPath(eSessionProvider sessionProvider, Task task, ownerFormClass mf, bool interactiveUpgrade1, bool isLogonAsSystem)
    {
        if (changeTaskToRunWithProfilesCreds(task, sessionProvider))
        {
            Trace.TraceInformation(@"Got new account information {0}. Confirming it.");

            if (SetTaskCredentials(task, mf, sessionProvider, interactiveUpgrade1, isLogonAsSystem) == DialogResult.OK)
            {
                string programDataPath = getNcmOrEtpProdInstallPath(sessionProvider);

                task.WorkingDirectory = replaceSpecs(programDataPath);
                task.ApplicationName = replaceSpecs(Path.Combine(programDataPath, Path.GetFileName(task.ApplicationName)));

                Trace.TraceInformation(StringTable.l(-2024266303), task.ApplicationName, task.WorkingDirectory);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// When the schedule needs changing, asks for credentials and on OK rebuilds the triggers. UPM
    /// and ETP get one real-time trigger, other providers lose all triggers, and an
    /// NCM_uber_Reposit self-task gets a real-time trigger built with 60.
    /// </summary>
    public static bool ApplyTaskTriggers(Task task, eSessionProvider sessionProvider, ownerFormClass mf, bool interactiveUpgrade1, bool isLogonAsSystem)
    {
        if (changeSchedTimeSpecToAlwaysRun(task, sessionProvider))
        {
            Trace.TraceInformation("Get schedule settings from old task");

            if (SetTaskCredentials(task, mf, sessionProvider, interactiveUpgrade1, isLogonAsSystem) == DialogResult.OK)
            {
                if (sessionProvider == eSessionProvider.UPM || sessionProvider == eSessionProvider.ETP)
                {
                    task.Triggers.Clear();
                    task.Triggers.Add(AD_Utils.GetRealTimeTrigger());
                }
                else
                {
                    if (task.Triggers.Count != 0)
                    {
                        task.Triggers.Clear();
                    }
                    if (sessionProvider == eSessionProvider.NCM_uber_Reposit && task.Parameters.Contains(StringTable.l(-2024260450)))
                    {
                        task.Triggers.Clear();
                        task.Triggers.Add(AD_Utils.GetRealTimeTrigger(60));
                    }
                }
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// UPM follows its upgrader's dump-copy flag. ETP, NCM, DES, OM and NCM_uber_Reposit need a
    /// move only when not interactive and some direct subfolder of the old path holds a file, so
    /// old\B\x.dat counts while a file at old\x.dat does not. Other providers get false.
    /// </summary>
    private static bool needToMoveToNewPattern(eSessionProvider sessionProvider, INCMProductUpgrageActions productUpgrader, string oldRepositPath)
    {
        bool moveToNewPattern = false;
        if (sessionProvider == eSessionProvider.UPM)
        {
            moveToNewPattern = productUpgrader.NeedToAskUserAboutDumpCopying;
        }

        if (sessionProvider == eSessionProvider.ETP ||
           sessionProvider == eSessionProvider.NCM ||
           sessionProvider == eSessionProvider.DES ||
           sessionProvider == eSessionProvider.OM ||
           sessionProvider == eSessionProvider.NCM_uber_Reposit)
        {
            if (!string.IsNullOrEmpty(oldRepositPath) && !interactiveUpgrade && Directory.Exists(oldRepositPath))
            {
                string[] dirs = Directory.GetDirectories(oldRepositPath);

                foreach (string dir in dirs)
                {
                    string[] fls = Directory.GetFiles(dir);

                    if (fls.Length > 0)
                    {
                        moveToNewPattern = true;
                        break;
                    }
                }
            }
        }

        Trace.TraceInformation("moveToNewPattern = {0}", moveToNewPattern);
        return moveToNewPattern;
    }

    /// <summary>
    /// Parses the task parameters with a pattern chosen by provider and returns null for providers
    /// without one, such as OM and NCM_uber_Reposit. ETP is handled in its own if before the chain,
    /// so its match is kept.
    /// </summary>
    private static Match retrieveAccNameAndRepositPath(eSessionProvider sessionProvider, Task task)
    {
        Match reposMatch = null;
        if (sessionProvider == eSessionProvider.ETP)
        {
            // Greedy matching puts the text after the last space in group 1. For example, "/mode 1
            // /Account_Name abc" gives "abc".
            reposMatch = Regex.Match(task.Parameters, @".+ (.+)", RegexOptions.IgnoreCase);
        }
        if (sessionProvider == eSessionProvider.DES)
        {
            // DES captures the config path in group 1 and the account name in group 2, matched
            // case-insensitively.
            reposMatch = Regex.Match(task.Parameters, @"\/config_path (.+) \/accountname (.+)", RegexOptions.IgnoreCase);
        }
        else if (sessionProvider == eSessionProvider.NCM)
        {
            // NCM, ACS, Other_Reposits and UPM use three-group patterns around Account_Name,
            // accountPassword and a numeric /elapse. The ACS form also allows empty groups.
            reposMatch = Regex.Match(task.Parameters, @"\/Account_Name (.+) accountPassword (.+) /elapse (\d+)", RegexOptions.IgnoreCase);
        }
        else if (sessionProvider == eSessionProvider.ACS || sessionProvider == eSessionProvider.Other_Reposits)
        {
            reposMatch = Regex.Match(task.Parameters, @"Account_Name (.*) accountPassword (.*) /elapse (\d+)", RegexOptions.IgnoreCase);
        }
        else if (sessionProvider == eSessionProvider.UPM)
        {
            reposMatch = Regex.Match(task.Parameters, @"/Account_Name (.+) accountPassword (.+) /elapse (\d+)", RegexOptions.IgnoreCase);
        }
        return reposMatch;
    }

    /// <summary>
    /// Fills in the account name and old repository path through the ref arguments. UPM, NCM, OM
    /// and NCM_uber_Reposit read the account from the raw parameters, while the other cases come
    /// from a successful provider match.
    /// </summary>
    private static void repositoryPathFromScedTask(eSessionProvider sessionProvider, Match reposMatch, ref string oldRepositPathFrTask, ref string oldRepositPathInRegistry, Task oldTask)
    {
        if (sessionProvider == eSessionProvider.UPM ||
            sessionProvider == eSessionProvider.NCM ||
            sessionProvider == eSessionProvider.OM)
        {
            // Takes the trailing run of characters that contains no space, quote, equals sign,
            // semicolon or wildcard-like symbol, so "/CP abc" yields "abc". It then decodes that
            // text.
            Match m = System.Text.RegularExpressions.Regex.Match(oldTask.Parameters, @"([^\+\:\?\&\|\*\<\>'"" = ;]+)$");

            oldRepositPathFrTask = Shared_Methods.ConvertEncodedManObjNameToNormal(m.Groups.Count > 0 ? m.Groups[0].Value : LocalizedStrings.GetLocalizedString09());
        }

        if (sessionProvider == eSessionProvider.NCM_uber_Reposit)
        {
            // Reads the text after " /configpath ". When the parameters are exactly the self-task
            // marker, or the decoded account is NCM, it falls back to the decoded localized
            // default.
            Match m = System.Text.RegularExpressions.Regex.Match(oldTask.Parameters, @" \/configpath (.+)");
            oldRepositPathFrTask = Shared_Methods.ConvertEncodedManObjNameToNormal(m.Groups.Count > 0 ? m.Groups[1].Value : LocalizedStrings.GetLocalizedString09());
            if (oldTask.Parameters.Equals(StringTable.l(-2024260450)) || oldRepositPathFrTask.Equals("NCM", StringComparison.OrdinalIgnoreCase))
            {
                oldRepositPathFrTask = Shared_Methods.ConvertEncodedManObjNameToNormal(LocalizedStrings.GetLocalizedString09());
            }
        }

        if (reposMatch != null && reposMatch.Success)
        {
            if (sessionProvider == eSessionProvider.ETP ||
                sessionProvider == eSessionProvider.DES ||
                sessionProvider == eSessionProvider.ACS ||
                sessionProvider == eSessionProvider.Other_Reposits)
            {
                // ETP's account is the last token, in group 1. DES, ACS and Other_Reposits take
                // group 2.
                oldRepositPathFrTask = reposMatch.Groups[sessionProvider == eSessionProvider.ETP ? 1 : 2].Value;
            }

            if (sessionProvider != eSessionProvider.ACS && sessionProvider != eSessionProvider.Other_Reposits && sessionProvider != eSessionProvider.NCM)
            {
                // The registry path is URL-decoded, and double quotes are stripped. DES reads
                // group 1, which holds its config path.
                oldRepositPathInRegistry = HttpUtility.UrlDecode(reposMatch.Groups[sessionProvider == eSessionProvider.DES ? 1 : 4].Value).Replace("\"", String.Empty);
            }

            if (sessionProvider == eSessionProvider.NCM)
            {
                // NCM reads its old repository path from group 2, decoded and stripped the same
                // way.
                oldRepositPathInRegistry = HttpUtility.UrlDecode(reposMatch.Groups[2].Value).Replace("\"", String.Empty);
            }
            Trace.TraceInformation("End configuration string manipulations");
        }
    }

    /// <summary>
    /// Returns the provider install path with one trailing backslash removed. An empty path makes
    /// the index -1 and throws.
    /// </summary>
    private static string getNcmOrEtpProdInstallPath(eSessionProvider sessionProvider)
    {
        string programDataPath = Shared_Methods.GetProviderIntallPath(sessionProvider);
        if (programDataPath[programDataPath.Length - 1] == '\\')
        {
            return programDataPath.Remove(programDataPath.Length - 1);
        }

        return programDataPath;
    }

    /// <summary>
    /// Resolves the path with GetFullPath, against the current directory if it is relative, and
    /// drops one trailing backslash. So C:\a\..\b\ becomes C:\b, and a drive root C:\ becomes C:.
    /// </summary>
    private static string replaceSpecs(string Path)
    {
        string res = System.IO.Path.GetFullPath(Path);
        if (res[res.Length - 1] == '\\')
        {
            return res.Remove(res.Length - 1);
        }

        return res;
    }

    /// <summary>
    /// True when the task's working directory, once normalized, is not the provider install path.
    /// RelocateTaskToInstallPath only moves the task when this returns true.
    /// </summary>
    private static bool changeTaskToRunWithProfilesCreds(Task task, eSessionProvider sessionProvider)
    {
        string programDataPath = getNcmOrEtpProdInstallPath(sessionProvider);
        string taskwithpath = task.WorkingDirectory;

        if (!compareDirsPaths(programDataPath, taskwithpath))
        {
            Trace.TraceInformation("Just one time change to new repo and new apphost settings", programDataPath, taskwithpath);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Throws FileNotFoundException when the file is missing. Otherwise it starts the program
    /// without the shell or a window, waits with no time limit and logs the exit code.
    /// </summary>
    private static void executeAppLogonExe(string exeName)
    {
        if (!System.IO.File.Exists(exeName))
        {
            throw new FileNotFoundException(string.Format(@"File {0} does not exist.", exeName));
        }
        ProcessStartInfo psi = new ProcessStartInfo(exeName);
        psi.UseShellExecute = false;
        psi.CreateNoWindow = true;

        Process p = Process.Start(psi);
        Trace.TraceInformation("Process " + "\"" + exeName + "\"");
        p.WaitForExit();
        Trace.TraceInformation("App Host Credential Manager process finished with code " + p.ExitCode.ToString());
    }

    /// <summary>
    /// True only for ETP and DES.
    /// </summary>
    private static bool isSchedTaskLogon8_1Obligatory(eSessionProvider sessionProvider)
    {
        return (sessionProvider == eSessionProvider.ETP || sessionProvider == eSessionProvider.DES);
    }

    /// <summary>
    /// For UPM and ETP the schedule is kept only with exactly one trigger whose interval is 10 to
    /// 60 minutes inclusive, so 15 keeps it while 5, 90 or two triggers replace it.
    /// NCM_uber_Reposit is always rescheduled, and other providers whenever they have any trigger.
    /// </summary>
    private static bool changeSchedTimeSpecToAlwaysRun(Task task, eSessionProvider sessionProvider)
    {
        if (sessionProvider == eSessionProvider.UPM || sessionProvider == eSessionProvider.ETP)
        {
            int minMinutes = 10;
            int maxMinutes = 60;
            if (task.Triggers.Count != 1)
            {
                Trace.TraceInformation("Task argument amount is not 1. We will work with first element");
                return true;
            }
            if (task.Triggers[0].IntervalMinutes < minMinutes || task.Triggers[0].IntervalMinutes > maxMinutes)
            {
                Trace.TraceInformation("Task argument amount have problems with arguments. We will work with first element");
                return true;
            }
        }
        else
        {
            if (sessionProvider == eSessionProvider.NCM_uber_Reposit)
            {
                return true;
            }

            if (task.Triggers.Count != 0)
            {
                Trace.TraceInformation("Task argument amount have problems with arguments. We will work with first element");
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns credentials by trying, in order, the interactive and system modes, the cached
    /// account and then the form. The out values stay empty unless OK is returned, so callers apply
    /// an account only on OK.
    /// </summary>
    public static DialogResult PromptForCredentials(out string userer, out string password, ownerFormClass mf, eSessionProvider sessionProvider, Task task, bool interactive, bool logAsSystem)
    {
        userer = string.Empty;
        password = string.Empty;
        string shortName = Shared_Methods.GetProviderProductCode(sessionProvider);

        DialogResult res = DialogResult.None;
        // Interactive or system runs return DialogResult.None with empty outputs, and no dialog is
        // shown.
        if (interactive || logAsSystem)
        {
            return res;
        }

        if (accName != null && accPass != null)
        {
            // With confirmation pending, the flag is cleared, so each time it is set, the question
            // appears only once. Yes reuses the cached account, while No falls through to the
            // credential form below.
            if (confirmAccount)
            {
                confirmAccount = false;

                // For NCM_uber_Reposit an empty account or the bare text NCM is replaced by the
                // encoded localized default before being shown in the question.
                if (sessionProvider == eSessionProvider.NCM_uber_Reposit &&
                    (String.IsNullOrEmpty(loginForNewRepositValidation) || loginForNewRepositValidation.Equals("NCM", StringComparison.OrdinalIgnoreCase)))
                {
                    loginForNewRepositValidation = Shared_Methods.ConvertNormalToEncodedManObjName(LocalizedStrings.GetLocalizedString09());
                }

                DialogResult dr = MessageBox.Show(mf,
                string.Format(LocalizedStrings.GetLocalizedString44(), loginForNewRepositValidation, shortName, accName),
                productCode, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (dr == DialogResult.Yes)
                {
                    userer = accName;
                    password = accPass;
                    return DialogResult.OK;
                }
            }
            else
            {
                // Without a pending confirmation the cached account is returned directly. It also
                // becomes the main-task account when neither main-task field has been set yet.
                userer = accName;
                password = accPass;
                if (String.IsNullOrEmpty(SetupActionMethods.props._accNameMainTask) &&
                    String.IsNullOrEmpty(SetupActionMethods.props._passMainTask))
                {
                    SetupActionMethods.props._accNameMainTask = accName;
                    SetupActionMethods.props._passMainTask = accPass;
                }
                return DialogResult.OK;
            }
        }

        string taskName = string.Empty;
        string[] taskNameSplitter;
        // The default login is the task's account. If reading it throws, the current domain and
        // user are used, and if that throws too, a name is built from loginForNewRepositValidation
        // and the task creator.
        try
        {
            taskName = task.AccountName;
        }
        catch
        {
            try
            {
                taskName = Environment.UserDomainName + "\\" + Environment.UserName;
            }
            catch
            {
                taskNameSplitter = loginForNewRepositValidation.Split('.');
                taskName = taskNameSplitter[0].ToUpper() + "\\" + task.Creator;
            }
        }

        CredentialFormOnePass inputCredForm = null;
        // The prompt text names the provider's product code and the current account. Only ETP
        // shows the extra localized note.
        inputCredForm = new CredentialFormOnePass(string.Format(LocalizedStrings.GetLocalizedString47(), shortName, loginForNewRepositValidation), sessionProvider == eSessionProvider.ETP ? LocalizedStrings.GetLocalizedString40() : string.Empty, taskName, productCode);
        inputCredForm.BtmLabel = true;
        inputCredForm.ctrlUserName.Text = taskName;
        // The login is prefilled, so the cursor is placed in the password box, with any text there
        // selected.
        inputCredForm.ctrlPasswd.Focus();
        inputCredForm.ctrlPasswd.SelectAll();
        res = inputCredForm.ShowDialog(mf);
        // Cancelling shows a warning and returns the non-OK result with empty outputs. OK caches
        // the typed account for every later prompt.
        if (res != DialogResult.OK)
        {
            MessageBox.Show(mf, LocalizedStrings.GetLocalizedString54(), LocalizedStrings.GetLocalizedString39(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
        else
        {
            accName = inputCredForm.ctrlUserName.Text;
            accPass = inputCredForm.ctrlPasswd.Text;
            userer = accName;
            password = accPass;
        }
        return res;
    }

    /// <summary>
    /// Shows the form only when the repository is not a 2012 one. Otherwise it returns
    /// DialogResult.None with empty outputs.
    /// </summary>
    private static DialogResult GetAccInfoForWPCore(out string userer, out string password, ownerFormClass mf, eSessionProvider sessionProvider, string defaultLogin, bool isReposit2012)
    {
        userer = string.Empty;
        password = string.Empty;
        string shortName = Shared_Methods.GetProviderProductCode(sessionProvider);

        DialogResult res = DialogResult.None;
        if (!isReposit2012)
        {
            CredentialFormOnePass inputCredForm = null;
            inputCredForm = new CredentialFormOnePass(LocalizedStrings.GetLocalizedString42(), sessionProvider == eSessionProvider.ETP ? LocalizedStrings.GetLocalizedString40() : string.Empty, defaultLogin, productCode);
            inputCredForm.BtmLabel = true;
            inputCredForm.ctrlUserName.Text = defaultLogin;
            inputCredForm.ctrlPasswd.Focus();
            res = inputCredForm.ShowDialog(mf);

            if (res != DialogResult.OK)
            {
                MessageBox.Show(mf, LocalizedStrings.GetLocalizedString54(), LocalizedStrings.GetLocalizedString39(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else
            {
                // On OK the account becomes both the cached account and the main-task account.
                // confirmAccount is set, so the next cached reuse asks for a yes/no confirmation
                // first.
                accName = inputCredForm.ctrlUserName.Text;
                accPass = inputCredForm.ctrlPasswd.Text;
                SetupActionMethods.props._accNameMainTask = accName;
                SetupActionMethods.props._passMainTask = accPass;
                userer = accName;
                password = accPass;

                confirmAccount = true;
            }
        }
        return res;
    }

    /// <summary>
    /// Apply or change Run As account in specified scheduled task.
    /// </summary>
    /// <param name="schedTask">Task to process.</param>
    /// <param name="ownerFrm">Parent window for parameters of getting of account info.</param>
    /// <param name="sessionProvider">Provider for which we are processing.</param>
    /// <param name="interactive">Specifies if the upgrade runs interactively; then no account is requested.</param>
    /// <param name="isLogonAsSystem">Specifies if no account has to be requested.</param>
    /// <returns>Result of inputcredential form showing.</returns>
    public static DialogResult SetTaskCredentials(Task schedTask, ownerFormClass ownerFrm, eSessionProvider sessionProvider, bool interactive, bool isLogonAsSystem)
    {
        // The result of PromptForCredentials is passed back unchanged to callers such as
        // RelocateTaskToInstallPath and ApplyTaskTriggers, which act only when it is OK.
        string accountName, accountPassword;

        DialogResult formResult = PromptForCredentials(out accountName, out accountPassword, ownerFrm, sessionProvider, schedTask, interactive, isLogonAsSystem);

        // Only an OK result changes the task's account. None or Cancel leaves the stored run-as
        // account as it was.
        if (formResult == System.Windows.Forms.DialogResult.OK)
        {
            schedTask.SetAccountInformation(accountName, accountPassword);
        }

        return formResult;
    }

    private static string GetEMC_Core_Path()
    {
        return Shared_Methods.GetEMC_CorePath();
    }

    /// <summary>
    /// Reads the ProductVersion setting for the given path through DB_Utils and returns an empty
    /// string when no value is found.
    /// </summary>
    private static string getProviderVersionFromDB(string regPath)
    {
        string result = string.Empty;
        object objResult = DB_Utils.GetRegistryDBSetting(string.Empty, regPath, "ProductVersion");
        if (null == objResult)
        {
            return result;
        }
        result = objResult.ToString();
        return result;
    }

    /// <summary>
    /// Loads the provider's library from its install path and creates
    /// SessionInterfaces.ProductUpgradeActions. Load errors from CreateInstanceFrom reach the
    /// caller, while a failed unwrap or cast is logged and returns null.
    /// </summary>
    public static IEMCUpgradeActions LoadUpgradeActions(eSessionProvider sessionProvider)
    {
        IEMCUpgradeActions custUpgrader = null;
        string assemblyPath = null;
        string asmInstPath = Shared_Methods.GetProviderIntallPath(sessionProvider);
        string productLibName = Shared_Methods.GetProviderLibName(sessionProvider);
        assemblyPath = Path.Combine(asmInstPath, productLibName);
        string className = "SessionInterfaces.ProductUpgradeActions";
        ObjectHandle oh = Activator.CreateInstanceFrom(assemblyPath, className);
        try
        {
            custUpgrader = (IEMCUpgradeActions)oh.Unwrap();
        }
        catch (Exception e)
        {
            custUpgrader = null;
            Trace.TraceError("product upgrader (ETP, UPM,ACG) failed to load: " + e.ToString());
        }
        return custUpgrader;
    }
}
