/*
 * Dialog that edits a MailConfiguration in place. The constructor wraps the given object for the
 * NotificationControl. Only the OK click copies the edited report time, period, string form,
 * addresses and enabled flag back onto that same object, so Cancel leaves it untouched.
 */
using System;
using System.Windows.Forms;
using Configuration;
using EllaVan.UAVRProvider.Forms.Controls;

namespace EllaVan.UAVRProvider.Forms
{
    public class NotificationForm : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Button cancelButton;
        private Button okButton;
        private NotificationControl notificationControl;
        private Label separatorLabel;
        private MailConfiguration mCfg;

        public NotificationForm(MailConfiguration cfg)
        {
            // Must run first because it creates notificationControl and sets its Configuration to
            // null, which the next lines replace.
            this.InitializeComponent();
            mCfg = cfg;

            this.notificationControl.Configuration = new NCRMMailConfiguration(cfg);

        }

        private void saveConfiguration()
        {
            // ToMailConfig yields a separate object; only the five fields copied below reach mCfg.
            var cfg = notificationControl.Configuration.ToMailConfig();
            this.mCfg.ReportStartTime = cfg.ReportStartTime;
            this.mCfg.ReportPeriod = cfg.ReportPeriod;
            this.mCfg.ConfigStringRepresentation = cfg.ConfigStringRepresentation;
            this.mCfg.MailAddresses = cfg.MailAddresses;
            this.mCfg.IsEnabled = cfg.IsEnabled;
        }

        private void SaveMethod(object sender, EventArgs e)
        {
            this.saveConfiguration();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NotificationForm));
            this.cancelButton = new Button();
            this.okButton = new Button();
            this.separatorLabel = new Label();
            this.notificationControl = new NotificationControl();
            this.SuspendLayout();

            resources.ApplyResources(this.cancelButton, global::StringDecoder.DecodeString(-761836795));
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Name = global::StringDecoder.DecodeString(-761836795);
            this.cancelButton.UseVisualStyleBackColor = true;

            resources.ApplyResources(this.okButton, global::StringDecoder.DecodeString(-761836752));
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.Name = global::StringDecoder.DecodeString(-761836752);
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new EventHandler(this.SaveMethod);

            resources.ApplyResources(this.separatorLabel, global::StringDecoder.DecodeString(-761836765));
            this.separatorLabel.BorderStyle = BorderStyle.Fixed3D;
            this.separatorLabel.CausesValidation = false;
            this.separatorLabel.Name = global::StringDecoder.DecodeString(-761836765);

            resources.ApplyResources(this.notificationControl, global::StringDecoder.DecodeString(-761836716));
            this.notificationControl.Configuration = null;
            this.notificationControl.MinimumSize = new System.Drawing.Size(419, 347);
            this.notificationControl.Name = global::StringDecoder.DecodeString(-761836716);

            resources.ApplyResources(this, global::StringDecoder.DecodeString(-761836677));
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.Controls.Add(this.separatorLabel);
            this.Controls.Add(this.notificationControl);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = global::StringDecoder.DecodeString(-761836689);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
        }
    }
}
