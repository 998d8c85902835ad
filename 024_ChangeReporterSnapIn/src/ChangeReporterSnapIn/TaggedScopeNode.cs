/*
 * Gives the owning scope node's tag as AuditConsoleState, else null.
 */
using Microsoft.ManagementConsole;

sealed class TaggedScopeNode : NotifyingFormView
{
    public AuditConsoleState GetTaggedItem()
    {
        return ScopeNode.Tag as AuditConsoleState;
    }
}
