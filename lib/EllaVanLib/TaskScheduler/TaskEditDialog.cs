using System.Drawing;
using System.Windows.Forms;

namespace EllaVanLib.TaskScheduler
{
    /// <summary>Asks the account and password a scheduled task runs under.</summary>
    public class TaskEditDialog : Form
    {
        public TextBox txtAccount = new TextBox { Location = new Point(100, 12), Width = 200 };
        public TextBox txtPassword = new TextBox { Location = new Point(100, 40), Width = 200, UseSystemPasswordChar = true };

        public TaskEditDialog()
        {
            Text = "Run the task as";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(315, 105);
            txtAccount.Text = System.Environment.UserName;
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(144, 72) };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(225, 72) };
            Controls.AddRange(new Control[]
            {
                new Label { Text = "Account:", Location = new Point(12, 15), AutoSize = true }, txtAccount,
                new Label { Text = "Password:", Location = new Point(12, 43), AutoSize = true }, txtPassword, ok, cancel
            });
            AcceptButton = ok;
            CancelButton = cancel;
        }
    }
}
