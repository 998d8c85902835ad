/*
 * Form view that reports the selected scope node's provider name and property-page state, and can
 * move the selection to the SQL reporting node under the reporter root.
 */
using Microsoft.ManagementConsole;
using EllaVan.ChangeReporterSnapIn;

internal sealed class ReportingScopeNode : NotifyingFormView
{
    protected override void OnInitialize(AsyncStatus status)
    {
        base.OnInitialize(status);
    }

    public string GetSelectedNodeName()
    {
        var node = (ChangeReporterScopeNode)ScopeNode;
        return node.GetProviderName();
    }

    public bool IsEmptyNode()
    {
        var node = (ChangeReporterScopeNode)ScopeNode;
        // A missing node counts as empty.
        return (node == null) || node.IsPropertyPageEnabled();
    }

    /// <summary>
    /// Selects the SQL reporting node in the tree view.
    /// </summary>
    public void SelectSqlReportingNode()
    {
        ReporterRootNode root = null;
        foreach (ScopeNode node in ((Node)ScopeNode).SnapIn.RootNode.Children)
        {
            root = node as ReporterRootNode;
            if (root != null)
            {
                break;
            }
        }
        // Child nodes are built on demand so the action map holds the SQL reporting node even if
        // the root was never expanded.
        if (root.Children.Count == 0)
        {
            root.BuildChildNodes();
        }
        ScopeNode node2 = root.GetNodeActions()[SelectNodeAction.snSQLReporting];
        if (node2 != null)
            base.SelectScopeNode(node2);
    }
}
