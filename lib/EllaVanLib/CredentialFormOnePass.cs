using System.Drawing;
using System.Windows.Forms;

namespace EllaVanLib
{
    /// <summary>
    /// Asks once for the user name and password of an account: a message, an optional note, the two fields, a hint on
    /// the account form (BtmLabel) and a warning that wrong credentials make the operation fail (WarnAboutWrongCreds).
    /// </summary>
    public class CredentialFormOnePass : Form
    {
        public TextBox ctrlUserName;
        public TextBox ctrlPasswd;
        private readonly Label lblBottom;
        private readonly Label lblWarning;

        public CredentialFormOnePass(string message, string note)
            : this(message, note, string.Empty, string.Empty)
        {
        }

        public CredentialFormOnePass(string message, string note, string userName, string productCode)
        {
            Label lblMessage = new Label { Location = new Point(12, 9), Size = new Size(360, 42), Text = message };
            Label lblNote = new Label { Location = new Point(12, 51), Size = new Size(360, 28), Text = note, Visible = !string.IsNullOrEmpty(note) };
            Label lblUser = new Label { Location = new Point(12, 88), AutoSize = true, Text = "User name:" };
            ctrlUserName = new TextBox { Location = new Point(100, 85), Size = new Size(272, 20), Text = userName };
            Label lblPassword = new Label { Location = new Point(12, 116), AutoSize = true, Text = "Password:" };
            ctrlPasswd = new TextBox { Location = new Point(100, 113), Size = new Size(272, 20), UseSystemPasswordChar = true };
            lblBottom = new Label { Location = new Point(12, 142), Size = new Size(360, 16), Text = "Enter the user name as DOMAIN\\user." };
            lblWarning = new Label { Location = new Point(12, 160), Size = new Size(360, 16), ForeColor = Color.DarkRed, Text = "Wrong credentials make the operation fail." };
            Button btnOK = new Button { Location = new Point(216, 184), Size = new Size(75, 23), Text = "OK", DialogResult = DialogResult.OK };
            Button btnCancel = new Button { Location = new Point(297, 184), Size = new Size(75, 23), Text = "Cancel", DialogResult = DialogResult.Cancel };

            SuspendLayout();
            Controls.AddRange(new Control[] { lblMessage, lblNote, lblUser, ctrlUserName, lblPassword, ctrlPasswd, lblBottom, lblWarning, btnOK, btnCancel });
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            ClientSize = new Size(384, 219);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = string.IsNullOrEmpty(productCode) ? "Credentials" : productCode;
            ResumeLayout(false);
        }

        public bool BtmLabel
        {
            set { lblBottom.Visible = value; }
        }

        public bool WarnAboutWrongCreds
        {
            set { lblWarning.Visible = value; }
        }
    }
}
