using System.Drawing;
using System.Windows.Forms;

namespace sessioninterfaces.DiscoveryControls
{
    /// <summary>
    /// Captions of the discovery dialogs.
    /// </summary>
    public static class IPDSettings
    {
        public static string MessageBoxCaption
        {
            get { return Properties.DiscoveryRes.MessageBoxCaption; }
        }

        public static string MessageBoxCaptionEn
        {
            get { return "EllaVan Change Reporter"; }
        }
    }

    /// <summary>
    /// Dialog that asks for the UNC path of a file share of the file server.
    /// </summary>
    public class IPDFileServerDefineSharePoint : Form
    {
        private readonly Label uncLabel = new Label();
        private readonly TextBox uncTextBox = new TextBox();
        private readonly Button okButton = new Button();
        private readonly Button cancelButton = new Button();
        protected readonly SharedObjectType.ISharedObjectType sharedObjectType;

        public IPDFileServerDefineSharePoint(SharedObjectType.ISharedObjectType sharedObjectType)
        {
            this.sharedObjectType = sharedObjectType;
            SuspendLayout();
            uncLabel.AutoSize = true;
            uncLabel.Location = new Point(12, 12);
            uncLabel.Text = @"UNC path of the share (e.g. \\server\share):";
            uncTextBox.Location = new Point(12, 32);
            uncTextBox.Size = new Size(330, 20);
            uncTextBox.Name = "uncTextBox";
            okButton.DialogResult = DialogResult.OK;
            okButton.Location = new Point(186, 64);
            okButton.Size = new Size(75, 23);
            okButton.Text = "OK";
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new Point(267, 64);
            cancelButton.Size = new Size(75, 23);
            cancelButton.Text = "Cancel";
            AcceptButton = okButton;
            CancelButton = cancelButton;
            ClientSize = new Size(354, 99);
            Controls.Add(uncLabel);
            Controls.Add(uncTextBox);
            Controls.Add(okButton);
            Controls.Add(cancelButton);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Add File Share";
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>The entered UNC path, trimmed.</summary>
        public string GetUnc()
        {
            return uncTextBox.Text.Trim();
        }

        protected void SetUnc(string unc)
        {
            uncTextBox.Text = unc;
        }
    }

    /// <summary>
    /// Dialog that edits the UNC path of a file share of the file server.
    /// </summary>
    public class IPDFileServerEditSharePoint : IPDFileServerDefineSharePoint
    {
        public IPDFileServerEditSharePoint(SharedObjectType.ISharedObjectType sharedObjectType, string unc)
            : base(sharedObjectType)
        {
            Text = "Edit File Share";
            SetUnc(unc);
        }
    }
}
