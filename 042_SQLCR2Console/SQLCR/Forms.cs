using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using EllaVanLib;
using EllaVanLib.TaskScheduler;
using SQLCRLib;
using SQLCRLib.ServerSessions;
using SQLCRLib.ServerSessions.Version1;

/// <summary>
/// The task's settings on one page: the monitored servers, where the snapshots are kept, who gets the reports and the
/// SMTP server. Save writes them into the scheduled task's command line.
/// </summary>
internal class TaskSettingsPanel : Panel
{
    private readonly CTaskInfo task;
    private readonly TextBox txtServers = new TextBox { Multiline = true, AcceptsReturn = true, ScrollBars = ScrollBars.Vertical, Size = new Size(330, 60) };
    private readonly TextBox txtSavePath = new TextBox { Size = new Size(330, 20) };
    private readonly TextBox txtAdmins = new TextBox { Size = new Size(330, 20) };
    private readonly TextBox txtSmtpServer = new TextBox { Size = new Size(230, 20) };
    private readonly NumericUpDown numSmtpPort = new NumericUpDown { Minimum = 1, Maximum = 65535, Size = new Size(90, 20) };
    private readonly TextBox txtSmtpFrom = new TextBox { Size = new Size(330, 20) };
    private readonly CheckBox chkCsv = new CheckBox { Text = "Attach the changes as a CSV file", AutoSize = true };

    public TaskSettingsPanel(CTaskInfo task)
    {
        this.task = task;
        Size = new Size(460, 250);
        int y = 8;
        AddRow("SQL servers (one a line):", txtServers, ref y);
        AddRow("Snapshots folder:", txtSavePath, ref y);
        AddRow("Send reports to:", txtAdmins, ref y);
        AddRow("SMTP server:", txtSmtpServer, ref y);
        numSmtpPort.Location = new Point(txtSmtpServer.Right + 10, txtSmtpServer.Top);
        Controls.Add(numSmtpPort);
        AddRow("Sender address:", txtSmtpFrom, ref y);
        chkCsv.Location = new Point(120, y);
        Controls.Add(chkCsv);

        txtServers.Text = string.Join(Environment.NewLine, task.ServerList.ToArray());
        txtSavePath.Text = task.LocalSavePath;
        txtAdmins.Text = string.Join(";", (string[])task.lstAdminAddrs.ToArray(typeof(string)));
        txtSmtpServer.Text = task.strSmtpServer;
        numSmtpPort.Value = Math.Max(1, Math.Min(65535, task.nSmtpPort));
        txtSmtpFrom.Text = task.strSmtpFrom;
        chkCsv.Checked = task.AdvancedConfig.ReportResultType == ReportResultType.IN_BODY_AND_CSV;
    }

    private void AddRow(string label, Control control, ref int y)
    {
        Controls.Add(new Label { Text = label, Location = new Point(8, y + 3), Size = new Size(110, 30) });
        control.Location = new Point(120, y);
        Controls.Add(control);
        y += control.Height + 10;
    }

    /// <summary>Checks the settings and puts them into the task; false (with the reason shown) when one is missing.</summary>
    public bool Apply()
    {
        List<string> servers = new List<string>(txtServers.Lines);
        servers.RemoveAll(s => s.Trim().Length == 0);
        string error = servers.Count == 0 ? "Enter at least one SQL server." : txtSavePath.Text.Trim().Length == 0 ? "Enter the snapshots folder." : txtAdmins.Text.Trim().Length > 0 && txtSmtpServer.Text.Trim().Length == 0 ? "Enter the SMTP server that sends the reports." : null;
        if (error != null)
        {
            MessageBox.Show(error, Messages.fl(), MessageBoxButtons.OK, MessageBoxIcon.Error);
            return false;
        }
        task.ServerList = servers.ConvertAll(s => s.Trim());
        task.LocalSavePath = txtSavePath.Text.Trim();
        task.lstAdminAddrs = new ArrayList(txtAdmins.Text.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
        task.strSmtpServer = txtSmtpServer.Text.Trim();
        task.nSmtpPort = (int)numSmtpPort.Value;
        task.strSmtpFrom = txtSmtpFrom.Text.Trim();
        task.AdvancedConfig.ReportResultType = chkCsv.Checked ? ReportResultType.IN_BODY_AND_CSV : ReportResultType.IN_BODY;
        return true;
    }

    /// <summary>Writes the task's command line into the scheduled task; tells when Task Scheduler refuses it.</summary>
    public static bool SaveTask(CTaskInfo task, IWin32Window owner, string account, string password)
    {
        string error = string.Empty;
        if (CScheduledTaskMaster.SetScheduledTaskInfo(CmdLineParser.GenerateCmdLine(task), true, account, password, ref error))
            return true;
        MessageBox.Show(owner, "Cannot save the scheduled task: " + error, Messages.fl(), MessageBoxButtons.OK, MessageBoxIcon.Error);
        return false;
    }
}

/// <summary>The management form: the task's settings, its e-mail security and account, and the report viewer.</summary>
public sealed class ManagementForm : Form
{
    private readonly CTaskInfo task;
    private readonly TaskSettingsPanel settings;
    private string account = string.Empty, password = string.Empty;

    public ManagementForm(CTaskInfo task)
    {
        this.task = task;
        Text = AppInfo.nd() + " - Management";
        Icon = Messages.ea();
        ClientSize = new Size(480, 310);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        StartPosition = FormStartPosition.CenterScreen;
        settings = new TaskSettingsPanel(task) { Location = new Point(10, 10) };
        Button btnMail = new Button { Text = "E-mail...", Location = new Point(10, 275), Size = new Size(80, 23) };
        Button btnAccount = new Button { Text = "Account...", Location = new Point(96, 275), Size = new Size(80, 23) };
        Button btnReport = new Button { Text = "Reports...", Location = new Point(182, 275), Size = new Size(80, 23) };
        Button btnSave = new Button { Text = "Save", Location = new Point(308, 275), Size = new Size(75, 23) };
        Button btnClose = new Button { Text = "Close", Location = new Point(393, 275), Size = new Size(75, 23), DialogResult = DialogResult.Cancel };
        btnMail.Click += delegate { using (SettingsForm form = new SettingsForm(task)) form.ShowDialog(this); };
        btnAccount.Click += delegate { using (ScheduledTaskAccountDialog dialog = new ScheduledTaskAccountDialog()) if (dialog.ShowDialog(this) == DialogResult.OK) { account = dialog.AccountBox.Text; password = dialog.PasswordBox.Text; } };
        btnReport.Click += delegate
        {
            ReportForm form = new ReportForm(task);
            if (form.SessionKeeper != null && !form.IsDisposed)
                form.ShowDialog(this);
        };
        btnSave.Click += delegate
        {
            if (settings.Apply() && TaskSettingsPanel.SaveTask(task, this, account, password))
                Close();
        };
        btnClose.Click += delegate { Close(); };
        Controls.AddRange(new Control[] { settings, btnMail, btnAccount, btnReport, btnSave, btnClose });
        AcceptButton = btnSave;
        CancelButton = btnClose;
    }
}

/// <summary>
/// The report viewer: a server's sessions, from and to which the report of its changes is built; the report can be
/// saved to a file (HTML or CSV).
/// </summary>
public sealed class ReportForm : Form
{
    /// <summary>The sessions of the task's servers; null when the task has none to report.</summary>
    public ServerSessionKeeper SessionKeeper;
    private readonly CTaskInfo task;
    private readonly ComboBox cboServer = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(80, 10), Size = new Size(200, 21) };
    private readonly ComboBox cboFrom = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(80, 38), Size = new Size(200, 21) };
    private readonly ComboBox cboTo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(340, 38), Size = new Size(200, 21) };
    private readonly TextBox txtReport = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false, Location = new Point(10, 70), Size = new Size(620, 320) };
    private List<ServerSession> sessions = new List<ServerSession>();

    public ReportForm(CTaskInfo task)
    {
        this.task = task;
        Text = AppInfo.nd() + " - Reports";
        Icon = Messages.ea();
        ClientSize = new Size(640, 435);
        StartPosition = FormStartPosition.CenterScreen;
        Button btnShow = new Button { Text = "Show", Location = new Point(555, 37), Size = new Size(75, 23) };
        Button btnSave = new Button { Text = "Save as...", Location = new Point(470, 400), Size = new Size(75, 23) };
        Button btnClose = new Button { Text = "Close", Location = new Point(555, 400), Size = new Size(75, 23) };
        Controls.AddRange(new Control[] { new Label { Text = "Server:", Location = new Point(10, 13), AutoSize = true }, cboServer,
            new Label { Text = "From:", Location = new Point(10, 41), AutoSize = true }, cboFrom,
            new Label { Text = "To:", Location = new Point(300, 41), AutoSize = true }, cboTo, btnShow, txtReport, btnSave, btnClose });
        cboServer.SelectedIndexChanged += delegate { FillSessions(); };
        btnShow.Click += delegate { ShowReport(); };
        btnSave.Click += delegate { SaveReport(); };
        btnClose.Click += delegate { Close(); };
        CancelButton = btnClose;

        foreach (string server in SqlSnapshotFunction.GetAvailableSnapshotServer(task.LocalSavePath, task.strManagmentObjectName))
            cboServer.Items.Add(server);
        if (cboServer.Items.Count == 0)
        {
            MessageBox.Show(CScheduledTaskMaster.GetReportWarningNoSnapshots(), Messages.ib(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            Close();
            return;
        }
        SessionKeeper = new ServerSessionKeeper(task.LocalSavePath, task.strManagmentObjectName, Globals.Edition);
        cboServer.SelectedIndex = 0;
    }

    private void FillSessions()
    {
        sessions = SessionKeeper.Get(cboServer.Text);
        cboFrom.Items.Clear();
        cboTo.Items.Clear();
        foreach (ServerSession session in sessions)
        {
            cboFrom.Items.Add(session.StartTime.ToLocalTime());
            cboTo.Items.Add(session.StartTime.ToLocalTime());
        }
        if (sessions.Count > 0)
        {
            cboFrom.SelectedIndex = Math.Max(0, sessions.Count - 2);
            cboTo.SelectedIndex = sessions.Count - 1;
        }
    }

    private ReportSettings GetSettings()
    {
        ReportSettings settings = new ReportSettings();
        settings.SetTarget(OutputFormat.File);
        settings.SetServerName(cboServer.Text);
        settings.SetReportName(task.strManagmentObjectName);
        settings.SetDomainName(task.LocalSavePath);
        settings.SetEdition(Globals.Edition);
        settings.SetStartTime(sessions[cboFrom.SelectedIndex].StartTime.ToLocalTime());
        settings.SetEndTime(sessions[cboTo.SelectedIndex].StartTime.ToLocalTime());
        return settings;
    }

    private void ShowReport()
    {
        if (cboFrom.SelectedIndex < 0 || cboTo.SelectedIndex <= cboFrom.SelectedIndex)
        {
            MessageBox.Show(Messages.em() + Messages.eo(), Messages.fl(), MessageBoxButtons.OK, MessageBoxIcon.Error);
            return;
        }
        string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".html");
        new ReportExporter().SaveReport(file, GetSettings());
        txtReport.Text = File.Exists(file) ? File.ReadAllText(file).Replace("<br>", Environment.NewLine).Replace("</tr>", "</tr>" + Environment.NewLine) : Messages.NoChangesFound();
        if (File.Exists(file))
            File.Delete(file);
    }

    private void SaveReport()
    {
        if (cboFrom.SelectedIndex < 0 || cboTo.SelectedIndex <= cboFrom.SelectedIndex)
            return;
        using (SaveFileDialog dialog = new SaveFileDialog { Filter = "HTML (*.html)|*.html|CSV (*.csv)|*.csv" })
        {
            if (dialog.ShowDialog(this) != DialogResult.OK)
                return;
            ReportSettings settings = GetSettings();
            settings.SetResultType(dialog.FilterIndex == 2 ? ReportResultType.Csv : ReportResultType.Txt);
            new ReportExporter().SaveReport(dialog.FileName, settings);
        }
    }
}

/// <summary>The setup wizard: the task's settings, then its e-mail security, then the scheduled task is saved.</summary>
public sealed class WizardForm : Form
{
    private readonly CTaskInfo task = new CTaskInfo();
    private readonly TaskSettingsPanel settings;

    public WizardForm()
    {
        task.DefaultLoad();
        CmdLineParser.ParseParams(CScheduledTaskMaster.GetCmdLineParameters(), ref task);
        Text = AppInfo.nd() + " - Setup";
        Icon = Messages.ea();
        ClientSize = new Size(480, 330);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        StartPosition = FormStartPosition.CenterScreen;
        Label intro = new Label { Text = "Set up the SQL servers to monitor and how their changes are reported.", Location = new Point(10, 10), Size = new Size(460, 20) };
        settings = new TaskSettingsPanel(task) { Location = new Point(10, 35) };
        Button btnFinish = new Button { Text = "Finish", Location = new Point(308, 295), Size = new Size(75, 23) };
        Button btnCancel = new Button { Text = "Cancel", Location = new Point(393, 295), Size = new Size(75, 23) };
        btnFinish.Click += delegate
        {
            if (!settings.Apply())
                return;
            using (SettingsForm mail = new SettingsForm(task))
                mail.ShowDialog(this);
            if (TaskSettingsPanel.SaveTask(task, this, string.Empty, string.Empty))
                Close();
        };
        btnCancel.Click += delegate { Close(); };
        Controls.AddRange(new Control[] { intro, settings, btnFinish, btnCancel });
        AcceptButton = btnFinish;
        CancelButton = btnCancel;
    }
}
