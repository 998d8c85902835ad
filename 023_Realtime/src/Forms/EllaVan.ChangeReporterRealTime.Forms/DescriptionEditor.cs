/*
 * Builds the description dialog's controls, then replaces the captions of the title, label and
 * both buttons with localized strings from Resources2; this localization must run after
 * InitializeComponent creates the controls.
 */
using System.Windows.Forms;

namespace EllaVan.ChangeReporterRealTime.Forms
{
	public partial class DescriptionEditor : Form
	{
        public DescriptionEditor()
        {
            InitializeComponent();
            LocalizeForm();
        }

        // Private Methods (1) 

        private void LocalizeForm()
        {
            this.Text = Resources2.GetText13();
            this.labelDescription.Text = Resources2.GetText39();
            this.buttonOk.Text = Resources2.GetText34();
            this.buttonCancel.Text = Resources2.GetText06();
        }
	}
}
