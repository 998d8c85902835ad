/*
 * Returns the FolderInfo kept in the Tag of this view's scope node.
 */
using Microsoft.ManagementConsole;

internal sealed class FolderInfoView : NotifyingFormView
{
    public FolderInfo GetFolderInfo()
    {
        return (FolderInfo)((Node)this.ScopeNode).Tag;
    }
}
