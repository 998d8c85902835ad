/*
 * A form view that reads its ChangeReporterConfiguration from its scope node's Tag; OnInitialize
 * only defers to the base class.
 */
using System.Windows.Forms;
using System.Resources;

using Microsoft.ManagementConsole;

using EllaVan.ChangeReporterConfigurator;

internal sealed class ReportConfigNode : NotifyingFormView
{
   #region Methods

   protected override void OnInitialize(AsyncStatus status)
   {
      base.OnInitialize(status);
   }

   public ChangeReporterConfiguration GetConfiguration()
   {
      // Throws InvalidCastException if Tag holds another type; a null Tag returns null.
      return (ChangeReporterConfiguration)this.ScopeNode.Tag;
   }

   #endregion
}
