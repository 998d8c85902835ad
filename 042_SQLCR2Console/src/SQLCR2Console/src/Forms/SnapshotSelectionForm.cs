/*
 * Lets the user pick a server that has stored snapshots, then two of its sessions, and runs a
 * report over every session between them. The constructor fills the server list; selecting a
 * server fires SelectedIndexChanged, which fills both session lists from the ServerSessionKeeper.
 * If either list can't be filled, the form warns and closes. The run handler checks the database
 * version, takes the inclusive range of sessions between the two picks and passes it to
 * ReportRunner with the chosen content type, then reports abort or success. Other handlers open
 * database configuration, links and the About dialog.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;

using SQLCRLib;
using SQLCRLib.ServerSessions;
using SQLCRLib.ServerSessions.Version1;

using EllaVanLib;
using EllaVanLib.TaskScheduler;

public sealed partial class SnapshotSelectionForm : Form
{
    /// <summary>
    /// All setup runs in one try block, and any exception shows an error message and closes the
    /// form.
    /// </summary>
    public SnapshotSelectionForm(CTaskInfo task)
    {
        IntPtr ptr;

        try
        {
            InitializeComponent();

            #region Runtime property initialization

            this.TaskInfo = task;

            // The keeper is built from the task's save path, management object name and edition,
            // and both SetServerSessions and btnRun_Click read sessions from it.
            this._sessionKeeper = new ServerSessionKeeper(this.TaskInfo.LocalSavePath, this.TaskInfo.strManagmentObjectName, Globals.Edition);

            #endregion

            // Reading Handle forces the window handle to exist so the system menu can be extended
            // before the form is shown.
            ptr = this.Handle;

            About.AppendSystemMenu(ptr.ToInt32());

            // In the full version, the about text, the TCP/IP link and its message are hidden.
            if (Globals.m_bFullVersion)
            {
                this.lblAboutText.Visible = false;
                this.useTCPIP.Visible = false;
                this.lblUsingTcpipProtocolMessage.Visible = false;
            }

            this.AcceptButton = this.UpdateGeneration;
            this.CancelButton = this.btnClose;

            this.pictureBox1.Image = Messages.ea().ToBitmap();

            // The first include type maps to ReportContentType.Permissions in btnRun_Click.
            this.cboIncludeType.SelectedIndex = 0;

            // If no server has more than one snapshot, the form warns and closes.
            if (!SetSnapShotNames())
                if (this.list.Count == 0)
                {
                    string rmsg = EllaVanLib.TaskScheduler.CScheduledTaskMaster.GetReportWarningNoSnapshots();
                    
                    MessageBox.Show(rmsg, Messages.ib(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    
                    this.Close();
                    
                    return;
                }

            // SetSnapShotNames has already run this through the SelectedIndexChanged event; it is
            // called again here to get its result.
            if (!SetServerSessions())
            {
                string rmsg = EllaVanLib.TaskScheduler.CScheduledTaskMaster.GetReportWarningNoSnapshots();
                
                MessageBox.Show(rmsg, Messages.ib(), MessageBoxButtons.OK, MessageBoxIcon.Warning );
                
                this.Close();
                
                return;
            }

            // The update check starts only after both lists are filled.
            EllaVanLib.Updater mon = new Updater(About.title, About.productCode, About.version, Launcher.ProductName);
            mon.StartUpdate(Launcher.License, Launcher.IsEmbeddedMode);
        }
        catch (Exception )
        {
            MessageBox.Show(Messages.en(), AppInfo.nd(), MessageBoxButtons.OK, MessageBoxIcon.Error);
            this.Close();
        }
    }

    #region Server sessions

    /// <summary>
    /// Two or more sessions are needed. Both combos list every session start time in local time and
    /// preselect the last two. For example, 5 sessions select indices 3 and 4. With fewer than two
    /// sessions, both lists stay empty and the result is false.
    /// </summary>
    bool SetServerSessions()
    {
        bool result = true;

        List<ServerSession> sessions = this._sessionKeeper.Get( this.cboSnapShotName.Text );

        cboFirstSnapshot.Items.Clear();
        cboSecondSnapshot.Items.Clear();

        if (sessions.Count >= 2)
        {
            foreach (var session in sessions)
            {
                this.cboFirstSnapshot.Items.Add( session.StartTime.ToLocalTime() );
                this.cboSecondSnapshot.Items.Add( session.StartTime.ToLocalTime() );
            }

            this.cboFirstSnapshot.SelectedIndex = sessions.Count - 2;
            this.cboSecondSnapshot.SelectedIndex = sessions.Count - 1;
            
        }
        else
        {
            result = false;
        }

        return result;
    }

    #endregion

    #region Set snapshot names

    /// <summary>
    /// Fills the snapshot name list with the servers that have more than one snapshot.
    /// Returns <value>true</value> if at least one such server exists, otherwise returns <value>false</value>.
    /// </summary>
    bool SetSnapShotNames()
    {
        // Candidate servers come from the management object named by Launcher, but snapshots are
        // counted under the task's management object name.
        List<string> snapShotDisplayNames = new List<string>( SQLCRLib.SqlSnapshotFunction.GetAvailableSnapshotServer(this.TaskInfo.LocalSavePath, Launcher.GetManagementObjectName()) );
        
        this.list = new List<string>();

        this.cboSnapShotName.Items.Clear();

        for (int i = 0; i < snapShotDisplayNames.Count; i++)
        {
            // A server with exactly one snapshot is left out, and the combo and list stay in step.
            if (SqlSnapshotFunction.GetAvailableSnapshotsByMO(TaskInfo.LocalSavePath, TaskInfo.strManagmentObjectName, snapShotDisplayNames[i]).Count > 1)
            {
                this.cboSnapShotName.Items.Add(snapShotDisplayNames[i]);
                this.list.Add(snapShotDisplayNames[i]);
            }
        }

        // Setting SelectedIndex to 0 fires cboSnapShotName_SelectedIndexChanged, which fills the
        // session combos.
        if (this.cboSnapShotName.Items.Count > 0)
        {
            this.cboSnapShotName.SelectedIndex = 0;
            return true;
        }
        else
            return false;
    }


    #endregion                        
    
    #region Button event handlers

    private void btnRun_Click(object sender, EventArgs e)
    {
        // The first pick must come strictly before the second, so equal or reversed indices are
        // refused.
        if (cboFirstSnapshot.SelectedIndex >= cboSecondSnapshot.SelectedIndex)
        {
            MessageBox.Show(Messages.em() + Messages.eo(), AppInfo.nd(), MessageBoxButtons.OK, MessageBoxIcon.Error);
            return;
        }

        int snapShotAIndex = cboFirstSnapshot.SelectedIndex;
        int snapShotBIndex = cboSecondSnapshot.SelectedIndex;

        // The database name is the job name, a separator string and the management object name;
        // btnCancel_Click builds the same name.
        bool bCompatible = DB_Utils.CheckDBVersionBeforeSaveProductChanges ( AppInfo.ml(), Launcher.JobName + StringTable.LookupString(484538820) + Launcher.GetManagementObjectName(), Launcher.SessionRetryLimit);
        if ( bCompatible )
        {
            Cursor preCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;

            var form = new SessionReportSaver();

            try
            {
                List<ServerSession> sessions = this._sessionKeeper.Get( this.cboSnapShotName.Text );
                int firstIndex = Math.Min ( snapShotAIndex, snapShotBIndex);
                int lastIndex = Math.Max ( snapShotAIndex, snapShotBIndex);
                // The range includes both ends. For picks 1 and 3, the range starts at 1 with
                // count 3-1+1=3 and holds sessions 1, 2 and 3.
                List<ServerSession> intervalSessions = sessions.GetRange( firstIndex, lastIndex - firstIndex + 1 );
                ReportRunner.Run(form, intervalSessions, this.TaskInfo, this.cboSnapShotName.Text, this.cboIncludeType.SelectedIndex == 0 ? ReportContentType .Permissions : ReportContentType .PermissionsAccountsCustomFields);

                // Aborting the saver or cancelling the progress bar both give the same message.
                if (form.IsAborted() || form.ProgressBar.doCancel)
                    MessageBox.Show(Messages.fp(), AppInfo.nd(), MessageBoxButtons.OK, MessageBoxIcon.Information);                            
                else
                    MessageBox.Show(Messages.ei(), AppInfo.nd(), MessageBoxButtons.OK, MessageBoxIcon.Information);                            
            }
            catch (Exception ex)
            {
                // Exceptions are only traced, and the user sees no message.
                System.Diagnostics.Trace.TraceInformation(StringTable.LookupString(484535727) + ex.ToString());
            }
        
            // The cursor is restored whether or not the report threw.
            Cursor.Current = preCursor;

        }
        else
        {
            // When the check names an incompatible database, that name is added to the warning.
            if (!string.IsNullOrEmpty ( DB_Utils.UncompatibleDB ))
                MessageBox.Show( Messages.fp() + StringTable.LookupString(484535756) + DB_Utils.UncompatibleDB, LocalizedStrings.LocalizedText30(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            else
            {
                MessageBox.Show(Messages.fp(), LocalizedStrings.LocalizedText30(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
    }

    /// <summary>
    /// This opens database configuration for the same connection string and database name as the
    /// run check, with the retry limit as purge setting and the timeout limit as size limit.
    /// </summary>
    private void btnCancel_Click(object sender, EventArgs e)
    {
        string connStr = AppInfo.ml();
        string strDB = Launcher.JobName + StringTable.LookupString(484538820) + Launcher.GetManagementObjectName();
        bool migrated = false;
        int purgeAfter = Launcher.SessionRetryLimit;
        int maxDBSizeMB = Launcher.SessionTimeoutLimit;

        DB_Utils.ConfigureDB(connStr, strDB, migrated, purgeAfter, maxDBSizeMB, this.Owner, true);
    }

    /// <summary>
    /// Any failure to start the process is ignored.
    /// </summary>
    private void useTCPIP_Click(object sender, EventArgs e)
    {
        this.useTCPIP.LinkVisited = true;
        try { Process.Start(StringTable.LookupString(484539920)); }
        catch { }
    }

    private void btnClose_Click(object sender, EventArgs e)
    {
        Close();
    }

    #endregion

    /// <summary>
    /// The base handling runs first. A WM_SYSCOMMAND (0x112) message with WParam 775 then opens the
    /// About dialog, and any exception is swallowed.
    /// </summary>
    protected override void WndProc(ref System.Windows.Forms.Message message)
    {
        try
        {
            base.WndProc(ref message);

            if (message.Msg == 0x112)
            {
                IntPtr ptrWideCode = message.WParam;

                if (ptrWideCode.ToInt32() == 775)
                {
                    // Show the about dialog
                    About.Show();
                }
            }
        }
        catch (Exception ) { }
    }

    /// <summary>
    /// The target is the same string shown as this link's text, and start failures are ignored.
    /// </summary>
    private void linkLabel2_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        this.linkLabel2.LinkVisited = true;

        try
        {
            Process.Start(StringTable.LookupString(484539993));
        }
        catch
        {
        }
    }

    /// <summary>
    /// Each new server choice rebuilds both session lists and resets their selection.
    /// </summary>
    private void cboSnapShotName_SelectedIndexChanged(object sender, EventArgs e)
    {
        this.SetServerSessions();
    }
}
