/*
 * Modal dialog asking for proxy credentials, editing a ProxySettings object through an embedded
 * ProxySettingsControl. A static flag lets only one instance take settings at a time: a second
 * construction while the flag is set marks itself Cancel and closes. OK, Cancel and form closing
 * all clear the flag.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace EllaVan.SqlWizard.SharedData.Proxy
{
    public class ProxyCredentials : Form
    {
        private System.ComponentModel.IContainer components;
        private ProxySettingsControl Proxysettingscontrol;
        private Button btnCancel;
        private Button btnOK;
        private Label lblTop;
        public CheckBox cbNeverRemind;

        /// <summary>
        /// Shared by all instances. It is set by the first constructor and cleared on OK, on Cancel
        /// and in OnFormClosed.
        /// </summary>
        private static bool loaded = false;

        public ProxyCredentials()
            : this(new ProxySettings())
        {
        }

        /// <summary>
        /// Settings are applied only when no other dialog holds the flag; otherwise the dialog
        /// returns Cancel.
        /// </summary>
        public ProxyCredentials(ProxySettings settings )
        {
            InitializeComponent();
            if (!loaded)
            {
                loaded = true;
                Settings = settings;
            }
            else
            {
                this.DialogResult = DialogResult.Cancel;
                this.Close();
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout setup. The control first gets an empty ProxySettings with port 80, and the
        /// constructor then replaces it with the caller's settings.
        /// </summary>
        private void InitializeComponent()
        {
            ProxySettings ps = new ProxySettings();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProxyCredentials));
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.lblTop = new System.Windows.Forms.Label();
            this.cbNeverRemind = new System.Windows.Forms.CheckBox();
            this.Proxysettingscontrol = new EllaVan.SqlWizard.SharedData.Proxy.ProxySettingsControl();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(223, 175);
            this.btnCancel.Name = "CancelButton";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(142, 175);
            this.btnOK.Name = "OKButton";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.OKButton_Click);
            // 
            // lblTop
            // 
            this.lblTop.Location = new System.Drawing.Point(9, 9);
            this.lblTop.Name = "lblTop";
            this.lblTop.Size = new System.Drawing.Size(286, 29);
            this.lblTop.TabIndex = 0;
            this.lblTop.Text = "Default browser proxy credentials are incorrect.\r\nPlease enter correct proxy crede" +
                "ntials.";
            // 
            // cbNeverRemind
            // 
            this.cbNeverRemind.AutoSize = true;
            this.cbNeverRemind.Location = new System.Drawing.Point(12, 152);
            this.cbNeverRemind.Name = "cbNeverRemind";
            this.cbNeverRemind.Size = new System.Drawing.Size(138, 17);
            this.cbNeverRemind.TabIndex = 2;
            this.cbNeverRemind.Text = "Don\'t show this message";
            this.cbNeverRemind.UseVisualStyleBackColor = true;
            // 
            // proxysettingscontrol
            // 
            this.Proxysettingscontrol.Location = new System.Drawing.Point(12, 41);
            this.Proxysettingscontrol.Name = "Proxysettingscontrol";
            ps.PrxyAddress = string.Empty;
            ps.PrxyPort = 80;
            ps.PrxyUseAuthorization = false;
            ps.PrxyUserCryptedPassword = string.Empty;
            ps.PrxyUserLogin = string.Empty;
            ps.PrxyUserPassword = string.Empty;
            this.Proxysettingscontrol.Settings = ps;
            this.Proxysettingscontrol.Size = new System.Drawing.Size(286, 101);
            this.Proxysettingscontrol.TabIndex = 1;
            // 
            // ProxyCredentials
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(310, 210);
            this.Controls.Add(this.cbNeverRemind);
            this.Controls.Add(this.lblTop);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.Proxysettingscontrol);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProxyCredentials";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "AccessAnalyzer Proxy Credentials";
            this.Load += new System.EventHandler(this.ProxyCredentials_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #region Properties

        /// <summary>
        /// Reads and writes pass straight through to the embedded control, so callers get whatever
        /// the control holds.
        /// </summary>
        public ProxySettings Settings
        {
            get
            {
                return Proxysettingscontrol.Settings;
            }
            set
            {
                Proxysettingscontrol.Settings = value;
            }
        }

        /// <summary>
        /// Showing or hiding the "Don't show this message" check box.
        /// </summary>
        public bool IsShowRemind
        {
            set
            {
                cbNeverRemind.Visible = value;
            }
        }

        public bool IsCheckedRemind
        {
            get
            {
                return cbNeverRemind.Checked;
            }
            set
            {
                cbNeverRemind.Checked = value;
            }
        }

        public string TopTextLabel
        {
            set
            {
                lblTop.Text = value;
            }
        }
        #endregion

        private void OKButton_Click(object sender, EventArgs e)
        {
            loaded = false;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            loaded = false;
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void ProxyCredentials_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Clears the flag however the form closes, so a later dialog can take settings.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            loaded = false;
            base.OnFormClosed(e);
        }
    }
}
