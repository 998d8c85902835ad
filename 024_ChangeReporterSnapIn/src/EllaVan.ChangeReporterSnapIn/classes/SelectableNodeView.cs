/*
 * Selects in the console the scope node that a SelectNodeAction maps to in the root node's action
 * map; the view's scope node must be a ReporterRootNode.
 */
using Microsoft.ManagementConsole;
using EllaVan.ChangeReporterSnapIn;

internal sealed class SelectableNodeView : NotifyingFormView
{
    protected override void OnInitialize(AsyncStatus status)
    {
        base.OnInitialize(status);
    }

    public void SelectNodeByAction(SelectNodeAction action)
    {
        ReporterRootNode rootNode = (ReporterRootNode)this.ScopeNode;
        // An action with no registered node is ignored.
        if (rootNode.GetNodeActions().ContainsKey(action))
        {
            ScopeNode node = rootNode.GetNodeActions()[action];
            this.SelectScopeNode(node);
        }
    }
}
