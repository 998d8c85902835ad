/*
 * A settings dialog for a mail-notification job: the constructor copies values from a shared
 * MailNotifier into the controls, and OK copies them back, asks for a run-as account and passes
 * the serialized settings to CScheduledTaskMaster. Control names do not match their use:
 * txtTrackUser holds the recipients, txtDateFrom holds the SMTP host, mtxtDateFromTime holds the
 * sender address and lvExcludedUsers holds ExtraAddresses. Some instances also start a background
 * update check: a worker thread sets the static FindUpdates flag and a UI timer polls it every two
 * seconds. SetControlsEnabled and InitComponentToNonEnableState share the callInitComponent latch,
 * which keeps database and auto-check controls disabled in the restricted edition.
 */
#region Using directives
using System;
using System.IO;
using System.Collections;
using System.Xml.Serialization;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Resources;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.Win32;

using System.Data.SqlClient;
using EllaVanLib;
using EllaVanLib.Controls;
using EllaVanLib.TaskScheduler;

using System.Diagnostics;
using System.Web;
#endregion

public sealed class ScheduleTaskForm: System.Windows.Forms.Form
{
	private System.ComponentModel.IContainer components;
	private System.Windows.Forms.Button btnOK;
	private System.Windows.Forms.Button btnCancel;
	private System.Windows.Forms.Button btnApply;
	private System.Windows.Forms.CheckBox chkMonitor;
	private System.Windows.Forms.Label label2;
	private System.Windows.Forms.TextBox txtTrackUser;
	private EllaVanLib.HLine hLine1;
	private System.Windows.Forms.Label lbl22;
	private System.Windows.Forms.Label label45;
	private System.Windows.Forms.TextBox txtDateFrom;
	private System.Windows.Forms.Label lblNote;
	private System.Windows.Forms.Label label7;

	private System.Windows.Forms.Label label36;
	private System.Windows.Forms.Label label12;
	private System.Windows.Forms.MaskedTextBox mtxtDateFromTime;
	private System.Windows.Forms.Label label41;
	private System.Windows.Forms.TextBox txtFileName;
	private System.Windows.Forms.TextBox txtPort;

	private System.Windows.Forms.PictureBox picIcon;
	private System.Windows.Forms.Button btnBrowse;
	private System.Windows.Forms.LinkLabel lkGetSPVersion;
	private System.Windows.Forms.Label labelDev;
	private System.Windows.Forms.CheckBox chkCheckUpdateOnStart;
	private System.Windows.Forms.TextBox txtCheckPeriod;
	private System.Windows.Forms.Label label10;
	private System.Windows.Forms.LinkLabel lkSMTP;
	private System.Windows.Forms.Label label1;
	private System.Windows.Forms.Button btnSendEmptyMessage;
	private System.Windows.Forms.Label label3;
	private System.Windows.Forms.ListView lvExcludedUsers;
	private System.Windows.Forms.Label label13;
	private System.Windows.Forms.Button btnAddUser;
	private System.Windows.Forms.Label lbl2;
	private System.Windows.Forms.Button btnRemoveUser;
	private System.Windows.Forms.Button btnImportList;
	private System.Windows.Forms.Button btnExportList;
	private System.Windows.Forms.Button btnConfigureDB;
	private System.Windows.Forms.Button btnHelp;
	private System.Windows.Forms.ColumnHeader chLogin;
	private EllaVanLib.Controls.HelpIcon helpIcon6;
	private System.Windows.Forms.CheckBox chCheckRequiredUpdates;
	/// <summary>
	/// The settings object passed in by the caller. It is read in the constructor and its
	/// properties are overwritten in place by Form_SetConfig.
	/// </summary>
	private MailNotifier webConfigMods;
	/// <summary>
	/// Set to true on the worker thread by ThreadProc and read on the UI thread by OnTick.
	/// </summary>
	private static bool FindUpdates;
	private static Updater updater;
	/// <summary>
	/// Latched to true by InitComponentToNonEnableState and never reset here, so every later
	/// SetControlsEnabled call disables those controls again.
	/// </summary>
	private bool callInitComponent;
	/// <summary>
	/// Remembered between import and export dialogs. The dialog first opens in the user's Personal
	/// folder with an empty file name.
	/// </summary>
	private string lastExportImportFileName = "";
	private string lastFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

	public ScheduleTaskForm(MailNotifier webConfigMods)
	{
		FindUpdates = false;
		// The update check runs only when support has not expired, updates are on for this product
		// code, and the program is not in setup mode.
		if(!About.licenseHelperInfo.bIsSupportExpire && Updater.IsUpdateOn(About.productCode) && !Program.IsSetupMode)
		{
			updater = new Updater();
			// ThreadProc blocks on the network call off the UI thread. The timer ticks on the UI
			// thread and picks up the result through FindUpdates.
			Thread thr = new Thread(new ParameterizedThreadStart(ThreadProc));
			thr.Start();
			updateTimer.Tick  += new EventHandler(OnTick);
			updateTimer.Interval = 2000;
			updateTimer.Start();
		}
		// This must run before any control is touched below. Reading Handle afterwards forces the
		// window handle to be created for the system-menu call.
		InitializeComponent();
		About.AppendSystemMenu((int)this.Handle);
		SetupAcceptAndCancelButtons();

		this.webConfigMods = webConfigMods;
		// The CheckedChanged handler is already attached, so this fires SetControlsEnabled only if
		// the value changes. The explicit call further down covers the case where it stays
		// unchanged.
		chkMonitor.Checked = this.webConfigMods.Enabled;
		for(int i = 0;i < webConfigMods.ExtraAddresses.Count;i++)
			lvExcludedUsers.Items.Add(webConfigMods.ExtraAddresses[i]);
		chCheckRequiredUpdates.Checked = webConfigMods.ReadRegistryFlag();
		txtFileName.Text = MailNotifier.GetBaseDirectory();
		txtDateFrom.Text = webConfigMods.SmtpHost;
		mtxtDateFromTime.Text = webConfigMods.SenderAddress;		
		txtPort.Text = this.webConfigMods.SmtpPort.ToString();
		if(Program.IsFullVersion)
		{
			chkCheckUpdateOnStart.Checked = this.webConfigMods.UseLocalLog;
			txtCheckPeriod.Text = this.webConfigMods.RetentionHours.ToString();
			lkGetSPVersion.Visible = false;
			lkSMTP.Visible = false;
			label3.Visible = false;
			labelDev.Visible = false;
		}	
		// Recipients is an ArrayList of strings. Joining puts ListSeparator, the separator
		// followed by a newline, between entries, so each recipient appears on its own line.
		string[] recipients = (string[])webConfigMods.Recipients.ToArray(typeof(string));
		txtTrackUser.Text = string.Join(ListSeparator, recipients);
		SetControlsEnabled(chkMonitor.Checked);
		// No item is selected yet, so this call starts the Remove button disabled.
		lvExcludedUsers_SelectedIndexChanged(this, EventArgs.Empty);

		hLine1.TabStop = false;
		// TopMost is taken from TraceEnabled. btnConfigureDB_Click later reads TopMost to choose
		// the wizard variant.
		this.TopMost = webConfigMods.TraceEnabled;
		picIcon.Image = BoolLabels.FormIcon().ToBitmap();
	}

	/// <summary>
	/// SetListForExclusiveUsers splits on each character of this string, so both the separator and
	/// a bare newline separate entries.
	/// </summary>
	public static string ListSeparator = OptionCodec.ListSeparator + "\n"; 
	/// <summary>
	/// Static, so every instance shares one timer. OnTick is attached each time an instance starts
	/// the update check.
	/// </summary>
	private static System.Windows.Forms.Timer updateTimer =new System.Windows.Forms.Timer();
	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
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

	#region Windows Forms Designer generated code
	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScheduleTaskForm));
		this.btnOK = new System.Windows.Forms.Button();
		this.btnCancel = new System.Windows.Forms.Button();
		this.btnApply = new System.Windows.Forms.Button();
		this.chkMonitor = new System.Windows.Forms.CheckBox();
		this.label2 = new System.Windows.Forms.Label();
		this.txtTrackUser = new System.Windows.Forms.TextBox();
		this.txtDateFrom = new System.Windows.Forms.TextBox();
		this.lbl22 = new System.Windows.Forms.Label();
		this.mtxtDateFromTime = new System.Windows.Forms.MaskedTextBox();
		this.label41 = new System.Windows.Forms.Label();
		this.label1 = new System.Windows.Forms.Label();
		this.label13 = new System.Windows.Forms.Label();
		this.label36 = new System.Windows.Forms.Label();
		this.lblNote = new System.Windows.Forms.Label();
		this.label7 = new System.Windows.Forms.Label();
		this.picIcon = new System.Windows.Forms.PictureBox();
		this.txtFileName = new System.Windows.Forms.TextBox();
		this.btnBrowse = new System.Windows.Forms.Button();
		this.lkGetSPVersion = new System.Windows.Forms.LinkLabel();
		this.label45 = new System.Windows.Forms.Label();
		this.chkCheckUpdateOnStart = new System.Windows.Forms.CheckBox();
		this.txtCheckPeriod = new System.Windows.Forms.TextBox();
		this.label10 = new System.Windows.Forms.Label();
		this.lkSMTP = new System.Windows.Forms.LinkLabel();
		this.label3 = new System.Windows.Forms.Label();
		this.btnSendEmptyMessage = new System.Windows.Forms.Button();
		this.labelDev = new System.Windows.Forms.Label();
		this.txtPort = new System.Windows.Forms.TextBox();
		this.btnImportList = new System.Windows.Forms.Button();
		this.btnExportList = new System.Windows.Forms.Button();
		this.btnRemoveUser = new System.Windows.Forms.Button();
		this.btnAddUser = new System.Windows.Forms.Button();
		this.lvExcludedUsers = new System.Windows.Forms.ListView();
		this.chLogin = new System.Windows.Forms.ColumnHeader();
		this.hLine1 = new EllaVanLib.HLine();
		this.lbl2 = new System.Windows.Forms.Label();
		this.btnConfigureDB = new System.Windows.Forms.Button();
		this.label12 = new System.Windows.Forms.Label();
		this.btnHelp = new System.Windows.Forms.Button();
		this.helpIcon6 = new EllaVanLib.Controls.HelpIcon();
		this.chCheckRequiredUpdates = new System.Windows.Forms.CheckBox();
		((System.ComponentModel.ISupportInitialize)(this.picIcon)).BeginInit();
		this.SuspendLayout();
		// 
		// btnOK
		// 
		this.btnOK.Location = new System.Drawing.Point(94, 533);
		this.btnOK.Name = "btnOK";
		this.btnOK.Size = new System.Drawing.Size(75, 23);
		this.btnOK.TabIndex = 29;
		this.btnOK.Text = "OK";
		this.btnOK.UseVisualStyleBackColor = true;
		this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
		// 
		// btnCancel
		// 
		this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.btnCancel.Location = new System.Drawing.Point(175, 533);
		this.btnCancel.Name = "btnCancel";
		this.btnCancel.Size = new System.Drawing.Size(75, 23);
		this.btnCancel.TabIndex = 30;
		this.btnCancel.Text = "Cancel";
		this.btnCancel.UseVisualStyleBackColor = true;
		this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
		// 
		// btnApply
		// 
		this.btnApply.Location = new System.Drawing.Point(256, 409);
		this.btnApply.Name = "btnApply";
		this.btnApply.Size = new System.Drawing.Size(75, 23);
		this.btnApply.TabIndex = 18;
		this.btnApply.Text = "Schedule...";
		this.btnApply.UseVisualStyleBackColor = true;
		this.btnApply.Click += new System.EventHandler(this.btnScheduleTask_Click);
		// 
		// chkMonitor
		// 
		this.chkMonitor.AutoSize = true;
		this.chkMonitor.Location = new System.Drawing.Point(12, 55);
		this.chkMonitor.Name = "chkMonitor";
		this.chkMonitor.Size = new System.Drawing.Size(203, 17);
		this.chkMonitor.TabIndex = 1;
		this.chkMonitor.Text = "Track configuration file modifications";
		this.chkMonitor.UseVisualStyleBackColor = true;
		this.chkMonitor.CheckedChanged += new System.EventHandler(this.chkMonitor_CheckedChanged);
		// 
		// label2
		// 
		this.label2.AutoSize = true;
		this.label2.Location = new System.Drawing.Point(27, 510);
		this.label2.Name = "label2";
		this.label2.Size = new System.Drawing.Size(73, 13);
		this.label2.TabIndex = 26;
		this.label2.Text = "Script version:";
		// 
		// txtTrackUser
		// 
		this.txtTrackUser.Location = new System.Drawing.Point(166, 455);
		this.txtTrackUser.Name = "txtTrackUser";
		this.txtTrackUser.Size = new System.Drawing.Size(165, 20);
		this.txtTrackUser.TabIndex = 21;
		// 
		// txtDateFrom
		// 
		this.txtDateFrom.Location = new System.Drawing.Point(109, 481);
		this.txtDateFrom.Name = "txtDateFrom";
		this.txtDateFrom.Size = new System.Drawing.Size(127, 20);
		this.txtDateFrom.TabIndex = 23;
		// 
		// label45
		// 
		this.label45.AutoSize = true;
		this.label45.Location = new System.Drawing.Point(27, 458);
		this.label45.Name = "label45";
		this.label45.Size = new System.Drawing.Size(137, 13);
		this.label45.TabIndex = 20;
		this.label45.Text = "Search for changes by:";
		// 
		// mtxtDateFromTime
		// 
		this.mtxtDateFromTime.Location = new System.Drawing.Point(109, 507);
		this.mtxtDateFromTime.Name = "mtxtDateFromTime";
		this.mtxtDateFromTime.Size = new System.Drawing.Size(141, 20);
		this.mtxtDateFromTime.TabIndex = 27;
		// 
		// label41
		// 
		this.label41.AutoSize = true;
		this.label41.Location = new System.Drawing.Point(27, 484);
		this.label41.Name = "label41";
		this.label41.Size = new System.Drawing.Size(74, 13);
		this.label41.TabIndex = 22;
		this.label41.Text = "Start searching for modifications from:";
		// 
		// label1
		// 
		this.label1.AutoSize = true;
		this.label1.Location = new System.Drawing.Point(242, 484);
		this.label1.Name = "label1";
		this.label1.Size = new System.Drawing.Size(29, 13);
		this.label1.TabIndex = 24;
		this.label1.Text = "";
		// 
		// label13
		// 
		this.label13.AutoSize = true;
		this.label13.Location = new System.Drawing.Point(18, 437);
		this.label13.Name = "label13";
		this.label13.Size = new System.Drawing.Size(140, 13);
		this.label13.TabIndex = 19;
		this.label13.Text = "";
		// 
		// label36
		// 
		this.label36.AutoSize = true;
		this.label36.Location = new System.Drawing.Point(28, 413);
		this.label36.Name = "label36";
		this.label36.Size = new System.Drawing.Size(127, 13);
		this.label36.TabIndex = 39;
		this.label36.Text = "";
		// 
		// lblNote
		// 
		this.lblNote.Location = new System.Drawing.Point(50, 14);
		this.lblNote.Name = "lblNote";
		this.lblNote.Size = new System.Drawing.Size(283, 35);
		this.lblNote.TabIndex = 0;
		this.lblNote.Tag = string.Empty;
		this.lblNote.Text = "Select this option if you want to enable the tracking\nof configuration file modifications";
		// 
		// lbl22
		// 
		this.lbl22.AutoSize = true;
		this.lbl22.Location = new System.Drawing.Point(27, 310);
		this.lbl22.Name = "lbl22";
		this.lbl22.Size = new System.Drawing.Size(71, 13);
		this.lbl22.TabIndex = 11;
		this.lbl22.Text = "Folder where change reports will be stored:";
		// 
		// label7
		// 
		this.label7.AutoSize = true;
		this.label7.Location = new System.Drawing.Point(12, 602);
		this.label7.Name = "label7";
		this.label7.Size = new System.Drawing.Size(188, 13);
		this.label7.TabIndex = 35;
		this.label7.Text = "Examplesoft Security in SharePoint v1.5.68";
		// 
		// label12
		// 
		this.label12.AutoSize = true;
		this.label12.Location = new System.Drawing.Point(29, 386);
		this.label12.Name = "label12";
		this.label12.Size = new System.Drawing.Size(158, 13);
		this.label12.TabIndex = 37;
		this.label12.Text = "Email:";
		// 
		// picIcon
		// 
		this.picIcon.BackColor = System.Drawing.SystemColors.Control;
		this.picIcon.InitialImage = ((System.Drawing.Image)(resources.GetObject("picIcon.InitialImage")));
		this.picIcon.Location = new System.Drawing.Point(12, 12);
		this.picIcon.Name = "picIcon";
		this.picIcon.Size = new System.Drawing.Size(32, 32);
		this.picIcon.TabIndex = 31;
		this.picIcon.TabStop = false;
		// 
		// txtFileName
		// 
		this.txtFileName.Location = new System.Drawing.Point(112, 307);
		this.txtFileName.Name = "txtFileName";
		this.txtFileName.Size = new System.Drawing.Size(186, 20);
		this.txtFileName.TabIndex = 12;
		// 
		// btnBrowse
		// 
		this.btnBrowse.Location = new System.Drawing.Point(306, 305);
		this.btnBrowse.Name = "btnBrowse";
		this.btnBrowse.Size = new System.Drawing.Size(25, 23);
		this.btnBrowse.TabIndex = 13;
		this.btnBrowse.Text = "...";
		this.btnBrowse.UseVisualStyleBackColor = true;
		this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
		// 
		// lkGetSPVersion
		// 
		this.lkGetSPVersion.AutoSize = true;
		this.lkGetSPVersion.Location = new System.Drawing.Point(120, 583);
		this.lkGetSPVersion.Name = "lkGetSPVersion";
		this.lkGetSPVersion.Size = new System.Drawing.Size(90, 13);
		this.lkGetSPVersion.TabIndex = 34;
		this.lkGetSPVersion.TabStop = true;
		this.lkGetSPVersion.Text = "What\'s new...";
		this.lkGetSPVersion.Click += new System.EventHandler(this.lkGetSPVersion_Click);
		// 
		// label3
		// 
		this.label3.AutoSize = true;
		this.label3.Location = new System.Drawing.Point(11, 566);
		this.label3.Name = "label3";
		this.label3.Size = new System.Drawing.Size(198, 13);
		this.label3.TabIndex = 31;
		this.label3.Text = "Visit our Wiki page:";
		// 
		// chkCheckUpdateOnStart
		// 
		this.chkCheckUpdateOnStart.AutoSize = true;
		this.chkCheckUpdateOnStart.Location = new System.Drawing.Point(30, 334);
		this.chkCheckUpdateOnStart.Name = "chkCheckUpdateOnStart";
		this.chkCheckUpdateOnStart.Size = new System.Drawing.Size(169, 17);
		this.chkCheckUpdateOnStart.TabIndex = 14;
		this.chkCheckUpdateOnStart.Text = "Check for updates automatically";
		this.chkCheckUpdateOnStart.UseVisualStyleBackColor = true;
		this.chkCheckUpdateOnStart.CheckedChanged += new System.EventHandler(this.chkCheckUpdateOnStart_CheckedChanged);
		// 
		// txtCheckPeriod
		// 
		this.txtCheckPeriod.Enabled = false;
		this.txtCheckPeriod.Location = new System.Drawing.Point(206, 332);
		this.txtCheckPeriod.Name = "txtCheckPeriod";
		this.txtCheckPeriod.Size = new System.Drawing.Size(35, 20);
		this.txtCheckPeriod.TabIndex = 15;
		this.txtCheckPeriod.Text = "1";
		// 
		// label10
		// 
		this.label10.AutoSize = true;
		this.label10.Location = new System.Drawing.Point(247, 335);
		this.label10.Name = "label10";
		this.label10.Size = new System.Drawing.Size(47, 13);
		this.label10.TabIndex = 16;
		this.label10.Text = "day(s)";
		// 
		// lkSMTP
		// 
		this.lkSMTP.AutoSize = true;
		this.lkSMTP.Location = new System.Drawing.Point(208, 566);
		this.lkSMTP.Name = "lkSMTP";
		this.lkSMTP.Size = new System.Drawing.Size(86, 13);
		this.lkSMTP.TabIndex = 32;
		this.lkSMTP.TabStop = true;
		this.lkSMTP.Text = "Configure SMTP";
		this.lkSMTP.Click += new System.EventHandler(this.lkSMTP_Click);
		// 
		// btnSendEmptyMessage
		// 
		this.btnSendEmptyMessage.Location = new System.Drawing.Point(256, 505);
		this.btnSendEmptyMessage.Name = "btnSendEmptyMessage";
		this.btnSendEmptyMessage.Size = new System.Drawing.Size(75, 23);
		this.btnSendEmptyMessage.TabIndex = 28;
		this.btnSendEmptyMessage.Text = "Send Test...";
		this.btnSendEmptyMessage.UseVisualStyleBackColor = true;
		this.btnSendEmptyMessage.Click += new System.EventHandler(this.btnSendEmptyMessage_Click);
		// 
		// labelDev
		// 
		this.labelDev.AutoSize = true;
		this.labelDev.Location = new System.Drawing.Point(12, 583);
		this.labelDev.Name = "labelDev";
		this.labelDev.Size = new System.Drawing.Size(108, 13);
		this.labelDev.TabIndex = 33;
		this.labelDev.Text = "labelDev";
		// 
		// txtPort
		// 
		this.txtPort.Location = new System.Drawing.Point(277, 481);
		this.txtPort.Name = "txtPort";
		this.txtPort.Size = new System.Drawing.Size(54, 20);
		this.txtPort.TabIndex = 25;
		this.txtPort.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtCheckPeriod_KeyPress);
		// 
		// lvExcludedUsers
		// 
		this.lvExcludedUsers.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
								this.chLogin});
		this.lvExcludedUsers.FullRowSelect = true;
		this.lvExcludedUsers.GridLines = true;
		this.lvExcludedUsers.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
		this.lvExcludedUsers.HideSelection = false;
		this.lvExcludedUsers.LabelEdit = true;
		this.lvExcludedUsers.Location = new System.Drawing.Point(30, 96);
		this.lvExcludedUsers.MultiSelect = false;
		this.lvExcludedUsers.Name = "lvExcludedUsers";
		this.lvExcludedUsers.ShowGroups = false;
		this.lvExcludedUsers.Size = new System.Drawing.Size(219, 205);
		this.lvExcludedUsers.TabIndex = 3;
		this.lvExcludedUsers.UseCompatibleStateImageBehavior = false;
		this.lvExcludedUsers.View = System.Windows.Forms.View.Details;
		this.lvExcludedUsers.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.LVEXcludedUsers_AfterLabelEdit);
		this.lvExcludedUsers.SelectedIndexChanged += new System.EventHandler(this.lvExcludedUsers_SelectedIndexChanged);
		// 
		// chLogin
		// 
		this.chLogin.Text = EllaVanLib.About.UsersReportAppName;
		this.chLogin.Width = 198;
		// 
		// hLine1
		// 
		this.hLine1.Location = new System.Drawing.Point(163, 444);
		this.hLine1.Name = "hLine1";
		this.hLine1.Size = new System.Drawing.Size(134, 2);
		this.hLine1.TabIndex = 17;
		this.hLine1.TabStop = false;
		this.hLine1.Tag = string.Empty;
		// 
		// lbl2
		// 
		this.lbl2.AutoSize = true;
		this.lbl2.Location = new System.Drawing.Point(28, 80);
		this.lbl2.Name = "lbl2";
		this.lbl2.Size = new System.Drawing.Size(127, 13);
		this.lbl2.TabIndex = 2;
		this.lbl2.Text = "Do not track changes made by:";
		// 
		// btnAddUser
		// 
		this.btnAddUser.Location = new System.Drawing.Point(256, 96);
		this.btnAddUser.Name = "btnAddUser";
		this.btnAddUser.Size = new System.Drawing.Size(75, 23);
		this.btnAddUser.TabIndex = 6;
		this.btnAddUser.Text = "Add...";
		this.btnAddUser.UseVisualStyleBackColor = true;
		this.btnAddUser.Click += new System.EventHandler(this.btnAddUser_Click);
		// 
		// btnRemoveUser
		// 
		this.btnRemoveUser.Location = new System.Drawing.Point(256, 125);
		this.btnRemoveUser.Name = "btnRemoveUser";
		this.btnRemoveUser.Size = new System.Drawing.Size(75, 23);
		this.btnRemoveUser.TabIndex = 7;
		this.btnRemoveUser.Text = "Remove";
		this.btnRemoveUser.UseVisualStyleBackColor = true;
		this.btnRemoveUser.Click += new System.EventHandler(this.btnRemoveUser_Click);
		// 
		// btnImportList
		// 
		this.btnImportList.Location = new System.Drawing.Point(256, 154);
		this.btnImportList.Name = "btnImportList";
		this.btnImportList.Size = new System.Drawing.Size(75, 23);
		this.btnImportList.TabIndex = 8;
		this.btnImportList.Text = "Import List...";
		this.btnImportList.UseVisualStyleBackColor = true;
		this.btnImportList.Click += new System.EventHandler(this.btnImport_Click);
		this.btnExportList.Location = new System.Drawing.Point(256, 183);
		this.btnExportList.Name = "btnExportList";
		this.btnExportList.Size = new System.Drawing.Size(75, 23);
		this.btnExportList.Text = "Export List...";
		this.btnExportList.Click += (sender, e) => ChooseExportList(false);
		// 
		// btnConfigureDB
		// 
		this.btnConfigureDB.Location = new System.Drawing.Point(256, 379);
		this.btnConfigureDB.Name = "btnConfigureDB";
		this.btnConfigureDB.Size = new System.Drawing.Size(75, 23);
		this.btnConfigureDB.TabIndex = 17;
		this.btnConfigureDB.Text = "";
		this.btnConfigureDB.UseVisualStyleBackColor = true;
		this.btnConfigureDB.Click += new System.EventHandler(this.btnConfigureDB_Click);
		// 
		// btnHelp
		// 
		this.btnHelp.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.btnHelp.Location = new System.Drawing.Point(256, 533);
		this.btnHelp.Name = "btnHelp";
		this.btnHelp.Size = new System.Drawing.Size(75, 23);
		this.btnHelp.TabIndex = 31;
		this.btnHelp.Text = "";
		this.btnHelp.UseVisualStyleBackColor = true;
		this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
		// 
		// helpIcon6
		// 
		this.helpIcon6.Image = ((System.Drawing.Image)(resources.GetObject("helpIcon6.Image")));
		this.helpIcon6.Location = new System.Drawing.Point(218, 358);
		this.helpIcon6.Name = "helpIcon6";
		this.helpIcon6.Size = new System.Drawing.Size(16, 16);
		this.helpIcon6.TabIndex = 47;
		this.helpIcon6.ToolTipText = resources.GetString("helpIcon6.ToolTipText");
		// 
		// chCheckRequiredUpdates
		// 
		this.chCheckRequiredUpdates.AutoSize = true;
		this.chCheckRequiredUpdates.Location = new System.Drawing.Point(30, 357);
		this.chCheckRequiredUpdates.Name = "chCheckRequiredUpdates";
		this.chCheckRequiredUpdates.Size = new System.Drawing.Size(191, 17);
		this.chCheckRequiredUpdates.TabIndex = 46;
		this.chCheckRequiredUpdates.Text = "Check required updates (recommended by Examplesoft)";
		this.chCheckRequiredUpdates.UseVisualStyleBackColor = true;
		this.chCheckRequiredUpdates.CheckedChanged += new System.EventHandler(this.chCheckRequiredUpdates_CheckedChanged);
		// 
		// ScheduleTaskForm
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.ClientSize = new System.Drawing.Size(344, 619);
		this.Controls.Add(this.helpIcon6);
		this.Controls.Add(this.chCheckRequiredUpdates);
		this.Controls.Add(this.btnHelp);
		this.Controls.Add(this.label12);
		this.Controls.Add(this.btnConfigureDB);
		this.Controls.Add(this.lbl2);
		this.Controls.Add(this.lvExcludedUsers);
		this.Controls.Add(this.btnRemoveUser);
		this.Controls.Add(this.btnAddUser);
		this.Controls.Add(this.btnImportList);
		this.Controls.Add(this.btnExportList);
		this.Controls.Add(this.labelDev);
		this.Controls.Add(this.btnSendEmptyMessage);
		this.Controls.Add(this.label3);
		this.Controls.Add(this.lkSMTP);
		this.Controls.Add(this.label10);
		this.Controls.Add(this.txtCheckPeriod);
		this.Controls.Add(this.chkCheckUpdateOnStart);
		this.Controls.Add(this.label45);
		this.Controls.Add(this.lkGetSPVersion);
		this.Controls.Add(this.btnBrowse);
		this.Controls.Add(this.picIcon);
		this.Controls.Add(this.label7);
		this.Controls.Add(this.lblNote);
		this.Controls.Add(this.txtFileName);
		this.Controls.Add(this.lbl22);
		this.Controls.Add(this.chkMonitor);
		this.Controls.Add(this.label36);
		this.Controls.Add(this.btnOK);
		this.Controls.Add(this.label13);
		this.Controls.Add(this.btnCancel);
		this.Controls.Add(this.hLine1);
		this.Controls.Add(this.btnApply);
		this.Controls.Add(this.txtPort);
		this.Controls.Add(this.mtxtDateFromTime);
		this.Controls.Add(this.label1);
		this.Controls.Add(this.label41);
		this.Controls.Add(this.label2);
		this.Controls.Add(this.txtTrackUser);
		this.Controls.Add(this.txtDateFrom);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
		this.MaximizeBox = false;
		this.Name = "ScheduleTaskForm";
		this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
		this.Tag = string.Empty;
		this.Text = EllaVanLib.About.title;
		this.Shown += new System.EventHandler(this.MainForm_Shown);
		((System.ComponentModel.ISupportInitialize)(this.picIcon)).EndInit();
		this.ResumeLayout(false);
		this.PerformLayout();

	}
	#endregion

	#region Event handlers

	/// <summary>
	/// Enter triggers OK and Escape triggers Cancel.
	/// </summary>
	private void SetupAcceptAndCancelButtons()
	{
		this.AcceptButton = btnOK;
		this.CancelButton = btnCancel;
	}
	/// <summary>
	/// Enables or disables every top-level control, then re-enables the ones that must stay usable
	/// so the user can re-check the monitor box, follow the links or leave the dialog.
	/// </summary>
	protected void SetControlsEnabled(bool enable)
	{
		foreach (System.Windows.Forms.Control ctl in this.Controls)
		{
			ctl.Enabled = enable;
		}

		chkMonitor.Enabled = true;
		lblNote.Enabled = true; 
		picIcon.Enabled = true;
		btnOK.Enabled = true;
		btnCancel.Enabled = true;
		label3.Enabled = true;
		lkSMTP.Enabled = true;
		labelDev.Enabled = true;
		lkGetSPVersion.Enabled = true;
		label7.Enabled = true; 

		// After the restricted-edition lockout has run once, it is reapplied here, even when
		// enable is true.
		if(callInitComponent)
			InitComponentToNonEnableState();

		// The period box is enabled only when monitoring is on and automatic checking is ticked.
		if(chkCheckUpdateOnStart.Checked && enable)
			txtCheckPeriod.Enabled = true;
		else
			txtCheckPeriod.Enabled = false;
	}
	/// <summary>
	/// Runs on the worker thread. Only the flag set after GetUpdateInfo returns is used by the rest
	/// of the form.
	/// </summary>
	private static void ThreadProc(object n) 
	{
		string versionDescription = updater.GetUpdateInfo(About.productCode,About.version);
		FindUpdates = true;
	}
	/// <summary>
	/// On the first tick after the flag is set the timer stops, so CheckUpdates runs at most once
	/// per timer start. It is skipped entirely while About is visible.
	/// </summary>
	private static void OnTick(object sender, EventArgs e)
	{
		if (FindUpdates == true)
		{
			updateTimer.Stop();
			if(!About.IsVisible)
			{
				string updateLocation = updater.CheckUpdates(About.productCode,About.version,true,false,About.title);
			}
		}
	}
	/// <summary>
	/// Splits the recipient text and drops empty entries. For example, "x" + separator + newline +
	/// "y" yields x, an empty entry and y, and only x and y are kept.
	/// </summary>
	private static ArrayList SetListForExclusiveUsers(string exlUserList)
	{
		string[] userListArr = (exlUserList.Split(ListSeparator.ToCharArray(),StringSplitOptions.RemoveEmptyEntries));
		return new ArrayList(userListArr);
	}
	/// <summary>
	/// With monitoring off, the settings are saved and scheduled without validation. With it on,
	/// Form_Valid must pass first.
	/// </summary>
	private void btnOK_Click(object sender, System.EventArgs e)
	{
		if(chkMonitor.Checked == false)
		{
			Form_SetConfig();
			return;
		}
		if(Form_Valid() == false)
			return;
		Form_SetConfig();
	}
	/// <summary>
	/// Copies every control back into webConfigMods and then schedules the task. Blank list items
	/// are skipped and the list is sorted. Port and retention are updated only when their text
	/// parses as an int; otherwise the previous values stay.
	/// </summary>
	private void Form_SetConfig()
	{
		webConfigMods.Enabled = chkMonitor.Checked;
		webConfigMods.ExtraAddresses.Clear();
		for(int i = 0;i <  lvExcludedUsers.Items.Count ;i++)
		{
			if(!String.IsNullOrEmpty(lvExcludedUsers.Items[i].Text))
				webConfigMods.ExtraAddresses.Add(lvExcludedUsers.Items[i].Text) ;
		}
		webConfigMods.ExtraAddresses.Sort();
		MailNotifier.SetBaseDirectory(txtFileName.Text); 
		webConfigMods.Recipients =  SetListForExclusiveUsers(txtTrackUser.Text)  ;
		webConfigMods.SmtpHost = txtDateFrom.Text;
		int port;
		if(int.TryParse(txtPort.Text, out port))
			webConfigMods.SmtpPort = port;
		webConfigMods.SenderAddress = mtxtDateFromTime.Text;
		webConfigMods.WriteRegistryFlag(this.chCheckRequiredUpdates.Checked);
		if(Program.IsFullVersion)
		{
			webConfigMods.UseLocalLog = this.chkCheckUpdateOnStart.Checked;
			int period;
			if(int.TryParse(txtCheckPeriod.Text, out period))
				webConfigMods.RetentionHours = period;
		}
		ScheduleTask();
	}
	/// <summary>
	/// If the account dialog is cancelled, nothing is scheduled and the form stays open, but
	/// webConfigMods already holds the edited values. Every OK path ends by closing the form.
	/// </summary>
	private void ScheduleTask()
	{
		TaskEditDialog taskDialog = new TaskEditDialog();
		DialogResult dr = taskDialog.ShowDialog(this);
		if(dr == DialogResult.OK)
		{
			string error = string.Empty;
			// Returns success, and it can also fill error with a warning. A true result with a
			// non-empty error is shown as a warning rather than a failure.
			bool scheduled = CScheduledTaskMaster.SetScheduledTaskInfo(OptionCodec.ToConfigString(webConfigMods), webConfigMods.Enabled, taskDialog.txtAccount.Text, taskDialog.txtPassword.Text, ref error);
			if(scheduled)
			{
				string message = string.Empty;
				if(error.Length > 0)
				{
					string warning = string.Format(BoolLabels.TaskWarningFormat(), error);
					MessageBox.Show(warning, BoolLabels.WarningCaption(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					message = warning;
				}
				else
				{
					// The form is hidden before the confirmation box appears, and Close below then
					// disposes it.
					this.Visible = false;
					if(webConfigMods.Enabled)
					{
						message = BoolLabels.TaskEnabled();
						MessageBox.Show(BoolLabels.TaskEnabled(), BoolLabels.Title(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					}
					else
					{
						message = BoolLabels.TaskDisabled();
						MessageBox.Show(BoolLabels.TaskDisabled(), BoolLabels.Title(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					}
				}
				Trace.TraceInformation(message);
			}
			else
			{
				string message = string.Format(BoolLabels.TaskErrorFormat(), error);
				Trace.TraceError(message);
				ShowSchedulEErrorMessage(message);
			}
			Close();
		}
	}
	private void ShowSchedulEErrorMessage(string str)
	{
		DialogResult dr = MessageBox.Show(str,BoolLabels.ErrorCaption(),MessageBoxButtons.OK,MessageBoxIcon.Hand); 
	}

	/// <summary>
	/// Checks run in order and only the first failure is reported. If both host and port are empty,
	/// port receives focus last, so the cursor ends up in the port box.
	/// </summary>
	private bool Form_Valid()
	{
		bool valid = false;

		if(this.lvExcludedUsers.Items.Count == 0)
		{
			ShowSchedulEErrorMessage(BoolLabels.NoExcludedUserList());

			this.lvExcludedUsers.Focus();
		}
		else if(this.txtDateFrom.Text.Length == 0 || this.txtPort.Text.Length == 0)
		{
			ShowSchedulEErrorMessage(BoolLabels.MustSpecifySearchDate());
			if(this.txtDateFrom.Text.Length == 0)
				this.txtDateFrom.Focus();
			if(this.txtPort.Text.Length == 0)
				this.txtPort.Focus();
		}
		else if(this.txtFileName.Text.Length == 0)
		{
			ShowSchedulEErrorMessage(BoolLabels.NoFileNameSpecified());
			this.txtFileName.Focus();
		}
		else if(this.chkCheckUpdateOnStart.Checked && this.txtCheckPeriod.Text.Length == 0)
		{
			ShowSchedulEErrorMessage(BoolLabels.MissingCheckPeriod());
			this.txtCheckPeriod.Focus();
		}
		else
			valid = true;

		return valid;
	}

	#region btnScheduledTask
	/// <summary>
	/// Only when ShowPages returns false does it show a message. Otherwise it does nothing further.
	/// </summary>
	private void btnScheduleTask_Click(object sender, System.EventArgs e)
	{
		if(CScheduledTaskMaster.ShowPages() == false)
		{
			DialogResult dr = MessageBox.Show(BoolLabels.NoScheduledTask(),BoolLabels.Title(),MessageBoxButtons.OK,MessageBoxIcon.Exclamation); 
			return;
		}
	}
	#endregion


	#endregion
	#region other methods
	private void btnCancel_Click(object sender, System.EventArgs e)
	{
		Close();
	}

	private void chkMonitor_CheckedChanged(object sender, System.EventArgs e)
	{
		SetControlsEnabled(chkMonitor.Checked);
	}

	/// <summary>
	/// In the restricted edition, ticking the box unchecks it again. That re-enters this handler
	/// with Checked false, which returns at once, and the outer call then shows the message and
	/// applies the lockout.
	/// </summary>
	private void chkCheckUpdateOnStart_CheckedChanged(object sender, System.EventArgs e)
	{
		if(!Program.IsFullVersion)
		{
			if(chkCheckUpdateOnStart.Checked)
			{
				chkCheckUpdateOnStart.Checked = false;
				MessageBox.Show(BoolLabels.SmallBusinessInstalled(), BoolLabels.Title(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				InitComponentToNonEnableState();
			}
			return;
		}
		// The period box follows the check box only while the check box itself is enabled.
		if(chkCheckUpdateOnStart.Checked && chkCheckUpdateOnStart.Enabled)
			txtCheckPeriod.Enabled = true;
		else
			txtCheckPeriod.Enabled = false;
	}

	private void MainForm_Shown(object sender, System.EventArgs e)
	{
		this.Activate();
	}

	/// <summary>
	/// Opens a mailto link to the support address through the shell. Any exception from launching
	/// it is swallowed.
	/// </summary>
	private void lkSMTP_Click(object sender, System.EventArgs e)
	{
		lkSMTP.LinkVisited = true;
		try 
		{
			string link = "mailto:" + EllaVanLib.About.supportEMail;
			Process.Start(link);
		}     
		catch (System.Exception) 
		{ 
		}
	}


	/// <summary>
	/// The report folder text changes only when the picker returns OK.
	/// </summary>
	private void btnBrowse_Click(object sender, System.EventArgs e)
	{
		EllaVanLib.FolderBrowser fb = new EllaVanLib.FolderBrowser();
		fb.Title = Program.folderToSaveReport;
		fb.Flags = BrowseFlags.BIF_NEWDIALOGSTYLE | BrowseFlags.BIF_EDITBOX | BrowseFlags.BIF_STATUSTEXT;
		DialogResult dr = fb.ShowDialog(this);
		if (dr == DialogResult.OK) 
			this.txtFileName.Text = fb.DirectoryPath;
	}

	/// <summary>
	/// The wait cursor covers the synchronous test send. The port is passed as raw text, not
	/// parsed.
	/// </summary>
	private void btnSendEmptyMessage_Click(object sender, System.EventArgs e)
	{
		Cursor oldCursor = Cursor.Current;
		Cursor.Current = Cursors.WaitCursor;
		VerifyMail.MailVerify(txtTrackUser.Text, txtDateFrom.Text, txtPort.Text, mtxtDateFromTime.Text, EllaVanLib.About.title);
		Cursor.Current = oldCursor;
	}

	/// <summary>
	/// Disables the database and auto-check controls and sets the latch that SetControlsEnabled
	/// honours.
	/// </summary>
	void InitComponentToNonEnableState()
	{
		callInitComponent = true;
		label12.Enabled = false;
		btnConfigureDB.Enabled = false;
		chkCheckUpdateOnStart.Enabled = false;
		txtCheckPeriod.Enabled = false;
		label10.Enabled = false;
	}
	
	/// <summary>
	/// The restricted edition gets a message and the lockout. Otherwise a topmost form runs
	/// ConfigureDB_Wizard and a normal one runs ConfigureDB.
	/// </summary>
	private void btnConfigureDB_Click(object sender, System.EventArgs e)
	{
		if(!Program.IsFullVersion)
		{
			MessageBox.Show(BoolLabels.SmallBusinessInstalled(), BoolLabels.Title(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			InitComponentToNonEnableState();
			return;
		}
		if(TopMost)
		{
			bool configured = DB_Utils.ConfigureDB_Wizard("", Program.JobName, false, Program.VersionMajor, Program.VersionMinor, this, false);
			return;
		}
		DB_Utils.ConfigureDB("", Program.JobName, false, Program.VersionMajor, Program.VersionMinor, this, false);
	}

	/// <summary>
	/// With bImport true it replaces the list with the file's lines. With false it writes each
	/// item's text on its own line. Both directions use the default encoding, so an exported file
	/// imports back unchanged.
	/// </summary>
	private void ChooseExportList(bool bImport)
	{
		try 
		{
			OpenFileDialog sfd = new OpenFileDialog();

			sfd.Filter = "Text files (*.txt)|*.txt|All files (*.*)|*.*" ;
			sfd.FileName = lastFolder + "\\" + lastExportImportFileName;
				
			if (bImport)
			{
				// Import requires an existing file. Export turns the checks off so a new file name
				// can be typed.
				sfd.CheckFileExists = true;
				sfd.CheckPathExists = true;
				sfd.Title = BoolLabels.ImportExclusion();
			}
			else
			{
				sfd.CheckFileExists = false;
				sfd.CheckPathExists = false;
				sfd.Title = BoolLabels.ExportExclusion();
			}

			if (sfd.ShowDialog() == DialogResult.OK) 
			{
				lastExportImportFileName = Path.GetFileName(sfd.FileName);
				lastFolder = Path.GetDirectoryName(sfd.FileName) ;
				if (bImport)
				{
					// The list is cleared first, so import replaces rather than merges. Blank
					// lines become empty items, which Form_SetConfig later skips.
					lvExcludedUsers.Items.Clear();
					StreamReader sr = new StreamReader(sfd.FileName, System.Text.Encoding.Default);
					string strline;
					while ((strline = sr.ReadLine()) != null)
					{
						lvExcludedUsers.Items.Add(strline);
					}

					sr.Close();
				}
				else
				{
					// A missing target directory is created before writing.
					if (!Directory.Exists(Path.GetDirectoryName(sfd.FileName)))
						Directory.CreateDirectory(Path.GetDirectoryName(sfd.FileName));
					StreamWriter sw = new StreamWriter(sfd.FileName, false , System.Text.Encoding.Default);

					for (int i = 0; i < lvExcludedUsers.Items.Count; i++)
					{
						string str1 = lvExcludedUsers.Items[i].Text;
						sw.WriteLine(str1);
					}
				
					sw.Flush();
					sw.Close();
				}
	
			}
		}
		catch (Exception E) 
		{
				System.Diagnostics.Trace.TraceInformation("Error reading exclusion list: " + E.Message + E.StackTrace);
		}
	}
	
	/// <summary>
	/// Adds an empty item and opens it for editing. If it is left empty,
	/// LVEXcludedUsers_AfterLabelEdit removes it.
	/// </summary>
	private void btnAddUser_Click(object sender, System.EventArgs e)
	{
		try 
		{
			lvExcludedUsers.LabelEdit = true;
			ListViewItem item =lvExcludedUsers.Items.Add(string.Empty);
			lvExcludedUsers.Items[lvExcludedUsers.Items.Count -1].BeginEdit();
		}
		catch (Exception E) 
		{
				System.Diagnostics.Trace.TraceError("Add User Error: " + E.Message + E.StackTrace);
		}
	}

	/// <summary>
	/// After removal, selection moves to a neighbour. With three items, removing index 2 selects
	/// index 1, and removing index 0 selects index 0, which now holds the former second item.
	/// Removing the only item leaves nothing selected.
	/// </summary>
	private void btnRemoveUser_Click(object sender, System.EventArgs e)
	{
		try
		{
			if(this.lvExcludedUsers.SelectedItems.Count == 0) return;
			int item = this.lvExcludedUsers.SelectedItems[0].Index;
			int firstItem = -1;
			if(item >= 0)
			{
						if(lvExcludedUsers.Items.Count>1)
						{
							if(item == lvExcludedUsers.Items.Count-1)
								firstItem = lvExcludedUsers.Items.Count-2;
							else
								firstItem = item;
						}
						lvExcludedUsers.SelectedItems[0].Remove();
						lvExcludedUsers.HideSelection = false;
						if(firstItem>-1) 
							lvExcludedUsers.Items[firstItem].Selected=true;
			}
		}
		catch(Exception ex)
		{
			Trace.TraceError("Need to select user to delete: " + ex.Message + ex.StackTrace);
		}
	}


	/// <summary>
	/// A non-empty Label means the edit is accepted. A null or empty Label removes an item whose
	/// text is empty, such as one just added, and otherwise cancels the edit so the old text stays.
	/// </summary>
	private void LVEXcludedUsers_AfterLabelEdit(object sender, System.Windows.Forms.LabelEditEventArgs e)
	{

		try
		{
			if(!string.IsNullOrEmpty(e.Label))
				return;
			if (lvExcludedUsers.Items[e.Item].Text.Length == 0)
			{
				lvExcludedUsers.Items[e.Item].Remove();
			}
			else if (((ListView)sender).Items[e.Item].Text.Length > 0)
			{
				e.CancelEdit = true;
			}
		}
			catch(Exception ex)
			{
				Trace.TraceError("Edit user error: "  + ex.Message + ex.StackTrace);
			}
		finally
		{
			Cursor.Current = Cursors.Default;
		}
	}

	private void btnImport_Click(object sender, System.EventArgs e)
	{
		ChooseExportList(true);
	}

	private void lkGetSPVersion_Click(object sender, EventArgs e)
	{
		lkGetSPVersion.LinkVisited = true;
		try 
		{
			string link = "http://www.examplesoft.example/cnf-wiki.html";
			Process.Start(link);
		}     
		catch (System.Exception) 
		{ 
		}
	}

	/// <summary>
	/// Strips everything from the last backslash of the executable path to get its folder, then
	/// starts that path through the shell. Errors are swallowed.
	/// </summary>
	private void btnHelp_Click(object sender, System.EventArgs e)
	{
		try
		{
			string path = Process.GetCurrentProcess().MainModule.FileName;
			path = path.Remove(path.LastIndexOf("\\"));
			path = path + "";
			Process.Start(path);
		}
		catch (System.Exception)
		{
		}
	}
	
	/// <summary>
	/// Remove is enabled only while an item is selected.
	/// </summary>
	private void lvExcludedUsers_SelectedIndexChanged(object sender, System.EventArgs e)
	{
		if(this.lvExcludedUsers.SelectedItems.Count > 0)
			btnRemoveUser.Enabled = true;
		else
			btnRemoveUser.Enabled = false;
	}

	private void chCheckRequiredUpdates_CheckedChanged(object sender, System.EventArgs e)
	{
	}

	/// <summary>
	/// The base handler runs first. Then a WM_SYSCOMMAND with command 775 opens the About box.
	/// Exceptions are swallowed.
	/// </summary>
	protected override void WndProc(ref Message m) 
	{
		try
		{
			base.WndProc (ref m);
			// first, let the system handle the event.
			if(m.Msg == 0x0112 /*WM_SYSCOMMAND */)
			{

					if(m.WParam.ToInt32() == 775)
						About.Show();
			}
		}
		catch(Exception){}
	}
	
	#endregion

	/// <summary>
	/// Attached to txtPort. It rejects typed characters other than digits and control keys such as
	/// Backspace, but only key presses are filtered.
	/// </summary>
	private void txtCheckPeriod_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
	{
		if(!Char.IsDigit(e.KeyChar) && !Char.IsControl(e.KeyChar))
			e.Handled = true;
	}

}
