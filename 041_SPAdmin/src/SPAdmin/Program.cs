/*
 * Starts the application, picks a run mode from the first command-line argument and passes control
 * to that mode's handler. Main sets up tracing, parses the mode and builds the shared License
 * object. For interactive modes it then runs RunApp, which checks the license for the full
 * edition, sets up Windows Forms, starts the updater and fills in the About data before the mode
 * handler runs. Handlers share static state: License, AppState and the IsSetupMode and
 * IsAgentService flags. Exceptions are traced, and shown in a message box only in interactive
 * modes. The elapsed time is traced on every exit path.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Text;
using SPAdmin.Reflection.Comparison.Methods;
using System.Xml;
using EllaVanLib;

static class Program
{
    /// <summary>
    /// Set to true by SetupInitMode.
    /// </summary>
    public static bool IsSetupMode = false;
    /// <summary>
    /// Static initializers run in textual order, so InstallRoot must stay above DataPathSuffix and
    /// DataPathSuffix above DataPath; otherwise the later concatenations would see null, which
    /// string + treats as empty.
    /// </summary>
    internal static string InstallRoot = ao.ur(2107458288);
    internal static string DataPathSuffix = InstallRoot + ao.ur(2107458075);
    /// <summary>
    /// DataPath is an environment variable's value followed by DataPathSuffix, resolved once at
    /// type initialization; AgentServiceInitMode builds its collection command line from it.
    /// </summary>
    internal static string DataPath = System.Environment.GetEnvironmentVariable(ao.ur(2107458090)) + DataPathSuffix;
    public static string ProductName = ao.ur(2107458107);
    public static string JobName = ao.ur(2107458148);
    public static string folderToSaveReport = "Select the folder for the snapshots and the reports";
    public static string[] LicenseKeys = { ao.ur(2107458445), };
    public static int VersionMajor = 13;
    public static int VersionMinor = 5;

    /// <summary>
    /// Evaluated once at type initialization from ProductName, which is declared above it and so
    /// already set.
    /// </summary>
    public static bool IsFullVersion = AD_Utils.IsFullVersion(ProductName);
    public static LicenseHelper License;
    /// <summary>
    /// Shared MailNotifier handed to the forms, the option parser and the notification sender, so
    /// options parsed in RunApp are visible to every later handler.
    /// </summary>
    public static MailNotifier AppState = new MailNotifier();
    public static bool IsAgentService = false;

    /// <summary>
    /// Stays None when no arguments are given, which routes Main to NoParameterInitMode.
    /// </summary>
    private static CollectCommand _initMode = CollectCommand.None;

    [STAThread]
    static void Main(string[] args)
    {
        DateTime StartTime = System.DateTime.Now;
        try
        {
            EllaVanLib.TraceHelper.InitTracing();
               
            System.Diagnostics.Trace.TraceInformation(string.Empty);
            System.Diagnostics.Trace.TraceInformation(ao.ur(2107457694));
            EllaVanLib.TaskScheduler.CScheduledTaskMaster.SetJobName(JobName);
            // Only args[0] selects the mode; handlers still receive the full array, and some read
            // args[1] as a path.
            if (args.Length > 0)
            {
                _initMode = CommandParser.Parse(args[0]);
            }

            // The helper is told whether the mode is interactive, using the same test that later
            // decides whether RunApp runs and whether errors get a dialog.
            License = new LicenseHelper(ProductName, JobName, LicenseKeys,
                InitModeIsKnown(_initMode), IsFullVersion);
            bool licFl = License.CheckLicense(ProductName, JobName, LicenseKeys, false);

            System.Diagnostics.Trace.TraceInformation(ao.ur(2107457707));

            // Interactive modes go through RunApp before their handler, so for the full edition a
            // failed license check ends the process before any mode-specific work starts.
            if (InitModeIsKnown(_initMode))
            {
                RunApp();
            }

            switch (_initMode)
            {
                case CollectCommand.None:
                    NoParameterInitMode(args);
                    break;
                case CollectCommand.BuildSchema:
                    BuildSchemaInitMode(args);
                    break;
                case CollectCommand.CollectDebugSnapshot:
                    CollectDebugSnapshotInitMode(args);
                    break;
                case CollectCommand.Setup:
                    SetupInitMode();
                    break;
                case CollectCommand.Viewer:
                    ViewerInitMode(_initMode);
                    break;
                // DebugViewer shares the Viewer handler, which tells the two apart by the mode it
                // is passed.
                case CollectCommand.DebugViewer:
                    ViewerInitMode(_initMode);
                    break;
                case CollectCommand.Configurator:
                    ConfiguratorInitMode();
                    break;
                case CollectCommand.DatabaseImport:
                    DatabaseImportInitMode();
                    break;
                case CollectCommand.AgentService:
                    AgentServiceInitMode();
                    break;
                case CollectCommand.CommonCollect:
                    CommonCollectInitMode(args);
                    break;
                // Any mode not listed, including values the parser may return for unknown text, is
                // only traced and no handler runs.
                default:
                    System.Diagnostics.Trace.TraceError(ao.ur(2107457756) + _initMode.ToString());
                    break;
            }
        }
        catch (Exception e)
        {
            string strError = ao.ur(2107457789) + e.ToString();
            Trace.TraceError(strError);
            // Non-interactive modes only trace the error, so an unattended run is not held up by a
            // dialog waiting for a click.
            if (InitModeIsKnown(_initMode))
                MessageBox.Show(strError, BoolLabels.sh(), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        finally
        {
            // Minutes and Seconds are components, not totals, so a run of 1 h 2 min 5 s is logged
            // as 2 and 5.
            TimeSpan Duration = System.DateTime.Now - StartTime;
            Trace.TraceInformation(ao.ur(2107457637), Duration.Minutes,
                Duration.Seconds);
        }
    }

    /// <summary>
    /// On a failed license check, sends a notification carrying the default report through AppState
    /// and skips collection. Otherwise it passes the unchanged arguments to
    /// ProcessLauncher.Collect.
    /// </summary>
    private static void CommonCollectInitMode(string[] args)
    {
        if (!License.CheckLicense())
        {
            MailSender.SendNotification(AppState, ReportBuilder.BuildDefaultReport());
            return;
        }

        ProcessLauncher cc = new ProcessLauncher();
        cc.Collect(args);
    }

    /// <summary>
    /// Reached in None mode. With no arguments it shows one error message; when an argument was
    /// given but parsed to None, it shows a different one.
    /// </summary>
    private static void NoParameterInitMode(string[] args)
    {
        if (args.Length == 0)
        {
            DialogResult result = MessageBox.Show(BoolLabels.sz(), BoolLabels.sh(),
                                                  MessageBoxButtons.OK, MessageBoxIcon.Error);
            return;
        }

        DialogResult res = MessageBox.Show(BoolLabels.uf(), BoolLabels.sh(),
                                                  MessageBoxButtons.OK, MessageBoxIcon.Error);
        return;
    }

    /// <summary>
    /// Exports the farm from args[1], or a default path when there is no second argument. It then
    /// saves the compressed farm tree in a directory named after this machine, under the next free
    /// file name there.
    /// </summary>
    private static void CollectDebugSnapshotInitMode(string[] args)
    {
         string path = ao.ur(2107457942);
        if (args.Length > 1)
        {
            path = args[1];
        }
        FarmXmlExporter cn = new FarmXmlExporter(path, new XmlDocument());
        cn.WriteFarm();
        string uri_AppendData = ao.ur(2107457946);
        string dir = String.Format(uri_AppendData, System.Environment.MachineName);
        string name = RootObjectStore.NextAvailableFileName(dir);

        RootObjectStore.SaveCompressed(cn.BuildFarmTree(), System.IO.Path.Combine(dir, name + ao.ur(2107458997)));
    }

    /// <summary>
    /// Runs the same export as CollectDebugSnapshotInitMode, but writes the collected XML document
    /// as indented UTF-8 to a fixed file. The using block disposes the writer, which closes the
    /// file.
    /// </summary>
    private static void BuildSchemaInitMode(string[] args)
    {
        XmlDocument xmldoc = new XmlDocument();
        string path = ao.ur(2107457942);
        if (args.Length > 1)
        {
            path = args[1];
        }

        FarmXmlExporter cn = new FarmXmlExporter(path, xmldoc);
        cn.WriteFarm();
        using (XmlTextWriter tw = new XmlTextWriter(ao.ur(2107458000), System.Text.Encoding.UTF8))
        {
            tw.Formatting = Formatting.Indented;
            xmldoc.Save(tw);
        }

    }

    private static void RunApp()
    {
        // Only the full edition is checked here. A failure exits with code 0 before any form is
        // created; the lite edition skips the check.
        if (IsFullVersion)
        {
            bool lic = License.CheckLicense();
            System.Diagnostics.Trace.TraceInformation(ao.ur(2107458036) + lic.ToString());
            if (!lic)
            {
                System.Environment.Exit(0);
            }
            System.Diagnostics.Trace.TraceInformation(ao.ur(2107457800));
        }

        // Both calls must come before the first window is created;
        // SetCompatibleTextRenderingDefault throws InvalidOperationException once a window exists.
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
        System.Diagnostics.Trace.TraceInformation(ao.ur(2107457832));
        Updater upd = new Updater(About.title,
                    About.productCode,
                    About.version, ProductName);
        upd.StartUpdate(License, true);
        ConfigureAboutInfo();

        // Parsing the scheduled task's parameters into AppState is the last step, so every handler
        // that runs after RunApp sees those options.
        OptionCodec.ParseLine(EllaVanLib.TaskScheduler.CScheduledTaskMaster.GetCmdLineParameters(), AppState);
    }

    /// <summary>
    /// run configurator    
    /// </summary>
    private static void ConfiguratorInitMode()
    {
        // Application.Run blocks until the form is closed.
        Application.Run(new ScheduleTaskForm(AppState));
    }

    private static void ViewerInitMode(CollectCommand initMode)
    {
        bool IsDebug = initMode == CollectCommand.DebugViewer;

        MailNotifier _remSvs = AppState;

        SnapshotCompareForm rv = new SnapshotCompareForm(_remSvs, IsDebug);
        // The viewer is shown only when it has a context and at least one snapshot; otherwise the
        // method returns without showing anything.
        if (rv.Context != null && rv.HasSnapshots())
            Application.Run(rv);


    }

    /// <summary>
    /// Only sets flags; this mode shows no UI and starts no work.
    /// </summary>
    private static void SetupInitMode()
    {
        AppState.TraceEnabled = true;
        IsSetupMode = true;
    }

    private static void DatabaseImportInitMode()
    {

        // The lite edition gets an error message and no import form.
        if (!IsFullVersion)
        {
            DialogResult res = MessageBox.Show(BoolLabels.ru(), BoolLabels.sh(),
                MessageBoxButtons.OK, MessageBoxIcon.Error);
            return; //for lite  

        }


        DatabaseImportForm databaseImportFrm = new DatabaseImportForm(AppState);
        
        if (databaseImportFrm == null)
            return;

        // The form runs only when it has a connection string; otherwise the method returns without
        // showing anything.
        if (databaseImportFrm.ConnectionString != null)
            Application.Run(databaseImportFrm);
        return;
    }

    /// <summary>
    /// Sets IsAgentService and builds a command line from DataPath with two text replacements. It
    /// then runs collection through ProcessLauncher with four fixed arguments, the second of which
    /// is that command line.
    /// </summary>
    private static void AgentServiceInitMode()
    {
        IsAgentService = true;

        string commandLine = ao.ur(2107457890) + DataPath;
        commandLine = commandLine.Replace(ao.ur(2107458713),
                                          ao.ur(2107457906)).Replace(ao.ur(2107458180), ao.ur(2107458188));
        string[] args =
                {
                    ao.ur(2107458198),
                    commandLine,
                    ao.ur(2107458220),
                    ao.ur(2107458233)
                };

        ProcessLauncher cc = new ProcessLauncher();
        cc.Collect(args);
    }



    /// <summary>
    /// Update About dialog
    /// </summary>
    public static void ConfigureAboutInfo()
    {
        About.SetProductInfoByAssembly();

        About.iconImage = BoolLabels.rb().ToBitmap();
        About.SetProductTypeAndStatus(License);
        About.productCode = ao.ur(2107458263) + (IsFullVersion ? ao.ur(2107458285) : ao.ur(2107458266));
        About.SetUrlsDefault(ao.ur(2107458263));
        About.SetTechSupportDefault();
        About.bShowUpdSettingsBtn = true;
        About.SetCheckLicenseInfo(License); 
    }

    /// <summary>
    /// Check init mode
    /// </summary>
    private static bool InitModeIsKnown(CollectCommand _initMode)
    {
        switch (_initMode)
        {
            case CollectCommand.None:
            case CollectCommand.Viewer:
            case CollectCommand.DebugViewer:
            case CollectCommand.Configurator:
            case CollectCommand.DatabaseImport:
                return true;
            case CollectCommand.BuildSchema:
            case CollectCommand.CommonCollect:
            case CollectCommand.Setup:
            default:
                return false;
        }
    }
}
