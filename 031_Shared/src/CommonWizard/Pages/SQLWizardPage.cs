using System.Diagnostics;
using EllaVan.SqlWizard.WizardFramework.Pages;

namespace EllaVan.SqlWizard.CommonWizard.Pages
{
    //Page for wizard

    //This page contains link to the mainform
   public class SQLWizardPage : WizardPage
    {
        public CommonSqlWizard SQLWizard
        {
            get { return Wizard as CommonSqlWizard; }
        }

        public override bool OnCancel()
        {
            Trace.TraceInformation(Loc.Cancel_button_was_pushed);
            return base.OnCancel();
        }
    }
}
