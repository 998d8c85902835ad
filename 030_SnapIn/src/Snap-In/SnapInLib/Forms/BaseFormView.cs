using Microsoft.ManagementConsole;

namespace EllaVan.SnapInLib.Forms
{
    /// <summary>
    /// Form view whose changes are sent to the other nodes and views through its scope node.
    /// </summary>
    public class BaseFormView : FormView
    {
        /// <summary>
        /// Sends a notification from this view to all subscribed nodes and views.
        /// </summary>
        public void NotifyNodes(ActionType action, object tag)
        {
            NotifyEventArgs args = new NotifyEventArgs();
            args.Action = action;
            args.Tag = tag;
            ((BaseScopeNode)ScopeNode).NotifyNodes(this, args);
        }
    }
}
