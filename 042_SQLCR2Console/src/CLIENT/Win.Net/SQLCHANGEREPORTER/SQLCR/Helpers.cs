/*
 * Starts the program: Main sets up tracing and the task data, chooses from the first argument
 * between interactive forms and an unattended run, checks the license, then either opens a form,
 * saves a report or runs a report task. Launcher's static fields (TaskInfo, License,
 * LicensedServerCount, JobName) are shared program state that Main fills before any form or
 * ReportTask uses them. PayloadCipher is a standalone byte transform that nothing in this file
 * calls.
 */
#define TRACE

using EllaVanLib;
using SQLCRLib;
using SQLCRLib.ServerSessions.Version1;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using System.Reflection;
using sessioninterfaces;
using System.IO;
using EllaVanLib.TaskScheduler;

/// <summary>
/// Scrambles a byte buffer with a key and a pseudo-random stream; each output byte also depends on
/// the input byte just before it.
/// </summary>
static class PayloadCipher
{
    /// <summary>
    /// Overwrites data in place and returns the same array. The key must hold at least three bytes
    /// (indexes 0 to 2), and an empty data array is returned unchanged.
    /// </summary>
    public static byte[] TransformBytes(byte[] key, byte[] data)
    {
        byte seed = key[1];
        int length = data.Length;
        // Addition binds tighter than ^, so this is (length + 11) ^ (seed + 7), cut to a byte; for
        // length 5 and seed 0 it gives 16 ^ 7 = 23.
        byte previous = (byte)(length + 11 ^ seed + 7);
        // The starting state mixes key[0], key[2] shifted into the second byte, and the chain byte
        // times 8; uint arithmetic wraps modulo 2^32.
        uint state = (uint)(key[0] | (uint)key[2] << 8) + ((uint)previous << 3);
        ushort random = 0;
        for (int i = 0; i < length; i++)
        {
            // Each step of the linear congruential generator yields 16 bits, so it steps only on
            // even indexes: the low byte masks that byte and the high byte, left after the shift,
            // masks the next one.
            if (0 == ((i & 1)))
            {
                state = (state * 0x343FD + 0x269EC3);
                random = (ushort)(state >> 0x10);
            }
            byte randomByte = (byte)random;
            random >>= 8;
            byte original = data[i];
            // This is original ^ seed ^ (previous + 3) ^ randomByte, since + binds tighter than ^.
            data[i] = (byte)(original ^ seed ^ previous + 3 ^ randomByte);
            // The chain carries the untransformed input byte, not the output byte, into the next
            // position.
            previous = original;
        }
        return data;
    }
}


/// <summary>
/// Holds the program's shared static state and the Main entry point that sets it up in a fixed
/// order.
/// </summary>
static class Launcher
{
    public static LicenseHelper License;
    private static List<string> taskNames;
    public static CTaskInfo TaskInfo = new CTaskInfo();
    public static int SessionRetryLimit = 5;
    public static int SessionTimeoutLimit = 7;
    public static string ProductName = AppInfo.nc();
    public static string JobName = AppInfo.nd();
    public static bool IsEmbeddedMode = false;
    public static string TaskNameSuffix = string.Empty;

    /// <summary>
    /// Stays 0 unless a commercial license count parses; the GUI path trims the server list to this
    /// many entries.
    /// </summary>
    public static int LicensedServerCount = 0;

    /// <summary>
    /// Returns the stored list reference itself, as set by SetTaskNames, or null if it was never
    /// set.
    /// </summary>
    public static List<string> GetTaskNames()
    {
        return taskNames;
    }

    public static void SetTaskNames(List<string> names)
    {
        taskNames = names;
    }


    /// <summary>
    /// Windows Forms needs a single-threaded apartment on the UI thread for the forms it runs.
    /// </summary>
    [STAThread]
    static void Main(string[] args)
    {
        bool showGui = false;
        try
        {
            try
            {
                InitializeTracing(args);

                // With no arguments, the program behaves as if the first of the five interactive
                // keywords had been passed, which opens the management form.
                if (args == null || args.Length == 0)
                {
                    args = new string[] {
                        StringTable.LookupString(484527532)
                    };
                }
                string[] licenseArgs = new string[] {
                    AppInfo.mt()
                };

                CScheduledTaskMaster.SetJobName(JobName);
                TaskInfo.DefaultLoad();

                SQLCRLib.Globals.m_bFullVersion = AD_Utils.IsFullVersion(ProductName);

                // The run is interactive only when args[0] exactly matches one of five keywords;
                // any other value is treated as a scheduled or unattended run and later parsed as
                // task parameters.
                bool isBackgroundRun = (args[0].CompareTo(StringTable.LookupString(484527532)) != 0 && args[0].CompareTo(StringTable.LookupString(484527545)) != 0 && args[0].CompareTo(StringTable.LookupString(484527567)) != 0 && args[0].CompareTo(StringTable.LookupString(484527577)) != 0 && args[0].CompareTo(StringTable.LookupString(484527594)) != 0);
                if (!isBackgroundRun)
                    showGui = true;

                // This keyword opens its own window before any license or task-name work; the
                // return still runs the finally block that stops the watcher.
                if (args.Length > 0 && args[0].CompareTo(StringTable.LookupString(484527588)) == 0)
                {
                    Application.Run(new NMCEnterprise(eSessionProvider.SQL));
                    return;
                }

                IScheduleTasksNames scheduleTasksNames = new ScheduleTaskNames();
                TaskNameSuffix = scheduleTasksNames.LongTaskNameSuffix;

                string text = null;
                List<string> list = new List<string>();
                License = new LicenseHelper(ProductName, JobName, licenseArgs, showGui, SQLCRLib.Globals.m_bFullVersion, SQLCRLib.Funcs.GetVersion().FileMajorPart, SQLCRLib.Funcs.GetVersion().FileMinorPart);
                // Resolves the scheduled task's real name into text; if that fails, Main exits
                // without running anything.
                bool ok = sessioninterfaces.Shared_Methods.GetShedTaskRealName(showGui, scheduleTasksNames, string.Empty, ref text, out list, false, License);
                if (!ok)
                    return;

                // In the limited version, a task named JobName plus the suffix takes priority
                // whenever it already exists in the scheduler.
                if (!SQLCRLib.Globals.m_bFullVersion)
                {
                    using (ScheduledTasks scheduledTasks = new ScheduledTasks())
                    {
                        string text2 = JobName + StringTable.LookupString(484526600);
                        if (new List<string>(scheduledTasks.GetTaskNames()).Contains(text2))
                            text = text2;
                    }
                }
                if (!string.IsNullOrEmpty(text))
                    CScheduledTaskMaster.SetJobName(text);

                // An unattended run reads its settings from args[0], while an interactive run
                // reads them from the scheduled task's stored command line.
                if (!showGui)
                {
                    CmdLineParser.ParseParams(args[0], ref TaskInfo);
                }
                else
                {
                    bool flag = CmdLineParser.ParseParams(CScheduledTaskMaster.GetCmdLineParameters(), ref TaskInfo);
                    if (!flag)
                    {
                        // When the stored parameters can't be parsed, the full version falls back
                        // to the configuration repository and the default encoded collection name.
                        if (SQLCRLib.Globals.m_bFullVersion)
                        {
                            TaskInfo.LocalSavePath = Repository.GetConfigurationRepositary(SQLCRLib.Globals.m_bFullVersion);
                            TaskInfo.strManagmentObjectName = sessioninterfaces.Shared_Methods.ConvertNormalToEncodedManObjName(sessioninterfaces.Shared_Methods.DefaultCompCollectionName);
                        }
                    }
                    if (!SQLCRLib.Globals.m_bFullVersion)
                    {
                        TaskInfo.strManagmentObjectName = StringTable.LookupString(484526599);
                        CScheduledTaskMaster.SetJobName(JobName + StringTable.LookupString(484526600));
                    }
                }

                ReportTask reportTask = new ReportTask(TaskInfo);
                if (SQLCRLib.Globals.m_bFullVersion)
                {
                    // A failed license check always ends Main. Only a run without a GUI sends an
                    // alert, choosing among three kinds from the old-generation and expired flags.
                    if (!License.CheckLicense())
                    {
                        if (!License.bShowGUI)
                        {
                            if (License.IsOldLicenseGeneration && !License.IsLicenseExpiredSQLCR)
                                reportTask.SendLicenseAlert(args);
                            else if (License.IsLicenseExpiredSQLCR)
                                reportTask.SendDatabaseAlert(args);
                            else
                                reportTask.SendServerAlert(args);
                        }

                        return;
                    }

                    if (License.isCommercial)
                    {
                        // TryParse leaves LicensedServerCount at 0 if the count isn't numeric.
                        int.TryParse(License.licenseCount, out LicensedServerCount);
                    }

                    Trace.TraceInformation(StringTable.LookupString(484526609));
                }

                RegistryClass registry = new RegistryClass(JobName, ProductName);
                if (registry.Status)
                {
                    registry.CopyCRSToDS();
                }

                SetAboutInfo();

                if (showGui)
                {
                    // Example: with 3 licensed servers and 8 configured, RemoveRange(3, 5) keeps
                    // the first three and logs an error.
                    if (License.isCommercial && !License.IsEval() && LicensedServerCount < TaskInfo.ServerList.Count)
                    {
                        TaskInfo.ServerList.RemoveRange(LicensedServerCount, TaskInfo.ServerList.Count - LicensedServerCount);
                        Trace.TraceError(License.STR_ERR_CANT_ALL_USER_ABOVE_LICENSE_COUNT, new object[]
                        {
                            LicensedServerCount
                        });
                    }
                    // A prefix match, not an exact match, sets embedded mode.
                    if (args.Length > 0 && args[0].StartsWith(StringTable.LookupString(484526641)))
                        IsEmbeddedMode = true;

                    if (args.Length > 0 && args[0].CompareTo(StringTable.LookupString(484527567)) == 0)
                    {
                        ReportForm reportForm = new ReportForm(TaskInfo);
                        if (reportForm.SessionKeeper != null && !reportForm.IsDisposed)
                        {
                            Application.Run(reportForm);
                        }
                    }
                    else if (SQLCRLib.Globals.m_bFullVersion && args.Length > 0 && args[0].CompareTo(StringTable.LookupString(484527594)) == 0)
                    {
                        SnapshotSelectionForm snapshotForm = new SnapshotSelectionForm(TaskInfo);
                        if (snapshotForm.TaskInfo != null && !snapshotForm.IsDisposed)
                            Application.Run(snapshotForm);
                    }
                    else if (args.Length > 0 && (args[0].CompareTo(StringTable.LookupString(484527532)) == 0 || args[0].CompareTo(StringTable.LookupString(484527545)) == 0))
                    {
                        Application.Run(new ManagementForm(TaskInfo));
                    }
                    else if (args.Length > 0 && args[0].CompareTo(StringTable.LookupString(484527577)) == 0)
                    {
                        Application.Run(new WizardForm());
                    }
                    else
                    {
                        // Reached when args[0] is the snapshot keyword in the limited version,
                        // since that branch requires the full version.
                        MessageBox.Show(Messages.gt(), Messages.fl(), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                }
                else
                {
                    // The save-report keyword needs more than four arguments; otherwise nothing is
                    // saved and Main falls through to the finally block.
                    if (args.Length > 0 && args[0].CompareTo(StringTable.LookupString(484526658)) == 0)
                    {
                        if (args.Length > 4)
                        {
                            Trace.TraceInformation(StringTable.LookupString(484526687));
                            SaveLastReport(args);
                        }
                    }
                    else
                    {
                        Trace.TraceInformation(StringTable.LookupString(484526694));
                        reportTask.Execute(args);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged with its stack trace and shown in a message box only in
                // interactive mode, so unattended runs fail quietly apart from the trace.
                string message = LocalizedStrings.LocalizedText07() + ex.Message;
                Trace.TraceInformation(message + ex.StackTrace);
                if (showGui)
                    MessageBox.Show(message, Messages.fl(), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
        finally
        {
            // The watcher is stopped on every exit path, including early returns and exceptions.
            Watcher watcher = Watcher.GetWatcher();
            if (watcher.IsStarted)
            {
                watcher.Stop();
                Trace.TraceInformation(StringTable.LookupString(484526731));
            }
        }
    }

    /// <summary>
    /// Rebuilds one report from positional arguments and saves it to the path in args[3]. It reads
    /// indexes 1 to 3 and 5 to 8, and 9 and 10 only if present; args[4] is never read.
    /// </summary>
    static void SaveLastReport(string[] args)
    {
        DateTime startTime;
        DateTime endTime = default(DateTime);
        // The same substitution is applied to every path and date argument before use, but not to
        // the server name in args[5].
        string text = args[1].Replace(StringTable.LookupString(484527965), StringTable.LookupString(484537942));
        string text2 = args[2].Replace(StringTable.LookupString(484527965), StringTable.LookupString(484537942));
        string text3 = args[3].Replace(StringTable.LookupString(484527965), StringTable.LookupString(484537942));
        string text4 = args[5];
        string ds = args[6].Replace(StringTable.LookupString(484527965), StringTable.LookupString(484537942));
        ReportContentType reportContentType = (ReportContentType)Convert.ToInt32(args[7]);
        ReportResultType reportResultType = (ReportResultType)Convert.ToInt32(args[8]);
        string text5 = (args.Length > 9) ? args[9].Replace(StringTable.LookupString(484527965), StringTable.LookupString(484537942)) : string.Empty;
        string text6 = (args.Length > 10) ? args[10].Replace(StringTable.LookupString(484527965), StringTable.LookupString(484537942)) : string.Empty;
        // If either date fails to parse, the method does nothing and reports no error.
        if (DateTime.TryParse(text, out startTime) && DateTime.TryParse(text2, out endTime))
        {
            Trace.TraceInformation(string.Concat(new string[]
            {
                StringTable.LookupString(484526737),
                text,
                StringTable.LookupString(484530580),
                text2,
                StringTable.LookupString(484526780),
                text3.ToString(),
                StringTable.LookupString(484526797),
                text4
            }));
            ReportSettings settings = new ReportSettings();
            settings.SetTarget((OutputFormat)3);
            settings.SetServerName(text4);
            // Example: for ds = C:\a\b\c, the report name is "c" and the domain is the grandparent
            // folder, C:\a.
            settings.SetReportName(new DirectoryInfo(ds).Name);
            settings.SetDomainName(Directory.GetParent(ds).Parent.FullName);
            settings.SetEdition(EditionType.Express);
            settings.SetStartTime(startTime);
            settings.SetEndTime(endTime);
            settings.SetContentType(reportContentType);
            settings.SetResultType(reportResultType);
            // Optional range bounds use Convert.ToDateTime, which throws on bad text; the
            // exception reaches the handler in Main.
            if (!string.IsNullOrEmpty(text5))
                settings.SetRangeStart(Convert.ToDateTime(text5));
            if (!string.IsNullOrEmpty(text6))
                settings.SetRangeEnd(Convert.ToDateTime(text6));
            ReportExporter exporter = new ReportExporter();
            exporter.SaveReport(text3, settings);
        }
    }

    /// <summary>
    /// Must run first in Main, because visual-style settings only take effect before any window is
    /// created.
    /// </summary>
    static void InitializeTracing(string[] args)
    {
        TraceHelper.InitTracing();
        Trace.TraceInformation(Environment.NewLine + Environment.NewLine);
        string version = ((AssemblyFileVersionAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyFileVersionAttribute))).Version;
        Trace.TraceInformation(StringTable.LookupString(484526813) + version);
        string text = string.Empty;
        foreach (string text2 in args)
        {
            // Joins the arguments with the separator string, and Trim removes the trailing copy
            // only if that separator is whitespace.
            text += text2 + StringTable.LookupString(484537942);
        }
        Trace.TraceInformation(StringTable.LookupString(484526847) + text.Trim());
        CEventLog.SetSourceId(JobName);
        Trace.TraceInformation(StringTable.LookupString(484526852));
        // The maximum is raised to 10 before the minimum is set to 5, so the minimum never exceeds
        // the maximum.
        System.Threading.ThreadPool.SetMaxThreads(10, 10);
        System.Threading.ThreadPool.SetMinThreads(5, 5);
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
    }

    /// <summary>
    /// Needs License to be set already, so Main calls it only after LicenseHelper has been created.
    /// </summary>
    static void SetAboutInfo()
    {
        EllaVanLib.About.SetProductInfoByAssembly();
        EllaVanLib.About.productCode = SQLCRLib.Globals.m_bFullVersion ? StringTable.LookupString(484526922) : StringTable.LookupString(484526906);
        EllaVanLib.About.iconImage = Messages.ea().ToBitmap();
        EllaVanLib.About.SetProductTypeAndStatus(License);
        EllaVanLib.About.SetUrlsDefault(StringTable.LookupString(484538440));
        EllaVanLib.About.SetTechSupportDefault();
        EllaVanLib.About.SetCheckLicenseInfo(License);
        EllaVanLib.About.bShowUpdSettingsBtn = true;
    }

    /// <summary>
    /// Returns an empty string in the limited version, and also when no managed object name has
    /// been set.
    /// </summary>
    public static string GetManagementObjectName()
    {
        string result;
        if (SQLCRLib.Globals.m_bFullVersion && TaskInfo.strManagmentObjectName != null)
        {
            result = TaskInfo.strManagmentObjectName;
        }
        else
        {
            result = string.Empty;
        }
        return result;
    }
}
