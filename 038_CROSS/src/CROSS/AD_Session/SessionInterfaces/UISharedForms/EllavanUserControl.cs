using System;
using System.Drawing;
using System.Windows.Forms;

namespace sessioninterfaces
{
    /// <summary>
    /// Base of the console views: the panel on top, which grows to what it holds (the EllaVan strip, the licence notice
    /// while a licence is enforced and the view asks for it, and what a view adds to it); the view's content goes below
    /// and in front of it.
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
            panel.Dock = DockStyle.Top;
            panel.AutoSize = true;
            panel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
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

        /// <summary>Places a control (a provider's pane) under the banner, over the rest of the view.</summary>
        public void AddInnerControl(Control control)
        {
            control.Bounds = new Rectangle(0, panel.Height, ClientSize.Width, Math.Max(ClientSize.Height - panel.Height, 0));
            control.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
            Controls.Add(control);
            control.BringToFront();
        }

        protected override void OnVisibleChanged(System.EventArgs e)
        {
            license.Visible = showLicense && LicenseEnforcementUserControl.Enforce;
            base.OnVisibleChanged(e);
        }
    }
}
