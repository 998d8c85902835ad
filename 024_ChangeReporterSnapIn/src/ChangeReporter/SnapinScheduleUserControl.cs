/*
 * Shows and edits the report delivery schedule task and the account it runs under. Initialize
 * binds the control to a ConfigurationScopeNode2 and calls Update. Update checks that the task can
 * be read, lists its triggers, and loads the account name and decoded password into the label and
 * field. The edit button opens the task's schedule property sheet, reapplies the stored
 * credentials, runs the work-time check, saves, and then reloads. The credentials button opens an
 * account dialog and passes this control as its IAccountInformationSaver. When reading the task
 * throws, an error panel is inserted above pnlTop and pushes it down.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using System.Windows.Forms;

using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterProviderInterfaces;
using EllaVan.CommonHelper;
using EllaVan.SnapInLib;
using EllaVanLib;
using EllaVanLib.TaskScheduler;
using EllaVan;
using Microsoft.ManagementConsole;
using sessioninterfaces;

namespace EllaVan.ChangeReporterSnapIn
{
	public class ScheduleUserControl : EllavanUserControl, IFormViewControl, IAccountInformationSaver
    {
        #region Fields...
        /// <summary>
        /// Set only in Initialize, and every settings access goes through it, so GetSettings throws
        /// NullReferenceException before Initialize has run.
        /// </summary>
        private ConfigurationScopeNode2 _snapIn;
        /// <summary>
        /// Captured in the constructor and later passed as the owner window of the schedule
        /// property sheet.
        /// </summary>
        private IntPtr _hwnd;
        /// <summary>
        /// Holds the decoded password, which is filled by Update and by the account dialog.
        /// ShowPages writes it back to the task after the schedule is edited.
        /// </summary>
        private string m_sUserPassword = string.Empty;
        #endregion
        #region Controls...
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Label lblTitleLine;
        private System.Windows.Forms.PictureBox picTitle;
        private System.Windows.Forms.Label lblCredentialsLine;
        private System.Windows.Forms.Panel pnlTop;
        private System.Windows.Forms.Button btnSpare;
        private System.Windows.Forms.PictureBox picCredentials;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Label lblScheduleHeader;
        private System.Windows.Forms.Button _btnEditStartTime;
        private System.Windows.Forms.Button btnScheduledTaskCredentials;
        private System.Windows.Forms.Label textBoxScheduledTaskCredentials;
        private System.Windows.Forms.Label lblAccount;
        private System.Windows.Forms.Label lblCredentialsHeader;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Panel pnlError;
        private System.Windows.Forms.Label lbErrorTitle;
        private System.Windows.Forms.PictureBox picError;
        private System.Windows.Forms.Label lbError;
        #endregion
        #region Construct/Destruct...
        public ScheduleUserControl()
        {
            InitializeComponent();
            Dock = DockStyle.Fill;
            // Reading Handle forces the native window to be created here, so _hwnd is valid from
            // construction on.
            _hwnd = base.Handle;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
        #region Initialize...
        void IFormViewControl.Initialize(FormView view)
        {
            LicenseClickSender = view;
            _snapIn = (ConfigurationScopeNode2)view;

            Update();	
        }
        #endregion
        #region Other methods...
        /// <summary>
        /// Each trigger's text goes on its own line, and Tag ends up holding the last trigger; for
        /// example, two triggers give two lines and Tag is the second. Tag doubles as the
        /// found-anything flag, so a null task or one with no triggers shows the "NotConfigured"
        /// text.
        /// </summary>
        private void OnUpdateTimeEditPeriod()
        {
            this.textBox1.Text = string.Empty;
            this.textBox1.Tag = null;
            Task task = GetSettings().ReportDeliveryScheduleTask;
            if (task != null)
            foreach (Trigger tempTrigger in task.Triggers)
            {
                this.textBox1.Text += tempTrigger.ToString() + Environment.NewLine;
                this.textBox1.Tag = tempTrigger; 
            }
            if(this.textBox1.Tag == null)
                this.textBox1.Text = EllaVanGetText.GetString("NotConfigured");
        }
        private string GetDecPassword(string str)
        {
            return ScheduleSaver.DecodePassword(str);
        }
        protected void Update()
        {
            try
            {
                // When reading the task throws, the error panel is already shown and the fields
                // keep their earlier values.
                if (!this.CheckScheduleTask())
                    return;
                this.OnUpdateTimeEditPeriod();
                this.textBoxScheduledTaskCredentials.Text = GetSettings().AccountName;
                #pragma warning disable 0168
                m_sUserPassword = GetDecPassword(GetSettings().AccountPassword);
                #pragma warning restore 0168
            }
                #pragma warning disable 0168
                catch (UnauthorizedAccessException ex)
                {
                    //Does nothing intentionally.
                }
                #pragma warning restore 0168
        }
        private ScheduleSettings GetSettings()
        {
            return _snapIn.GetConfiguration().Settings.ScheduleSettings;
        }
        #endregion
        #region IAccountInformationSaver Members
        /// <summary>
        /// Returns true only when SaveSchedule completes. A COMException is shown on this control
        /// and gives false; any other exception propagates to the caller.
        /// </summary>
        public bool Save(string strAccountName, string strAccountPassword)
        {
            bool bResult = false;
            try
            {
                ScheduleSaver.SaveSchedule(_snapIn.GetConfiguration().Configurator, strAccountName, strAccountPassword);
                bResult = true;
            }
            catch(COMException ex)
            {
                MessageDisplay.ShowExceptionOnControl(UiResources.GetText027(), ex, this);
            }
            return bResult;
        }
        #endregion

        #region public bool ShowPages()
        /// <summary>
        /// Returns false when there is no task, or after showing the access-denied message box. A
        /// cancelled property sheet leaves bResult true, so the caller still refreshes.
        /// </summary>
        public bool ShowPages()
        {
            Task chTask = null;
            bool bResult = true;
            try
            {

                chTask = GetSettings().ReportDeliveryScheduleTask;


                if (chTask != null)
                {
                    if (chTask.DisplayPropertySheet(Task.PropPages.Schedule, _hwnd, UiResources.GetText122()))
                    {
                        // Credentials are reapplied only when both the account name and the
                        // password are non-empty.
                        if (!string.IsNullOrEmpty(m_sUserPassword) && !string.IsNullOrEmpty(this.textBoxScheduledTaskCredentials.Text))
                        {
                            chTask.SetAccountInformation(this.textBoxScheduledTaskCredentials.Text, m_sUserPassword);
                        }
                        // The work-time check runs before Save, so the task is checked before it
                        // is saved.
                        ScheduleTaskWorkTimeController.Check(chTask);
                        chTask.Save();
                    }
                }
                else
                {
                    bool bTest = false;
                    return bTest;
                }
              
            }
            #pragma warning disable 0168
            catch (UnauthorizedAccessException ex)
            {
                System.Windows.Forms.MessageBox.Show(
                    this, 
                    ex.Message, 
                    UiResources.GetText084(),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);

                bResult = false;
            }
            #pragma warning restore 0168
            return bResult;
        }
        #endregion

        private void button1_Click(object sender, EventArgs e)
        {

        }

        private void _btnEditStartTime_Click(object sender, EventArgs e)
        {
            // After a true result the task is reloaded from settings before the trigger text is
            // rebuilt, so the display reflects the saved schedule.
            if (ShowPages())
            {
                GetSettings().RefreshReportDeliveryScheduleTask();
                this.OnUpdateTimeEditPeriod();
            }
        }

        private void btnScheduledTaskCredentials_Click(object sender, EventArgs e)
        {
            SpecifyUserAccountForm accountForm = new SpecifyUserAccountForm(this, true);
            accountForm.UserName = this.textBoxScheduledTaskCredentials.Text;
            accountForm.UserPassword = m_sUserPassword;
            if (string.IsNullOrEmpty(accountForm.UserName))
            {
                // An empty account name is prefilled with def_admin_DC from a fresh TaskInfo.
                TaskInfo taskInfo = new TaskInfo();
                accountForm.UserName = taskInfo.def_admin_DC;
            }
            // Only OK copies the name and password back. This method itself writes nothing to the
            // task; it only updates the label and the field and hides any access error.
            if (accountForm.ShowDialog(this) == DialogResult.OK)
            {
                this.textBoxScheduledTaskCredentials.Text = accountForm.UserName;
                m_sUserPassword = accountForm.UserPassword;
                HideTaskErrorPanel();
            }
        }

        private void lnkLicense_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            _snapIn.SendNotification(ActionType.TaskLink, SelectNodeAction.snLicensing);
        }
        /// <summary>
        /// Returns false only when reading the task throws. A null task counts as success, and
        /// Update then shows the not-configured text.
        /// </summary>
        private bool CheckScheduleTask()
        {
            try
            {
                if(GetSettings().ReportDeliveryScheduleTask == null) return true;
            }
            catch(Exception ex)
            {
                ScheduleTaskAccessError(ex);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Places pnlError where pnlTop was and moves pnlTop down by the error panel's height. With
        /// the designer values, pnlTop at (23,113) and a height of 60 give an error panel at
        /// (23,113) and pnlTop at (23,173).
        /// </summary>
        private void ScheduleTaskAccessError(Exception ex)
        {
            lbError.Text = string.Format(UiResources.GetText063(),  ex.Message); 
            Point p = pnlTop.Location;
            int nY = p.Y;
            int nX = pnlTop.Location.X;
            
            int nHeight = pnlError.Height;

            pnlError.Location = new Point(nX, nY);
       
            pnlTop.Location = new Point(nX, nY + nHeight);
           
            pnlError.Visible = true;
        }
        /// <summary>
        /// Does nothing while the panel is hidden. Otherwise pnlTop returns to the error panel's
        /// position, for example back to (23,113).
        /// </summary>
        private void HideTaskErrorPanel()
        {
            if (!pnlError.Visible) return;

            Point p = pnlError.Location;
            int nY = p.Y;
            int nX = pnlError.Location.X;
            pnlError.Visible = false;
            pnlTop.Location = new Point(nX, nY);
        }

        /// <summary>
        /// Lays out the title, the schedule and credentials area inside pnlTop, and the error
        /// panel, which starts hidden. button1 and button3 are created invisible, and button3 is
        /// also disabled.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScheduleUserControl));
            this.lblTitle = new System.Windows.Forms.Label();
            this.lblTitleLine = new System.Windows.Forms.Label();
            this.picTitle = new System.Windows.Forms.PictureBox();
            this.lblCredentialsLine = new System.Windows.Forms.Label();
            this.pnlTop = new System.Windows.Forms.Panel();
            this.picCredentials = new System.Windows.Forms.PictureBox();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.lblScheduleHeader = new System.Windows.Forms.Label();
            this._btnEditStartTime = new System.Windows.Forms.Button();
            this.btnScheduledTaskCredentials = new System.Windows.Forms.Button();
            this.textBoxScheduledTaskCredentials = new System.Windows.Forms.Label();
            this.lblAccount = new System.Windows.Forms.Label();
            this.lblCredentialsHeader = new System.Windows.Forms.Label();
            this.button3 = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.pnlError = new System.Windows.Forms.Panel();
            this.lbError = new System.Windows.Forms.Label();
            this.lbErrorTitle = new System.Windows.Forms.Label();
            this.picError = new System.Windows.Forms.PictureBox();
            this.btnSpare = new System.Windows.Forms.Button();
            this.panel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.EllavanEMC)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picTitle)).BeginInit();
            this.pnlTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picCredentials)).BeginInit();
            this.pnlError.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picError)).BeginInit();
            this.SuspendLayout();
            // 
            // panel
            // 
            this.panel.Size = new System.Drawing.Size(836, 583);
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font(ResourceStrings.LookupString(2076745822), 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lblTitle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))));
            this.lblTitle.Location = new System.Drawing.Point(77, 65);
            this.lblTitle.Name = ResourceStrings.LookupString(2076747651);
            this.lblTitle.Size = new System.Drawing.Size(175, 21);
            this.lblTitle.TabIndex = 128;
            this.lblTitle.Text = ResourceStrings.LookupString(2076747987);
            // 
            // lblTitleLine
            // 
            this.lblTitleLine.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblTitleLine.Location = new System.Drawing.Point(165, 76);
            this.lblTitleLine.Name = ResourceStrings.LookupString(2076747691);
            this.lblTitleLine.Size = new System.Drawing.Size(653, 10);
            this.lblTitleLine.TabIndex = 127;
            this.lblTitleLine.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // picTitle
            // 
            this.picTitle.Image = ((System.Drawing.Image)(resources.GetObject(ResourceStrings.LookupString(2076747705))));
            this.picTitle.Location = new System.Drawing.Point(23, 63);
            this.picTitle.Name = ResourceStrings.LookupString(2076747857);
            this.picTitle.Size = new System.Drawing.Size(48, 48);
            this.picTitle.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picTitle.TabIndex = 126;
            this.picTitle.TabStop = false;
            // 
            // lblCredentialsLine
            // 
            this.lblCredentialsLine.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblCredentialsLine.Location = new System.Drawing.Point(210, 168);
            this.lblCredentialsLine.Name = ResourceStrings.LookupString(2076745946);
            this.lblCredentialsLine.Size = new System.Drawing.Size(586, 2);
            this.lblCredentialsLine.TabIndex = 150;
            this.lblCredentialsLine.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlTop
            // 
            this.pnlTop.Controls.Add(this.picCredentials);
            this.pnlTop.Controls.Add(this.textBox1);
            this.pnlTop.Controls.Add(this.lblScheduleHeader);
            this.pnlTop.Controls.Add(this._btnEditStartTime);
            this.pnlTop.Controls.Add(this.btnScheduledTaskCredentials);
            this.pnlTop.Controls.Add(this.textBoxScheduledTaskCredentials);
            this.pnlTop.Controls.Add(this.lblAccount);
            this.pnlTop.Controls.Add(this.lblCredentialsHeader);
            this.pnlTop.Controls.Add(this.button3);
            this.pnlTop.Controls.Add(this.button1);
            this.pnlTop.Controls.Add(this.lblCredentialsLine);
            this.pnlTop.Location = new System.Drawing.Point(23, 113);
            this.pnlTop.Name = ResourceStrings.LookupString(2076748016);
            this.pnlTop.Size = new System.Drawing.Size(795, 360);
            this.pnlTop.TabIndex = 155;
            // 
            // picCredentials
            // 
            this.picCredentials.Image = ((System.Drawing.Image)(resources.GetObject(ResourceStrings.LookupString(2076747925))));
            this.picCredentials.Location = new System.Drawing.Point(0, 151);
            this.picCredentials.Name = ResourceStrings.LookupString(2076747949);
            this.picCredentials.Size = new System.Drawing.Size(48, 48);
            this.picCredentials.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picCredentials.TabIndex = 159;
            this.picCredentials.TabStop = false;
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(61, 36);
            this.textBox1.Multiline = true;
            this.textBox1.Name = ResourceStrings.LookupString(2076747967);
            this.textBox1.ReadOnly = true;
            this.textBox1.Size = new System.Drawing.Size(347, 98);
            this.textBox1.TabIndex = 160;
            // 
            // lblScheduleHeader
            // 
            this.lblScheduleHeader.AutoSize = true;
            this.lblScheduleHeader.Font = new System.Drawing.Font(ResourceStrings.LookupString(2076745822), 9F);
            this.lblScheduleHeader.ForeColor = System.Drawing.Color.Black;
            this.lblScheduleHeader.Location = new System.Drawing.Point(57, 15);
            this.lblScheduleHeader.Name = ResourceStrings.LookupString(2076748107);
            this.lblScheduleHeader.Size = new System.Drawing.Size(324, 15);
            this.lblScheduleHeader.TabIndex = 164;
            this.lblScheduleHeader.Text = ResourceStrings.LookupString(2076748121);
            // 
            // _btnEditStartTime
            // 
            this._btnEditStartTime.Location = new System.Drawing.Point(434, 35);
            this._btnEditStartTime.Name = ResourceStrings.LookupString(2076745793);
            this._btnEditStartTime.Size = new System.Drawing.Size(75, 23);
            this._btnEditStartTime.TabIndex = 161;
            this._btnEditStartTime.Text = ResourceStrings.LookupString(2076747216);
            this._btnEditStartTime.UseVisualStyleBackColor = true;
            this._btnEditStartTime.Click += new System.EventHandler(this._btnEditStartTime_Click);
            // 
            // btnScheduledTaskCredentials
            // 
            this.btnScheduledTaskCredentials.Location = new System.Drawing.Point(434, 204);
            this.btnScheduledTaskCredentials.Name = ResourceStrings.LookupString(2076748063);
            this.btnScheduledTaskCredentials.Size = new System.Drawing.Size(75, 23);
            this.btnScheduledTaskCredentials.TabIndex = 166;
            this.btnScheduledTaskCredentials.Text = ResourceStrings.LookupString(2076747216);
            this.btnScheduledTaskCredentials.UseVisualStyleBackColor = true;
            this.btnScheduledTaskCredentials.Click += new System.EventHandler(this.btnScheduledTaskCredentials_Click);
            // 
            // textBoxScheduledTaskCredentials
            // 
            this.textBoxScheduledTaskCredentials.AutoSize = true;
            this.textBoxScheduledTaskCredentials.Font = new System.Drawing.Font(ResourceStrings.LookupString(2076745822), 9F);
            this.textBoxScheduledTaskCredentials.Location = new System.Drawing.Point(146, 209);
            this.textBoxScheduledTaskCredentials.Name = ResourceStrings.LookupString(2076747486);
            this.textBoxScheduledTaskCredentials.Size = new System.Drawing.Size(0, 15);
            this.textBoxScheduledTaskCredentials.TabIndex = 158;
            // 
            // lblAccount
            // 
            this.lblAccount.AutoSize = true;
            this.lblAccount.Font = new System.Drawing.Font(ResourceStrings.LookupString(2076745822), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lblAccount.ForeColor = System.Drawing.Color.Black;
            this.lblAccount.Location = new System.Drawing.Point(74, 209);
            this.lblAccount.Name = ResourceStrings.LookupString(2076748077);
            this.lblAccount.Size = new System.Drawing.Size(66, 15);
            this.lblAccount.TabIndex = 157;
            this.lblAccount.Text = ResourceStrings.LookupString(2076747471);
            // 
            // lblCredentialsHeader
            // 
            this.lblCredentialsHeader.AutoSize = true;
            this.lblCredentialsHeader.Font = new System.Drawing.Font(ResourceStrings.LookupString(2076745822), 9F);
            this.lblCredentialsHeader.Location = new System.Drawing.Point(58, 162);
            this.lblCredentialsHeader.Name = ResourceStrings.LookupString(2076747732);
            this.lblCredentialsHeader.Size = new System.Drawing.Size(180, 15);
            this.lblCredentialsHeader.TabIndex = 156;
            this.lblCredentialsHeader.Text = ResourceStrings.LookupString(2076748080);
            // 
            // button3
            // 
            this.button3.Enabled = false;
            this.button3.Location = new System.Drawing.Point(541, 63);
            this.button3.Name = ResourceStrings.LookupString(2076748254);
            this.button3.Size = new System.Drawing.Size(75, 23);
            this.button3.TabIndex = 165;
            this.button3.Text = ResourceStrings.LookupString(2076748267);
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Visible = false;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(541, 35);
            this.button1.Name = ResourceStrings.LookupString(2076748286);
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 163;
            this.button1.Text = ResourceStrings.LookupString(2076748174);
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Visible = false;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // pnlError
            // 
            this.pnlError.Controls.Add(this.lbError);
            this.pnlError.Controls.Add(this.lbErrorTitle);
            this.pnlError.Controls.Add(this.picError);
            this.pnlError.Location = new System.Drawing.Point(22, 411);
            this.pnlError.Name = ResourceStrings.LookupString(2076748189);
            this.pnlError.Size = new System.Drawing.Size(792, 60);
            this.pnlError.TabIndex = 168;
            this.pnlError.Visible = false;
            // 
            // lbError
            // 
            this.lbError.AutoSize = true;
            this.lbError.Font = new System.Drawing.Font(ResourceStrings.LookupString(2076745822), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbError.Location = new System.Drawing.Point(41, 34);
            this.lbError.Name = ResourceStrings.LookupString(2076748220);
            this.lbError.Size = new System.Drawing.Size(57, 15);
            this.lbError.TabIndex = 2;
            this.lbError.Text = ResourceStrings.LookupString(2076748363);
            // 
            // lbErrorTitle
            // 
            this.lbErrorTitle.AutoSize = true;
            this.lbErrorTitle.Font = new System.Drawing.Font(ResourceStrings.LookupString(2076745822), 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbErrorTitle.ForeColor = System.Drawing.Color.Red;
            this.lbErrorTitle.Location = new System.Drawing.Point(39, 9);
            this.lbErrorTitle.Name = ResourceStrings.LookupString(2076748378);
            this.lbErrorTitle.Size = new System.Drawing.Size(431, 21);
            this.lbErrorTitle.TabIndex = 1;
            this.lbErrorTitle.Text = ResourceStrings.LookupString(2076748400);
            // 
            // picError
            // 
            this.picError.Image = SecondaryResources.GetSecondaryImage006();
            this.picError.Location = new System.Drawing.Point(4, 4);
            this.picError.Name = ResourceStrings.LookupString(2076748342);
            this.picError.Size = new System.Drawing.Size(32, 32);
            this.picError.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picError.TabIndex = 0;
            this.picError.TabStop = false;
            // 
            // btnSpare
            // 
            this.btnSpare.Location = new System.Drawing.Point(3, 310);
            this.btnSpare.Name = ResourceStrings.LookupString(2076747202);
            this.btnSpare.Size = new System.Drawing.Size(75, 23);
            this.btnSpare.TabIndex = 0;
            this.btnSpare.Text = ResourceStrings.LookupString(2076747202);
            this.btnSpare.UseVisualStyleBackColor = true;
            // 
            // ScheduleUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.pnlError);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.lblTitleLine);
            this.Controls.Add(this.picTitle);
            this.Controls.Add(this.pnlTop);
            this.Name = ResourceStrings.LookupString(2076748492);
            this.ShowLicense = true;
            this.Size = new System.Drawing.Size(836, 583);
            this.Controls.SetChildIndex(this.panel, 0);
            this.Controls.SetChildIndex(this.pnlTop, 0);
            this.Controls.SetChildIndex(this.picTitle, 0);
            this.Controls.SetChildIndex(this.lblTitleLine, 0);
            this.Controls.SetChildIndex(this.lblTitle, 0);
            this.Controls.SetChildIndex(this.pnlError, 0);
            this.panel.ResumeLayout(false);
            this.panel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.EllavanEMC)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picTitle)).EndInit();
            this.pnlTop.ResumeLayout(false);
            this.pnlTop.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picCredentials)).EndInit();
            this.pnlError.ResumeLayout(false);
            this.pnlError.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picError)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
