// MMC 3.0 stand-in: scope nodes (the console tree), result nodes and their collections.
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Microsoft.ManagementConsole
{
    /// <summary>
    /// Tells the console window that something it shows has changed (a node, a view, the root).
    /// </summary>
    internal static class Changes
    {
        internal static event EventHandler Raised;

        internal static void Raise(object sender)
        {
            EventHandler handler = Raised;
            if (handler != null)
                handler(sender, EventArgs.Empty);
        }

        /// <summary>
        /// Asks the console window to select a scope node (the sender).
        /// </summary>
        internal static event EventHandler SelectRequested;

        internal static void RequestSelect(ScopeNode node)
        {
            EventHandler handler = SelectRequested;
            if (handler != null)
                handler(node, EventArgs.Empty);
        }
    }

    /// <summary>
    /// The standard verbs a scope node enables; the console offers them in the actions pane.
    /// </summary>
    [Flags]
    public enum StandardVerbs
    {
        None = 0,
        Delete = 1,
        Properties = 2,
        Refresh = 4,
        Rename = 8
    }

    /// <summary>
    /// What scope and result nodes share.
    /// </summary>
    public abstract class Node
    {
        private string displayName = string.Empty;
        private int imageIndex = -1;
        private readonly ObservableCollection<string> subItemDisplayNames = new ObservableCollection<string>();

        protected Node()
        {
            subItemDisplayNames.CollectionChanged += (sender, e) => Changes.Raise(this);
        }

        public string DisplayName
        {
            get { return displayName; }
            set
            {
                displayName = value;
                Changes.Raise(this);
            }
        }

        public int ImageIndex
        {
            get { return imageIndex; }
            set
            {
                imageIndex = value;
                Changes.Raise(this);
            }
        }

        /// <summary>
        /// The texts of the list-view columns after the first.
        /// </summary>
        public ObservableCollection<string> SubItemDisplayNames
        {
            get { return subItemDisplayNames; }
        }

        public object Tag { get; set; }

        public SnapIn SnapIn
        {
            get { return SnapIn.Current; }
        }
    }

    /// <summary>
    /// A node of the console tree: its children, its views, its actions and the hooks the console calls.
    /// </summary>
    public class ScopeNode : Node
    {
        private readonly Guid nodeType;
        private readonly bool hideExpandIcon;
        private readonly ScopeNodeCollection children;
        private readonly ViewDescriptionCollection viewDescriptions;
        private readonly ObservableCollection<ActionsPaneItem> actionsPaneItems = new ObservableCollection<ActionsPaneItem>();
        private int selectedImageIndex = -1;
        private StandardVerbs enabledStandardVerbs;

        public ScopeNode(bool hideExpandIcon)
            : this(Guid.Empty, hideExpandIcon)
        {
        }

        public ScopeNode(Guid nodeType, bool hideExpandIcon)
        {
            this.nodeType = nodeType;
            this.hideExpandIcon = hideExpandIcon;
            children = new ScopeNodeCollection(this);
            viewDescriptions = new ViewDescriptionCollection(this);
            actionsPaneItems.CollectionChanged += (sender, e) => Changes.Raise(this);
        }

        public Guid NodeType
        {
            get { return nodeType; }
        }

        public ScopeNode Parent { get; internal set; }

        public ScopeNodeCollection Children
        {
            get { return children; }
        }

        public int SelectedImageIndex
        {
            get { return selectedImageIndex; }
            set
            {
                selectedImageIndex = value;
                Changes.Raise(this);
            }
        }

        public ViewDescriptionCollection ViewDescriptions
        {
            get { return viewDescriptions; }
        }

        public StandardVerbs EnabledStandardVerbs
        {
            get { return enabledStandardVerbs; }
            set
            {
                enabledStandardVerbs = value;
                Changes.Raise(this);
            }
        }

        public ObservableCollection<ActionsPaneItem> ActionsPaneItems
        {
            get { return actionsPaneItems; }
        }

        internal bool HideExpandIcon
        {
            get { return hideExpandIcon; }
        }

        /// <summary>
        /// Set once the console has called OnExpand.
        /// </summary>
        internal bool Expanded { get; set; }

        /// <summary>
        /// Called the first time the node is expanded: the node fills its children.
        /// </summary>
        protected virtual void OnExpand(AsyncStatus status)
        {
        }

        protected virtual void OnRefresh(AsyncStatus status)
        {
        }

        protected virtual void OnDelete(SyncStatus status)
        {
        }

        protected virtual void OnRename(string newText, SyncStatus status)
        {
        }

        protected virtual void OnAction(Action action, AsyncStatus status)
        {
        }

        /// <summary>
        /// Called when the user opens the node's properties: the node adds its pages.
        /// </summary>
        protected virtual void OnAddPropertyPages(PropertyPageCollection propertyPageCollection)
        {
        }

        internal void DoExpand(AsyncStatus status)
        {
            Expanded = true;
            OnExpand(status);
        }

        internal void DoRefresh(AsyncStatus status)
        {
            OnRefresh(status);
        }

        internal void DoDelete(SyncStatus status)
        {
            OnDelete(status);
        }

        internal void DoRename(string newText, SyncStatus status)
        {
            OnRename(newText, status);
        }

        internal void DoAction(Action action, AsyncStatus status)
        {
            OnAction(action, status);
        }

        internal void DoAddPropertyPages(PropertyPageCollection pages)
        {
            OnAddPropertyPages(pages);
        }
    }

    /// <summary>
    /// The children of a scope node; adding a node makes the owner its parent.
    /// </summary>
    public sealed class ScopeNodeCollection : ObservableCollection<ScopeNode>
    {
        private readonly ScopeNode owner;

        internal ScopeNodeCollection(ScopeNode owner)
        {
            this.owner = owner;
        }

        public void AddRange(ScopeNode[] nodes)
        {
            foreach (ScopeNode node in nodes)
                Add(node);
        }

        public ScopeNode[] ToArray()
        {
            ScopeNode[] nodes = new ScopeNode[Count];
            CopyTo(nodes, 0);
            return nodes;
        }

        protected override void InsertItem(int index, ScopeNode item)
        {
            if (item.Parent != null && item.Parent != owner)
                item.Parent.Children.Remove(item);
            item.Parent = owner;
            base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            this[index].Parent = null;
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (ScopeNode node in this)
                node.Parent = null;
            base.ClearItems();
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnCollectionChanged(e);
            Changes.Raise(owner);
        }
    }

    /// <summary>
    /// A row of a list view that is not a scope node.
    /// </summary>
    public class ResultNode : Node
    {
    }
}
