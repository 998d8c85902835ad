using System;
using System.Collections.Generic;
using System.Xml.XPath;
using EllaVanLib;
using SPAdmin.Reflection.Creating;
using System.Windows.Forms;

static class CompareRunner
{
 
    #region CompareFunction

    internal static bool StartComparison(CompareTarget target, int maxNumberOfComparisonsForLists, int maxNumberOfComparisonsForItems, System.Collections.Generic.List<DateTime> changeDates, MailNotifier glopalEnv, string newChangeDate)
        {
            return RunWithProgress(target, 1, 1, maxNumberOfComparisonsForLists, maxNumberOfComparisonsForItems, changeDates, glopalEnv, newChangeDate);
        }

    internal static bool RunWithProgress(CompareTarget target, int maxchangeExportViolations, int maxChangeExportForEachObject, int maxNumberOfComparisonsForLists, int maxNumberOfComparisonsForItems, System.Collections.Generic.List<DateTime >changeDates, MailNotifier glopalEnv, string newChangeDate)
        {
         
            ProgressBarF progressBarForm = new ProgressBarF();
            target.ProgressForm = progressBarForm;
            CompareTask task = new CompareTask(progressBarForm, 
                                                                    target, 
                                                                    maxchangeExportViolations, 
                                                                    maxChangeExportForEachObject, 
                                                                    maxNumberOfComparisonsForLists, 
                                                                    maxNumberOfComparisonsForItems, 
                                                                    changeDates, 
                                                                    glopalEnv, 
                                                                    newChangeDate);
            progressBarForm.Do(task);

            return task.getResult();

        }

        #endregion

   

}
