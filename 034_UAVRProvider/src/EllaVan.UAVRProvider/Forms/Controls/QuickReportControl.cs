/*
 * Hosts a WinForms panel that collects a time range, server, user and application filters and a
 * grouping choice, then builds an ad hoc HTML session report on a background worker.
 * GetReportParameters turns the control values into a ReportParameters object. The Get Report
 * click validates that object and passes it to the worker. The worker runs AdHocReport against the
 * lazily created SessionDatabase and writes the output to a temp file. It then hands the file path
 * to OnReportReady subscribers. Initialize must run before the control becomes visible, because
 * both the database path and the popup data handlers depend on it.
 */
namespace EllaVan.UAVRProvider.Forms.Controls
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using Microsoft.VisualBasic.PowerPacks;
    using UAVR.ServerLib;
    using UAVR.ServerLib.AdHocReports;

    /// <summary>
    /// Quick report UI.
    /// </summary>
    public class QuickReportControl : UserControl
    {
        /// <summary>
        /// Created and given its DoWork handler in InitializeComponent; RunWorkerAsync is started
        /// only from btnGetReport_Click.
        /// </summary>
        private BackgroundWorker worker = null;
        private string moName;
        /// <summary>
        /// Created on first use by Database(); opened and closed as the control is shown and
        /// hidden, and disposed in Dispose.
        /// </summary>
        private SessionDatabase db = null;
        private QuickReportControl.ReportReadyHandler reportReadyHandler;
        private EllaVan.ChangeReporterConfigurator.ChangeReporterConfigurator _configurator = null;
        /// <summary>
        /// Written by the Cancel button on the UI thread and read and cleared by ReportProgress on
        /// the worker thread.
        /// </summary>
        private bool cancelled;
        public delegate void ReportReadyHandler(string reportText, int addedSessionCount, ReportParameters parameters);

        public QuickReportControl()
        {
            InitializeComponent();

            // Default window runs from midnight yesterday to midnight tomorrow, which is 48 hours;
            // each date and time picker pair is later recombined in GetReportParameters.
            DateTime today = DateTime.Now.Date;
            DateTime yesterday = today - TimeSpan.FromDays(1);
            DateTime tomorrow = today + TimeSpan.FromDays(1);
            dtDateFrom.Value = yesterday;
            dtTimeFrom.Value = yesterday;
            dtDateTo.Value = tomorrow;
            dtTimeTo.Value = tomorrow;
        }

        #region Events

        #region Other events

        /// <summary>
        /// Report Ready event
        /// </summary>
        public event ReportReadyHandler OnReportReady
        {
            // Lock-free subscribe: combine the new delegate with the value just read, and retry if
            // CompareExchange shows another thread changed the field in between.
            add
            {
                ReportReadyHandler handler = reportReadyHandler;
                ReportReadyHandler newHandler;
                do
                {
                    newHandler = handler;
                    ReportReadyHandler combinedHandler =
                        (ReportReadyHandler)Delegate.Combine(newHandler, value);
                    handler =
                        System.Threading.Interlocked.CompareExchange(ref reportReadyHandler, combinedHandler, newHandler);
                }
                while (handler != newHandler);
            }
            // Same retry loop as add, using Delegate.Remove; removing a handler that is not
            // subscribed leaves the list unchanged.
            remove
            {
                ReportReadyHandler handler = reportReadyHandler;
                ReportReadyHandler newHandler;
                do
                {
                    newHandler = handler;
                    ReportReadyHandler combinedHandler =
                        (ReportReadyHandler)Delegate.Remove(newHandler, value);
                    handler =
                        System.Threading.Interlocked.CompareExchange(ref reportReadyHandler, combinedHandler, newHandler);
                }
                while (handler != newHandler);
            }
        }
        #endregion

        #endregion

        #region Public methods

        /// <summary>
        /// Initialize the control with the current management object name.
        /// </summary>
        public void Initialize(string moName, EllaVan.ChangeReporterConfigurator.ChangeReporterConfigurator configurator, bool hasFreeVersionConstraint)
        {
            this.moName = moName;
            this._configurator = configurator;

            this.serverSelectPopup.PopupWindowTitle = LocalizedStrings.LocalizedString22();
            this.serverSelectPopup.DataRequest += new System.Action<DataRequestEventArgs>(this.OnRequestServer);

            this.appNameSelectPopup.PopupWindowTitle = LocalizedStrings.LocalizedString21();
            this.appNameSelectPopup.DataRequest += new System.Action<DataRequestEventArgs>(this.OnRequestAppName);

            // With the free-version constraint, the user popup gets no title or DataRequest
            // handler, and both it and the user grouping option are disabled.
            if (!hasFreeVersionConstraint)
            {
                this.userSelectPopup.PopupWindowTitle = LocalizedStrings.LocalizedString23();
                this.userSelectPopup.DataRequest += this.OnRequestUserList;
                return;
            }

            FlagHolder.SetEnabled(new System.Collections.Generic.List<Control>() { this.rbUser, this.userSelectPopup }, false);
        }
        #endregion

        #region Private methods

        private bool getCancelledStatus()
        {
            return this.cancelled;
        }

        private void setCancelledStatus(bool value)
        {
            this.cancelled = value;
        }

        /// <summary>
        /// Progress callback raised by AdHocReport on the worker thread. A pending cancel is
        /// consumed here: the flag is reset and false is returned to the report.
        /// </summary>
        private bool ReportProgress(int totalRecords, int lastRecord)
        {
            if (getCancelledStatus())
            {
                setCancelledStatus(false);
                return false;
            }

            // Invoke blocks the worker until the UI thread has updated the progress bar, so the
            // bar is never touched off the UI thread.
            this.Invoke(new MethodInvoker(delegate () {
                progressBar.Maximum = totalRecords;
                progressBar.Value = lastRecord;
            }));

            return true;
        }

        private SessionDatabase Database()
        {
            // Without a configurator no database is created and null is returned, so callers must
            // check before use.
            if ((this.db == null) && (this._configurator != null))
            {
                string repositoryName = UAVR.Common.Helpers.FilePathHelper.FixPath(this._configurator.Configuration.Settings.RepositorySettings.StoreDataPath);

                // For example, a store path of D:\Data and moName "Srv1" give
                // D:\Data\MonitoredObjects\Srv1.
                string databasePath = Path.Combine(Path.Combine(repositoryName, "MonitoredObjects"), moName);
                db = new SessionDatabase();
                db.StoragePath = databasePath;
            }
            return db;
        }

        private void btnGetReport_Click(object sender, EventArgs e)
        {
            var reportParameters = GetReportParameters();

            // Rejects a range whose start is after its end; an equal start and end is allowed
            // through.
            if (reportParameters.query.from > reportParameters.query.to)
            {
                MessageBox.Show(LocalizedStrings.LocalizedString01(), LocalizedStrings.LocalizedString12());
                return;
            }

            // Clears any cancel request left over that no progress callback consumed, so it cannot
            // abort the new run immediately.
            this.setCancelledStatus(false);
            this.worker.RunWorkerAsync(reportParameters);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.setCancelledStatus(true);
        }

        private ReportParameters GetReportParameters()
        {
            var query = new SessionQuery();
            // The date comes from the date picker and the time of day from the time picker. For
            // example, a date picker showing some day and a time picker showing 08:30 give that
            // day at 08:30 local time, converted to UTC.
            query.from = (dtDateFrom.Value.Date + dtTimeFrom.Value.TimeOfDay).ToUniversalTime();
            query.to = (dtDateTo.Value.Date + dtTimeTo.Value.TimeOfDay).ToUniversalTime();
            query.servers = this.serverSelectPopup.SelectedValues.ToList();
            query.users = this.userSelectPopup.SelectedValues.ToList();

            // The text and application filters are set only when they have content; otherwise the
            // query keeps its defaults.
            if (this.tbFilterText.Text.Length > 0)
            {
                query.Text = this.tbFilterText.Text;
            }

            if (this.appNameSelectPopup.SelectedValues.Count > 0)
            {
                query.Application = this.appNameSelectPopup.SelectedValues.ToList();
            }

            var queryParams = new ReportParameters();
            // Keeps the default Grouping value if no radio button is checked; rbApplication starts
            // checked in InitializeComponent.
            queryParams.grouping = new Grouping();

            if (this.rbUser.Checked)
            {
                queryParams.grouping = Grouping.ByUsers;
            }
            else if (this.rbServer.Checked)
            {
                queryParams.grouping = Grouping.ByServers;
            }
            else if (this.rbApplication.Checked)
            {
                queryParams.grouping = Grouping.ByApplications;
            }

            queryParams.isDetailed = cbDetailed.Checked;
            queryParams.query = query;

            return queryParams;
        }

        private void chbDetailed_CheckedChanged(object sender, EventArgs e)
        {
            // The application and text filters apply only to detailed reports, so they are enabled
            // only while Detailed is checked.
            this.appNameSelectPopup.Enabled = cbDetailed.Checked;
            this.tbFilterText.Enabled = cbDetailed.Checked;
        }

        private void QuickReportControl_VisibleChanged(object sender, EventArgs e)
        {
            // Opening on show and closing on hide ties the database's open period to the control's
            // visibility; the buttons and progress bar are reset for a fresh run.
            if (this.Visible)
            {
                if (this.Database() != null)
                {
                    this.Database().Open();
                }

                this.btnCancel.Enabled = false; 
                this.progressBar.Value = 0;
                this.btnGetReport.Enabled = true;
            }
            else
            {
                if (this.Database() != null)
                {
                    this.Database().Close();
                }
            }
        }

        /// <summary>
        /// Dispose method
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Disposes the database whatever the value of disposing, and nulls the field so
            // Database() would build a new one.
            if (this.db != null)
            {
                this.db.Dispose();
                this.db = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Handle OnRequestServer event.
        /// </summary>
        private void OnRequestServer(DataRequestEventArgs e)
        {
            // Supplies the popup's list when it asks for data, drawn from the sessions stored in
            // the database.
            e.Data = this.Database().GetUniqueComputers();
        }

        private void OnRequestAppName(DataRequestEventArgs e)
        {
            e.Data = this.Database().GetApplications();
        }

        private void OnRequestUserList(DataRequestEventArgs e)
        {
            e.Data = this.Database().GetUniqueUsers();
        }

        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // DoWork runs on a pool thread, so all button and progress bar changes go through
                // Invoke.
                this.Invoke(new MethodInvoker(delegate () {
                    this.btnCancel.Enabled = true;
                    this.progressBar.Value = 0;
                this.btnGetReport.Enabled = false;}));

                ReportParameters queryParams = (ReportParameters)e.Argument;

                // With no subscribers, no report is generated and the worker only toggles the
                // buttons.
                if (this.reportReadyHandler != null)
                {
                    using (StringWriter reportWriter = new StringWriter())
                    {
                        var report = new AdHocReport();
                        report.ProgressEvent += this.ReportProgress;
                        int addedSessionCount = report.Generate(this.Database(), queryParams, reportWriter);
                        // A GUID in "N" format makes a unique temp file name. The handler receives
                        // that path without the HTML extension that is added when the file is
                        // written.
                        string reportFile = Path.Combine(Path.GetTempPath(), "UAVR_" + Guid.NewGuid().ToString("N"));
                        File.WriteAllText(reportFile + UAVR.ServerLib.Report.ReportConstants.HtmlReportExtension, reportWriter.ToString());
                        this.reportReadyHandler(reportFile, addedSessionCount, queryParams);
                    }
                }
            }
            catch(Exception ex)
            {
                // Any failure, including in a subscriber, is only traced; the user sees the
                // buttons reset and no report.
                Trace.TraceError(ex.Message);
            }
            finally
            {
                // Runs on success, failure and no-subscriber paths alike, re-enabling Get Report
                // and disabling Cancel.
                this.Invoke(new MethodInvoker(delegate () {
                this.btnCancel.Enabled = false;
                this.progressBar.Value = 0;
                this.btnGetReport.Enabled = true;

                }));

            }
        }
        #endregion

        #region Component Designer generated code

        private IContainer components = null;
        private Label lblHidden1;
        private Label lblHidden2;
        private DateTimePicker dtTimeTo;
        private DateTimePicker dtTimeFrom;
        private DateTimePicker dtDateFrom;
        private DateTimePicker dtDateTo;
        private Label lblHiddenTo;
        private Label lblHiddenFrom;
        private Label lblTo;
        private Label lblFrom;
        private Label lblStatus;
        private Button btnCancel;
        private Button btnGetReport;
        private Label lblFilterText;
        private TextBox tbFilterText;
        private ProgressBar progressBar;
        private RadioButton rbUser;
        private RadioButton rbServer;
        private RadioButton rbApplication;
        private Label lblGroupBy;
        private CheckBox cbDetailed;
        private ShapeContainer shapeContainer;
        private LineShape lineShapeMiddle;
        private Label lblTitle;
        private LineShape lineShapeBottom;
        private MultiValueListboxPopup serverSelectPopup;
        private MultiValueListboxPopup userSelectPopup;
        private MultiValueListboxPopup appNameSelectPopup;
        private Label lblServers;
        private Label lblUsers;
        private Label lblApplications;

        /// <summary>
        /// Builds the layout and wires the worker, the button clicks, the Detailed checkbox and
        /// VisibleChanged. The hidden labels sit at negative coordinates, outside the visible area.
        /// The application popup and filter box start disabled to match the unchecked Detailed box.
        /// </summary>
        private void InitializeComponent()
        {
            string fontName = StringDecoder.DecodeString(-761836598);
            string nothingSelectedText = StringDecoder.DecodeString(-761835375);
            string popupButtonText = StringDecoder.DecodeString(-761837335);
            string toText = StringDecoder.DecodeString(-761834878);
            string fromText = StringDecoder.DecodeString(-761834835);

            this.lblHidden1 = new Label();
            this.lblHidden2 = new Label();
            this.dtTimeTo = new DateTimePicker();
            this.dtTimeFrom = new DateTimePicker();
            this.dtDateFrom = new DateTimePicker();
            this.dtDateTo = new DateTimePicker();
            this.lblHiddenTo = new Label();
            this.lblHiddenFrom = new Label();
            this.lblTo = new Label();
            this.lblFrom = new Label();
            this.lblStatus = new Label();
            this.btnCancel = new Button();
            this.btnGetReport = new Button();
            this.lblFilterText = new Label();
            this.tbFilterText = new TextBox();
            this.progressBar = new ProgressBar();
            this.worker = new BackgroundWorker();
            this.rbUser = new RadioButton();
            this.rbServer = new RadioButton();
            this.rbApplication = new RadioButton();
            this.lblGroupBy = new Label();
            this.cbDetailed = new CheckBox();
            this.shapeContainer = new ShapeContainer();
            this.lineShapeBottom = new LineShape();
            this.lineShapeMiddle = new LineShape();
            this.lblTitle = new Label();
            this.lblServers = new Label();
            this.lblUsers = new Label();
            this.lblApplications = new Label();
            this.appNameSelectPopup = new MultiValueListboxPopup();
            this.userSelectPopup = new MultiValueListboxPopup();
            this.serverSelectPopup = new MultiValueListboxPopup();
            this.SuspendLayout();
            // 
            // lblHidden1
            // 
            this.lblHidden1.AutoSize = true;
            this.lblHidden1.Font = new Font(fontName, 9F);
            this.lblHidden1.ForeColor = Color.Black;
            this.lblHidden1.ImeMode = ImeMode.NoControl;
            this.lblHidden1.Location = new Point(-161, 54);
            this.lblHidden1.Name = StringDecoder.DecodeString(-761834616);
            this.lblHidden1.Size = new Size(58, 15);
            this.lblHidden1.TabIndex = 165;
            this.lblHidden1.Text = StringDecoder.DecodeString(-761834573);
            // 
            // lblHidden2
            // 
            this.lblHidden2.AutoSize = true;
            this.lblHidden2.Font = new Font(fontName, 9F);
            this.lblHidden2.ForeColor = Color.Black;
            this.lblHidden2.ImeMode = ImeMode.NoControl;
            this.lblHidden2.Location = new Point(-161, -79);
            this.lblHidden2.Name = StringDecoder.DecodeString(-761834589);
            this.lblHidden2.Size = new Size(62, 15);
            this.lblHidden2.TabIndex = 164;
            this.lblHidden2.Text = StringDecoder.DecodeString(-761834545);
            // 
            // dtTimeTo
            // 
            this.dtTimeTo.Font = new Font(fontName, 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.dtTimeTo.Format = DateTimePickerFormat.Time;
            this.dtTimeTo.Location = new Point(211, 86);
            this.dtTimeTo.Name = StringDecoder.DecodeString(-761834502);
            this.dtTimeTo.ShowUpDown = true;
            this.dtTimeTo.Size = new Size(96, 22);
            this.dtTimeTo.TabIndex = 3;
            // 
            // dtTimeFrom
            // 
            this.dtTimeFrom.Font = new Font(fontName, 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.dtTimeFrom.Format = DateTimePickerFormat.Time;
            this.dtTimeFrom.Location = new Point(211, 59);
            this.dtTimeFrom.Name = StringDecoder.DecodeString(-761834727);
            this.dtTimeFrom.ShowUpDown = true;
            this.dtTimeFrom.Size = new Size(96, 22);
            this.dtTimeFrom.TabIndex = 1;
            // 
            // dtDateFrom
            // 
            this.dtDateFrom.CustomFormat = StringDecoder.DecodeString(-761834702);
            this.dtDateFrom.Font = new Font(fontName, 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.dtDateFrom.Format = DateTimePickerFormat.Short;
            this.dtDateFrom.Location = new Point(98, 59);
            this.dtDateFrom.Name = StringDecoder.DecodeString(-761834663);
            this.dtDateFrom.Size = new Size(100, 22);
            this.dtDateFrom.TabIndex = 0;
            // 
            // dtDateTo
            // 
            this.dtDateTo.Font = new Font(fontName, 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.dtDateTo.Format = DateTimePickerFormat.Short;
            this.dtDateTo.Location = new Point(98, 86);
            this.dtDateTo.Name = StringDecoder.DecodeString(-761834638);
            this.dtDateTo.Size = new Size(100, 22);
            this.dtDateTo.TabIndex = 2;
            // 
            // lblHiddenTo
            // 
            this.lblHiddenTo.AutoSize = true;
            this.lblHiddenTo.Font = new Font(fontName, 9F);
            this.lblHiddenTo.ForeColor = Color.Black;
            this.lblHiddenTo.ImeMode = ImeMode.NoControl;
            this.lblHiddenTo.Location = new Point(-161, 11);
            this.lblHiddenTo.Name = StringDecoder.DecodeString(-761834863);
            this.lblHiddenTo.Size = new Size(24, 15);
            this.lblHiddenTo.TabIndex = 163;
            this.lblHiddenTo.Text = toText;
            // 
            // lblHiddenFrom
            // 
            this.lblHiddenFrom.AutoSize = true;
            this.lblHiddenFrom.Font = new Font(fontName, 9F);
            this.lblHiddenFrom.ForeColor = Color.Black;
            this.lblHiddenFrom.ImeMode = ImeMode.NoControl;
            this.lblHiddenFrom.Location = new Point(-161, -34);
            this.lblHiddenFrom.Name = StringDecoder.DecodeString(-761834824);
            this.lblHiddenFrom.Size = new Size(38, 15);
            this.lblHiddenFrom.TabIndex = 162;
            this.lblHiddenFrom.Text = fromText;
            // 
            // lblTo
            // 
            this.lblTo.AutoSize = true;
            this.lblTo.Font = new Font(fontName, 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.lblTo.ForeColor = Color.Black;
            this.lblTo.ImeMode = ImeMode.NoControl;
            this.lblTo.Location = new Point(1, 89);
            this.lblTo.Name = StringDecoder.DecodeString(-761837593);
            this.lblTo.Size = new Size(24, 15);
            this.lblTo.TabIndex = 167;
            this.lblTo.Text = toText;
            // 
            // lblFrom
            // 
            this.lblFrom.AutoSize = true;
            this.lblFrom.Font = new Font(fontName, 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.lblFrom.ForeColor = Color.Black;
            this.lblFrom.ImeMode = ImeMode.NoControl;
            this.lblFrom.Location = new Point(1, 62);
            this.lblFrom.Name = StringDecoder.DecodeString(-761837800);
            this.lblFrom.Size = new Size(38, 15);
            this.lblFrom.TabIndex = 166;
            this.lblFrom.Text = fromText;
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = true;
            this.lblStatus.Font = new Font(fontName, 9F);
            this.lblStatus.ForeColor = Color.Black;
            this.lblStatus.ImeMode = ImeMode.NoControl;
            this.lblStatus.Location = new Point(-2, 370);
            this.lblStatus.Name = StringDecoder.DecodeString(-761834847);
            this.lblStatus.Size = new Size(0, 15);
            this.lblStatus.TabIndex = 179;
            this.lblStatus.Visible = false;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnCancel.Enabled = false;
            this.btnCancel.Font = new Font(fontName, 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.btnCancel.ImeMode = ImeMode.NoControl;
            this.btnCancel.Location = new Point(674, 372);
            this.btnCancel.Name = StringDecoder.DecodeString(-761834798);
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 11;
            this.btnCancel.Text = StringDecoder.DecodeString(-761838540);
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // btnGetReport
            // 
            this.btnGetReport.Font = new Font(fontName, 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.btnGetReport.ImageAlign = ContentAlignment.MiddleRight;
            this.btnGetReport.ImeMode = ImeMode.NoControl;
            this.btnGetReport.Location = new Point(0, 372);
            this.btnGetReport.Name = StringDecoder.DecodeString(-761834813);
            this.btnGetReport.Size = new Size(113, 23);
            this.btnGetReport.TabIndex = 10;
            this.btnGetReport.Text = StringDecoder.DecodeString(-761834765);
            this.btnGetReport.UseVisualStyleBackColor = true;
            this.btnGetReport.Click += new EventHandler(this.btnGetReport_Click);
            // 
            // lblFilterText
            // 
            this.lblFilterText.AutoSize = true;
            this.lblFilterText.Font = new Font(fontName, 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.lblFilterText.ImeMode = ImeMode.NoControl;
            this.lblFilterText.Location = new Point(331, 306);
            this.lblFilterText.Name = StringDecoder.DecodeString(-761834982);
            this.lblFilterText.Size = new Size(77, 15);
            this.lblFilterText.TabIndex = 181;
            this.lblFilterText.Text = StringDecoder.DecodeString(-761838568);
            // 
            // tbFilterText
            // 
            this.tbFilterText.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.tbFilterText.Enabled = false;
            this.tbFilterText.Font = new Font(fontName, 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.tbFilterText.Location = new Point(418, 306);
            this.tbFilterText.Name = StringDecoder.DecodeString(-761834998);
            this.tbFilterText.Size = new Size(331, 23);
            this.tbFilterText.TabIndex = 9;
            this.tbFilterText.Text = StringDecoder.DecodeString(-761838255);
            // 
            // progressBar
            // 
            this.progressBar.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.progressBar.ImeMode = ImeMode.NoControl;
            this.progressBar.Location = new Point(131, 372);
            this.progressBar.Name = StringDecoder.DecodeString(-761834954);
            this.progressBar.Size = new Size(524, 22);
            this.progressBar.TabIndex = 183;
            // 
            // worker
            // 
            this.worker.DoWork += new DoWorkEventHandler(this.worker_DoWork);
            // 
            // rbUser
            // 
            this.rbUser.AutoSize = true;
            this.rbUser.Font = new Font(fontName, 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.rbUser.ImeMode = ImeMode.NoControl;
            this.rbUser.Location = new Point(98, 174);
            this.rbUser.Name = StringDecoder.DecodeString(-761834971);
            this.rbUser.Size = new Size(48, 19);
            this.rbUser.TabIndex = 8;
            this.rbUser.Text = StringDecoder.DecodeString(-761834922);
            this.rbUser.UseVisualStyleBackColor = true;
            // 
            // rbServer
            // 
            this.rbServer.AutoSize = true;
            this.rbServer.Font = new Font(fontName, 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.rbServer.ImeMode = ImeMode.NoControl;
            this.rbServer.Location = new Point(98, 152);
            this.rbServer.Name = StringDecoder.DecodeString(-761834931);
            this.rbServer.Size = new Size(79, 19);
            this.rbServer.TabIndex = 7;
            this.rbServer.Text = StringDecoder.DecodeString(-761834886);
            this.rbServer.UseVisualStyleBackColor = true;
            // 
            // rbApplication
            // 
            this.rbApplication.AutoSize = true;
            this.rbApplication.Checked = true;
            this.rbApplication.Font = new Font(fontName, 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.rbApplication.ImeMode = ImeMode.NoControl;
            this.rbApplication.Location = new Point(98, 130);
            this.rbApplication.Name = StringDecoder.DecodeString(-761834899);
            this.rbApplication.Size = new Size(49, 19);
            this.rbApplication.TabIndex = 4;
            this.rbApplication.TabStop = true;
            this.rbApplication.Text = StringDecoder.DecodeString(-761835106);
            this.rbApplication.UseVisualStyleBackColor = true;
            // 
            // lblGroupBy
            // 
            this.lblGroupBy.AutoSize = true;
            this.lblGroupBy.Font = new Font(fontName, 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.lblGroupBy.ForeColor = Color.Black;
            this.lblGroupBy.ImeMode = ImeMode.NoControl;
            this.lblGroupBy.Location = new Point(1, 130);
            this.lblGroupBy.Name = StringDecoder.DecodeString(-761835115);
            this.lblGroupBy.Size = new Size(59, 15);
            this.lblGroupBy.TabIndex = 167;
            this.lblGroupBy.Text = StringDecoder.DecodeString(-761835129);
            // 
            // cbDetailed
            // 
            this.cbDetailed.AutoSize = true;
            this.cbDetailed.Font = new Font(fontName, 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.cbDetailed.ImeMode = ImeMode.NoControl;
            this.cbDetailed.Location = new Point(98, 236);
            this.cbDetailed.Name = StringDecoder.DecodeString(-761835081);
            this.cbDetailed.Size = new Size(186, 19);
            this.cbDetailed.TabIndex = 7;
            this.cbDetailed.Text = StringDecoder.DecodeString(-761835101);
            this.cbDetailed.UseVisualStyleBackColor = true;
            this.cbDetailed.CheckedChanged += new EventHandler(this.chbDetailed_CheckedChanged);
            // 
            // shapeContainer
            // 
            this.shapeContainer.Location = new Point(0, 0);
            this.shapeContainer.Margin = new Padding(0);
            this.shapeContainer.Name = StringDecoder.DecodeString(-761835011);
            this.shapeContainer.Shapes.AddRange(new Shape[] { this.lineShapeBottom, this.lineShapeMiddle });
            this.shapeContainer.Size = new Size(760, 451);
            this.shapeContainer.TabIndex = 188;
            this.shapeContainer.TabStop = false;
            // 
            // lineShapeBottom
            // 
            this.lineShapeBottom.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lineShapeBottom.BorderColor = SystemColors.ActiveBorder;
            this.lineShapeBottom.BorderStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            this.lineShapeBottom.Enabled = false;
            this.lineShapeBottom.Name = StringDecoder.DecodeString(-761835033);
            this.lineShapeBottom.X1 = 0;
            this.lineShapeBottom.X2 = 748;
            this.lineShapeBottom.Y1 = 350;
            this.lineShapeBottom.Y2 = 350;
            // 
            // lineShapeMiddle
            // 
            this.lineShapeMiddle.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lineShapeMiddle.BorderColor = SystemColors.ActiveBorder;
            this.lineShapeMiddle.BorderStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            this.lineShapeMiddle.Enabled = false;
            this.lineShapeMiddle.Name = StringDecoder.DecodeString(-761835244);
            this.lineShapeMiddle.X1 = 0;
            this.lineShapeMiddle.X2 = 748;
            this.lineShapeMiddle.Y1 = 213;
            this.lineShapeMiddle.Y2 = 213;
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new Font(StringDecoder.DecodeString(-761835259), 11.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblTitle.ForeColor = Color.Black;
            this.lblTitle.ImeMode = ImeMode.NoControl;
            this.lblTitle.Location = new Point(0, 10);
            this.lblTitle.Name = StringDecoder.DecodeString(-761835219);
            this.lblTitle.Size = new Size(44, 20);
            this.lblTitle.TabIndex = 189;
            this.lblTitle.Text = StringDecoder.DecodeString(-761835170);
            // 
            // lblServers
            // 
            this.lblServers.AutoSize = true;
            this.lblServers.Font = new Font(fontName, 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.lblServers.Location = new Point(339, 59);
            this.lblServers.Name = StringDecoder.DecodeString(-761836765);
            this.lblServers.Size = new Size(69, 15);
            this.lblServers.TabIndex = 193;
            this.lblServers.Text = StringDecoder.DecodeString(-761835181);
            // 
            // lblUsers
            // 
            this.lblUsers.AutoSize = true;
            this.lblUsers.Font = new Font(fontName, 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.lblUsers.Location = new Point(370, 132);
            this.lblUsers.Name = StringDecoder.DecodeString(-761839246);
            this.lblUsers.Size = new Size(38, 15);
            this.lblUsers.TabIndex = 194;
            this.lblUsers.Text = StringDecoder.DecodeString(-761835200);
            // 
            // lblApplications
            // 
            this.lblApplications.Font = new Font(fontName, 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.lblApplications.Location = new Point(338, 236);
            this.lblApplications.Name = StringDecoder.DecodeString(-761835147);
            this.lblApplications.Size = new Size(70, 38);
            this.lblApplications.TabIndex = 195;
            this.lblApplications.Text = StringDecoder.DecodeString(-761838420);
            // 
            // appNameSelectPopup
            // 
            this.appNameSelectPopup.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.appNameSelectPopup.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.appNameSelectPopup.Enabled = false;
            this.appNameSelectPopup.Font = new Font(fontName, 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.appNameSelectPopup.Location = new Point(416, 236);
            this.appNameSelectPopup.Margin = new Padding(0);
            this.appNameSelectPopup.Name = StringDecoder.DecodeString(-761835162);
            this.appNameSelectPopup.NothingSelectedText = nothingSelectedText;
            this.appNameSelectPopup.PopupButtonText = popupButtonText;
            this.appNameSelectPopup.PopupWindowTitle = null;
            this.appNameSelectPopup.Size = new Size(333, 60);
            this.appNameSelectPopup.TabIndex = 8;
            // 
            // userSelectPopup
            // 
            this.userSelectPopup.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.userSelectPopup.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.userSelectPopup.Font = new Font(fontName, 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.userSelectPopup.Location = new Point(418, 130);
            this.userSelectPopup.Margin = new Padding(0);
            this.userSelectPopup.Name = StringDecoder.DecodeString(-761835389);
            this.userSelectPopup.NothingSelectedText = nothingSelectedText;
            this.userSelectPopup.PopupButtonText = popupButtonText;
            this.userSelectPopup.PopupWindowTitle = null;
            this.userSelectPopup.Size = new Size(331, 60);
            this.userSelectPopup.TabIndex = 6;
            // 
            // serverSelectPopup
            // 
            this.serverSelectPopup.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.serverSelectPopup.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.serverSelectPopup.Font = new Font(fontName, 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.serverSelectPopup.Location = new Point(418, 62);
            this.serverSelectPopup.Margin = new Padding(0);
            this.serverSelectPopup.Name = StringDecoder.DecodeString(-761835344);
            this.serverSelectPopup.NothingSelectedText = nothingSelectedText;
            this.serverSelectPopup.PopupButtonText = popupButtonText;
            this.serverSelectPopup.PopupWindowTitle = null;
            this.serverSelectPopup.Size = new Size(331, 60);
            this.serverSelectPopup.TabIndex = 5;
            // 
            // QuickReportControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.ButtonHighlight;
            this.Controls.Add(this.lblApplications);
            this.Controls.Add(this.lblUsers);
            this.Controls.Add(this.lblServers);
            this.Controls.Add(this.appNameSelectPopup);
            this.Controls.Add(this.userSelectPopup);
            this.Controls.Add(this.serverSelectPopup);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.cbDetailed);
            this.Controls.Add(this.rbServer);
            this.Controls.Add(this.rbApplication);
            this.Controls.Add(this.rbUser);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.tbFilterText);
            this.Controls.Add(this.lblFilterText);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnGetReport);
            this.Controls.Add(this.lblGroupBy);
            this.Controls.Add(this.lblTo);
            this.Controls.Add(this.lblFrom);
            this.Controls.Add(this.lblHidden1);
            this.Controls.Add(this.lblHidden2);
            this.Controls.Add(this.dtTimeTo);
            this.Controls.Add(this.dtTimeFrom);
            this.Controls.Add(this.dtDateFrom);
            this.Controls.Add(this.dtDateTo);
            this.Controls.Add(this.lblHiddenTo);
            this.Controls.Add(this.lblHiddenFrom);
            this.Controls.Add(this.shapeContainer);
            this.DoubleBuffered = true;
            this.Name = StringDecoder.DecodeString(-761835299);
            this.Size = new Size(760, 451);
            this.VisibleChanged += new EventHandler(this.QuickReportControl_VisibleChanged);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
