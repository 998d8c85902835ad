/*
 * Shows one configuration folder as a console scope node whose children are its subfolders and
 * managed objects, built afresh on each expand. The node keeps both the folder and the folder that
 * owns it. The owner is used to reject duplicate names on rename and to drop the folder from the
 * model on delete. After a delete, the whole configuration is saved through the root node's
 * configurator.
 */
using System;
using System.Collections.Generic;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterSnapIn;
using Microsoft.ManagementConsole.Advanced;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.ManagementConsole;
using EllaVan.SnapInLib;

class FolderScopeNode : NodeBaseElement
{
    Folder folderOwner = null;
    Folder folder = null;

    public FolderScopeNode(Folder folderOwner, Folder folder)
        : base(folder.Name, UiResources.GetIcon071(), typeof(FolderUserControl), typeof(FolderView), !IsEmptyFolder(folder))
    {
        this.folderOwner = folderOwner;
        this.folder = folder;
        EnabledStandardVerbs = StandardVerbs.Rename | StandardVerbs.Delete;
        Tag = this.folder;
    }

    /// <summary>
    /// Returns true when the folder holds at least one subfolder or managed object; the constructor
    /// passes the negation of this to the base.
    /// </summary>
    private static bool IsEmptyFolder(Folder folder)
    {
        return folder.Folders.Count > 0 || folder.ManagedObjects.Count > 0;
    }

    protected override void OnExpand(AsyncStatus status)
    {
        FillChildren();
    }

    protected override void OnRename(string newName, SyncStatus status)
    {
        // An empty name or an unchanged name is ignored and no message is shown.
        if (newName.Length > 0 && folder.Name != newName)
        {
            // If a sibling in the owning folder already uses the name, the folder keeps its old
            // name and a message is shown instead.
            if (!folderOwner.IsFolderExists(newName))
            {
                folder.Name = newName;
                DisplayName = newName;
                // refresh MMC nodes
                NotifyEventArgs eventArgs = new NotifyEventArgs();
                eventArgs.Action = ActionType.Rename;
                eventArgs.Tag = newName;
                NotifyFormViews(this, eventArgs);
            }
            else
            {
                MessageDisplay.ShowNodeMessage(SecondaryResources.GetSecondaryText022(), this);
            }
        }
    }

    protected override void OnDelete(SyncStatus status)
    {
        MessageBoxParameters messagebox = new MessageBoxParameters();
        messagebox.Caption = UiResources.GetText084();
        messagebox.Buttons = MessageBoxButtons.YesNo;
        messagebox.Icon = MessageBoxIcon.Question;
        messagebox.Text = string.Format(SecondaryResources.GetSecondaryText016(), folder.Name);
        if (DialogResult.Yes == SnapIn.Console.ShowDialog(messagebox))
            CompleteDeleteProcedure();
    }

    private void CompleteDeleteProcedure()
    {
        try
        {
            // The steps run in order: release the folder, detach it from the owner's list and this
            // node from the tree, then persist. Any exception along the way is shown on this node
            // rather than thrown.
            folder.Release();

            folderOwner.Folders.Remove(folder);
            Parent.Children.Remove(this);

            // save configuration
            ChangeReporterConfigurator configurator = NodeIconHelper.GetRootNode(this).Configurator;
            configurator.Save();
        }
        catch (Exception ex)
        {
            MessageDisplay.ShowNodeException(UiResources.GetText014(), ex, this);
        }
    }

    #region Refresh

    protected override void OnRefresh(AsyncStatus status)
    {
    }

    #endregion

    #region SortingMO

    void FillChildren()
    {
        // Clearing first keeps repeated expands from duplicating children. Sort reorders the
        // model's own lists in place, and subfolders are always listed before managed objects.
        Children.Clear();
        folder.Folders.Sort();
        foreach (Folder folderItem in folder.Folders)
        {
            Children.Add(new FolderScopeNode(folder, folderItem));
        }

        folder.ManagedObjects.Sort();
        foreach (ManagedObject MO in folder.ManagedObjects)
        {
            Children.Add(new NodeManagedObject(folder, MO));
        }
    }
    #endregion
}
