/*
 * Starts the Windows Forms application and chooses, from the first command-line argument, between
 * interactive forms and unattended work. Main configures the thread pool, tracing and the
 * scheduled job name, resolves the scheduled task and its task names, checks the license for the
 * full edition, copies registry data and fills About info before dispatching. Task-driven runs
 * open a range, picker or settings form over a CTaskInfo parsed from a scheduled task's command
 * line. Other runs either load quiet-mode parameters from an XML config file into
 * SnapshotRangeForm's static settings or pass the arguments to ReportJob. Static fields expose the
 * license helper, current task info, sorted task names and topmost flag to the rest of the
 * program.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using System.Windows.Forms;
using CRVMLib;
using EllaVanLib;
using EllaVanLib.DataBase.CRVM;
using EllaVanLib.TaskScheduler;
using sessioninterfaces;
using System.IO;
using System.Threading;
using System.Diagnostics;
using System.Text;
using System.Reflection;

internal static class Program
{
    /// <summary>
    /// Null until Main builds it once the edition and version are known; InitializeAboutInfo passes
    /// it to About, so it must run afterwards.
    /// </summary>
    public static EllaVanLib.LicenseHelper LicenseHelper;
    public static string ProductCode;
    public static int MinProviderCount = 2;
    public static int MaxRetryCount = 4;
    public static string EventSourceId = ResourceStrings.GetString(-1044474504);
    public static string ProductId = ResourceStrings.GetString(-1044474308);
    /// <summary>
    /// Set once in Main; chooses ProductCode, whether the license is checked, and whether the
    /// picker form can open.
    /// </summary>
    public static bool IsFullVersion = false;
    /// <summary>
    /// The task whose settings this run works on; set in the task-driven branches and in quiet
    /// mode.
    /// </summary>
    public static CTaskInfo CurrentTaskInfo = null;
    /// <summary>
    /// Set when the trial edition falls back to a scheduled task found by name; task info is then
    /// parsed from that task's command line instead of from TaskNames[0].
    /// </summary>
    private static bool _bTaskPresed = false;
    public static List<string> TaskNames = null;

    /// <summary>
    /// Special suffix for success executing a task
    /// </summary>
    public static string LongTaskNameSuffix = string.Empty;

    public static bool ShowAsTopmost = false;

    /// <summary>
    /// The main entry point for the application.
    /// </summary>
    [STAThread]
    static void Main(string[] args)
    {
        List<string> aPar = null;
        bool bRegKeyShedTaskNameExists = false;

        // The event source is set first so anything logged later carries it.
        CEventLog.SetSourceId(EventSourceId);

        bool bProcessWithTask = false;
        string sDefaultRegRootKey = ResourceStrings.GetString(-1044474308);

        bool bParametresRequired = false;

        try
        {
            #region Set Max Thread Count
            // SetMaxThreads returns false and changes nothing when a value is below the processor
            // count.
            System.Threading.ThreadPool.SetMaxThreads(10, 10);
            System.Threading.ThreadPool.SetMinThreads(5, 5);
            #endregion

            EllaVanLib.TraceHelper.InitTracing();

            // A failed registry repair is only traced; startup goes on.
            try
            {
                //This is special case for fixing new session issue, related to new installation media.
                sessioninterfaces.Shared_Methods.RepairRegistryValue(ResourceStrings.GetString(-1044473202), eSessionProvider.spVMEnterprise);
            }
            catch (Exception ex)
            {
                Trace.TraceError(ResourceStrings.GetString(-1044474342), ex.Message);
            }

            // The job name starts as the event source id and is replaced below once a scheduled
            // task name is resolved.
            CScheduledTaskMaster.SetJobName(EventSourceId);

            IsFullVersion = AD_Utils.IsFullVersion(ProductId);

            ProductCode = IsFullVersion ? ResourceStrings.GetString(-1044473876) : ResourceStrings.GetString(-1044473859);

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            string[] arrCurrcificate = { ResourceStrings.GetString(-1044473893) };
            // aPar is matched against args[0] after trimming and lowercasing.
            aPar = new List<string>(arrCurrcificate);

            bRegKeyShedTaskNameExists = false;
            if (args.Length > 0)
            {
                ShowAsTopmost = (args[0].CompareTo(ResourceStrings.GetString(-1044473911)) == 0);
            }

            // True when args[0] exists and equals none of five known values. With no arguments, or
            // with one of those values, the run is task-driven; any other first argument selects
            // the quiet-mode or report-job path further down.
            bParametresRequired = args.Length > 0 &&
                    args[0].CompareTo(ResourceStrings.GetString(-1044473911)) != 0 &&
                    args[0].CompareTo(ResourceStrings.GetString(-1044473930)) != 0 &&
                    args[0].CompareTo(ResourceStrings.GetString(-1044473948)) != 0 &&
                    args[0].CompareTo(ResourceStrings.GetString(-1044473893)) != 0 &&
                    args[0].CompareTo(ResourceStrings.GetString(-1044473965)) != 0;
            if (!bParametresRequired)
            {
                bProcessWithTask = true;
                if (args.Length > 0)
                {
                    bRegKeyShedTaskNameExists = aPar.Contains(args[0].Trim().ToLower());
                }
            }

            // This argument opens the enterprise session form and returns before any license, task
            // or registry work.
            if (args.Length > 0 && args[0].CompareTo(ResourceStrings.GetString(-1044473980)) == 0)
            {
                Application.Run(new sessioninterfaces.NMCEnterprise(eSessionProvider.spVMEnterprise));
                return;
            }

            string strTemp = string.Empty;
            //Sessions qw
            CRVMQuietModeParams crvmQwQuitmodeParams = null;

            // Leading backslashes are trimmed because Path.Combine returns the second path alone
            // when it is rooted.
            string sCfgPath = Path.Combine(CommonSharedFunctions.get_path(sDefaultRegRootKey), ResourceStrings.GetString(-1044473992).TrimStart('\\'));

            // Quiet mode needs the config file; without it the error is traced and Main ends. The
            // loaded parameters stay in memory even when the file is deleted for one of two parent
            // provider values, and the server name feeds the task name lookup.
            if (args.Length > 0 && args[0] == ResourceStrings.GetString(-1044474003))
            {
                if (File.Exists(sCfgPath))
                {
                    crvmQwQuitmodeParams = XmlUtility.XmlStr2Obj<CRVMQuietModeParams>(
                         XmlUtility.ReadFromFile(sCfgPath));
                    if (crvmQwQuitmodeParams != null)
                    {
                        string sParentProviderTitle = sessioninterfaces.Shared_Methods.GetProviderRegistryValue(sDefaultRegRootKey, ResourceStrings.GetString(-1044474022));
                        if (sParentProviderTitle.Equals(ResourceStrings.GetString(-1044474039)) || sParentProviderTitle.Equals(ResourceStrings.GetString(-1044474063)))
                        {
                            File.Delete(sCfgPath);
                        }
                        strTemp = crvmQwQuitmodeParams.VMServername;
                    }
                }
                else
                {
                    string sError = ResourceStrings.GetString(-1044474052);
                    Trace.TraceError(sError, sCfgPath);
                    return;
                }
            }

            IScheduleTasksNames stn = new SheduleTaskNames();
            LongTaskNameSuffix = stn.LongTaskNameSuffix;

            string sRegShedTaskName = null;

            TaskNames = new List<string>();

            // Fills sRegShedTaskName and TaskNames; false ends Main without a message.
            bool bRet = sessioninterfaces.Shared_Methods.GetShedTaskRealName(bProcessWithTask, stn, strTemp, ref sRegShedTaskName, out TaskNames, bRegKeyShedTaskNameExists);
                if (!bRet) return;

            // Sorting makes TaskNames[0], used as the default task below, the first name in sort
            // order.
            TaskNames.Sort();

            // The trial edition with no resolved name checks for a task named from the registry
            // root key between two resource strings; if it exists it becomes the job and
            // _bTaskPresed is set.
            if (!IsFullVersion && String.IsNullOrEmpty(sRegShedTaskName))
            {
                using (ScheduledTasks oScheduledTasks = new ScheduledTasks())
                {
                    if (new List<string>(oScheduledTasks.GetTaskNames()).Contains(
                        String.Concat(ResourceStrings.GetString(-1044474634), sDefaultRegRootKey, ResourceStrings.GetString(-1044474651))))
                    {
                        sRegShedTaskName = String.Concat(ResourceStrings.GetString(-1044474634), sDefaultRegRootKey, ResourceStrings.GetString(-1044474651));
                        _bTaskPresed = true;
                    }
                }
            }

            // From here CScheduledTaskMaster.GetCmdLineParameters reads this task's command line.
            if (!string.IsNullOrEmpty(sRegShedTaskName))
                CScheduledTaskMaster.SetJobName(sRegShedTaskName);

            string[] arrSReportingProviders = { ResourceStrings.GetString(-1044466659) };

            int maxverseion_major;
            int maxverseion_minor;
            AD_Utils.GetProductVersionByAssembly(Assembly.GetExecutingAssembly(), out maxverseion_major, out maxverseion_minor);

            LicenseHelper = new EllaVanLib.LicenseHelper(ProductId, EventSourceId,
                arrSReportingProviders, bProcessWithTask, IsFullVersion,
                maxverseion_major, maxverseion_minor);

            // Only the full edition checks the license. A failed check ends Main, and when the
            // license is an evaluation and no GUI is shown a status mail is sent first. Both
            // outcomes trace the same license flags.
            if (IsFullVersion)
            {
                if (!LicenseHelper.CheckLicense())
                {
                    Trace.WriteLine(string.Format(ResourceStrings.GetString(-1044474672),
                        LicenseHelper.licenseExpired, LicenseHelper.licenseSupportExpired, LicenseHelper.IsOldLicenseGeneration, LicenseHelper.IsEval()));
                    if (!LicenseHelper.bShowGUI && LicenseHelper.IsEval())
                    {
                        ReportJob reportJob = new ReportJob();
                        reportJob.SendStatusMail(args);
                    }

                    return;
                }
                else
                {

                    Trace.WriteLine(string.Format(ResourceStrings.GetString(-1044474672),
                        LicenseHelper.licenseExpired, LicenseHelper.licenseSupportExpired, LicenseHelper.IsOldLicenseGeneration, LicenseHelper.IsEval()));

                }
            }

            RegistryClass registry = new RegistryClass(EventSourceId, ProductId);

            bool bDSChangeTypeCopiedOK = false;

            if (registry != null)
            {
                // Registry data is copied only when the registry object reports a good status.
                if (registry.Status)
                {
                    bDSChangeTypeCopiedOK = registry.CopyCRSToDS();
                }
            }

            // Must follow LicenseHelper's creation, since it reads that helper.
            InitializeAboutInfo();

            CTaskInfo taskInfo = null;

            if (bProcessWithTask)
            {
                if (!bRegKeyShedTaskNameExists)
                {
                    // Task info comes from the preset task's command line, else from the first
                    // sorted task name, else it is a fresh CTaskInfo when no task exists.
                    if (_bTaskPresed)
                    {
                        CurrentTaskInfo = new CTaskInfo();
                        CmdLineParser.ParseParams
                            (CScheduledTaskMaster.GetCmdLineParameters(), CurrentTaskInfo);
                        taskInfo = CurrentTaskInfo;
                    }
                    else
                    {
                        if (TaskNames.Count > 0)
                        {
                            taskInfo = CurrentTaskInfo = CreateTaskInfo(TaskNames[0]);
                        }
                        //if no schedule task is found.
                        else
                        {
                            taskInfo = CurrentTaskInfo = new CTaskInfo();
                        }
                    }
                }

                if (args.Length >= 2)
                    if ((args[0].CompareTo(ResourceStrings.GetString(-1044473930)) == 0)
                        && !string.IsNullOrEmpty(args[1])
                        && args[1].StartsWith(ResourceStrings.GetString(-1044474740)))
                    {
                        // The domain is the text after the first delimiter; if the delimiter is
                        // missing, IndexOf gives -1 and the whole argument becomes the domain.
                        string domain = args[1].Substring(args[1].IndexOf(ResourceStrings.GetString(-1044470061)) + 1);
                        if (!string.IsNullOrEmpty(domain))
                            taskInfo.strDomainName = domain;
                    }

                if (args.Length > 0 && args[0].CompareTo(ResourceStrings.GetString(-1044473911)) == 0)
                {
                    taskInfo.bTopmost = true;
                    ShowAsTopmost = true;
                }

                // The first argument picks the form: the range form runs interactively, the full
                // edition's picker opens only if accepted, and the settings form handles every
                // other task-driven run.
                if (args.Length > 0 && args[0].CompareTo(ResourceStrings.GetString(-1044473930)) == 0)
                {
                    SnapshotRangeForm.Unattended = false;
                    SnapshotRangeForm frm = new SnapshotRangeForm(taskInfo);
                    if (frm != null && frm.TaskInfo != null)
                    {
                        Application.Run(frm);
                    }
                }
                else if (IsFullVersion && args.Length > 0 && args[0].CompareTo(ResourceStrings.GetString(-1044473893)) == 0)
                {
                    SnapshotPickerForm frmAuditEvent = new SnapshotPickerForm(TaskNames);
                    if (frmAuditEvent != null && frmAuditEvent.TaskInfo != null && frmAuditEvent.IsAccepted())
                    {
                        Application.Run(frmAuditEvent);
                    }
                }
                else
                {
                    Application.Run(new SettingsForm(taskInfo));
                }
            }
            else
            {
                // Not task-driven: quiet mode reads task info from the current job's command line,
                // and anything else goes to ReportJob.Run.
                if (args.Length > 0 && (args[0].CompareTo(ResourceStrings.GetString(-1044474003)) == 0)
                    )
                {
                    Trace.TraceInformation(ResourceStrings.GetString(-1044474755));

                    taskInfo = new CTaskInfo();
                    CmdLineParser.ParseParams
                        (CScheduledTaskMaster.GetCmdLineParameters(), taskInfo);
                    CurrentTaskInfo = taskInfo;

                    if (crvmQwQuitmodeParams != null)
                    {
                        // Quiet-mode settings reach SnapshotRangeForm through static fields, set
                        // before the form is constructed.
                        SnapshotRangeForm.Unattended = true;

                        SnapshotRangeForm.RangeStart = crvmQwQuitmodeParams.sess_date1;
                        SnapshotRangeForm.RangeEnd = crvmQwQuitmodeParams.sess_date2;
                        SnapshotRangeForm.PreferredFileName = crvmQwQuitmodeParams.ReportPath;
                        SnapshotRangeForm.TargetFilePath = crvmQwQuitmodeParams.ConfReportPath;
                        string sInterval = string.Empty;
                        // A non-MinValue interval bound overrides the session date on that side
                        // and turns on Verbose; with only interval_to set, RangeStart stays
                        // sess_date1 and RangeEnd becomes interval_to.
                        if (crvmQwQuitmodeParams.interval_from != DateTime.MinValue)
                        {
                            SnapshotRangeForm.Verbose = true;
                            SnapshotRangeForm.RangeStart = crvmQwQuitmodeParams.interval_from;
                            sInterval += LocalizedMessages.GetMessage24() + crvmQwQuitmodeParams.interval_from.ToString();
                        }

                        if (crvmQwQuitmodeParams.interval_to != DateTime.MinValue)
                        {
                            SnapshotRangeForm.Verbose = true;
                            SnapshotRangeForm.RangeEnd = crvmQwQuitmodeParams.interval_to;
                            sInterval += LocalizedMessages.GetMessage25() + crvmQwQuitmodeParams.interval_to.ToString();
                        }

                        if (!string.IsNullOrEmpty(sInterval))
                        {
                            sInterval = ResourceStrings.GetString(-1044474790) + sInterval + ResourceStrings.GetString(-1044474814);
                        }

                        // spNone falls back to spVM.
                        if (crvmQwQuitmodeParams.provider == eSessionProvider.spNone)
                        {
                            SnapshotRangeForm.SessionProvider = eSessionProvider.spVM;
                        }
                        else
                        {
                            SnapshotRangeForm.SessionProvider = crvmQwQuitmodeParams.provider;
                        }

                        string log = ResourceStrings.GetString(-1044474806);
                        Trace.TraceInformation(log,
                                               crvmQwQuitmodeParams.sess_date1.ToString(),
                                               crvmQwQuitmodeParams.sess_date2.ToString(),
                                               crvmQwQuitmodeParams.ReportPath,
                                               crvmQwQuitmodeParams.provider,
                                               crvmQwQuitmodeParams.VMServername,
                                               sInterval);
                        // Only the constructor runs here; no message loop is started.
                        SnapshotRangeForm frm = new SnapshotRangeForm(taskInfo);
                    }
                    else
                    {
                        // Reached when the config deserialized to null; the file's content is
                        // traced if it is still there.
                        if (File.Exists(sCfgPath))
                            Trace.TraceError(ResourceStrings.GetString(-1044474403) + XmlUtility.ReadFromFile(sCfgPath));
                        else
                            Trace.TraceError(ResourceStrings.GetString(-1044474459));
                    }
                }
                else
                {
                    ReportJob reportJob = new ReportJob();
                    reportJob.Run(args);
                }
            }
        }
        catch (Exception e)
        {
            // The message and stack trace are always traced; the message box appears only on
            // task-driven runs.
            string strTemp = LocalizedMessages.GetMessage15()
                + e.Message
                + ResourceStrings.GetString(-1044470481)
                + e.StackTrace
                + ResourceStrings.GetString(-1044470481);
            Trace.TraceInformation(strTemp);
            if (bProcessWithTask)
            {
                MessageBox.Show(strTemp, Resources2.GetResourceText35(), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
    }

    /// <summary>
    /// Parses task action part
    /// </summary>
    /// <param name="strTaskRegName">Task registry name</param>
    /// <returns>Struct with founded task params</returns>
    public static CTaskInfo CreateTaskInfo(string strTaskRegName)
    {
        CTaskInfo ret = new CTaskInfo();
        if (!string.IsNullOrEmpty(strTaskRegName))
        {
            // Side effect: the global job name switches to this task's long name, so later
            // GetCmdLineParameters calls anywhere read this task.
            CScheduledTaskMaster.SetJobName(
                sessioninterfaces.Shared_Methods.GetLongTaskName(strTaskRegName));

            CmdLineParser.ParseParams(CScheduledTaskMaster.GetCmdLineParameters(), ret);
        }
        else
        {
            // Without a task name the admin address lists are seeded with the fresh CTaskInfo's
            // SMTP user.
            ret.lstAdminAddrs.Add(ret.strSmtpUser);
            ret.lstConfAdminAddrs.Add(ret.strSmtpUser);
        }

        return ret;
    }//CreateTaskInfo

    /// <summary>
    /// Fill AboutProduct constants with product info based on the version of the assembly
    /// </summary>
    public static void InitializeAboutInfo()
    {
        EllaVanLib.About.SetProductInfoByAssembly();
        EllaVanLib.About.SetProductTypeAndStatus(LicenseHelper);
        EllaVanLib.About.SetUrlsDefault(ResourceStrings.GetString(-1044472754));
        EllaVanLib.About.SetTechSupportDefault();
        EllaVanLib.About.bShowUpdSettingsBtn = true;
        // productCode defaults to the trial value and is overridden for the full edition, matching
        // how Main chose ProductCode.
        EllaVanLib.About.productCode = ResourceStrings.GetString(-1044473859);
        if (IsFullVersion)
        {
            EllaVanLib.About.productCode = ResourceStrings.GetString(-1044473876);
        }
        EllaVanLib.About.SetCheckLicenseInfo(LicenseHelper);
    }//InitializeAboutInfo
}
