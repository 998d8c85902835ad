using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using CRVM;
using CRVMLib;
using EllaVanLib;
using EllaVanLib.DataBase.CRVM;
using EllaVanLib.TaskScheduler;

/// <summary>
/// Picks one snapshot of a VMware server (the servers are those of the tasks, one task a server) and opens the
/// configuration overview of the server at that time.
/// </summary>
internal sealed class SnapshotPickerForm : Form
{
    public CTaskInfo TaskInfo;
    private readonly List<string> taskNames;
    private List<DateTime> snapshotDates = new List<DateTime>();
    private readonly ComboBox serverBox;
    private readonly ListBox snapshotList;

    public SnapshotPickerForm(List<string> taskNames)
    {
        this.taskNames = taskNames;
        Label lblServer = new Label { Location = new Point(12, 15), AutoSize = true, Text = "Server:" };
        serverBox = new ComboBox { Location = new Point(90, 12), Size = new Size(282, 21), DropDownStyle = ComboBoxStyle.DropDownList };
        Label lblSnapshots = new Label { Location = new Point(12, 42), AutoSize = true, Text = "Snapshots:" };
        snapshotList = new ListBox { Location = new Point(90, 42), Size = new Size(282, 134) };
        Button btnShow = new Button { Location = new Point(166, 186), Size = new Size(125, 23), Text = "Show configuration" };
        Button btnClose = new Button { Location = new Point(297, 186), Size = new Size(75, 23), Text = "Close" };
        serverBox.SelectedIndexChanged += new EventHandler(OnServerChanged);
        btnClose.Click += delegate { Close(); };
        btnShow.Click += new EventHandler(OnShowClick);

        SuspendLayout();
        Controls.AddRange(new Control[] { lblServer, serverBox, lblSnapshots, snapshotList, btnShow, btnClose });
        AcceptButton = btnShow;
        CancelButton = btnClose;
        ClientSize = new Size(384, 221);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        StartPosition = FormStartPosition.CenterScreen;
        Text = "Configuration of a snapshot";
        ResumeLayout(false);

        foreach (string taskName in taskNames)
            serverBox.Items.Add(sessioninterfaces.Shared_Methods.GetLongTaskName(taskName));
        if (taskNames.Count > 0)
            serverBox.SelectedIndex = 0;
    }

    /// <summary>Whether the server has snapshots to pick; tells the user when it has none.</summary>
    public bool IsAccepted()
    {
        if (snapshotDates.Count > 0)
            return true;
        MessageBox.Show(CScheduledTaskMaster.GetReportWarningNoSnapshots(), Resources2.GetResourceText85(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        return false;
    }

    private void OnServerChanged(object sender, EventArgs e)
    {
        TaskInfo = Program.CreateTaskInfo(taskNames[serverBox.SelectedIndex]);
        snapshotDates = SnapshotRepository.GetSnapshotDates(TaskInfo.strSavePath, TaskInfo.strDomainName);
        snapshotList.Items.Clear();
        foreach (DateTime date in snapshotDates)
            snapshotList.Items.Add(date.ToLocalTime().ToString());
        snapshotList.SelectedIndex = snapshotDates.Count - 1;
    }

    private void OnShowClick(object sender, EventArgs e)
    {
        if (snapshotList.SelectedIndex < 0)
            return;
        string folder = SnapshotRepository.GetSnapshotFolder(TaskInfo.strSavePath, AD_Utils.GetUnicName(TaskInfo.strDomainName));
        CRVMChanges changes = new CRVMChanges();
        new CRVMChangeBuilder().BuildConfigurationInfo(Path.Combine(folder, SnapshotRepository.GetSnapshotFileName(snapshotDates[snapshotList.SelectedIndex])), changes);
        Program.CurrentTaskInfo = TaskInfo;
        string report = new ReportGenerator().CreateReportText(string.Empty, string.Empty, changes);
        try
        {
            Process.Start(report);
        }
        catch (Exception ex)
        {
            Trace.TraceError("Cannot open the configuration overview {0}: {1}", report, ex.Message);
        }
    }
}
