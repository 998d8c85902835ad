/*
 * Base wizard page that exposes its host as CommonSqlWizard and traces a Cancel press before the
 * default cancel handling runs.
 */
using System.Diagnostics;
using EllaVanLib.WizardFramework;

namespace EllaVan.SqlWizard.CommonWizard.Pages
{
    //Page for wizard

    //This page contains link to the mainform
   public class SQLWizardPage : WizardPage
    {
        public SQLWizardPage(WizardSheet wizard)
            : base(wizard)
        {
        }

        public CommonSqlWizard SQLWizard
        {
            // The as cast gives null for any other wizard type rather than throwing.
            get { return Wizard as CommonSqlWizard; }
        }

        public override bool OnCancel()
        {
            Trace.TraceInformation(Loc.Cancel_button_was_pushed);
            return base.OnCancel();
        }
    }
}
