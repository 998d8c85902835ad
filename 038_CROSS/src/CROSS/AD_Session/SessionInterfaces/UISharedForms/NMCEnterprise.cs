using System;
using System.Drawing;
using System.Windows.Forms;

namespace sessioninterfaces
{
    /// <summary>
    /// The enterprise edition's window of a provider program: its data is kept and reported by the management console,
    /// which the form opens (Shared_Methods.Run_NCRM).
    /// </summary>
    public class NMCEnterprise : Form
    {
        private readonly Button btnRunConsole;
        private readonly eSessionProvider provider;

        public NMCEnterprise(eSessionProvider provider)
        {
            this.provider = provider;
            string product = Shared_Methods.GetProviderProductCode(provider);
            Label lblInfo = new Label { Location = new Point(12, 12), Size = new Size(360, 48), Text = "The changes and configuration that the " + product + " collects are reported in the EllaVan Management Console. Open the console to view them or to manage the servers." };
            btnRunConsole = new Button { Location = new Point(164, 72), Size = new Size(127, 23), Text = "Open the console" };
            Button btnClose = new Button { Location = new Point(297, 72), Size = new Size(75, 23), Text = "Close" };
            btnRunConsole.Click += new EventHandler(btnRunConsole_Click);
            btnClose.Click += delegate { Close(); };

            SuspendLayout();
            Controls.AddRange(new Control[] { lblInfo, btnRunConsole, btnClose });
            AcceptButton = btnRunConsole;
            CancelButton = btnClose;
            ClientSize = new Size(384, 107);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = product + " Enterprise";
            ResumeLayout(false);
        }

        private void btnRunConsole_Click(object sender, EventArgs e)
        {
            if (Shared_Methods.Run_NCRM(provider) == 0)
                Close();
        }
    }
}
