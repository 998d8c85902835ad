using System.Drawing;
using System.Windows.Forms;

namespace sessioninterfaces
{
    /// <summary>
    /// Base of the console views: the EllaVan banner on top, the licence notice under it (shown while a licence is
    /// enforced, when the view asks for it) and the content panel below them.
    /// </summary>
    public class EllavanUserControl : UserControl
    {
        protected PictureBox EllavanEMC;
        protected Panel panel;
        protected LicenseEnforcementUserControl license;
        private bool showLicense;
        private object licenseClickSender;

        public EllavanUserControl()
        {
            EllavanEMC = new PictureBox();
            panel = new Panel();
            license = new LicenseEnforcementUserControl(this);
            SuspendLayout();
            EllavanEMC.Dock = DockStyle.Top;
            EllavanEMC.Height = 40;
            EllavanEMC.BackColor = Color.FromArgb(0, 51, 153);
            EllavanEMC.SizeMode = PictureBoxSizeMode.Normal;
            license.Dock = DockStyle.Top;
            license.Visible = false;
            panel.Dock = DockStyle.Fill;
            panel.AutoScroll = true;
            panel.Controls.Add(license);
            panel.Controls.Add(EllavanEMC);
            Controls.Add(panel);
            ResumeLayout(false);
        }

        /// <summary>Whether the view shows the licence notice while a licence is enforced.</summary>
        public bool ShowLicense
        {
            get { return showLicense; }
            set
            {
                showLicense = value;
                license.Visible = value && LicenseEnforcementUserControl.Enforce;
            }
        }

        /// <summary>The view that hosts the control, the sender of licence requests made from the notice.</summary>
        public object LicenseClickSender
        {
            get { return licenseClickSender; }
            set { licenseClickSender = value; }
        }

        /// <summary>Places a control (a provider's pane) in the content panel, under the banner.</summary>
        public void AddInnerControl(Control control)
        {
            control.Dock = DockStyle.Fill;
            panel.Controls.Add(control);
            control.BringToFront();
        }

        protected override void OnVisibleChanged(System.EventArgs e)
        {
            license.Visible = showLicense && LicenseEnforcementUserControl.Enforce;
            base.OnVisibleChanged(e);
        }
    }
}
