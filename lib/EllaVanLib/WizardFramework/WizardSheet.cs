using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using EllaVan.SqlWizard.WizardFramework.Pages;

namespace EllaVanLib.WizardFramework
{
    /// <summary>
    /// A wizard window: a header with the active page's headline, the active page, and the Back/Next/Finish/Cancel bar.
    /// </summary>
    public class WizardSheet : Form
    {
        private readonly List<WizardPage> pages = new List<WizardPage>();
        private WizardPage activePage;
        private readonly Panel headerPanel = new Panel();
        private readonly Label headlineLabel = new Label();
        private readonly Panel pagePanel = new Panel();
        private readonly NavigationBar navigationBar = new NavigationBar();
        private bool fitToPages = true;

        public WizardSheet()
        {
            SuspendLayout();
            headlineLabel.Dock = DockStyle.Fill;
            headlineLabel.Padding = new Padding(12, 0, 12, 0);
            headlineLabel.TextAlign = ContentAlignment.MiddleLeft;
            headlineLabel.Font = new Font(SystemFonts.MessageBoxFont.FontFamily, 9.75f, FontStyle.Bold);
            headerPanel.Dock = DockStyle.Top;
            headerPanel.Height = 58;
            headerPanel.BackColor = SystemColors.Window;
            headerPanel.Controls.Add(headlineLabel);
            pagePanel.Dock = DockStyle.Fill;
            pagePanel.Padding = new Padding(12);
            navigationBar.Dock = DockStyle.Bottom;
            Controls.Add(pagePanel);
            Controls.Add(navigationBar);
            Controls.Add(headerPanel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(500, 400);
            ResumeLayout(false);
        }

        public string Title
        {
            get { return Text; }
            set { Text = value; }
        }

        /// <summary>Whether the header with the page headline is shown.</summary>
        public bool HeaderBanner
        {
            get { return headerPanel.Visible; }
            set { headerPanel.Visible = value; }
        }

        /// <summary>Space around the active page.</summary>
        public Padding PagePadding
        {
            get { return pagePanel.Padding; }
            set { pagePanel.Padding = value; }
        }

        /// <summary>Whether the sheet is sized to its largest page when it starts.</summary>
        public bool FitToPages
        {
            get { return fitToPages; }
            set { fitToPages = value; }
        }

        public WizardPage ActivePage
        {
            get { return activePage; }
        }

        public void AddPage(WizardPage page)
        {
            Attach(page);
            pages.Add(page);
            UpdateNavigation();
        }

        /// <summary>Inserts the page right after the active page.</summary>
        public void AddNextPage(WizardPage page)
        {
            Attach(page);
            int index = activePage == null ? pages.Count : pages.IndexOf(activePage) + 1;
            pages.Insert(index, page);
            UpdateNavigation();
        }

        public void RemovePage(WizardPage page)
        {
            int index = pages.IndexOf(page);
            if (index >= 0)
                RemovePage(index);
        }

        public void RemovePage(int index)
        {
            WizardPage page = pages[index];
            pages.RemoveAt(index);
            if (page == activePage)
                activePage = null;
            pagePanel.Controls.Remove(page);
            UpdateNavigation();
        }

        public int GetPageIndex(WizardPage page)
        {
            return pages.IndexOf(page);
        }

        public int CountPages()
        {
            return pages.Count;
        }

        public void EnableButton(NavButtonType buttonType, bool enable)
        {
            navigationBar.EnableButton(buttonType, enable);
        }

        public void FocusButton(NavButtonType buttonType)
        {
            navigationBar.SetFocusButton(buttonType);
        }

        /// <summary>Shows the wizard modally from its first page.</summary>
        public DialogResult Start(IWin32Window owner)
        {
            return owner == null ? ShowDialog() : ShowDialog(owner);
        }

        /// <summary>Moves to the next page, as the Next button does.</summary>
        public void OnNext()
        {
            OnNextClicked(this, EventArgs.Empty);
        }

        protected override void OnLoad(EventArgs e)
        {
            if (fitToPages)
                FitSizeToPages();
            if (activePage == null && pages.Count > 0)
                Activate(pages[0]);
            base.OnLoad(e);
        }

        internal void UpdateHeadline()
        {
            headlineLabel.Text = activePage == null ? string.Empty : activePage.Headline;
        }

        internal void OnNextClicked(object sender, EventArgs e)
        {
            if (activePage == null || !activePage.OnNext())
                return;
            int index = pages.IndexOf(activePage) + 1;
            if (index > 0 && index < pages.Count)
                Activate(pages[index]);
        }

        internal void OnPreviousClicked(object sender, EventArgs e)
        {
            if (activePage == null || !activePage.OnPrevious())
                return;
            int index = pages.IndexOf(activePage) - 1;
            if (index >= 0)
                Activate(pages[index]);
        }

        internal void OnFinishClicked(object sender, EventArgs e)
        {
            if (activePage != null && !activePage.OnFinish())
            {
                DialogResult = DialogResult.None;
                return;
            }
            DialogResult = DialogResult.OK;
            Close();
        }

        internal void OnCancelClicked(object sender, EventArgs e)
        {
            if (activePage != null && !activePage.OnCancel())
                return;
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void Attach(WizardPage page)
        {
            if (page.Wizard == null)
                page.Wizard = this;
        }

        private void Activate(WizardPage page)
        {
            if (activePage != null)
                pagePanel.Controls.Remove(activePage);
            activePage = page;
            UpdateNavigation();
            page.Dock = DockStyle.Fill;
            pagePanel.Controls.Add(page);
            UpdateHeadline();
            navigationBar.EnableButton(NavButtonType.Cancel, true);
            page.OnActivated();
        }

        /// <summary>Back, Next and Finish as the active page's place among the pages allows; pages added or removed
        /// while a page is active (pages that build the rest of the wizard on the fly) move them. A wizard's first page
        /// offers no Finish: the pages after it are not built yet.</summary>
        private void UpdateNavigation()
        {
            int index = pages.IndexOf(activePage);
            if (index < 0)
                return;
            navigationBar.EnableButton(NavButtonType.Previous, index > 0);
            navigationBar.EnableButton(NavButtonType.Next, index < pages.Count - 1);
            navigationBar.EnableButton(NavButtonType.Finish, index > 0 && index == pages.Count - 1);
        }

        private void FitSizeToPages()
        {
            Size largest = Size.Empty;
            foreach (WizardPage page in pages)
                largest = new Size(Math.Max(largest.Width, page.Width), Math.Max(largest.Height, page.Height));
            if (largest.IsEmpty)
                return;
            int height = largest.Height + pagePanel.Padding.Vertical + navigationBar.Height + (HeaderBanner ? headerPanel.Height : 0);
            ClientSize = new Size(Math.Max(ClientSize.Width, largest.Width + pagePanel.Padding.Horizontal), Math.Max(ClientSize.Height, height));
        }
    }
}
