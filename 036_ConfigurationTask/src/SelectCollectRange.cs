/*
 * A Windows Forms dialog that lets the user pick a task, one of its servers and a range of closed
 * sessions, then imports the changes from those sessions into a database behind a progress bar.
 * The constructor loads each given task and keeps only tasks with a server holding at least two
 * closed sessions. Choosing a task fills the server list, and choosing a server fills the From and
 * To lists with session start times. The Apply handler takes the chosen slice of sessions and
 * gives it to ImportProgressTask. That class runs the SessionImportJob import on one thread while
 * a second thread copies Percent and Step into the progress bar. Every step reads sessions through
 * one shared ServerSessionKeeper.
 */
using System.Collections.Generic;
using SCMLib;
using EllaVanLib;
using SCMLib.TaskInfo;
using SCMLib.TaskInfo.Version2;
using System.Windows.Forms;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using EllaVanLib.DataBase.SC;
using EllaVanLib.TaskScheduler;
using EllaVan.SqlWizard;
using SCMLib.ServerSessions;
using SCMLib.ServerSessions.Version0;
using SCMLib.EventAnalysis.Streams;

public sealed class SessionCompareForm : Form
{
    public SessionCompareForm(List<string> logFilePaths)
    {
        try
        {
            InitializeComponent();

            List<string> reportPaths = new List<string>();
            // In the full version, the two promotional labels and the link label are hidden.
            if (SCMLib.Globals.m_bFullVersion)
            {
                label4.Visible = false;
                linkLabelVisitEllaVan.Visible = false;
                label2.Visible = false;
            }
            // The button whose text is Apply becomes the AcceptButton and the one whose text is
            // Close becomes the CancelButton, so Enter applies and Esc closes.
            AcceptButton = btnCancel;
            CancelButton = btnOK;

            foreach (string logFilePath in logFilePaths)
            {
                string task = sessioninterfaces.Shared_Methods.ConvertNormalToEncodedManObjName(logFilePath);
                var taskInfo = TaskInfoLoader.Load(task);
                // The keeper is built once, from the save path of the first task that loads, and
                // later tasks reuse it; the handlers below read server lists through its
                // ReposPath.
                if (_sessionKeeper == null && taskInfo != null)
                    _sessionKeeper = new ServerSessionKeeper(
                        taskInfo.strLocalSavePath, Globals.Edition);

                // A task is dropped if it fails to load or if none of its servers has two or more
                // closed sessions, because a comparison needs at least a pair.
                if (taskInfo == null || SomeServerHasOnlyOneSession(taskInfo) == false)
                    continue;
                reportPaths.Add(logFilePath);
            }

            if (reportPaths.Count == 0)
            {
                string msg = MessageResources.GetMessageText11();
                Trace.TraceInformation(msg);
                MessageBox.Show(
                    msg,
                    ResourcesEx.STR_SCCR_FULL_NAME, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // The form is not shown yet while the constructor runs, so closing is deferred to
                // Load and the dialog shuts as soon as it appears.
                Load += delegate { Close(); };
            }
            else
            {
                FillProfiles(reportPaths);
            }
        }
        catch (Exception ex)
        {
            string strError = string.Format(
                MessageResources.GetMessageText05(), ex.Message);
            Tracer.TraceInfo(strError);
            MessageBox.Show(
                strError,
                ResourcesEx.STR_SCCR_FULL_NAME,
                MessageBoxButtons.OK, MessageBoxIcon.Error);
            Load += delegate { Close(); };
        }
    }

    /// <summary>
    /// Returns true as soon as any server of the task has more than one closed session, and false
    /// if none has or the server list is empty; _sessionKeeper must already be set.
    /// </summary>
    private bool SomeServerHasOnlyOneSession(CTaskInfo taskInfo)
    {
        List<string> servers
            = ServerSessionHelper.GetServers(
                taskInfo.strLocalSavePath,
                taskInfo.profileName, Globals.Edition);
        foreach (var server in servers)
        {
            int count = ServerSessionKeeper.FilterClosed(_sessionKeeper.Get(taskInfo.profileName, server)).Count;
            if (count > 1)
                return true;
        }

        return false;
    }

    public void FillProfiles(List<string> logFilePaths)
    {
        cbTaskName.Items.Clear();

        // Sorts the caller's list in place before copying it into the combo box.
        logFilePaths.Sort();

        cbTaskName.Items.AddRange(logFilePaths.ToArray());

        // HACK: update label and list
        cbTaskName.SelectedIndex = -1;
        cbTaskName.SelectedIndex = 0;
    }

    /// <summary>
    /// Rebuilds the server list for the chosen task, keeping only servers with more than one closed
    /// session. Selecting index 0 raises cbHostName_SelectedIndexChanged, which fills the date
    /// lists. The Apply button is enabled only when at least one server qualifies.
    /// </summary>
    void cbTaskName_SelectedIndexChanged(object sender, EventArgs e)
    {
        string taskName
            = sessioninterfaces.Shared_Methods.ConvertNormalToEncodedManObjName(cbTaskName.Text);
        if (!string.IsNullOrEmpty(taskName))
        {
            bool buttonEnabled = true;

            var servers
                = ServerSessionHelper.GetServers(_sessionKeeper.ReposPath, taskName, Globals.Edition);
            servers.Sort();

            cbHostName.Items.Clear();
            for (int i = 0; i < servers.Count; ++i)
            {
                if (ServerSessionKeeper.FilterClosed(_sessionKeeper.Get(taskName, servers[i])).Count > 1)
                {
                    cbHostName.Items.Add(servers[i]);
                }
                else
                {
                    Tracer.TraceFormatInfo(
                        "Ignore server {0} due not enough sessions",
                        servers[i]);
                }
            }

            if (cbHostName.Items.Count > 0)
            {
                cbHostName.SelectedIndex = 0;
                buttonEnabled = true;
            }
            else
            {
                Tracer.TraceFormatInfo("There is no reports with enought sessions");
                buttonEnabled = false;
            }

            btnCancel.Enabled = buttonEnabled;
        }
    }

    private void cbHostName_SelectedIndexChanged(object sender, EventArgs e)
    {
        FillCollectDateRange();
    }

    /// <summary>
    /// Marks the link visited and opens the page with the shell; any failure to start it is
    /// swallowed.
    /// </summary>
    void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        linkLabelVisitEllaVan.LinkVisited = true;
        try
        {
            System.Diagnostics.Process.Start("http://www.ellavan.com/data_collector_changes.html");
        }
        catch
        {
        }
    }

    /// <summary>
    /// Opens the same page as the other link but leaves the visited state alone; errors are
    /// swallowed.
    /// </summary>
    private void linkLabel2_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        try
        {
            System.Diagnostics.Process.Start(@"http://www.ellavan.com/data_collector_changes.html");
        }
        catch
        {
        }
    }

    private void lblLogWindows_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        try
        {
            System.Diagnostics.Process.Start(@"http://www.ellavan.com/change_reporter_rights.html");
        }
        catch
        {
        }
    }

    /// <summary>
    /// Fills both lists with the same closed-session start times in local time, so a list index
    /// equals the session's position in FilterClosed's result, which the Apply handler relies on.
    /// The last two entries are preselected: with 5 sessions, From gets index 3 and To gets index
    /// 4. Only servers with at least two sessions reach this point, so Count - 2 is never negative
    /// here.
    /// </summary>
    private void FillCollectDateRange()
    {
        string taskName = sessioninterfaces.Shared_Methods.ConvertNormalToEncodedManObjName(cbTaskName.Text);
        IList<ServerSession> seesions = ServerSessionKeeper.FilterClosed(_sessionKeeper.Get(taskName, cbHostName.Text));

        cbFrom.Items.Clear();
        cbTo.Items.Clear();

        foreach (ServerSession session in seesions)
        {
            cbFrom.Items.Add(session.StartTime.ToLocalTime().ToString());
            cbTo.Items.Add(session.StartTime.ToLocalTime().ToString());
        }

        cbFrom.SelectedIndex = seesions.Count - 2;
        cbTo.SelectedIndex = seesions.Count - 1;
    }

    /// <summary>
    /// Only closes the form; the button's DialogResult is Cancel.
    /// </summary>
    private void CreateReport_Click(object sender, EventArgs e)
    {
        Close();
    }

    /// <summary>
    /// Adds threading and cancellation on top of SessionImportJob so the import can run behind a
    /// progress bar.
    /// </summary>
    internal sealed class ImportProgressTask : SessionImportJob
    {
        public ImportProgressTask(
            string host,
            List<ServerSession> sessions,
            string outputFolder,
            string profileName,
            SCMLib.TaskInfo.Version2.Configuration configuration)
            : base(host, sessions, outputFolder, profileName, configuration)
        {
        }

        /// <summary>
        /// The worker thread runs the base import and stores any exception for GetError instead of
        /// letting it escape. The polling thread mirrors progress into the bar. progressBar.Do then
        /// receives a task that does nothing, so the bar itself has no work and only the two
        /// threads drive it.
        /// </summary>
        public override void Run()
        {
            var thread = new Thread(() =>
            {
                try
                {
                    base.Run();
                }
                catch(Exception ex)
                {
                    m_Exception = ex;
                    SCMLib.Tracer.TraceFormatInfo("Can't completetlu do task. Due exception {0}", ex);
                }
            });
            Thread progressThread =
                new Thread(() => DoDialogProgress(thread));
            thread.Start();
            progressThread.Start();
            progressBar.Do(new NoOpLongTask());
        }

        /// <summary>
        /// Every 500 ms while the worker is alive, this scales Percent to the bar; with max 1000
        /// and Percent 37, the value is 1000 / 100 * 37 = 370. On cancel it sets the interrupted
        /// flag, aborts the worker and completes the bar. After a normal finish it fills the bar
        /// before completing it.
        /// </summary>
        private void DoDialogProgress(Thread thread)
        {
            while (thread.IsAlive)
            {
                progressBar.ShowProgress(progressBar.max / 100 * Percent, Step);
                if (progressBar.doCancel)
                {
                    m_IsInterrapted = true;
                    thread.Abort();
                    progressBar.Complete();
                    return;
                }
                Thread.Sleep(500);
            }
            progressBar.ShowProgress(progressBar.max);
            progressBar.Complete();
        }

        public bool IsCancelled()
        {
            return m_IsInterrapted;
        }

        public void SetCancelled(bool cancelled)
        {
            m_IsInterrapted = cancelled;
        }

        public Exception GetError()
        {
            return m_Exception;
        }

        /// <summary>
        /// Shared by Run, the polling thread and the Do call.
        /// </summary>
        public EllaVanLib.ProgressBarF progressBar = new EllaVanLib.ProgressBarF();
        private System.Exception m_Exception = null;
        private bool m_IsInterrapted = false;

        internal sealed class NoOpLongTask : EllaVanLib.ILongTask
        {
            public void CancelTask()
            {
            }

            public void RunTask()
            {
            }
        }
    }

    /// <summary>
    /// Imports one host's sessions into the database and exposes its progress through Percent and
    /// Step.
    /// </summary>
    internal class SessionImportJob : SCMLib.IProgressCounter
    {
        public SessionImportJob(
            string host,
            List<ServerSession> sessions,
            string outputFolder,
            string profileName,
            SCMLib.TaskInfo.Version2.Configuration configuration)
        {
            m_Host = host;
            m_Sessions = sessions;
            m_OutputFolder = outputFolder;
            m_ProfileName = profileName;
            m_Configuration = configuration;
        }

        /// <summary>
        /// Percent and Step are set before and after the import; if ImportSessions throws, they
        /// stay at their starting values.
        /// </summary>
        public virtual void Run()
        {
            m_Percent = 1;
            m_Step = SCMLib.ResourcesEx.DBImportBegin;
            ImportSessions();
            m_Step = SCMLib.ResourcesEx.DBImportEnd;
            m_Percent = 100;
        }

        /// <summary>
        /// Sorts the sessions, then imports them. A single session is imported alone. With two or
        /// more, the first session serves only as the baseline, and each later session is imported
        /// while compared with the one before it.
        /// </summary>
        protected void ImportSessions()
        {
            m_Sessions.Sort();
            string tempFolder = SCMLib.Funcs.Combine(m_OutputFolder, StringLookup.LookupString(-1852545574));
            var sidTranslator = new SCMLib.Impl.SidTranslator(new string[] { m_Host });

            if (m_Sessions.Count == 1)
            {
                try
                {
                    IReader<SCChangeElem> reader = CreateReader(m_Sessions[0], m_OutputFolder);
                    ScObjCounter counter = new ScObjCounter(reader);
                    counter.RefreshCount();
                    SCMLib.Impl.DataAnalyzer.SaveChangesToDb(
                        m_Host, m_ProfileName, m_Sessions[0].StartTime, reader,
                        m_Sessions[0].FilterErrors(CTaskInfo.UnenscapeProfileName(m_ProfileName)));
                }
                catch (ThreadAbortException)
                {
                    SCMLib.Tracer.TraceFormatInfo(StringLookup.LookupString(-1852545585));
                }
            }

            for (int i = 1; i < m_Sessions.Count; i++)
            {
                // With 4 sessions, i runs 1 to 3 and Percent becomes 25, 50 and 75; Run then sets
                // 100.
                m_Percent = i * 100 / m_Sessions.Count;
                m_Step = string.Format(SCMLib.ResourcesEx.DBImportProgress, i, m_Sessions.Count);
                string tempDir = null;
                try
                {
                    ServerSession previous = m_Sessions[i - 1];
                    ServerSession current = m_Sessions[i];
                    // If a session has no change files but both it and the previous session have
                    // system snapshots, changes are derived by comparing the two snapshots. The
                    // result is added to the session, and the session is saved back so the reader
                    // below can find it.
                    if (current.Changes.Count == 0
                        && current.SystemSnapshots.Count != 0
                        && previous.SystemSnapshots.Count != 0)
                    {
                        var errors = new List<SCMLib.ServerSessions.Error>();
                        // A random name gives each session its own scratch folder under
                        // tempFolder.
                        tempDir = SCMLib.Funcs.Combine(tempFolder, System.IO.Path.GetRandomFileName());
                        SCMLib.Funcs.CreateDirectory(tempDir);
                        var analysis = new SCMLib.EventAnalysis.SnapshotAnalysis(
                            current.ServerName, tempDir, m_Configuration, Globals.Edition, sidTranslator);
                        var changes = analysis.AnalyseData(previous, current, m_OutputFolder, errors);
                        current.Changes.Add(new ChangesFile(changes));
                        ServerSessionLoader.SaveToFile(current, m_OutputFolder);
                    }

                    IReader<SCChangeElem> reader = CreateReader(current, m_OutputFolder);
                    SCMLib.Impl.DataAnalyzer.SaveChangesToDb(
                        m_Host, m_ProfileName, current.StartTime, reader,
                        current.FilterErrors(CTaskInfo.UnenscapeProfileName(m_ProfileName)));
                }
                catch (ThreadAbortException)
                {
                    SCMLib.Tracer.TraceFormatInfo(StringLookup.LookupString(-1852545585));
                }
                finally
                {
                    // Cleanup failures are logged and not thrown, so they never replace the
                    // import's own outcome.
                    try
                    {
                        if (tempDir != null)
                            System.IO.Directory.Delete(tempDir, true);
                    }
                    catch (Exception ex)
                    {
                        SCMLib.Tracer.TraceFormatInfo(StringLookup.LookupString(-1852545557), tempDir, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Wraps the session's change files in a filter chain: two combiners, a user stub keyed to
        /// the start time, a user splitter and an omit filter read from a file. If that file cannot
        /// be read, the omit filter is skipped and the reader is built without it. The chain's
        /// input conveyer is then turned back into a reader.
        /// </summary>
        private IReader<SCChangeElem> CreateReader(ServerSession session, string sessionFolder)
        {
            var fileReader = new ChangesFileReader(session.Changes, sessionFolder);
            var filters = new List<Filter<SCChangeElem>>();
            filters.Add(new SCMLib.EventAnalysis.Filters.ModifyCombiner(6000));
            filters.Add(new SCMLib.EventAnalysis.Filters.AddOrRemoveCombiner(6000));
            filters.Add(new SCMLib.EventAnalysis.Filters.UserStub(session.StartTime));
            filters.Add(new SCMLib.EventAnalysis.Filters.UserSplitter());
            try
            {
                var omitFilter = new SCMLib.Impl.OmitReportFilter(
                    SCMLib.Impl.OmitReportFilter.ReadFile(StringLookup.LookupString(-1852545602)),
                    CTaskInfo.UnenscapeProfileName(m_ProfileName),
                    session.ServerName);
                filters.Add(omitFilter);
            }
            catch (Exception ex)
            {
                SCMLib.Tracer.TraceFormatInfo(
                    StringLookup.LookupString(-1852545623),
                    StringLookup.LookupString(-1852545602),
                    ex);
            }

            var chain = new SCMLib.EventAnalysis.Filters.FilterChain<SCChangeElem>(filters);
            return new ConveyerToReader<SCChangeElem>(
                chain.CreateInputConveyer(new ReaderToConveyer<SCChangeElem>(fileReader)));
        }

        /// <summary>
        /// Read by the polling thread while the worker writes it; an int read cannot be torn.
        /// </summary>
        public int Percent
        {
            get { return m_Percent; }
        }

        public string Step
        {
            get { return m_Step; }
        }

        private string m_Host;
        private List<ServerSession> m_Sessions;
        private string m_OutputFolder;
        private string m_ProfileName;
        private SCMLib.TaskInfo.Version2.Configuration m_Configuration;
        private int m_Percent = 0;
        private string m_Step = string.Empty;
    }

    #region Move Body
    /// <summary>
    /// Besides the layout, this wires the inline handlers. Configure starts the SQL wizard, writing
    /// to a registry path built from the encoded task name. Apply needs text in all three lists and
    /// otherwise shows the no-snapshots warning. It rejects a From index at or after To. Otherwise
    /// it imports the inclusive slice; From 1 and To 3 give GetRange(1, 3). It then reports
    /// cancellation, error or success, and restores the cursor in finally.
    /// </summary>
    private
         void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SessionCompareForm));
        this.label1 = new System.Windows.Forms.Label();
        this.cbTaskName = new System.Windows.Forms.ComboBox();
        this.btnOK = new System.Windows.Forms.Button();
        this.label2 = new System.Windows.Forms.Label();
        this.linkLabelVisitEllaVan = new System.Windows.Forms.LinkLabel();
        this.label4 = new System.Windows.Forms.Label();
        this.label5 = new System.Windows.Forms.Label();
        this.label6 = new System.Windows.Forms.Label();
        this.configureSql = new System.Windows.Forms.Button();
        this.btnCancel = new System.Windows.Forms.Button();
        this.label7 = new System.Windows.Forms.Label();
        this.label8 = new System.Windows.Forms.Label();
        this.label9 = new System.Windows.Forms.Label();
        this.cbTo = new System.Windows.Forms.ComboBox();
        this.cbFrom = new System.Windows.Forms.ComboBox();
        this.cbHostName = new System.Windows.Forms.ComboBox();
        this.label3 = new System.Windows.Forms.Label();
        this.linehor1 = new EllaVanLib.HLine();
        this.SuspendLayout();
        // 
        // label1
        // 
        this.label1.AutoSize = true;
        this.label1.Font = new System.Drawing.Font(StringLookup.LookupString(-1852544143), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 204);
        this.label1.Location = new System.Drawing.Point(14, 86);
        this.label1.Name = "label1";
        this.label1.Size = new System.Drawing.Size(93, 15);
        this.label1.TabIndex = 3;
        this.label1.Text = "FROM (Earlier):";
        // 
        // cbTaskName
        // 
        this.cbTaskName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cbTaskName.Font = new System.Drawing.Font(StringLookup.LookupString(-1852544143), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 204);
        this.cbTaskName.FormattingEnabled = true;
        this.cbTaskName.Location = new System.Drawing.Point(181, 54);
        this.cbTaskName.Name = "cbTaskName";
        this.cbTaskName.Size = new System.Drawing.Size(234, 23);
        this.cbTaskName.TabIndex = 2;
        this.cbTaskName.SelectedIndexChanged += new System.EventHandler(this.cbTaskName_SelectedIndexChanged);
        // 
        // btnOK
        // 
        this.btnOK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.btnOK.Font = new System.Drawing.Font(StringLookup.LookupString(-1852544143), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 204);
        this.btnOK.Location = new System.Drawing.Point(330, 271);
        this.btnOK.Name = "btnOK";
        this.btnOK.Size = new System.Drawing.Size(85, 23);
        this.btnOK.TabIndex = 14;
        this.btnOK.Text = "Close";
        this.btnOK.UseVisualStyleBackColor = true;
        this.btnOK.Click += new System.EventHandler(this.CreateReport_Click);
        // 
        // label2
        // 
        this.label2.Font = new System.Drawing.Font(StringLookup.LookupString(-1852544143), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 204);
        this.label2.Location = new System.Drawing.Point(161, 375);
        this.label2.Name = "label2";
        this.label2.Size = new System.Drawing.Size(144, 17);
        this.label2.TabIndex = 20;
        this.label2.Text = "for updates and info";
        // 
        // linkLabelVisitEllaVan
        // 
        this.linkLabelVisitEllaVan.AutoSize = true;
        this.linkLabelVisitEllaVan.Font = new System.Drawing.Font(StringLookup.LookupString(-1852544143), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 204);
        this.linkLabelVisitEllaVan.Location = new System.Drawing.Point(78, 375);
        this.linkLabelVisitEllaVan.Name = "linkLabelVisitEllaVan";
        this.linkLabelVisitEllaVan.Size = new System.Drawing.Size(92, 15);
        this.linkLabelVisitEllaVan.TabIndex = 19;
        this.linkLabelVisitEllaVan.TabStop = true;
        this.linkLabelVisitEllaVan.Text = "Visit Ellavan.com";
        this.linkLabelVisitEllaVan.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
        // 
        // label4
        // 
        this.label4.Font = new System.Drawing.Font(StringLookup.LookupString(-1852544143), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 204);
        this.label4.Location = new System.Drawing.Point(9, 349);
        this.label4.Name = "label4";
        this.label4.Size = new System.Drawing.Size(335, 43);
        this.label4.TabIndex = 18;
        this.label4.Text = "Sign up for the IT Security Weekly Briefing newsletter";
        // 
        // label5
        // 
        this.label5.AutoSize = true;
        this.label5.Font = new System.Drawing.Font(StringLookup.LookupString(-1852544143), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 204);
        this.label5.Location = new System.Drawing.Point(14, 222);
        this.label5.Name = "label5";
        this.label5.Size = new System.Drawing.Size(70, 15);
        this.label5.TabIndex = 11;
        this.label5.Text = "Report retention";
        // 
        // label6
        // 
        this.label6.AutoSize = true;
        this.label6.Font = new System.Drawing.Font(StringLookup.LookupString(-1852544143), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 204);
        this.label6.Location = new System.Drawing.Point(14, 186);
        this.label6.Name = "label6";
        this.label6.Size = new System.Drawing.Size(116, 15);
        this.label6.TabIndex = 9;
        this.label6.Text = "SQL server settings";
        // 
        // configureSql
        // 
        this.configureSql.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.configureSql.Font = new System.Drawing.Font(StringLookup.LookupString(-1852544143), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 204);
        this.configureSql.Location = new System.Drawing.Point(229, 183);
        this.configureSql.Name = "configureSql";
        this.configureSql.Size = new System.Drawing.Size(186, 23);
        this.configureSql.TabIndex = 10;
        this.configureSql.Text = "Configure SQL Server connection";
        this.configureSql.UseVisualStyleBackColor = true;
        this.configureSql.Click += new System.EventHandler(delegate(object sender, EventArgs e)
        {
            var taskHash = sessioninterfaces.Shared_Methods.ConvertNormalToEncodedManObjName(cbTaskName.Text);
            string regPath = System.IO.Path.Combine(StringLookup.LookupString(-1852544960), taskHash);
            SqlWizardConfig config = new SqlWizardConfig();
            config.DbVersion = OlapDbVersion.Version13;
            config.ProductId = ProductIds.ChangeReporter;
            config.IsShowRetention = true;
            config.IsCommonWizard = false;
            config.RegistryPathToWrite = regPath;
            config.ScriptName = System.IO.Path.Combine(SCMLib.Funcs.GetProcessDirectory(), StringLookup.LookupString(-1852546423));
            SqlWizard wizard = new SqlWizard(Owner);
            wizard.Run(config);
        });
        // 
        // btnCancel
        // 
        this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.btnCancel.Font = new System.Drawing.Font(StringLookup.LookupString(-1852544143), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 204);
        this.btnCancel.Location = new System.Drawing.Point(330, 219);
        this.btnCancel.Name = "btnCancel";
        this.btnCancel.Size = new System.Drawing.Size(85, 23);
        this.btnCancel.TabIndex = 12;
        this.btnCancel.Text = "Apply";
        this.btnCancel.UseVisualStyleBackColor = true;
        this.btnCancel.Click += new System.EventHandler(delegate(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(cbHostName.Text) &&
                !string.IsNullOrEmpty(cbTo.Text) &&
                !string.IsNullOrEmpty(cbFrom.Text))
            {
                if (cbFrom.SelectedIndex >= cbTo.SelectedIndex)
                {
                    MessageBox.Show(
                        MessageResources.GetMessageText06(),
                        ResourcesEx.STR_SCCR_FULL_NAME,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                }
                else
                {
                    int iTo = cbTo.SelectedIndex, iFrom = cbFrom.SelectedIndex;
                    string taskHash = sessioninterfaces.Shared_Methods.ConvertNormalToEncodedManObjName(cbTaskName.Text);
                    var taskInfo = TaskInfoLoader.Load(taskHash);
                    Cursor cursor = Cursor.Current;
                    Cursor.Current = Cursors.WaitCursor;

                    string host = cbHostName.Text;
                    var reposPath
                        = ServerSessionHelper.GetServerSessionDir(_sessionKeeper.ReposPath, taskHash, host, Globals.Edition);
                    try
                    {
                        var sessions
                            = ServerSessionKeeper.FilterClosed(_sessionKeeper.Get(taskHash, host));
                        int idx0 = Math.Min(iTo, iFrom);
                        int idx1 = Math.Max(iTo, iFrom);
                        List<ServerSession> allSessions = sessions.GetRange(idx0, idx1 - idx0 + 1);

                        var progressDialog = new ImportProgressTask(
                            host, allSessions, reposPath, 
                            taskHash, taskInfo.Configuration);
                        progressDialog.Run();
                        
                        // Information about any error is info level in log
                        if (progressDialog.IsCancelled())
                        {
                            SCMLib.Tracer.TraceFormatInfo("Can not convert selected sessions");
                            MessageBox.Show(
                                MessageResources.GetMessageText17(),
                                ResourcesEx.STR_SCCR_FULL_NAME,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Information);
                        }
                        else
                        {
                            if (progressDialog.GetError() != null)
                            {
                                string msgErr
                                     = MessageResources.GetMessageText04() +
                                       progressDialog.GetError().Message;
                                MessageBox.Show(msgErr, ResourcesEx.STR_SCCR_FULL_NAME,
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                            }
                            else
                            {
                                SCMLib.Tracer.TraceFormatInfo("Conversion of data done");
                                string msg = MessageResources.GetMessageText03();
                                MessageBox.Show(msg, ResourcesEx.STR_SCCR_FULL_NAME,
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Information);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        SCMLib.Tracer.TraceFormatInfo("Exception while importing sessions: {0}", ex);
                        MessageBox.Show(MessageResources.GetMessageText04(),
                            ResourcesEx.STR_SCCR_FULL_NAME,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
                    }
                    finally
                    {
                        Cursor.Current = cursor;
                    }
                }
            }
            else
            {
                string errInfo = CScheduledTaskMaster.GetReportWarningNoSnapshots();
                SCMLib.Tracer.TraceFormatInfo(errInfo);
                MessageBox.Show(errInfo, ResourcesEx.STR_SCCR_FULL_NAME,
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        });
        // 
        // label7
        // 
        this.label7.AutoSize = true;
        this.label7.Font = new System.Drawing.Font(StringLookup.LookupString(-1852544143), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 204);
        this.label7.Location = new System.Drawing.Point(14, 151);
        this.label7.Name = "label7";
        this.label7.Size = new System.Drawing.Size(65, 15);
        this.label7.TabIndex = 7;
        this.label7.Text = "TO (Later):";
        // 
        // label8
        // 
        this.label8.AutoSize = true;
        this.label8.Font = new System.Drawing.Font(StringLookup.LookupString(-1852544143), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 204);
        this.label8.Location = new System.Drawing.Point(14, 122);
        this.label8.Name = "label8";
        this.label8.Size = new System.Drawing.Size(79, 15);
        this.label8.TabIndex = 5;
        this.label8.Text = "Select a date:";
        // 
        // label9
        // 
        this.label9.Font = new System.Drawing.Font(StringLookup.LookupString(-1852544143), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 204);
        this.label9.Location = new System.Drawing.Point(12, 10);
        this.label9.Name = "label9";
        this.label9.Size = new System.Drawing.Size(403, 44);
        this.label9.TabIndex = 0;
        this.label9.Text = "Ellavan Change Reporter collects changes at short intervals and stores them in an" +
" SQL Server database of your choosing :";
        // 
        // cbTo
        // 
        this.cbTo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cbTo.Font = new System.Drawing.Font(StringLookup.LookupString(-1852544143), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 204);
        this.cbTo.FormattingEnabled = true;
        this.cbTo.Location = new System.Drawing.Point(181, 147);
        this.cbTo.Name = "cbTo";
        this.cbTo.Size = new System.Drawing.Size(234, 23);
        this.cbTo.TabIndex = 8;
        // 
        // cbFrom
        // 
        this.cbFrom.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cbFrom.Font = new System.Drawing.Font(StringLookup.LookupString(-1852544143), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 204);
        this.cbFrom.FormattingEnabled = true;
        this.cbFrom.Location = new System.Drawing.Point(181, 118);
        this.cbFrom.Name = "cbFrom";
        this.cbFrom.Size = new System.Drawing.Size(234, 23);
        this.cbFrom.TabIndex = 6;
        // 
        // cbHostName
        // 
        this.cbHostName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cbHostName.Font = new System.Drawing.Font(StringLookup.LookupString(-1852544143), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 204);
        this.cbHostName.FormattingEnabled = true;
        this.cbHostName.Location = new System.Drawing.Point(181, 83);
        this.cbHostName.Name = "cbHostName";
        this.cbHostName.Size = new System.Drawing.Size(234, 23);
        this.cbHostName.TabIndex = 4;
        this.cbHostName.SelectedIndexChanged += new System.EventHandler(this.cbHostName_SelectedIndexChanged);
        // 
        // label3
        // 
        this.label3.AutoSize = true;
        this.label3.Font = new System.Drawing.Font(StringLookup.LookupString(-1852544143), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 204);
        this.label3.Location = new System.Drawing.Point(14, 55);
        this.label3.Name = "label3";
        this.label3.Size = new System.Drawing.Size(96, 15);
        this.label3.TabIndex = 1;
        this.label3.Text = "Shared filer name";
        // 
        // linehor1
        // 
        this.linehor1.Font = new System.Drawing.Font(StringLookup.LookupString(-1852544143), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 204);
        this.linehor1.Location = new System.Drawing.Point(17, 248);
        this.linehor1.Name = "linehor1";
        this.linehor1.Size = new System.Drawing.Size(398, 13);
        this.linehor1.TabIndex = 57;
        this.linehor1.Text = "linehor1";
        // 
        // SessionCompareForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(434, 310);
        this.Controls.Add(this.linehor1);
        this.Controls.Add(this.label3);
        this.Controls.Add(this.cbTaskName);
        this.Controls.Add(this.label1);
        this.Controls.Add(this.cbHostName);
        this.Controls.Add(this.btnOK);
        this.Controls.Add(this.label2);
        this.Controls.Add(this.linkLabelVisitEllaVan);
        this.Controls.Add(this.label4);
        this.Controls.Add(this.label5);
        this.Controls.Add(this.label6);
        this.Controls.Add(this.configureSql);
        this.Controls.Add(this.btnCancel);
        this.Controls.Add(this.label7);
        this.Controls.Add(this.label8);
        this.Controls.Add(this.label9);
        this.Controls.Add(this.cbTo);
        this.Controls.Add(this.cbFrom);
        this.Font = new System.Drawing.Font(StringLookup.LookupString(-1852544143), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 204);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "SelectCollectRange";
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.Text = "EllaVan Change Reporter";
        this.ResumeLayout(false);
        this.PerformLayout();

    }

    /// <summary>
    /// Disposes the component container when it exists and disposing is true, then lets the base
    /// form release the controls.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (m_DialogContainer != null))
        {
            m_DialogContainer.Dispose();
        }
        base.Dispose(disposing);
    }
    #endregion

    private System.ComponentModel.IContainer m_DialogContainer = null;
    private Label label1;
    private ComboBox cbTaskName;
    private Button btnOK;
    private Label label2;
    private LinkLabel linkLabelVisitEllaVan;
    private Label label4;
    private Label label5;
    private Label label6;
    private Button configureSql;
    private Button btnCancel;
    private Label label7;
    private Label label8;
    private Label label9;
    private ComboBox cbTo;
    private ComboBox cbFrom;
    private ComboBox cbHostName;
    private Label label3;
    /// <summary>
    /// Created in the constructor from the first task that loads and used by every handler; if no
    /// task loads, the dialog closes on Load before any handler runs.
    /// </summary>
    private SCMLib.ServerSessions.ServerSessionKeeper _sessionKeeper;
    private HLine linehor1;
}
