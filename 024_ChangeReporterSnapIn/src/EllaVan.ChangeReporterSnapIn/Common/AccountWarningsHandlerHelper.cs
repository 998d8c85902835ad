/*
 * Shows an account warning in a message box and reports whether the user agreed.
 */
using System.Windows.Forms;
using EllaVan.SnapInLib;

namespace EllaVan.ChangeReporterSnapIn.Common
{
    public static class AccountWarningsHandlerHelper
    {
        public static bool WarningBox(AccountWarningsException awe, Control parent)
        {
            MessageBoxButtons buttons;

            if (awe.WarningReason == AccountWarningReason.NoSMTPSettings || awe.WarningReason == AccountWarningReason.NoSQLSettings)
                buttons = MessageBoxButtons.OK;
            else
                buttons = MessageBoxButtons.YesNo;

            // Only a Yes click gives true; for the missing-SMTP or missing-SQL reasons the box
            // offers only OK, so the result is always false.
            bool warnResult = MessageBox.Show(parent, awe.Message, "EllaVan", buttons, MessageBoxIcon.Warning) == DialogResult.Yes;
            return warnResult;
        }
    }
}
