/*
 * A Windows Forms dialog for a scheduled reporting task. It copies a CRVMLib.CTaskInfo into its
 * controls, checks the input when OK is pressed and writes the values back into that same object.
 * It then asks for an account and hands the job to CScheduledTaskMaster, renaming any existing job
 * first. The task checkbox drives which controls are enabled through SetControlsEnabled, and
 * Program.IsFullVersion gates the history and database options. Address lists are joined with
 * AddressSeparator for display and split on its characters when saved.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Windows.Forms;
using EllaVanLib;
using EllaVanLib.TaskScheduler;
using sessioninterfaces;
using EllaVan.NMCSynchronizationClass;
using Process = System.Diagnostics.Process;
using Path = System.IO.Path;

public sealed class SettingsForm : Form
{
	#region Private Member Fields

	private const int WM_SYSCOMMAND = 0x0112;
	/// <summary>
	/// Compared with the WParam of WM_SYSCOMMAND in WndProc; a match opens the About window.
	/// </summary>
	private const int ABOUT_MENU_ID = 775;

	private System.Windows.Forms.Button btnAccept;
	private System.Windows.Forms.Button btnCancel;
	private System.Windows.Forms.Button btnSchedule;
	private System.Windows.Forms.CheckBox m_chkTask;
	private System.Windows.Forms.Label label10;
	private System.Windows.Forms.TextBox m_adminAddrs;
	private System.Windows.Forms.TextBox m_smtpServer;
	private System.Windows.Forms.TextBox m_domainName;
	private System.Windows.Forms.TextBox m_savePath;
	private System.Windows.Forms.Label label12;
	private System.Windows.Forms.MaskedTextBox m_smtpUser;
	private System.Windows.Forms.Label label8;
	private System.Windows.Forms.Label lblDomainName;
	private System.Windows.Forms.Label label9;
	private PortTextBox m_smtpPort;
	private EllaVanLib.HLine m_hl;
	private System.Windows.Forms.Label label16;
	private System.Windows.Forms.Label lblSchedule;
	private System.Windows.Forms.Label label17;
	private System.Windows.Forms.Label label1;
	private System.Windows.Forms.PictureBox m_picture;
	private System.Windows.Forms.Button browseBtn;
	private System.Windows.Forms.Label m_lblAdmins;
	private System.Windows.Forms.CheckBox m_chkSaveHist;
	private System.Windows.Forms.TextBox m_nMonths;
	private System.Windows.Forms.Label label2;
	private System.Windows.Forms.TextBox m_username;
	private System.Windows.Forms.Label label3;
	private System.Windows.Forms.TextBox m_passwd;
	private System.Windows.Forms.Label label14;
	private System.Windows.Forms.Label labelNote;
	private System.Windows.Forms.LinkLabel linkHistory;
	private System.Windows.Forms.LinkLabel linkViewHistory;
	private System.Windows.Forms.Label lblDatabase;
	private System.Windows.Forms.Button btnDBConfigure;
	private System.Windows.Forms.Label label13;
	private System.Windows.Forms.TextBox m_txtConfAdmins;
	private System.Windows.Forms.Button btnVerifyMail;
	private System.Windows.Forms.Button btnShowHistory;
	private System.Windows.Forms.Label lblHistory;

	/// <summary>
	/// Shared with the caller: the constructor reads it and okBtn_Click overwrites its fields in
	/// place.
	/// </summary>
	private CRVMLib.CTaskInfo m_taskInfo;

	/// <summary>
	/// Required designer variable.
	/// </summary>
	private System.ComponentModel.IContainer components = null;

	#endregion

	#region Constructors and Destructors

	/// <summary>
	/// The update check starts before the controls exist. Reading Handle for About.AppendSystemMenu
	/// forces the window handle to be created, so that call must follow InitializeComponent.
	/// History fields are loaded only in the full version; otherwise m_nMonths keeps its designer
	/// text "0", and the note and both links stay visible.
	/// </summary>
	public SettingsForm(CRVMLib.CTaskInfo taskInfo)
	{
		Updater up = new Updater(
			About.title,
			About.productCode,
			About.version,
			Program.ProductId);
		up.StartUpdate(
			About.licenseHelperInfo, Program.ShowAsTopmost);

		InitializeComponent();

		About.AppendSystemMenu(this.Handle.ToInt32());

		m_taskInfo = taskInfo;

		m_username.Text = m_taskInfo.uname;
		m_passwd.Text = m_taskInfo.upass;
		m_chkTask.Checked = m_taskInfo.bTaskScheduled;
		m_domainName.Text = m_taskInfo.strDomainName;
		m_savePath.Text = m_taskInfo.strSavePath;
		m_smtpServer.Text = m_taskInfo.strSmtpServer;
		m_smtpUser.Text = m_taskInfo.strSmtpUser;
		m_smtpPort.Text = m_taskInfo.nSmtpPort.ToString();

		if(Program.IsFullVersion)
		{
			m_chkSaveHist.Checked = m_taskInfo.bSaveHistory;
			m_nMonths.Text = m_taskInfo.iMonthsToSave.ToString();
			linkHistory.Visible = false;
			linkViewHistory.Visible = false;
			labelNote.Visible = false;
		}
	
		// An empty address list joins to an empty string, which is then replaced by
		// Shared_Methods.GetAdminDefaultMail(); the confirmation list below follows the same rule.
		string[] mails = (string[])m_taskInfo.lstAdminAddrs.ToArray(typeof(string));
		m_adminAddrs.Text = String.Join(AddressSeparator, mails);
		if(String.IsNullOrEmpty(m_adminAddrs.Text))
			m_adminAddrs.Text = Shared_Methods.GetAdminDefaultMail();
		
		string[] confmails = (string[])m_taskInfo.lstConfAdminAddrs.ToArray(typeof(string));
		m_txtConfAdmins.Text = String.Join(AddressSeparator, confmails);
		if(String.IsNullOrEmpty(m_txtConfAdmins.Text))
			m_txtConfAdmins.Text = Shared_Methods.GetAdminDefaultMail();

		// Applies the enabled state for the loaded checkbox value; EnableCtrlsIfICRVM is only
		// applied later, when the checkbox changes.
		SetControlsEnabled(m_chkTask.Checked);

		m_hl.TabStop = false;
		this.TopMost = taskInfo.bTopmost;

		m_picture.Image = Resources2.GetIcon().ToBitmap();
		AcceptButton = btnAccept;
		CancelButton = btnCancel;
	}

	/// <summary>
	/// ExtractMails splits on each character of this string separately, so any single character of
	/// either separator divides addresses.
	/// </summary>
	public static string AddressSeparator = CRVMLib.CmdLineParser.SEPARATOR + Resource.SEPARATOR;

	protected override void Dispose(bool disposing)
	{
		if (disposing && (components != null))
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	#endregion

	#region Designer

	/// <summary>
	/// Besides layout, this wires the handlers: btnSchedule goes to m_chkTask_Task, btnDBConfigure
	/// to m_btnConfDBConnection_Click, and btnVerifyMail to smtpVerify_btn_Click.
	/// </summary>
	private void InitializeComponent()
	{
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingsForm));
		this.btnAccept = new System.Windows.Forms.Button();
		this.btnCancel = new System.Windows.Forms.Button();
		this.btnSchedule = new System.Windows.Forms.Button();
		this.m_chkTask = new System.Windows.Forms.CheckBox();
		this.label10 = new System.Windows.Forms.Label();
		this.m_adminAddrs = new System.Windows.Forms.TextBox();
		this.m_smtpServer = new System.Windows.Forms.TextBox();
		this.m_domainName = new System.Windows.Forms.TextBox();
		this.label12 = new System.Windows.Forms.Label();
		this.m_smtpUser = new System.Windows.Forms.MaskedTextBox();
		this.label8 = new System.Windows.Forms.Label();
		this.lblDomainName = new System.Windows.Forms.Label();
		this.label9 = new System.Windows.Forms.Label();
		this.label16 = new System.Windows.Forms.Label();
		this.lblSchedule = new System.Windows.Forms.Label();
		this.label17 = new System.Windows.Forms.Label();
		this.label1 = new System.Windows.Forms.Label();
		this.m_picture = new System.Windows.Forms.PictureBox();
		this.m_savePath = new System.Windows.Forms.TextBox();
		this.browseBtn = new System.Windows.Forms.Button();
		this.m_lblAdmins = new System.Windows.Forms.Label();
		this.m_chkSaveHist = new System.Windows.Forms.CheckBox();
		this.m_nMonths = new System.Windows.Forms.TextBox();
		this.label2 = new System.Windows.Forms.Label();
		this.m_hl = new EllaVanLib.HLine();
		this.m_username = new System.Windows.Forms.TextBox();
		this.label3 = new System.Windows.Forms.Label();
		this.m_passwd = new System.Windows.Forms.TextBox();
		this.label14 = new System.Windows.Forms.Label();
		this.labelNote = new System.Windows.Forms.Label();
		this.linkHistory = new System.Windows.Forms.LinkLabel();
		this.linkViewHistory = new System.Windows.Forms.LinkLabel();
		this.lblDatabase = new System.Windows.Forms.Label();
		this.btnDBConfigure = new System.Windows.Forms.Button();
		this.label13 = new System.Windows.Forms.Label();
		this.m_txtConfAdmins = new System.Windows.Forms.TextBox();
		this.btnVerifyMail = new System.Windows.Forms.Button();
		this.btnShowHistory = new System.Windows.Forms.Button();
		this.lblHistory = new System.Windows.Forms.Label();
		this.m_smtpPort = new PortTextBox();
		((System.ComponentModel.ISupportInitialize)(this.m_picture)).BeginInit();
		this.SuspendLayout();
		//
		// btnAccept
		//
		this.btnAccept.Location = new System.Drawing.Point(182, 434);
		this.btnAccept.Name = "btnAccept";
		this.btnAccept.Size = new System.Drawing.Size(75, 23);
		this.btnAccept.TabIndex = 49;
		this.btnAccept.Text = "OK";
		this.btnAccept.UseVisualStyleBackColor = true;
		this.btnAccept.Click += new System.EventHandler(this.okBtn_Click);
		//
		// btnCancel
		//
		this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.btnCancel.Location = new System.Drawing.Point(264, 434);
		this.btnCancel.Name = "btnCancel";
		this.btnCancel.Size = new System.Drawing.Size(75, 23);
		this.btnCancel.TabIndex = 50;
		this.btnCancel.Text = "Cancel";
		this.btnCancel.UseVisualStyleBackColor = true;
		this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
		//
		// btnSchedule
		//
		this.btnSchedule.Location = new System.Drawing.Point(264, 234);
		this.btnSchedule.Name = "btnSchedule";
		this.btnSchedule.Size = new System.Drawing.Size(75, 23);
		this.btnSchedule.TabIndex = 17;
		this.btnSchedule.Text = "Schedule...";
		this.btnSchedule.UseVisualStyleBackColor = true;
		this.btnSchedule.Click += new System.EventHandler(this.m_chkTask_Task);
		//
		// m_chkTask
		//
		this.m_chkTask.AutoSize = true;
		this.m_chkTask.Location = new System.Drawing.Point(12, 55);
		this.m_chkTask.Name = "m_chkTask";
		this.m_chkTask.Size = new System.Drawing.Size(185, 17);
		this.m_chkTask.TabIndex = 1;
		this.m_chkTask.Text = "Schedule automatic report creation and deliver report to";
		this.m_chkTask.UseVisualStyleBackColor = true;
		this.m_chkTask.CheckedChanged += new System.EventHandler(this.chkTask_CheckedChanged);
		//
		// label10
		//
		this.label10.AutoSize = true;
		this.label10.Location = new System.Drawing.Point(28, 363);
		this.label10.Name = "label10";
		this.label10.Size = new System.Drawing.Size(73, 13);
		this.label10.TabIndex = 28;
		this.label10.Text = "SMTP User:";
		//
		// m_adminAddrs
		//
		this.m_adminAddrs.Location = new System.Drawing.Point(177, 281);
		this.m_adminAddrs.Name = "m_adminAddrs";
		this.m_adminAddrs.Size = new System.Drawing.Size(162, 20);
		this.m_adminAddrs.TabIndex = 21;
		//
		// m_smtpServer
		//
		this.m_smtpServer.Location = new System.Drawing.Point(117, 334);
		this.m_smtpServer.Name = "m_smtpServer";
		this.m_smtpServer.Size = new System.Drawing.Size(135, 20);
		this.m_smtpServer.TabIndex = 25;
		//
		// m_domainName
		//
		this.m_domainName.Location = new System.Drawing.Point(174, 78);
		this.m_domainName.Name = "m_domainName";
		this.m_domainName.Size = new System.Drawing.Size(165, 20);
		this.m_domainName.TabIndex = 3;
		//
		// label12
		//
		this.label12.AutoSize = true;
		this.label12.Location = new System.Drawing.Point(28, 159);
		this.label12.Name = "label12";
		this.label12.Size = new System.Drawing.Size(71, 13);
		this.label12.TabIndex = 8;
		this.label12.Text = "Save reports to:";
		//
		// m_smtpUser
		//
		this.m_smtpUser.Location = new System.Drawing.Point(117, 360);
		this.m_smtpUser.Name = "m_smtpUser";
		this.m_smtpUser.Size = new System.Drawing.Size(135, 20);
		this.m_smtpUser.TabIndex = 29;
		//
		// label8
		//
		this.label8.AutoSize = true;
		this.label8.Location = new System.Drawing.Point(28, 337);
		this.label8.Name = "label8";
		this.label8.Size = new System.Drawing.Size(74, 13);
		this.label8.TabIndex = 24;
		this.label8.Text = "SMTP Server:";
		//
		// lblDomainName
		//
		this.lblDomainName.AutoSize = true;
		this.lblDomainName.Location = new System.Drawing.Point(28, 81);
		this.lblDomainName.Name = "lblDomainName";
		this.lblDomainName.Size = new System.Drawing.Size(143, 13);
		this.lblDomainName.TabIndex = 2;
		this.lblDomainName.Text = "Domain name:";
		//
		// label9
		//
		this.label9.AutoSize = true;
		this.label9.Location = new System.Drawing.Point(263, 337);
		this.label9.Name = "label9";
		this.label9.Size = new System.Drawing.Size(29, 13);
		this.label9.TabIndex = 26;
		this.label9.Text = "Port:";
		//
		// label16
		//
		this.label16.AutoSize = true;
		this.label16.Location = new System.Drawing.Point(12, 260);
		this.label16.Name = "label16";
		this.label16.Size = new System.Drawing.Size(140, 13);
		this.label16.TabIndex = 18;
		this.label16.Text = "Send reports to:";
		//
		// lblSchedule
		//
		this.lblSchedule.AutoSize = true;
		this.lblSchedule.Location = new System.Drawing.Point(28, 239);
		this.lblSchedule.Name = "lblSchedule";
		this.lblSchedule.Size = new System.Drawing.Size(127, 13);
		this.lblSchedule.TabIndex = 16;
		this.lblSchedule.Text = "Reporting task schedule:";
		this.lblSchedule.Click += new System.EventHandler(this.lblSchedule_Click);
		//
		// label17
		//
		this.label17.Location = new System.Drawing.Point(50, 9);
		this.label17.Name = "label17";
		this.label17.Size = new System.Drawing.Size(283, 35);
		this.label17.TabIndex = 0;
		this.label17.Text = "Contoso Compliance Reporter\r\nReporting task configuration";
		//
		// label1
		//
		this.label1.AutoSize = true;
		this.label1.Location = new System.Drawing.Point(12, 505);
		this.label1.Name = "label1";
		this.label1.Size = new System.Drawing.Size(188, 13);
		this.label1.TabIndex = 35;
		this.label1.Text = "© 2008 Contoso Corporation. All rights reserved.";
		//
		// m_picture
		//
		this.m_picture.BackColor = System.Drawing.SystemColors.Control;
		this.m_picture.Location = new System.Drawing.Point(12, 12);
		this.m_picture.Name = "m_picture";
		this.m_picture.Size = new System.Drawing.Size(32, 32);
		this.m_picture.TabIndex = 31;
		this.m_picture.TabStop = false;
		//
		// m_savePath
		//
		this.m_savePath.Location = new System.Drawing.Point(174, 156);
		this.m_savePath.Name = "m_savePath";
		this.m_savePath.Size = new System.Drawing.Size(139, 20);
		this.m_savePath.TabIndex = 9;
		//
		// browseBtn
		//
		this.browseBtn.Location = new System.Drawing.Point(315, 154);
		this.browseBtn.Name = "browseBtn";
		this.browseBtn.Size = new System.Drawing.Size(25, 23);
		this.browseBtn.TabIndex = 10;
		this.browseBtn.Text = "Browse...";
		this.browseBtn.UseVisualStyleBackColor = true;
		this.browseBtn.Click += new System.EventHandler(this.browseBtn_Click);
		//
		// m_lblAdmins
		//
		this.m_lblAdmins.AutoSize = true;
		this.m_lblAdmins.Location = new System.Drawing.Point(28, 284);
		this.m_lblAdmins.Name = "m_lblAdmins";
		this.m_lblAdmins.Size = new System.Drawing.Size(121, 13);
		this.m_lblAdmins.TabIndex = 20;
		this.m_lblAdmins.Text = "Admins:";
		//
		// m_chkSaveHist
		//
		this.m_chkSaveHist.AutoSize = true;
		this.m_chkSaveHist.Location = new System.Drawing.Point(28, 184);
		this.m_chkSaveHist.Name = "m_chkSaveHist";
		this.m_chkSaveHist.Size = new System.Drawing.Size(169, 17);
		this.m_chkSaveHist.TabIndex = 11;
		this.m_chkSaveHist.Text = "Save configuration history";
		this.m_chkSaveHist.UseVisualStyleBackColor = true;
		this.m_chkSaveHist.CheckedChanged += new System.EventHandler(this.chkSaveHist_CheckedChanged);
		//
		// m_nMonths
		//
		this.m_nMonths.Enabled = false;
		this.m_nMonths.Location = new System.Drawing.Point(202, 182);
		this.m_nMonths.Name = "m_nMonths";
		this.m_nMonths.Size = new System.Drawing.Size(35, 20);
		this.m_nMonths.TabIndex = 12;
		this.m_nMonths.Text = "0";
		//
		// label2
		//
		this.label2.AutoSize = true;
		this.label2.Location = new System.Drawing.Point(243, 185);
		this.label2.Name = "label2";
		this.label2.Size = new System.Drawing.Size(41, 13);
		this.label2.TabIndex = 13;
		this.label2.Text = "months";
		//
		// m_hl
		//
		this.m_hl.Location = new System.Drawing.Point(162, 267);
		this.m_hl.Name = "m_hl";
		this.m_hl.Size = new System.Drawing.Size(147, 2);
		this.m_hl.TabIndex = 19;
		this.m_hl.TabStop = false;
		this.m_hl.Tag = string.Empty;
		//
		// m_username
		//
		this.m_username.Location = new System.Drawing.Point(174, 104);
		this.m_username.Name = "m_username";
		this.m_username.Size = new System.Drawing.Size(165, 20);
		this.m_username.TabIndex = 5;
		//
		// label3
		//
		this.label3.AutoSize = true;
		this.label3.Location = new System.Drawing.Point(28, 107);
		this.label3.Name = "label3";
		this.label3.Size = new System.Drawing.Size(61, 13);
		this.label3.TabIndex = 4;
		this.label3.Text = "User Name:";
		//
		// m_passwd
		//
		this.m_passwd.Location = new System.Drawing.Point(174, 130);
		this.m_passwd.Name = "m_passwd";
		this.m_passwd.Size = new System.Drawing.Size(165, 20);
		this.m_passwd.TabIndex = 7;
		this.m_passwd.UseSystemPasswordChar = true;
		//
		// label14
		//
		this.label14.AutoSize = true;
		this.label14.Location = new System.Drawing.Point(28, 133);
		this.label14.Name = "label14";
		this.label14.Size = new System.Drawing.Size(56, 13);
		this.label14.TabIndex = 6;
		this.label14.Text = "Password:";
		//
		// labelNote
		//
		this.labelNote.AutoSize = true;
		this.labelNote.Location = new System.Drawing.Point(12, 468);
		this.labelNote.Name = "labelNote";
		this.labelNote.Size = new System.Drawing.Size(177, 13);
		this.labelNote.TabIndex = 32;
		this.labelNote.Text = "Note: reports are saved in MS Access DB.";
		//
		// linkHistory
		//
		this.linkHistory.AutoSize = true;
		this.linkHistory.Location = new System.Drawing.Point(191, 468);
		this.linkHistory.Name = "linkHistory";
		this.linkHistory.Size = new System.Drawing.Size(86, 13);
		this.linkHistory.TabIndex = 51;
		this.linkHistory.TabStop = true;
		this.linkHistory.Text = "Configure SMTP server...";
		this.linkHistory.Click += new System.EventHandler(this.linkHistory_Click);
		//
		// linkViewHistory
		//
		this.linkViewHistory.AutoSize = true;
		this.linkViewHistory.Location = new System.Drawing.Point(13, 485);
		this.linkViewHistory.Name = "linkViewHistory";
		this.linkViewHistory.Size = new System.Drawing.Size(194, 13);
		this.linkViewHistory.TabIndex = 52;
		this.linkViewHistory.TabStop = true;
		this.linkViewHistory.Text = "View configuration history...";
		this.linkViewHistory.Click += new System.EventHandler(this.linkViewHistory_Click);
		//
		// lblDatabase
		//
		this.lblDatabase.AutoSize = true;
		this.lblDatabase.Location = new System.Drawing.Point(28, 210);
		this.lblDatabase.Name = "lblDatabase";
		this.lblDatabase.Size = new System.Drawing.Size(158, 13);
		this.lblDatabase.TabIndex = 14;
		this.lblDatabase.Text = "Configuration history database:";
		//
		// btnDBConfigure
		//
		this.btnDBConfigure.Location = new System.Drawing.Point(264, 205);
		this.btnDBConfigure.Name = "btnDBConfigure";
		this.btnDBConfigure.Size = new System.Drawing.Size(75, 23);
		this.btnDBConfigure.TabIndex = 15;
		this.btnDBConfigure.Text = "Database settings...";
		this.btnDBConfigure.UseVisualStyleBackColor = true;
		this.btnDBConfigure.Click += new System.EventHandler(this.m_btnConfDBConnection_Click);
		//
		// label13
		//
		this.label13.AutoSize = true;
		this.label13.Location = new System.Drawing.Point(28, 310);
		this.label13.Name = "label13";
		this.label13.Size = new System.Drawing.Size(144, 13);
		this.label13.TabIndex = 22;
		this.label13.Text = "Confirmation Admins:";
		//
		// m_txtConfAdmins
		//
		this.m_txtConfAdmins.Location = new System.Drawing.Point(177, 307);
		this.m_txtConfAdmins.Name = "m_txtConfAdmins";
		this.m_txtConfAdmins.Size = new System.Drawing.Size(162, 20);
		this.m_txtConfAdmins.TabIndex = 23;
		//
		// btnVerifyMail
		//
		this.btnVerifyMail.Location = new System.Drawing.Point(264, 358);
		this.btnVerifyMail.Name = "btnVerifyMail";
		this.btnVerifyMail.Size = new System.Drawing.Size(75, 23);
		this.btnVerifyMail.TabIndex = 47;
		this.btnVerifyMail.Text = "Verify SMTP";
		this.btnVerifyMail.UseVisualStyleBackColor = true;
		this.btnVerifyMail.Click += new System.EventHandler(this.smtpVerify_btn_Click);
		//
		// btnShowHistory
		//
		this.btnShowHistory.Location = new System.Drawing.Point(264, 394);
		this.btnShowHistory.Name = "btnShowHistory";
		this.btnShowHistory.Size = new System.Drawing.Size(75, 23);
		this.btnShowHistory.TabIndex = 48;
		this.btnShowHistory.Text = "View configuration history...";
		this.btnShowHistory.UseVisualStyleBackColor = true;
		this.btnShowHistory.Click += new System.EventHandler(this.btnShowHistory_Click);
		//
		// lblHistory
		//
		this.lblHistory.Location = new System.Drawing.Point(12, 391);
		this.lblHistory.Name = "lblHistory";
		this.lblHistory.Size = new System.Drawing.Size(260, 40);
		this.lblHistory.TabIndex = 51;
		this.lblHistory.Text = "View the configuration history saved for the managed objects:";
		//
		// m_smtpPort
		//
		this.m_smtpPort.Location = new System.Drawing.Point(296, 334);
		this.m_smtpPort.Name = "m_smtpPort";
		this.m_smtpPort.Size = new System.Drawing.Size(43, 20);
		this.m_smtpPort.TabIndex = 27;
		//
		// SettingsForm
		//
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.AutoSize = true;
		this.ClientSize = new System.Drawing.Size(362, 528);
		this.Controls.Add(this.btnVerifyMail);
		this.Controls.Add(this.label13);
		this.Controls.Add(this.m_txtConfAdmins);
		this.Controls.Add(this.btnDBConfigure);
		this.Controls.Add(this.lblDatabase);
		this.Controls.Add(this.labelNote);
		this.Controls.Add(this.linkHistory);
		this.Controls.Add(this.linkViewHistory);
		this.Controls.Add(this.m_passwd);
		this.Controls.Add(this.label14);
		this.Controls.Add(this.m_username);
		this.Controls.Add(this.label3);
		this.Controls.Add(this.label2);
		this.Controls.Add(this.m_nMonths);
		this.Controls.Add(this.m_chkSaveHist);
		this.Controls.Add(this.m_lblAdmins);
		this.Controls.Add(this.browseBtn);
		this.Controls.Add(this.m_picture);
		this.Controls.Add(this.label1);
		this.Controls.Add(this.label17);
		this.Controls.Add(this.m_savePath);
		this.Controls.Add(this.label12);
		this.Controls.Add(this.m_domainName);
		this.Controls.Add(this.lblDomainName);
		this.Controls.Add(this.m_chkTask);
		this.Controls.Add(this.lblSchedule);
		this.Controls.Add(this.btnAccept);
		this.Controls.Add(this.label16);
		this.Controls.Add(this.btnCancel);
		this.Controls.Add(this.m_hl);
		this.Controls.Add(this.btnSchedule);
		this.Controls.Add(this.m_smtpPort);
		this.Controls.Add(this.m_smtpUser);
		this.Controls.Add(this.label9);
		this.Controls.Add(this.label8);
		this.Controls.Add(this.label10);
		this.Controls.Add(this.m_adminAddrs);
		this.Controls.Add(this.m_smtpServer);
		this.Controls.Add(this.btnShowHistory);
		this.Controls.Add(this.lblHistory);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
		this.MaximizeBox = false;
		this.Name = "SettingsForm";
		this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
		this.Text = "Contoso Compliance Reporter configuration";
		this.Shown += new System.EventHandler(this.SettingsForm_Shown);
		((System.ComponentModel.ISupportInitialize)(this.m_picture)).EndInit();
		this.ResumeLayout(false);
		this.PerformLayout();
	}

	#endregion

	#region Protected Methods

	/// <summary>
	/// Sets every top-level control to bE, then re-enables a fixed set so the user can still tick
	/// the task box, accept or cancel. m_nMonths needs both bE and a checked history box; for
	/// example, bE false with history checked leaves it disabled.
	/// </summary>
	protected void SetControlsEnabled(bool bE)
	{
		foreach(Control c in this.Controls)
		{
			c.Enabled = bE;
		}
		m_nMonths.Enabled = m_chkSaveHist.Checked && bE;
		label17.Enabled = true;
		m_picture.Enabled = true;
		m_chkTask.Enabled = true;
		btnAccept.Enabled = true;
		btnCancel.Enabled = true;
		label1.Enabled = true;
		labelNote.Enabled = true;
		linkViewHistory.Enabled = linkHistory.Enabled = true;
	}

	/// <summary>
	/// The base handler runs first, and the About check follows. Any exception from either is
	/// caught and discarded.
	/// </summary>
	protected override void WndProc(ref Message m)
	{
		try
		{
			base.WndProc(ref m);
			if(m.Msg == WM_SYSCOMMAND && m.WParam.ToInt32() == ABOUT_MENU_ID)
			{
				About.IsVisible = true;
				About.Show();
			}
		}
		catch(Exception)
		{}
	}

	#endregion

	#region Private Methods

	/// <summary>
	/// Extracts recipient mails.
	/// </summary>
	/// <param name="mailsText">Source string containing all recipient mails.</param>
	/// <returns>ArrayList of recipient mails.</returns>
	private static ArrayList ExtractMails(string mailsText)
	{
	    // RemoveEmptyEntries drops the gaps left by adjacent separators, so "a" followed by two
	    // separator characters and then "b" gives two entries. Empty text gives an empty list.
	    // Entries are not trimmed.
	    string[] mails = mailsText.Split(SettingsForm.AddressSeparator.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
	    ArrayList retVal = new ArrayList(mails);
	    return retVal;
	}

	private void btnCancel_Click(object sender, EventArgs e)
	{
		Close();
	}

	private void chkTask_CheckedChanged(object sender, EventArgs e)
	{
		// The order matters: SetControlsEnabled turns the history and database controls back on,
		// and EnableCtrlsIfICRVM then narrows them again to the full version.
		SetControlsEnabled(m_chkTask.Checked);
		EnableCtrlsIfICRVM();
	}

	/// <summary>
	/// Validation runs only when the task is scheduled. The port and month count are written only
	/// if they parse; otherwise the previous values stay. All fields are written before the
	/// credential dialog, so cancelling it leaves the dialog open but with m_taskInfo already
	/// changed.
	/// </summary>
	private void okBtn_Click(object sender, EventArgs e)
	{
		if(m_chkTask.Checked && !VerifyAllCtrls())
			return;

		m_taskInfo.uname = m_username.Text;
		m_taskInfo.upass = m_passwd.Text;
		m_taskInfo.bTaskScheduled = m_chkTask.Checked;
		m_taskInfo.strDomainName = m_domainName.Text;
		m_taskInfo.strSavePath = m_savePath.Text;
		m_taskInfo.lstAdminAddrs = ExtractMails(m_adminAddrs.Text);
		m_taskInfo.lstConfAdminAddrs = ExtractMails(m_txtConfAdmins.Text);
		m_taskInfo.strSmtpServer = m_smtpServer.Text;
		int nSmtpPort;
		if(int.TryParse(m_smtpPort.Text, out nSmtpPort))
			m_taskInfo.nSmtpPort = nSmtpPort;
		m_taskInfo.strSmtpUser = m_smtpUser.Text;

		if(Program.IsFullVersion)
		{
			m_taskInfo.bSaveHistory = m_chkSaveHist.Checked;
			int nMonths;
			if(int.TryParse(m_nMonths.Text, out nMonths))
				m_taskInfo.iMonthsToSave = nMonths;
		}

		CredentialFormOnePass cf = new CredentialFormOnePass(Resources2.GetResourceText10(), Resources2.GetResourceText09());
		
		cf.BtmLabel = false;
		
		DialogResult res = cf.ShowDialog(this);
		if (res == DialogResult.OK)
		{
			string errText = string.Empty;
			// The new job name is Program.LongTaskNameSuffix formatted with the encoded domain
			// name.
			string pathNew = string.Format(Program.LongTaskNameSuffix, Shared_Methods.ConvertNormalToEncodedManObjName(m_taskInfo.strDomainName));
			try
			{
				string mgtJobName = string.Empty;
				try
				{
					// If the current job name cannot be read, it stays empty, and the rename block
					// below is skipped.
					mgtJobName = CScheduledTaskMaster.GetJobName();
				}catch{}
				// Removes the literal part of the suffix format (with "{0}" deleted and trimmed)
				// from the current job name, leaving the old encoded domain. For a format "P {0}"
				// and a job "P abc", removing "P" and trimming gives "abc".
				string defMgtJobName = mgtJobName.Replace(Program.LongTaskNameSuffix.Replace("{0}", string.Empty).Trim(), string.Empty).Trim();
				// A rename happens only when a job exists under a different name.
				if(!pathNew.Equals(mgtJobName) && !String.IsNullOrEmpty(mgtJobName))
				{
					if(Program.IsFullVersion)
						RenameProviderSQLSettings(defMgtJobName, Shared_Methods.ConvertNormalToEncodedManObjName(m_domainName.Text));

					// The old job is saved under the new name with the entered account, and only
					// then is the old name deleted.
					ScheduledTasks st = new ScheduledTasks();
					Task tsk = st.OpenTask(mgtJobName);
					tsk.Save(pathNew);
					tsk.SetAccountInformation(cf.ctrlUserName.Text, cf.ctrlPasswd.Text);
					tsk.Save();
					st.DeleteTask(mgtJobName);
					st = null;
				}
			}
			catch (Exception err) 
			{
				Trace.TraceInformation("Can't rename MSI package {0}", err.ToString());
			}
			// This flag and the job name must be set before SetScheduledTaskInfo, which builds the
			// job from the command line generated from m_taskInfo.
			CScheduledTaskMaster.bSetTriggerForNCRMTasks = Program.IsFullVersion;
			CScheduledTaskMaster.SetJobName(pathNew); 
			bool bRes = CScheduledTaskMaster.SetScheduledTaskInfo(
											CRVMLib.CmdLineParser.GenerateCmdLine(m_taskInfo),  
											m_taskInfo.bTaskScheduled,
											cf.ctrlUserName.Text,	
											cf.ctrlPasswd.Text,
											ref errText);
			if (bRes)
			{
				// Success with a non-empty errText counts as a partial success: a warning is shown
				// and the form is not hidden before Close.
				if(errText.Length > 0)
				{
					string sMsg = String.Format(Resources2.GetResourceText84(), errText);
					MessageBox.Show(sMsg, Resources2.GetResourceText85(), MessageBoxButtons.OK, MessageBoxIcon.Warning);				
				}
				else
				{
					// The form is hidden before the confirmation messages, and Close below ends it
					// in every branch.
					this.Visible = false;
					if(m_taskInfo.bTaskScheduled)
					{
						MessageBox.Show(Resources2.GetResourceText70(), Resources2.GetResourceText11(), MessageBoxButtons.OK, MessageBoxIcon.Information);
					
						ScheduledTasks st = new ScheduledTasks();
						// After scheduling, the task named Program.EventSourceId is removed.
						st.DeleteTask(Program.EventSourceId);
						if(Program.IsFullVersion)
							RenameSettingsForNCMServer(cf);
					}
					else
						MessageBox.Show(Resources2.GetResourceText69(), Resources2.GetResourceText11(), MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
			}			
			else
			{
				string sMsg = string.Format(Resources2.GetResourceText32(), errText);
				ShowErrorMessage(sMsg);
			}
			Close();
		}
	}

	/// <summary>
	/// The checks run in a fixed order, and the first one that fails shows its message, focuses the
	/// field and returns false.
	/// </summary>
	private bool VerifyAllCtrls()
	{
		// verify domain name
		if(m_domainName.Text.Length == 0)
		{
			ShowErrorMessage(Resources2.GetResourceText18());
			m_domainName.Focus();
			return false;
		}
		// verify SMTP server and port
		if(m_smtpServer.Text.Length == 0 || m_smtpPort.Text.Length == 0)
		{
			ShowErrorMessage(Resources2.GetResourceText24());
			if(m_smtpServer.Text.Length == 0)
				m_smtpServer.Focus();
			// If both the server and the port are empty, the port is focused last, so it keeps the
			// focus.
			if(m_smtpPort.Text.Length == 0)
				m_smtpPort.Focus();
			return false;
		}
		// verify admin mails
		if(m_adminAddrs.Text.Length == 0 && m_txtConfAdmins.Text.Length == 0)
		{
			VerifyAdminMails(Resources2.GetResourceText27());
			m_adminAddrs.Focus();
			return false;
		}
		// verify save path
		if(m_savePath.Text.Length == 0)
		{
			ShowErrorMessage(Resources2.GetResourceText31());
			m_savePath.Focus();
			return false;
		}
		// verify save history months
		int nMonths;
		// This only checks that the text parses, so a value such as "-3" passes.
		if(m_chkSaveHist.Checked && !int.TryParse(m_nMonths.Text, out nMonths))
		{
			ShowErrorMessage(Resources2.GetResourceText26());
			m_nMonths.Focus();
			return false;
		}

		return true;
	}

	private void ShowErrorMessage(string errorText)
	{
		MessageBox.Show(errorText, Resources2.GetResourceText35(), 
						MessageBoxButtons.OK, 
						MessageBoxIcon.Error);
	}
	private void VerifyAdminMails(string prependText)
	{
		MessageBox.Show(prependText, Resources2.GetResourceText79(), 
						MessageBoxButtons.OK, 
						MessageBoxIcon.Warning);
	}
	private void browseBtn_Click(object sender, EventArgs e)
	{
		EllaVanLib.FolderBrowser dlg = new EllaVanLib.FolderBrowser();
		dlg.Title = Resources2.GetResourceText03();
		dlg.Flags = BrowseFlags.ShowStatusText | BrowseFlags.NewDialogStyle | BrowseFlags.UseNewUI;
		DialogResult res = dlg.ShowDialog(this);
		if(res == DialogResult.OK)
			m_savePath.Text = dlg.DirectoryPath;
	}

	private void m_chkTask_Task(object sender, EventArgs e)
	{
		bool btaskscheduled = CScheduledTaskMaster.ShowPages();
		if(!btaskscheduled)
		{
			MessageBox.Show(Resources2.GetResourceText34(), Resources2.GetResourceText11(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}
	}

	private void SettingsForm_Shown(object sender, EventArgs e)
	{
		Activate();
	}
	/// <summary>
	/// In the full version, the month box follows this checkbox. Otherwise the box is unchecked at
	/// once. That re-enters this handler with Checked false, so the warning appears only once.
	/// </summary>
	private void chkSaveHist_CheckedChanged(object sender, EventArgs e)
	{
		if(Program.IsFullVersion)
			m_nMonths.Enabled = m_chkSaveHist.Checked && m_chkSaveHist.Enabled;
		else
		{
			if(m_chkSaveHist.Checked)
			{
				m_chkSaveHist.Checked = false;
				string sMsg = Resources2.GetResourceText37();
				MessageBox.Show(	sMsg, 
									Resources2.GetResourceText11(),	
									MessageBoxButtons.OK,
									MessageBoxIcon.Warning);
				EnableCtrlsIfICRVM();
			}
		}
	}
	/// <summary>
	/// Both groups are enabled only in the full version with the task checked. m_nMonths follows
	/// the same condition here, whatever the state of the history checkbox.
	/// </summary>
	private void EnableCtrlsIfICRVM()
	{
		m_chkSaveHist.Enabled = m_nMonths.Enabled = label2.Enabled = Program.IsFullVersion && m_chkTask.Checked;
		lblDatabase.Enabled = btnDBConfigure.Enabled = Program.IsFullVersion && m_chkTask.Checked;
	}

	/// <summary>
	/// The link is marked visited before the launch. Starting an address as the file name lets the
	/// shell open it, and any failure is discarded.
	/// </summary>
	private void linkHistory_Click(object sender, EventArgs e)
	{
		linkHistory.LinkVisited = true;
		try
		{
			Process prcs = new Process();
			prcs.StartInfo.FileName = "http://www.contoso.example/history.html";
			prcs.Start();
		}
		catch
		{
		}			
	}

	private void linkViewHistory_Click(object sender, EventArgs e)
	{
		linkViewHistory.LinkVisited = true;
		try
		{
			Process prcs = new Process();
			prcs.StartInfo.FileName = "http://www.contoso.example/upgrade.html";
			prcs.Start();
		}
		catch
		{
		}
	}

	private void lblSchedule_Click(object sender, EventArgs e)
	{
	}

	/// <summary>
	/// The database settings are kept under Program.EventSourceId combined with the encoded domain
	/// name. The other editions only get a warning and have their controls re-gated.
	/// </summary>
	private void m_btnConfDBConnection_Click(object sender, EventArgs e)
	{
		if(Program.IsFullVersion)
		{
			if(!string.IsNullOrEmpty(m_domainName.Text))
			{
				Trace.TraceInformation("Configuring database for: " + m_domainName.Text);
				string settingsPath = Path.Combine(Program.EventSourceId, Shared_Methods.ConvertNormalToEncodedManObjName(m_domainName.Text));
				DB_Utils.ConfigureDB(Resource.dbCrvm, settingsPath, m_taskInfo.bTopmost, Program.MinProviderCount, Program.MaxRetryCount, Owner, false);
			}
			else
			{
				ShowErrorMessage(Resources2.GetResourceText18());
				m_domainName.Focus();
			}
		}
		else
		{
			string sMsg = Resources2.GetResourceText37();
			MessageBox.Show(sMsg, Resources2.GetResourceText11(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
			EnableCtrlsIfICRVM();
		}
	}

	/// <summary>
	/// The address list, SMTP user, server and port are checked in order. The port must parse and
	/// lie in 1..65535: "abc" fails the parse and "70000" fails the range. The port text, not the
	/// parsed number, is passed to MailVerify.
	/// </summary>
	private void smtpVerify_btn_Click(object sender, EventArgs e)
	{
		if(string.IsNullOrEmpty(m_adminAddrs.Text))
		{
			MessageBox.Show(Resources2.GetResourceText16());
			m_adminAddrs.Focus();
			return;
		}
		string strSmtpUser = m_smtpUser.Text;
		if(string.IsNullOrEmpty(strSmtpUser))
		{
			MessageBox.Show(Resources2.GetResourceText15());
			m_smtpUser.Focus();
			return;
		}
		string strSmtp = m_smtpServer.Text;
		if(string.IsNullOrEmpty(strSmtp))
		{
			MessageBox.Show(Resources2.GetResourceText17());				
			return;
		}
		int nSmtpPort = 25;
		if(!int.TryParse(m_smtpPort.Text, out nSmtpPort))
		{
			MessageBox.Show(Resources2.GetResourceText42(),	LocalizedMessages.GetMessage13(), 
												MessageBoxButtons.OK, 
												MessageBoxIcon.Error);
			return;
		}
		else
		{
			if(nSmtpPort < 1 || nSmtpPort > 65535)
			{
				MessageBox.Show(Resources2.GetResourceText43(), LocalizedMessages.GetMessage13(), 
												MessageBoxButtons.OK, 
												MessageBoxIcon.Error);
				return;
			}
		}
		Cursor currCur = System.Windows.Forms.Cursor.Current;
		System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
		
		VerifyMail.MailVerify(m_adminAddrs.Text, strSmtp, m_smtpPort.Text, strSmtpUser, Resources2.GetResourceText76());
	}

	/// <summary>
	/// Shared_Methods.Run_NCRM returning 0 disables the button. Returning -1 closes the form in the
	/// full version only, and other values change nothing.
	/// </summary>
	private void btnShowHistory_Click(object sender, EventArgs e)
	{
		int result = Shared_Methods.Run_NCRM(eSessionProvider.NCM);
		if(result == 0)
			btnShowHistory.Enabled = false;
		if(result == -1 && Program.IsFullVersion)
			Close();
	}

	/// <summary>
	/// Moves the SQL settings from the old name to the new one under the provider's product path,
	/// then deletes the managed object with the old name.
	/// </summary>
	private void RenameProviderSQLSettings(string oldParams, string newParams)
	{
		string appPath = Shared_Methods.GetProviderProductCode(eSessionProvider.NCM);
		string prevValues = Path.Combine(appPath, oldParams);
		string newValues = Path.Combine(appPath, newParams);
		Shared_Methods.MoveSQLSettings(Resource.dbCrvm, prevValues, newValues);

		NCM_Synchronization sync = new NCM_Synchronization();
		sync.DeleteManagedObject(oldParams);
	}
	/// <summary>
	/// Runs the storing of the configuration under the account entered in the credential dialog.
	/// </summary>
	private void RenameSettingsForNCMServer(CredentialFormOnePass cf)
	{
		NCM_Synchronization sync = new NCM_Synchronization();
		sync.AccountName = cf.ctrlUserName.Text;
		sync.Accpass = cf.ctrlPasswd.Text;
		sync.ProcessStoringConfiguration();
	}

	#endregion
}
