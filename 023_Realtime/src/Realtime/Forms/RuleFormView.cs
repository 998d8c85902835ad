/*
 * Form view type that RuleNode attaches to each rule; it adds nothing to the base class, and
 * RulesRootNode refreshes on notifications whose sender is this view.
 */
using System.Windows.Forms;
using EllaVan.ChangeReporterRealTime.SnapInNodes;
using EllaVan.SnapInLib.Forms;
using Microsoft.ManagementConsole;

namespace EllaVan.ChangeReporterRealTime.SnapInNodes
{
    public class RuleFormView : BaseFormView
    {

        protected override void OnInitialize(AsyncStatus status)
        {
            base.OnInitialize(status);        
        }

        #region OnShow
        protected override void OnShow()
        {
        }
        #endregion
    }
}
