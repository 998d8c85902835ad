/*
 * Lets a user pick two stored snapshots of a domain and writes an HTML change report comparing
 * them, or does the same with no input when the static Unattended flag is set. The constructor
 * loads the snapshot dates and fills both combo boxes in the same order, so a selected index maps
 * straight back into snapshotDates. In unattended mode it resolves RangeStart and RangeEnd to
 * indices, runs OnGenerateClick and closes the form. For that mode the static fields must be set
 * before construction, because generation starts from inside the constructor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

public sealed class SnapshotRangeForm : Form
{
    /// <summary>
    /// Dates in the order the repository returns them; the last two are the default start and end,
    /// and combo box indices index directly into this list.
    /// </summary>
    private List<DateTime> snapshotDates;
    public CRVMLib.CTaskInfo TaskInfo;
    /// <summary>
    /// Unattended inputs: the HTML report is written to PreferredFileName, and the file returned by
    /// CreateReportText is moved to TargetFilePath.
    /// </summary>
    internal static String PreferredFileName, TargetFilePath;
    /// <summary>
    /// Pick the snapshots in unattended mode; the constructor overwrites both with the newest pair
    /// when they don't resolve to a usable range.
    /// </summary>
    internal static DateTime RangeStart, RangeEnd;
    /// <summary>
    /// Set to false only when the unattended range couldn't be matched and the fallback pair was
    /// used instead.
    /// </summary>
    internal bool RangeValid = true;
    private IContainer components = null;

    private ComboBox startTimeBox;
    private ComboBox endTimeBox;
    private Label descriptionLabel;
    private PictureBox iconPictureBox;
    private Label startTimeLabel;
    private Label endTimeLabel;
    private LinkLabel supportLinkLabel;
    private LinkLabel emailLinkLabel;
    private Label supportLabel;
    private Button cancelButton;
    private Button generateButton;
    private Label domainLabel;
    private Label titleLabel;
    private Button runManagerButton;
    private Label runManagerLabel;

    public SnapshotRangeForm(CRVMLib.CTaskInfo taskInfo)
    {
        try
        {
            this.InitializeComponent();

            this.iconPictureBox.Image = Resources2.GetIcon().ToBitmap();

            this.snapshotDates = SnapshotRepository.GetSnapshotDates(taskInfo.strSavePath, taskInfo.strDomainName);

            // A comparison needs two snapshots; with fewer the form closes before the combo boxes
            // or TaskInfo are filled.
            if (this.snapshotDates.Count < 2)
            {
                String warning = EllaVanLib.TaskScheduler.CScheduledTaskMaster.GetReportWarningNoSnapshots();
                if (!SnapshotRangeForm.Unattended)
                {
                    MessageBox.Show(warning, Resources2.GetResourceText85(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                this.Close();
                return;
            }

            foreach (DateTime snapshotDate in this.snapshotDates)
            {
                this.startTimeBox.Items.Add(snapshotDate.ToLocalTime().ToString());
                this.endTimeBox.Items.Add(snapshotDate.ToLocalTime().ToString());
            }

            // Defaults to the two newest entries, e.g. with 5 dates start is index 3 and end is
            // index 4.
            this.startTimeBox.SelectedIndex = this.snapshotDates.Count - 2;
            this.endTimeBox.SelectedIndex = this.snapshotDates.Count - 1;


            this.TaskInfo = taskInfo;
            this.domainLabel.Text = taskInfo.strDomainName;
            if (SnapshotRangeForm.Unattended)
            {
                // First snapshot at or after RangeStart and last at or before RangeEnd. E.g. dates
                // 1, 3, 5, 7 with range 2..6 give indices 1 and 2; range 6..8 gives 3 and 3, which
                // the check below rejects.
                int startIndex = this.snapshotDates.FindIndex(date => date.Ticks >= SnapshotRangeForm.RangeStart.Ticks);
                int endIndex = this.snapshotDates.FindLastIndex(date => date.Ticks <= SnapshotRangeForm.RangeEnd.Ticks);

                // Rejects a range with no snapshot on either side or fewer than two inside it,
                // then falls back to the newest pair as interactive mode does.
                if (startIndex >= endIndex || startIndex == -1 || endIndex == -1)
                {
                    this.RangeValid = false;
                    if (startIndex == -1)
                    {
                        Trace.TraceError("Wrong start date {0}, end date {1}, selecting {2} and {3}!", SnapshotRangeForm.RangeStart.ToString(), SnapshotRangeForm.RangeEnd.ToString(), this.snapshotDates[this.snapshotDates.Count - 2].ToString(), this.snapshotDates[this.snapshotDates.Count - 1].ToString());
                    }
                    else
                    {
                        Trace.TraceError("Wrong dates {0}, {1}, selecting {2} and {3}!", SnapshotRangeForm.RangeStart.ToString(), SnapshotRangeForm.RangeEnd.ToString(), this.snapshotDates[this.snapshotDates.Count - 2].ToString(), this.snapshotDates[this.snapshotDates.Count - 1].ToString());
                    }
                    SnapshotRangeForm.RangeStart = this.snapshotDates[this.snapshotDates.Count - 2];
                    SnapshotRangeForm.RangeEnd = this.snapshotDates[this.snapshotDates.Count - 1];
                    startIndex = this.snapshotDates.Count - 2;
                    endIndex = this.snapshotDates.Count - 1;
                }
                this.startTimeBox.SelectedIndex = startIndex;
                this.endTimeBox.SelectedIndex = endIndex;
                // Generates without a dialog, then presses the form's cancel button, whose click
                // handler closes the form.
                this.OnGenerateClick(null, null);
                this.CancelButton.PerformClick();
            }
        }
        catch (Exception ex)
        {
            // Any failure during setup or unattended generation ends here; interactive users see a
            // message box, unattended runs only write a trace entry.
            if (!SnapshotRangeForm.Unattended)
            {
                MessageBox.Show(Resources2.GetResourceText33() + ex.Message, Resources2.GetResourceText11(), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            else
            {
                Trace.TraceError("Report generation failed. Reason: {0}, Stack: {1}", ex.Message, ex.StackTrace);
            }
            this.Close();
        }
    }

    /// <summary>
    /// Unattended suppresses every message box, the save dialog and its overwrite prompt in this
    /// class.
    /// </summary>
    internal static bool Unattended = false, Verbose = false;
    internal static sessioninterfaces.eSessionProvider SessionProvider;

    private void OnGenerateClick(Object sender, EventArgs args)
    {
        SaveFileDialog dialog = new SaveFileDialog();
        dialog.Filter = "HTML files (*.html)|*.html";
        dialog.FileName = "ChangeReport.html";
        dialog.CheckFileExists = false;
        dialog.CheckPathExists = true;
        dialog.OverwritePrompt = !SnapshotRangeForm.Unattended;
        dialog.Title = Resources2.GetResourceText68();

        // Parameter fragment with the chosen range in local time and the domain name, inserted
        // into the header resource template through String.Format below.
        String parameters = "<Parameter ID=\"CollectionStart\" Name=\"Options\"><Value FirstName=\"Time\" SecondName=\"Range\">From " + this.snapshotDates[startTimeBox.SelectedIndex].ToLocalTime().ToString() + " to " + this.snapshotDates[endTimeBox.SelectedIndex].ToLocalTime().ToString() + "</Value></Parameter>\r\n\t\t\t<Parameter ID=\"Sources\" Name=\"Source\"><Value FirstName=\"Monitored\" SecondName=\"Domain\">" + this.TaskInfo.strDomainName;

        // Interactive runs continue only when the save dialog is confirmed; unattended runs never
        // show it and always continue.
        if (!SnapshotRangeForm.Unattended && dialog.ShowDialog() == DialogResult.OK || SnapshotRangeForm.Unattended)
        {
            if (SnapshotRangeForm.Unattended)
            {
                dialog.FileName = SnapshotRangeForm.PreferredFileName;
            }
            String filePath = dialog.FileName;
            Cursor previousCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;

            ReportGenerator generator = new ReportGenerator();
            String unicName = global::EllaVanLib.AD_Utils.GetUnicName(this.TaskInfo.strDomainName);
            String snapshotFolder = SnapshotRepository.GetSnapshotFolder(this.TaskInfo.strSavePath, unicName);

            // Both snapshot files sit in the folder derived from the save path and the domain's
            // unicName, named from the selected dates.
            String startFile = Path.Combine(snapshotFolder, SnapshotRepository.GetSnapshotFileName(snapshotDates[startTimeBox.SelectedIndex])), endFile = Path.Combine(snapshotFolder, SnapshotRepository.GetSnapshotFileName(snapshotDates[endTimeBox.SelectedIndex]));
            String reportInfo = String.Empty, reportText = String.Empty, reportFile = String.Empty;

            reportText = String.Format(Resources2.GetResourceText64(), parameters);

            EllaVanLib.DataBase.CRVM.CRVMChanges changes = null;

            // BuildChangeReport also fills changes, which CreateReportText needs later; its output
            // sits between the header and footer resources, and the leftover <DomainInfo/>
            // placeholder is then removed.
            reportText += generator.BuildChangeReport(startFile, endFile, String.Empty, String.Empty, ref reportInfo, ref changes);
            reportText += Resources2.GetResourceText63();
            reportText = reportText.Replace("<DomainInfo/>", String.Empty);

            // Overwrites any existing file at filePath and writes it as UTF-8.
            StreamWriter writer = new StreamWriter(filePath, false, System.Text.Encoding.UTF8);
            writer.Write(reportText);
            writer.Close();

            if (SnapshotRangeForm.Unattended)
            {
                // The returned file replaces whatever is at TargetFilePath; a failed delete or
                // move is only traced and doesn't stop the run.
                reportFile = generator.CreateReportText(String.Empty, String.Empty, changes);
                try
                {
                    if (File.Exists(TargetFilePath))
                    {
                        File.Delete(TargetFilePath);
                    }
                    File.Move(reportFile, TargetFilePath);
                }
                catch (Exception ex)
                {
                    Trace.TraceError("Couldn't move report file for scheduled task. Reason: {0}, Stack: {1}", ex.Message, ex.StackTrace);
                }
            }

            if (!SnapshotRangeForm.Unattended)
            {
                try
                {
                    // Opens the report with the shell's default handler; launch errors are
                    // ignored.
                    System.Diagnostics.Process.Start(filePath);
                }
                catch (Exception)
                {
                }
            }

            // Reached only when nothing above throws, so an exception leaves the wait cursor in
            // place.
            Cursor.Current = previousCursor;
        }
    }

    private void OnSupportLinkClicked(Object sender, LinkLabelLinkClickedEventArgs args)
    {
        // Marks the link visited before launching the address from resources; launch errors are
        // ignored.
        this.supportLinkLabel.LinkVisited = true;
        try
        {
            System.Diagnostics.Process.Start(Resources2.GetResourceText77());
        }
        catch (Exception)
        {
        }
    }

    private void OnEmailLinkClicked(Object sender, LinkLabelLinkClickedEventArgs args)
    {
        this.emailLinkLabel.LinkVisited = true;
        try
        {
            System.Diagnostics.Process.Start("mailto:support@vendor.example");
        }
        catch
        {
        }
    }

    private void OnRunManagerClick(Object sender, EventArgs args)
    {
        // A result of 0 disables this button and -1 closes the form; any other value leaves the
        // form unchanged.
        int result = sessioninterfaces.Shared_Methods.Run_NCRM(sessioninterfaces.eSessionProvider.ACTIVE_DIRECTORY_WMI);
        if (0 == result)
        {
            this.runManagerButton.Enabled = false;
        }
        else if (-1 == result)
        {
            this.Close();
        }
    }

    protected override void Dispose(bool disposing)
    {
        // Designer components are released only on explicit disposal, not from a finalizer.
        bool flag = disposing && (this.components != null);
        if (flag)
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Generate and Cancel both carry DialogResult.Cancel, so on a modally shown form either ends
    /// the dialog after its click handler; Enter and Escape both map to cancelButton.
    /// </summary>
    private void InitializeComponent()
    {
        ComponentResourceManager resources = new ComponentResourceManager(typeof(SnapshotRangeForm));
        this.startTimeBox = new ComboBox();
        this.endTimeBox = new ComboBox();
        this.descriptionLabel = new Label();
        this.iconPictureBox = new PictureBox();
        this.startTimeLabel = new Label();
        this.endTimeLabel = new Label();
        this.supportLinkLabel = new LinkLabel();
        this.emailLinkLabel = new LinkLabel();
        this.supportLabel = new Label();
        this.cancelButton = new Button();
        this.generateButton = new Button();
        this.domainLabel = new Label();
        this.titleLabel = new Label();
        this.runManagerButton = new Button();
        this.runManagerLabel = new Label();
        ((ISupportInitialize)this.iconPictureBox).BeginInit();
        base.SuspendLayout();
        this.startTimeBox.DropDownStyle = ComboBoxStyle.DropDownList;
        this.startTimeBox.FormattingEnabled = true;
        this.startTimeBox.Location = new Point(0xab, 0x51);
        this.startTimeBox.Name = "startTimeBox";
        this.startTimeBox.Size = new Size(200, 0x15);
        this.startTimeBox.TabIndex = 0;
        this.endTimeBox.DropDownStyle = ComboBoxStyle.DropDownList;
        this.endTimeBox.FormattingEnabled = true;
        this.endTimeBox.Location = new Point(0xab, 0x6c);
        this.endTimeBox.Name = "endTimeBox";
        this.endTimeBox.Size = new Size(200, 0x15);
        this.endTimeBox.TabIndex = 1;
        this.descriptionLabel.Location = new Point(50, 12);
        this.descriptionLabel.Name = "label4";
        this.descriptionLabel.Size = new Size(0x12e, 0x20);
        this.descriptionLabel.TabIndex = 0x1b;
        this.descriptionLabel.Text = "You need to specify the date range for which you want to generate a report.";
        this.iconPictureBox.BackColor = SystemColors.Control;
        this.iconPictureBox.Location = new Point(12, 12);
        this.iconPictureBox.Name = "pictureBox1";
        this.iconPictureBox.Size = new Size(0x20, 0x20);
        this.iconPictureBox.TabIndex = 0x20;
        this.iconPictureBox.TabStop = false;
        this.startTimeLabel.AutoSize = true;
        this.startTimeLabel.Location = new Point(12, 0x54);
        this.startTimeLabel.Name = "label3";
        this.startTimeLabel.Size = new Size(0x4b, 13);
        this.startTimeLabel.TabIndex = 0x21;
        this.startTimeLabel.Text = "Start Time:";
        this.endTimeLabel.AutoSize = true;
        this.endTimeLabel.Location = new Point(13, 0x6f);
        this.endTimeLabel.Name = "label5";
        this.endTimeLabel.Size = new Size(0x5d, 13);
        this.endTimeLabel.TabIndex = 0x22;
        this.endTimeLabel.Text = "Report Period:";
        this.supportLinkLabel.AutoSize = true;
        this.supportLinkLabel.Location = new Point(13, 0xdb);
        this.supportLinkLabel.Name = "linkLabel2";
        this.supportLinkLabel.Size = new Size(0xbb, 13);
        this.supportLinkLabel.TabIndex = 0x5d;
        this.supportLinkLabel.TabStop = true;
        this.supportLinkLabel.Text = "vendor.example/change_reporter_support.html";
        this.supportLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(this.OnSupportLinkClicked);
        this.emailLinkLabel.AutoSize = true;
        this.emailLinkLabel.Location = new Point(0xcc, 0xc9);
        this.emailLinkLabel.Name = "linkLabel3";
        this.emailLinkLabel.Size = new Size(0x79, 13);
        this.emailLinkLabel.TabIndex = 0x5c;
        this.emailLinkLabel.TabStop = true;
        this.emailLinkLabel.Text = "support@vendor.example";
        this.emailLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(this.OnEmailLinkClicked);
        this.supportLabel.AutoSize = true;
        this.supportLabel.Location = new Point(13, 0xc9);
        this.supportLabel.Name = "label8";
        this.supportLabel.Size = new Size(0xc3, 13);
        this.supportLabel.TabIndex = 0x25;
        this.supportLabel.Text = "For technical support, contact support@vendor.example or visit ";
        this.cancelButton.DialogResult = DialogResult.Cancel;
        this.cancelButton.Location = new Point(0x129, 0x89);
        this.cancelButton.Name = "CancelButton";
        this.cancelButton.Size = new Size(0x4b, 0x17);
        this.cancelButton.TabIndex = 0x52;
        this.cancelButton.Text = "&Cancel";
        this.cancelButton.UseVisualStyleBackColor = true;
        this.cancelButton.Click += delegate (object sender, EventArgs args) {
            this.Close();
        };
        this.generateButton.DialogResult = DialogResult.Cancel;
        this.generateButton.Location = new Point(0xd6, 0x89);
        this.generateButton.Name = "GenerateButton";
        this.generateButton.Size = new Size(0x4b, 0x17);
        this.generateButton.TabIndex = 0x28;
        this.generateButton.Text = "&Generate";
        this.generateButton.UseVisualStyleBackColor = true;
        this.generateButton.Click += new EventHandler(this.OnGenerateClick);
        this.domainLabel.AutoSize = true;
        this.domainLabel.Location = new Point(0xa8, 0x3b);
        this.domainLabel.Name = "domainLabel";
        this.domainLabel.Size = new Size(0x46, 13);
        this.domainLabel.TabIndex = 0x32;
        this.domainLabel.Text = "domain";
        this.titleLabel.AutoSize = true;
        this.titleLabel.Location = new Point(12, 0x3b);
        this.titleLabel.Name = "label1";
        this.titleLabel.Size = new Size(0x8f, 13);
        this.titleLabel.TabIndex = 0x31;
        this.titleLabel.Text = "Quick SACL Report for ";
        this.runManagerButton.Location = new Point(0x129, 0xa7);
        this.runManagerButton.Name = "RunNcrmBtn";
        this.runManagerButton.Size = new Size(0x4b, 0x17);
        this.runManagerButton.TabIndex = 0x34;
        this.runManagerButton.Text = "Yes";
        this.runManagerButton.UseVisualStyleBackColor = true;
        this.runManagerButton.Click += new EventHandler(this.OnRunManagerClick);
        this.runManagerLabel.Location = new Point(14, 0xa5);
        this.runManagerLabel.Name = "label7";
        this.runManagerLabel.Size = new Size(0x111, 0x1d);
        this.runManagerLabel.TabIndex = 0x33;
        this.runManagerLabel.Text = "For the report to be generated, you need to run the data collection process now. Run Change Reporter Manager?";
        base.AcceptButton = this.cancelButton;
        base.AutoScaleDimensions = new SizeF(6f, 13f);
        base.AutoScaleMode = AutoScaleMode.Font;
        base.CancelButton = this.cancelButton;
        base.ClientSize = new Size(0x181, 0xf5);
        base.Controls.Add(this.runManagerButton);
        base.Controls.Add(this.runManagerLabel);
        base.Controls.Add(this.domainLabel);
        base.Controls.Add(this.titleLabel);
        base.Controls.Add(this.generateButton);
        base.Controls.Add(this.supportLinkLabel);
        base.Controls.Add(this.emailLinkLabel);
        base.Controls.Add(this.supportLabel);
        base.Controls.Add(this.cancelButton);
        base.Controls.Add(this.endTimeLabel);
        base.Controls.Add(this.startTimeLabel);
        base.Controls.Add(this.iconPictureBox);
        base.Controls.Add(this.descriptionLabel);
        base.Controls.Add(this.endTimeBox);
        base.Controls.Add(this.startTimeBox);
        base.FormBorderStyle = FormBorderStyle.FixedDialog;
        base.Icon = (Icon) resources.GetObject("$this.Icon");
        base.MaximizeBox = false;
        base.Name = "Window Server Quick SACL Report";
        base.StartPosition = FormStartPosition.CenterScreen;
        this.Text = "Report Query";
        ((ISupportInitialize)this.iconPictureBox).EndInit();
        base.ResumeLayout(false);
        base.PerformLayout();
    }
}
