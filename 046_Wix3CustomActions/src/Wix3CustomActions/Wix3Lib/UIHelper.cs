/*
 * Asks the yes/no question in PreInstallQuestionText under the ProductName caption and stores "1"
 * for Yes or "0" for No in PRE_INSTALL_QUESTION_RESULT. Errors are only traced, and the property
 * is then left unset.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using Microsoft.Deployment.WindowsInstaller;

namespace Wix3Lib
{
    static class UIHelper
    {
        public static void ShowQuestion(Session session)
        {
            try
            {
                string question = session["PreInstallQuestionText"];
                string caption = session["ProductName"];

                using (Form frm = new Form())
                {
                    // A hidden topmost form owns the message box so the box shows above other
                    // windows.
                    frm.TopMost = true;
                    frm.Hide();

                    DialogResult res = MessageBox.Show(frm, question, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);

                    session["PRE_INSTALL_QUESTION_RESULT"] = (DialogResult.Yes == res) ? "1" : "0";
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError("Error in UIHelper.ShowQuestion: " + ex);
            }
        }
    }


}
