using System;
using System.Drawing;
using System.Windows.Forms;

namespace sessioninterfaces
{
    /// <summary>
    /// The notice the console views show while a licence is enforced (expired, or more items monitored than licensed).
    /// Its link asks the console to open the licensing view: LinkClick is raised with the hosting view as sender.
    /// </summary>
    public class LicenseEnforcementUserControl : UserControl
    {
        private readonly EllavanUserControl owner;

        /// <summary>Whether a licence of the console's products is enforced now.</summary>
        public static bool Enforce { get; set; }

        public static event EventHandler LinkClick;

        public LicenseEnforcementUserControl(EllavanUserControl owner)
        {
            this.owner = owner;
            Height = 24;
            BackColor = Color.FromArgb(255, 240, 200);
            LinkLabel link = new LinkLabel();
            link.Dock = DockStyle.Fill;
            link.TextAlign = ContentAlignment.MiddleLeft;
            link.Text = "A licence of the monitored products has expired or is exceeded: some data is not collected. Review the licensing.";
            link.LinkArea = new LinkArea(link.Text.Length - 21, 20);
            link.LinkClicked += (sender, e) =>
            {
                EventHandler handler = LinkClick;
                if (handler != null)
                    handler(this.owner.LicenseClickSender, EventArgs.Empty);
            };
            Controls.Add(link);
        }
    }
}
