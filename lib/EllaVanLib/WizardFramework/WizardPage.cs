using System.Windows.Forms;

namespace EllaVanLib.WizardFramework
{
    /// <summary>
    /// A page of a <see cref="WizardSheet"/>. The sheet asks the page through the On* methods whether it may move on.
    /// </summary>
    public class WizardPage : UserControl
    {
        private WizardSheet wizard;
        private string headline = string.Empty;

        public WizardPage()
        {
        }

        public WizardPage(WizardSheet wizard)
        {
            this.wizard = wizard;
        }

        /// <summary>The sheet that hosts the page.</summary>
        public WizardSheet Wizard
        {
            get { return wizard; }
            internal set { wizard = value; }
        }

        /// <summary>The text shown in the sheet header while the page is active.</summary>
        public string Headline
        {
            get { return headline; }
            set
            {
                headline = value;
                if (wizard != null && wizard.ActivePage == this)
                    wizard.UpdateHeadline();
            }
        }

        /// <summary>Called after the page became the active one and the buttons got their default state.</summary>
        public virtual void OnActivated()
        {
        }

        /// <summary>Called on Next; false keeps the page.</summary>
        public virtual bool OnNext()
        {
            return true;
        }

        /// <summary>Called on Back; false keeps the page.</summary>
        public virtual bool OnPrevious()
        {
            return true;
        }

        /// <summary>Called on Finish; false keeps the wizard open.</summary>
        public virtual bool OnFinish()
        {
            return true;
        }

        /// <summary>Called on Cancel; false keeps the wizard open.</summary>
        public virtual bool OnCancel()
        {
            return true;
        }
    }
}
