/*
 * A WinForms control for editing proxy settings: address, port, user name, password and an
 * authorization flag. The Settings getter copies the fields into the held ProxySettings object.
 * The setter loads an object into the fields. The checkbox enables or disables the credential
 * fields.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace EllaVan.SqlWizard.SharedData.Proxy
{
	public class ProxySettingsControl : UserControl
	{
		private IContainer components;

		private Label lblProxyServer;

		private Label lblPort;

		private Label lblUserName;

		private Label lblPassword;

		private CheckBox cbProxyAuthorization;

		private TextBox txtProxyServer;

		private TextBox txtPort;

		private TextBox txtPassword;

		private TextBox txtUserName;

		/// <summary>
		/// Each read of Settings writes into and returns this same instance.
		/// </summary>
		private ProxySettings settings = new ProxySettings();

		public ProxySettings Settings
		{
			get
			{
				settings.PrxyAddress = txtProxyServer.Text;
				int result;
				if (!int.TryParse(this.txtPort.Text, out result))
				{
					// A port that is not a number falls back to 80; for example "abc" gives 80.
					result = 80;
				}
				settings.PrxyPort = result;
				settings.PrxyUserLogin = txtUserName.Text;
				settings.PrxyUserPassword = txtPassword.Text;
				settings.PrxyUseAuthorization = cbProxyAuthorization.Checked;
				return settings;
			}
			set
			{
				// Keeps the caller's object, so later reads of Settings write into it.
				settings = value;
				txtProxyServer.Text = settings.PrxyAddress;
				txtPort.Text = settings.PrxyPort.ToString();
				txtUserName.Text = settings.PrxyUserLogin;
				txtPassword.Text = settings.PrxyUserPassword;
				cbProxyAuthorization.Checked = settings.PrxyUseAuthorization;
				// Setting Checked to its current value raises no CheckedChanged, so enablement is
				// refreshed here explicitly.
				UpdateAuthorizationControls();
			}
		}

		public ProxySettingsControl()
		{
			InitializeComponent();
		}

		private void UpdateAuthorizationControls()
		{
			SetAuthorizationControlsEnabled(cbProxyAuthorization.Checked);
		}

		private void SetAuthorizationControlsEnabled(bool enabled)
		{
			lblPassword.Enabled = enabled;
			lblUserName.Enabled = enabled;
			txtPassword.Enabled = enabled;
			txtUserName.Enabled = enabled;
		}

		private void cbProxyAuthorization_CheckedChanged(object sender, System.EventArgs e)
		{
			settings.PrxyUseAuthorization = cbProxyAuthorization.Checked;
			SetAuthorizationControlsEnabled(cbProxyAuthorization.Checked);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			lblProxyServer = new Label();
			lblPort = new Label();
			lblUserName = new Label();
			lblPassword = new Label();
			cbProxyAuthorization = new CheckBox();
			txtProxyServer = new TextBox();
			txtPort = new TextBox();
			txtPassword = new TextBox();
			txtUserName = new TextBox();
			SuspendLayout();
			lblProxyServer.AutoSize = true;
			lblProxyServer.Location = new System.Drawing.Point(-3, 6);
			lblProxyServer.Name = "lblProxyServer";
			lblProxyServer.Size = new System.Drawing.Size(36, 13);
			lblProxyServer.TabIndex = 0;
			lblProxyServer.Text = "Proxy:";
			lblPort.AutoSize = true;
			lblPort.Location = new System.Drawing.Point(204, 6);
			lblPort.Name = "lblPort";
			lblPort.Size = new System.Drawing.Size(29, 13);
			lblPort.TabIndex = 2;
			lblPort.Text = "Port:";
			lblUserName.AutoSize = true;
			lblUserName.Location = new System.Drawing.Point(32, 55);
			lblUserName.Name = "lblUserName";
			lblUserName.Size = new System.Drawing.Size(61, 13);
			lblUserName.TabIndex = 5;
			lblUserName.Text = "User name:";
			lblPassword.AutoSize = true;
			lblPassword.Location = new System.Drawing.Point(32, 81);
			lblPassword.Name = "lblPassword";
			lblPassword.Size = new System.Drawing.Size(56, 13);
			lblPassword.TabIndex = 7;
			lblPassword.Text = "Password:";
			cbProxyAuthorization.AutoSize = true;
			cbProxyAuthorization.Location = new System.Drawing.Point(0, 29);
			cbProxyAuthorization.Name = "cbProxyAuthorization";
			cbProxyAuthorization.Size = new System.Drawing.Size(125, 17);
			cbProxyAuthorization.TabIndex = 4;
			cbProxyAuthorization.Text = "Proxy authorization";
			cbProxyAuthorization.UseVisualStyleBackColor = true;
			cbProxyAuthorization.CheckedChanged += new System.EventHandler(cbProxyAuthorization_CheckedChanged);
			txtProxyServer.Location = new System.Drawing.Point(38, 3);
			txtProxyServer.Margin = new System.Windows.Forms.Padding(2, 3, 3, 3);
			txtProxyServer.Name = "txtProxyServer";
			txtProxyServer.Size = new System.Drawing.Size(160, 20);
			txtProxyServer.TabIndex = 1;
			txtPort.Location = new System.Drawing.Point(238, 3);
			txtPort.Margin = new System.Windows.Forms.Padding(2, 3, 3, 3);
			txtPort.MaxLength = 6;
			txtPort.Name = "txtPort";
			txtPort.RightToLeft = System.Windows.Forms.RightToLeft.No;
			txtPort.Size = new System.Drawing.Size(47, 20);
			txtPort.TabIndex = 3;
			this.txtPassword.Location = new System.Drawing.Point(98, 78);
			this.txtPassword.Margin = new System.Windows.Forms.Padding(2, 3, 3, 3);
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.PasswordChar = '*';
			this.txtPassword.Size = new System.Drawing.Size(187, 20);
			this.txtPassword.TabIndex = 8;
			this.txtPassword.UseSystemPasswordChar = true;
			this.txtUserName.Location = new System.Drawing.Point(98, 52);
			this.txtUserName.Margin = new System.Windows.Forms.Padding(2, 3, 3, 3);
			this.txtUserName.Name = "txtUserName";
			this.txtUserName.Size = new System.Drawing.Size(187, 20);
			this.txtUserName.TabIndex = 6;
			AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			Controls.Add(this.txtUserName);
			Controls.Add(txtPassword);
			Controls.Add(txtPort);
			Controls.Add(txtProxyServer);
			Controls.Add(cbProxyAuthorization);
			Controls.Add(lblPassword);
			Controls.Add(lblUserName);
			Controls.Add(lblPort);
			Controls.Add(lblProxyServer);
			Name = "ProxySettingsControl";
			Size = new System.Drawing.Size(285, 98);
			ResumeLayout(false);
			PerformLayout();
			txtPort.TextChanged += new System.EventHandler((object sender, System.EventArgs e) =>
			{
				int num = default(int);
				if (!int.TryParse(this.txtPort.Text, out num))
				{
					if (this.txtPort.Text.Length > 0)
					{
						this.txtPort.Text = this.txtPort.Text.Substring(0, this.txtPort.Text.Length - 1);
					}
					else
					{
						this.txtPort.Text = "0";
					}
					this.txtPort.SelectAll();
				}
				this.settings.PrxyPort = int.Parse(this.txtPort.Text);
			});
		}
	}
}
