using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using EllaVan.ChangeReporterConfigurator.Resources;
using EllaVan.ChangeReporterProviderInterfaces;

namespace EllaVan.ChangeReporterConfigurator
{
    /// <summary>
    /// Asks for one more e-mail address of a recipient list; an address already in the list is refused. It also keeps
    /// the console's SMTP settings (set by <see cref="SMTPSettings"/>) for the mail the console sends.
    /// </summary>
    public class MailAddressForm : Form
    {
        public static string _SMTP_server = string.Empty;
        public static string _SMTP_port = string.Empty;
        public static string _SMTP_From = string.Empty;
        public static bool _SMTP_useSmtpAuthChecked;
        public static string _SMTP_userName = string.Empty;
        public static bool _SMTP_useSSL;
        public static bool _SSLImpliced;
        public static string _SMTP_userPasswod = string.Empty;

        private readonly List<MailAddress> _Addresses;
        private Label _AddressLabel;
        private TextBox _AddressTextBox;
        private Button _OkButton;
        private Button _CancelButton;

        public MailAddressForm(List<MailAddress> addresses)
        {
            _Addresses = addresses;
            InitializeComponent();
        }

        public string MailAddress
        {
            get { return _AddressTextBox.Text.Trim(); }
            set { _AddressTextBox.Text = value; }
        }

        private void InitializeComponent()
        {
            _AddressLabel = new Label();
            _AddressTextBox = new TextBox();
            _OkButton = new Button();
            _CancelButton = new Button();
            SuspendLayout();

            _AddressLabel.AutoSize = true;
            _AddressLabel.Location = new Point(12, 15);
            _AddressLabel.Text = "E-mail address:";

            _AddressTextBox.Location = new Point(12, 35);
            _AddressTextBox.Size = new Size(300, 20);
            _AddressTextBox.TextChanged += delegate { _OkButton.Enabled = MailAddress.Length > 0; };

            _OkButton.Enabled = false;
            _OkButton.Location = new Point(156, 70);
            _OkButton.Size = new Size(75, 23);
            _OkButton.Text = "OK";
            _OkButton.Click += new EventHandler(OkButton_Click);

            _CancelButton.DialogResult = DialogResult.Cancel;
            _CancelButton.Location = new Point(237, 70);
            _CancelButton.Size = new Size(75, 23);
            _CancelButton.Text = "Cancel";

            AcceptButton = _OkButton;
            CancelButton = _CancelButton;
            ClientSize = new Size(324, 105);
            Controls.Add(_AddressLabel);
            Controls.Add(_AddressTextBox);
            Controls.Add(_OkButton);
            Controls.Add(_CancelButton);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ResumeLayout(false);
            PerformLayout();
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            string address = MailAddress;
            if (_Addresses.Exists(delegate(MailAddress item) { return string.Equals(item.Mail, address, StringComparison.OrdinalIgnoreCase); }))
            {
                MessageBox.Show(this, ConfiguratorResource.STR_ERROR_MAIL_DUPLICATE, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            DialogResult = DialogResult.OK;
        }
    }
}
