using System.Drawing;
using System.Windows.Forms;

namespace sessioninterfaces
{
    /// <summary>
    /// Base of the console views: the EllaVan banner on top and the content panel below it.
    /// </summary>
    public class EllavanUserControl : UserControl
    {
        protected PictureBox EllavanEMC;
        protected Panel panel;
        private readonly Label licenseLabel;
        private object licenseClickSender;

        public EllavanUserControl()
        {
            EllavanEMC = new PictureBox();
            panel = new Panel();
            licenseLabel = new Label();
            SuspendLayout();
            EllavanEMC.Dock = DockStyle.Top;
            EllavanEMC.Height = 40;
            EllavanEMC.BackColor = Color.FromArgb(0, 51, 153);
            EllavanEMC.SizeMode = PictureBoxSizeMode.Normal;
            licenseLabel.AutoSize = true;
            licenseLabel.BackColor = Color.Transparent;
            licenseLabel.ForeColor = Color.White;
            licenseLabel.Location = new Point(8, 12);
            licenseLabel.Text = "Free edition";
            licenseLabel.Visible = false;
            EllavanEMC.Controls.Add(licenseLabel);
            panel.Dock = DockStyle.Fill;
            panel.AutoScroll = true;
            panel.Controls.Add(EllavanEMC);
            Controls.Add(panel);
            ResumeLayout(false);
        }

        /// <summary>Whether the banner shows the licence state of the product.</summary>
        public bool ShowLicense
        {
            get { return licenseLabel.Visible; }
            set { licenseLabel.Visible = value; }
        }

        /// <summary>The view that hosts the control, the sender of licence requests made from the banner.</summary>
        public object LicenseClickSender
        {
            get { return licenseClickSender; }
            set { licenseClickSender = value; }
        }
    }
}
