/*
 * Holds three helpers. ItemSet compares two semicolon-separated item lists. SettingsForm edits the
 * SMTP authentication and SSL options of a CTaskInfo: it decodes the stored password when it opens
 * and encodes it again on OK. ReportExporter loads a report's server sessions and keeps those
 * inside a time window. It then builds a change report between the first and last snapshot of
 * those sessions and writes the result as text or CSV. SaveReport must drive ExportReportBody,
 * because that call fills the setting and rt fields that SaveReport then reads.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using System.Collections;
using sessioninterfaces;
using System.Collections.Generic;
using SQLCRLib.ServerSessions.Version1;
using EllaVanLib;
using System.Xml.Serialization;
using SQLCRLib.ServerSessions;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Drawing;
using SQLCRLib.ReportBuilding;
using System.Text;
using SQLCRLib;


internal sealed class ItemSet
{
    /// <summary>
    /// Appends to added each key of this set that other lacks, and sets every key other shares to
    /// 1, so the call changes other. Then each entry of other whose value text equals
    /// I18n._184521574 is appended to removed. For example, this "a;b" against other "b;c" gives
    /// added "a" and marks b in other. The result is true only when nothing was added or removed.
    /// </summary>
    public bool MergeInto(ItemSet other, ref string added, ref string removed, ref bool changed)
    {
        bool equal = true;
        // changed ends up true whenever either set holds more than one item, whatever the
        // comparison finds.
        changed = (Items.Count > 1 || other.Items.Count > 1);
        foreach (DictionaryEntry de in Items)
        {
            string item = de.Key.ToString();
            if (!other.Items.Contains(item))
            {
                added += item + ";";
                equal = false;
            }
            else
            {
                other.Items[item] = 1;
            }
        }
        
        foreach (DictionaryEntry de in other.Items)
        {
            if (de.Value.ToString() == I18n._184521574)
            {
                removed += de.Key.ToString() + ";";
                equal = false;
            }
        }

        // Drops the trailing ';' left by the loops. Because the existing text is appended to, this
        // also trims a caller's own trailing separator.
        if (added.Length > 0)
            added = added.Remove(added.Length - 1);

        if (removed.Length > 0)
            removed = removed.Remove(removed.Length - 1);

        return equal;
    }

    /// <summary>
    /// Splits on ';' and skips empty pieces, so "a;;b;" yields keys a and b, each with value 0. A
    /// repeated item becomes a single key.
    /// </summary>
    public ItemSet(string label, string items)
    {
        this.Label = label;
        this.RawItems = items;
        
        Items = new Hashtable();
        foreach (string item in items.Split(';'))
        {
            if (item.Length > 0)
                Items[item] = 0;
        }
    }
    public string Label;
    public string RawItems;
    public Hashtable Items;
    public bool IsChanged = false;
}

#region SettingsForm

public sealed class SettingsForm : System.Windows.Forms.Form
{
    private CTaskInfo _task;

	private System.Windows.Forms.CheckBox chkAuth;
	private System.Windows.Forms.MaskedTextBox txtPassword;
	private System.Windows.Forms.Label label4;
	private System.Windows.Forms.MaskedTextBox txtLogin;
	private System.Windows.Forms.Label label3;
	private System.Windows.Forms.CheckBox chkUseSsl;
    private System.Windows.Forms.PictureBox pb;
    private System.Windows.Forms.Label lblDesc;
    private System.Windows.Forms.Button btnOK;
    private System.Windows.Forms.Button btnCancel;
    private System.Windows.Forms.CheckBox chkUseSSLImplicit;
    private EllaVanLib.Controls.HelpIcon hpUseSslImplicit;
    /// <summary>
    /// Working copies of the task's SMTP options. They are loaded in the constructor and written
    /// back, along with the task, only by btnOK_Click.
    /// </summary>
    private bool _smtp_auth=false;
    private bool _smtp_ssl=false;
    private bool _smtp_ssl_implicit=false;
    private string _smtp_uname = String.Empty;
    private string _smtp_pass = String.Empty;
  

    public bool GetSmtpAuth(){return _smtp_auth;}
    public void SetSmtpAuth(bool value){_smtp_auth=value;}

    public bool GetUseSsl(){return _smtp_ssl;}
    public void SetUseSsl(bool value){_smtp_ssl=value;}

    public bool GetImplicitSsl(){return _smtp_ssl_implicit;}
    public void SetImplicitSsl(bool value){_smtp_ssl_implicit=value;}

    public string GetUserName(){return _smtp_uname;}
    public void SetUserName(string value){_smtp_uname=value;}

    public string GetPassword(){return _smtp_pass;}
    public void SetPassword(string value){_smtp_pass=value;}

	private System.ComponentModel.IContainer components = null;

	public SettingsForm(CTaskInfo ti)
	{
        _task = ti;
        _smtp_auth = ti.SmtpAuth; 
        _smtp_uname = ti.SmtpUserName; 
        // The task keeps the password encoded, so it is decoded here for display and encoded again
        // in btnOK_Click.
        _smtp_pass = AD_Utils.DecodeString(ti.SmtpPass);
        _smtp_ssl = ti.SmtpUseSSL;
        _smtp_ssl_implicit = ti.UseSSLImplicit;

		InitializeComponent();
        this.pb.Image = Messages.ea().ToBitmap();
        this.InitPresenter();
	}

	private void InitPresenter()
	{
		this.chkAuth.Checked=_smtp_auth;
        this.txtLogin.Text=_smtp_uname;
        this.txtPassword.Text=_smtp_pass;
        this.chkUseSsl.Checked=_smtp_ssl;
        // The implicit SSL option only makes sense with SSL, so it stays disabled until chkUseSsl
        // is checked. chkSSL_CheckedChanged keeps this in step.
        this.chkUseSSLImplicit.Enabled = _smtp_ssl;
        this.chkUseSSLImplicit.Checked = _smtp_ssl_implicit;
        EnableAuthControls(this.chkAuth.Checked);
	}

	/// <summary>
	/// Closes without touching _task, which leaves the task's settings as they were.
	/// </summary>
	private void OnCancelclick(object sender, System.EventArgs e)
	{
		this.Close();
	}

	/// <summary>
	/// Only checked when authentication is on. A login or password made only of spaces counts as
	/// empty and is rejected, and focus moves to that field.
	/// </summary>
	private bool ValidateForm()
	{
		if(this.chkAuth.Checked)
		{
			if(this.txtLogin.Text.Trim().Length==0)
			{
				ShowError(LocalizedStrings.LocalizedText17());
				txtLogin.Focus();
				return false;
			}
			if(this.txtPassword.Text.Trim().Length==0)
			{
				ShowError(LocalizedStrings.LocalizedText18());
				txtPassword.Focus();
				return false;
			}
		}
		
		return true;
	}

	private void ShowError(string text)
	{
       string texttmp=text;
       MessageBox.Show(texttmp,Messages.fl(),MessageBoxButtons.OK,MessageBoxIcon.Error);
	}

    private void ShowWarning(string text)
    {
        string texttmp=text;
        MessageBox.Show(texttmp,Messages.ib(),MessageBoxButtons.OK,MessageBoxIcon.Warning);
    }

	private void EnableAuthControls(bool enabled)
	{
		txtLogin.Enabled=enabled;
		txtPassword.Enabled=enabled;	
		label3.Enabled=enabled;
		label4.Enabled=enabled;
	}

	protected override void Dispose( bool disposing )
	{
		if( disposing )
		{
			if (components != null) 
			{
				components.Dispose();
			}
		}
		base.Dispose( disposing );
	}

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingsForm));
        this.chkAuth = new System.Windows.Forms.CheckBox();
        this.txtPassword = new System.Windows.Forms.MaskedTextBox();
        this.label4 = new System.Windows.Forms.Label();
        this.txtLogin = new System.Windows.Forms.MaskedTextBox();
        this.label3 = new System.Windows.Forms.Label();
        this.chkUseSsl = new System.Windows.Forms.CheckBox();
        this.pb = new System.Windows.Forms.PictureBox();
        this.lblDesc = new System.Windows.Forms.Label();
        this.btnOK = new System.Windows.Forms.Button();
        this.btnCancel = new System.Windows.Forms.Button();
        this.chkUseSSLImplicit = new System.Windows.Forms.CheckBox();
        this.hpUseSslImplicit = new EllaVanLib.Controls.HelpIcon();
        ((System.ComponentModel.ISupportInitialize)(this.pb)).BeginInit();
        this.SuspendLayout();
        // 
        // chkAuth
        // 
        this.chkAuth.AutoSize = true;
        this.chkAuth.Location = new System.Drawing.Point(12, 50);
        this.chkAuth.Name = "chkAuth";
        this.chkAuth.Size = new System.Drawing.Size(148, 17);
        this.chkAuth.TabIndex = 35;
        this.chkAuth.Text = "SMTP server requires<h-control:auth> authentication";
        this.chkAuth.UseVisualStyleBackColor = true;
        this.chkAuth.CheckedChanged += new System.EventHandler(this.chkAuth_CheckedChanged);
        // 
        // txtPassword
        // 
        this.txtPassword.Enabled = false;
        this.txtPassword.Location = new System.Drawing.Point(95, 99);
        this.txtPassword.Name = "txtPassword";
        this.txtPassword.Size = new System.Drawing.Size(238, 20);
        this.txtPassword.TabIndex = 39;
        this.txtPassword.UseSystemPasswordChar = true;
        // 
        // label4
        // 
        this.label4.AutoSize = true;
        this.label4.Location = new System.Drawing.Point(28, 102);
        this.label4.Name = "label4";
        this.label4.Size = new System.Drawing.Size(56, 13);
        this.label4.TabIndex = 38;
        this.label4.Text = "Password";
        // 
        // txtLogin
        // 
        this.txtLogin.Enabled = false;
        this.txtLogin.Location = new System.Drawing.Point(95, 73);
        this.txtLogin.Name = "txtLogin";
        this.txtLogin.Size = new System.Drawing.Size(238, 20);
        this.txtLogin.TabIndex = 37;
        // 
        // label3
        // 
        this.label3.AutoSize = true;
        this.label3.Location = new System.Drawing.Point(28, 76);
        this.label3.Name = "label3";
        this.label3.Size = new System.Drawing.Size(61, 13);
        this.label3.TabIndex = 36;
        this.label3.Text = "User name";
        // 
        // chkUseSsl
        // 
        this.chkUseSsl.AutoSize = true;
        this.chkUseSsl.Location = new System.Drawing.Point(12, 125);
        this.chkUseSsl.Name = "chkUseSsl";
        this.chkUseSsl.Size = new System.Drawing.Size(288, 17);
        this.chkUseSsl.TabIndex = 40;
        this.chkUseSsl.Text = "SMTP server requires a secure connection (SSL)";
        this.chkUseSsl.UseVisualStyleBackColor = true;
        this.chkUseSsl.CheckedChanged += new System.EventHandler(this.chkSSL_CheckedChanged);
        // 
        // pb
        // 
        this.pb.BackColor = System.Drawing.SystemColors.Control;
        this.pb.Location = new System.Drawing.Point(12, 12);
        this.pb.Name = "pb";
        this.pb.Size = new System.Drawing.Size(32, 32);
        this.pb.TabIndex = 43;
        this.pb.TabStop = false;
        // 
        // lblDesc
        // 
        this.lblDesc.Location = new System.Drawing.Point(50, 13);
        this.lblDesc.Name = "lblDesc";
        this.lblDesc.Size = new System.Drawing.Size(283, 31);
        this.lblDesc.TabIndex = 32;
        this.lblDesc.Text = LongProcess.str18453311;
        // 
        // btnOK
        // 
        this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.btnOK.Location = new System.Drawing.Point(179, 174);
        this.btnOK.Name = "btnOK";
        this.btnOK.Size = new System.Drawing.Size(75, 23);
        this.btnOK.TabIndex = 41;
        this.btnOK.Text = "OK";
        this.btnOK.UseVisualStyleBackColor = true;
        this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
        // 
        // btnCancel
        // 
        this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.btnCancel.Location = new System.Drawing.Point(260, 174);
        this.btnCancel.Name = "btnCancel";
        this.btnCancel.Size = new System.Drawing.Size(75, 23);
        this.btnCancel.TabIndex = 42;
        this.btnCancel.Text = "Cancel";
        this.btnCancel.UseVisualStyleBackColor = true;
        this.btnCancel.Click += new System.EventHandler(this.OnCancelclick);
        // 
        // chkUseSSLImplicit
        // 
        this.chkUseSSLImplicit.AutoSize = true;
        this.chkUseSSLImplicit.Location = new System.Drawing.Point(31, 148);
        this.chkUseSSLImplicit.Name = "chkUseSSLImplicit";
        this.chkUseSSLImplicit.Size = new System.Drawing.Size(188, 17);
        this.chkUseSSLImplicit.TabIndex = 44;
        this.chkUseSSLImplicit.Text = "Implicit SSL (e.g. SMTP over port 465)";
        this.chkUseSSLImplicit.UseVisualStyleBackColor = true;
        // 
        // hpUseSslImplicit
        // 
        this.hpUseSslImplicit.Image = ((System.Drawing.Image)(resources.GetObject("hpUseSslImplicit.Image")));
        this.hpUseSslImplicit.Location = new System.Drawing.Point(225, 148);
        this.hpUseSslImplicit.Name = "hpUseSslImplicit";
        this.hpUseSslImplicit.Size = new System.Drawing.Size(16, 16);
        this.hpUseSslImplicit.TabIndex = 45;
        this.hpUseSslImplicit.ToolTipText = resources.GetString("hpUseSslImplicit.ToolTipText");
        // 
        // SettingsForm
        // 
        this.AcceptButton = this.btnOK;
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.AutoSize = true;
        this.CancelButton = this.btnCancel;
        this.ClientSize = new System.Drawing.Size(342, 207);
        this.Controls.Add(this.hpUseSslImplicit);
        this.Controls.Add(this.chkUseSSLImplicit);
        this.Controls.Add(this.chkUseSsl);
        this.Controls.Add(this.txtPassword);
        this.Controls.Add(this.label4);
        this.Controls.Add(this.txtLogin);
        this.Controls.Add(this.label3);
        this.Controls.Add(this.chkAuth);
        this.Controls.Add(this.pb);
        this.Controls.Add(this.lblDesc);
        this.Controls.Add(this.btnOK);
        this.Controls.Add(this.btnCancel);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "SmtpSettingsForm";
        this.ShowInTaskbar = false;
        this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.Text = "E-mail notification parameters";
        ((System.ComponentModel.ISupportInitialize)(this.pb)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();
    }
    #endregion

    /// <summary>
    /// Writes nothing and keeps the form open when validation fails. When authentication is off,
    /// the user name and password are not written, so the task keeps its earlier credentials.
    /// </summary>
    private void btnOK_Click(object sender, System.EventArgs e)
    {
        if (ValidateForm())
        {
            this._task.SmtpAuth = _smtp_auth = this.chkAuth.Checked;
            if (this.chkAuth.Checked)
            {
                this._task.SmtpUserName = _smtp_uname = this.txtLogin.Text;
                this._task.SmtpPass = _smtp_pass = AD_Utils.EncodeString(txtPassword.Text);
            }
            this._task.SmtpUseSSL = _smtp_ssl = chkUseSsl.Checked;
            this._task.UseSSLImplicit = _smtp_ssl_implicit = chkUseSSLImplicit.Checked;
            this.Close();
        }
    }

    private void chkSSL_CheckedChanged(object sender, EventArgs e)
    {
        this.chkUseSSLImplicit.Enabled = chkUseSsl.Checked;
    }

    private void chkAuth_CheckedChanged(object sender, EventArgs e)
    {
        this.EnableAuthControls(this.chkAuth.Checked);
    }
}

#endregion

#region ReportExporter

internal sealed class ReportExporter
{
    /// <summary>
    /// setting holds the text-mode report body. rt is the builder from the last ExportReportBody
    /// that found at least two snapshots. SaveReport reads both after export.
    /// </summary>
    StringBuilder setting = null;
    ChangeReportBuilder rt = null;

    public ReportExporter()
    {
    }

    /// <summary>
    /// Ensures the target folder and its parent exist, and opens a CsvBuilder on the file only for
    /// CSV output. Returns false when no report builder exists or it was stopped. Otherwise it
    /// writes or finishes the output and returns true.
    /// </summary>
    internal bool SaveReport(string filename, ReportSettings rb)
    {
        FileInfo fi = new FileInfo(filename);

        if (!fi.Directory.Exists)
        {
            if (!fi.Directory.Parent.Exists)
                fi.Directory.Parent.Create();
            fi.Directory.Create();
        }

        CsvBuilder _csv =  rb.GetResultType() == ReportResultType.Csv? new CsvBuilder(filename) : null;
        ExportReportBody(rb, _csv);

        if (rt == null || rt.IsStopped())
            return false;

        if (rb.GetResultType() == ReportResultType.Txt)
        {
            using (StreamWriter file = new StreamWriter(filename))
            {
                // Text output is the assembled body with every occurrence of I18n._184523803
                // removed.
                file.Write(setting.ToString().Replace(I18n._184523803, string.Empty));
            }
        }
        else
        {
            // For CSV the rows were written by ChangeReportBuilder through CsvWriter. Disposing
            // the builder here ends that output.
            if (_csv != null)
                _csv.Dispose();
        }

        return true;
    }

    private void ExportReportBody(ReportSettings rb, CsvBuilder _csv)
    {
        setting = new StringBuilder();

        // Any target other than the default OutputFormat value switches to all-changes mode. That
        // mode uses the range dates and a direct build instead of TaskLauncher.
        bool AllChangesMode = rb.GetTarget() != default(OutputFormat);

        // Get sesions for this report
        ServerSessionKeeper _sessionKeeper = new ServerSessionKeeper(rb.GetDomainName(), rb.GetReportName(), rb.GetEdition());
        List<ServerSession> sessions = _sessionKeeper.Get(rb.GetServerName());

        // Sessions outside the report's start and end times are dropped before snapshots are
        // gathered.
        sessions = ServerSessionFunctions.CutSessionsByTime(sessions, rb.GetStartTime(), rb.GetEndTime());

        List<String> snapshots = GetSnapshots(rb, sessions);

        // A change report needs two snapshots to compare. With fewer, it returns without creating
        // rt or writing the body.
        if (snapshots.Count < 2)
            return;

        // Compares the earliest and latest snapshot; any snapshots in between are not passed to
        // the constructor.
        rt = new ChangeReportBuilder(snapshots[0], snapshots[snapshots.Count - 1]);
        rt.SetUsesTraceFiles(true);
        rt.SetServerName(rb.GetServerName());
        rt.CsvWriter = _csv;
        rt.ContentType = rb.GetContentType();

        if (!AllChangesMode)
            TaskLauncher.RunWithProgress(rt, sessions);
        else
        {
            rt.FromDate = rb.GetRangeStart();
            rt.ToDate = rb.GetRangeEnd();
            // This flag is a static on ProgressBarF and is set before the progress bar instance is
            // created.
            ProgressBarF.ExportToSharedMemory_Progress = true;
            rt.ProgressBar = new ProgressBarF();

            rt.BuildReport(sessions);
        }

        Trace.TraceInformation("Exporting to HTML...");

        // The title and HTML wrapper are built only for non-CSV output. With a date range in
        // all-changes mode the range dates are shown; otherwise the start and end times are shown,
        // and the server name is added in either all-changes case.
        if (_csv == null)
        {
            string ttl = String.Empty;
            if (AllChangesMode && rb.HasDateRange())
                ttl = Messages.hl() + rb.GetRangeStart().ToLocalTime()
                    + LongStrings.strPhrase412 + rb.GetRangeEnd().ToLocalTime() + LongStrings.strPhrase453 + rb.GetServerName();
            else if (AllChangesMode)
            {
                ttl = Messages.hl() +
                    rb.GetStartTime().ToLocalTime() + LongStrings.strPhrase412 +
                    rb.GetEndTime().ToLocalTime() + LongStrings.strPhrase453 +
                    rb.GetServerName();
            }
            else
                ttl = Messages.hl() + rb.GetStartTime().ToLocalTime()
                    + LongStrings.strPhrase412 + rb.GetEndTime().ToLocalTime();

            setting.Append(String.Format(Messages.hh(), ttl));
            setting.Append(rt.BuildReportText());
            setting.Append(Messages.hg());
        }
    }

    /// <summary>
    /// Turns the snapshot names returned for the sessions into full paths under the server's
    /// session folder. It changes the returned list in place and keeps session order, which
    /// ExportReportBody relies on for first and last.
    /// </summary>
    private List<string> GetSnapshots(ReportSettings rb, List<ServerSession> sessions)
    {
        List<String> FullPathesToSnapshots = ServerSessionFunctions.GetSnapshotsBySessions(sessions);

        string FullPathToSnapshots = ServerSessionFunctions.GetServerSessionDir(
            rb.GetDomainName(), rb.GetReportName(), rb.GetServerName(), rb.GetEdition());

        for (int i = 0; i < FullPathesToSnapshots.Count; i++)
        {
            FullPathesToSnapshots[i] = Path.Combine(FullPathToSnapshots, FullPathesToSnapshots[i]);
        }

        return FullPathesToSnapshots;
    }
}

#endregion
