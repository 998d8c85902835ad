// MMC 3.0 stand-in: the property sheet window, a tab per property page, with OK, Cancel and Apply.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Microsoft.ManagementConsole.Host
{
    public class PropertySheetDialog : Form
    {
        private readonly PropertyPageCollection pages;
        private readonly Button applyButton = new Button();

        internal PropertySheetDialog(string title, PropertyPageCollection pages)
        {
            this.pages = pages;
            Text = title;
            Size = new Size(520, 560);
            PropertySheet sheet = new PropertySheet();
            sheet.Window = this;
            sheet.DirtyChanged += (sender, e) => applyButton.Enabled = pages.Any(page => page.Dirty);

            TabControl tabs = new TabControl();
            tabs.Dock = DockStyle.Fill;
            foreach (PropertyPage page in pages)
            {
                page.ParentSheet = sheet;
                TabPage tab = new TabPage(page.Title);
                if (page.Control != null)
                {
                    page.Control.Dock = DockStyle.Fill;
                    tab.Controls.Add(page.Control);
                }
                tabs.TabPages.Add(tab);
            }

            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.Dock = DockStyle.Bottom;
            buttons.Height = 36;
            buttons.FlowDirection = FlowDirection.RightToLeft;
            applyButton.Text = "Apply";
            applyButton.Enabled = pages.Any(page => page.Dirty);
            applyButton.Click += (sender, e) => Apply();
            Button cancelButton = new Button();
            cancelButton.Text = "Cancel";
            cancelButton.Click += (sender, e) => Close();
            Button okButton = new Button();
            okButton.Text = "OK";
            okButton.Click += (sender, e) => Ok();
            buttons.Controls.Add(applyButton);
            buttons.Controls.Add(cancelButton);
            buttons.Controls.Add(okButton);
            AcceptButton = okButton;
            CancelButton = cancelButton;

            Controls.Add(tabs);
            Controls.Add(buttons);
        }

        public PropertyPageCollection Pages
        {
            get { return pages; }
        }

        /// <summary>
        /// The Apply button: each page's OnApply, in order, until one refuses; on success no page is dirty.
        /// </summary>
        public bool Apply()
        {
            foreach (PropertyPage page in pages)
            {
                if (!page.DoApply())
                    return false;
            }
            foreach (PropertyPage page in pages)
                page.Dirty = false;
            return true;
        }

        /// <summary>
        /// The OK button: each page's OnOK, in order; the sheet closes when all agree.
        /// </summary>
        public bool Ok()
        {
            foreach (PropertyPage page in pages)
            {
                if (!page.DoOK())
                    return false;
            }
            Close();
            return true;
        }
    }
}
