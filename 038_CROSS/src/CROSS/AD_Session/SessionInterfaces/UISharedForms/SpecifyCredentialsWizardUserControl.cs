using System;
using System.Drawing;
using System.Windows.Forms;

namespace sessioninterfaces
{
    /// <summary>
    /// The account part of the wizard pages that add a managed object: the default account (the one the console's tasks
    /// run under) or another account with its password.
    /// </summary>
    public class SpecifyCredentialsWizardUserControl : UserControl
    {
        private readonly RadioButton useDefault = new RadioButton();
        private readonly RadioButton useOther = new RadioButton();
        private readonly TextBox userName = new TextBox();
        private readonly TextBox password = new TextBox();
        private string defaultAccountName = string.Empty;

        public SpecifyCredentialsWizardUserControl()
        {
            Size = new Size(480, 120);
            useDefault.Location = new Point(3, 3);
            useDefault.Size = new Size(470, 20);
            useDefault.Checked = true;
            useOther.Location = new Point(3, 28);
            useOther.Size = new Size(470, 20);
            useOther.Text = "Use this account:";
            Label userLabel = new Label { Text = "User name:", Location = new Point(20, 56), Size = new Size(90, 20) };
            userName.Location = new Point(115, 53);
            userName.Size = new Size(300, 20);
            Label passwordLabel = new Label { Text = "Password:", Location = new Point(20, 84), Size = new Size(90, 20) };
            password.Location = new Point(115, 81);
            password.Size = new Size(300, 20);
            password.UseSystemPasswordChar = true;
            useOther.CheckedChanged += (sender, e) => userName.Enabled = password.Enabled = useOther.Checked;
            userName.Enabled = password.Enabled = false;
            Controls.AddRange(new Control[] { useDefault, useOther, userLabel, userName, passwordLabel, password });
            DefaultAccountName = DefaultUserName;
        }

        /// <summary>The user running the console (DOMAIN\user), the default when no default account is set.</summary>
        public string DefaultUserName
        {
            get { return Environment.UserDomainName + "\\" + Environment.UserName; }
        }

        public string DefaultAccountName
        {
            get { return defaultAccountName; }
            set
            {
                defaultAccountName = value;
                useDefault.Text = "Use the default account (" + value + ")";
            }
        }

        public bool UseDefaultAccount
        {
            get { return useDefault.Checked; }
        }

        public string UserName
        {
            get { return userName.Text; }
        }

        public string Password
        {
            get { return password.Text; }
        }
    }
}
