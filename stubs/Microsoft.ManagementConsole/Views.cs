// MMC 3.0 stand-in: the views of the result pane (form, list and message views) and their descriptions.
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Forms;

namespace Microsoft.ManagementConsole
{
    /// <summary>
    /// A view of a scope node in the result pane. The console creates it from a ViewDescription's ViewType
    /// (public parameterless constructor), initializes it once, then shows and hides it as the node is selected.
    /// </summary>
    public abstract class View
    {
        private readonly ObservableCollection<ActionsPaneItem> actionsPaneItems = new ObservableCollection<ActionsPaneItem>();
        private ScopeNode scopeNode;
        private ViewDescription description;

        protected View()
        {
            actionsPaneItems.CollectionChanged += (sender, e) => Changes.Raise(this);
        }

        public ScopeNode ScopeNode
        {
            get { return scopeNode; }
        }

        public SnapIn SnapIn
        {
            get { return SnapIn.Current; }
        }

        public ObservableCollection<ActionsPaneItem> ActionsPaneItems
        {
            get { return actionsPaneItems; }
        }

        internal ViewDescription Description
        {
            get { return description; }
        }

        /// <summary>
        /// Selects a scope node in the console tree.
        /// </summary>
        public void SelectScopeNode(ScopeNode scopeNode)
        {
            Changes.RequestSelect(scopeNode);
        }

        protected virtual void OnInitialize(AsyncStatus status)
        {
        }

        protected virtual void OnShow()
        {
        }

        protected virtual void OnHide()
        {
        }

        protected virtual void OnShutdown(SyncStatus status)
        {
        }

        protected virtual void OnAction(Action action, AsyncStatus status)
        {
        }

        internal void Initialize(ScopeNode scopeNode, ViewDescription description, AsyncStatus status)
        {
            this.scopeNode = scopeNode;
            this.description = description;
            Create();
            OnInitialize(status);
        }

        /// <summary>
        /// Builds what the view shows from its description, before OnInitialize.
        /// </summary>
        internal virtual void Create()
        {
        }

        internal void DoShow()
        {
            OnShow();
        }

        internal void DoHide()
        {
            OnHide();
        }

        internal void DoShutdown(SyncStatus status)
        {
            OnShutdown(status);
        }

        internal void DoAction(Action action, AsyncStatus status)
        {
            OnAction(action, status);
        }
    }

    /// <summary>
    /// A view that hosts a WinForms control; a control that implements IFormViewControl is handed the view.
    /// </summary>
    public class FormView : View
    {
        private Control control;

        public Control Control
        {
            get { return control; }
        }

        internal override void Create()
        {
            Type controlType = ((FormViewDescription)Description).ControlType;
            control = (Control)Activator.CreateInstance(controlType);
            control.Dock = DockStyle.Fill;
            IFormViewControl formViewControl = control as IFormViewControl;
            if (formViewControl != null)
            {
                formViewControl.Initialize(this);
            }
        }
    }

    public interface IFormViewControl
    {
        void Initialize(FormView view);
    }

    /// <summary>
    /// A list view: a row per child scope node (unless excluded) and per result node, in the given columns.
    /// </summary>
    public class MmcListView : View
    {
        private readonly ObservableCollection<MmcListViewColumn> columns = new ObservableCollection<MmcListViewColumn>();
        private readonly ObservableCollection<ResultNode> resultNodes = new ObservableCollection<ResultNode>();

        public MmcListView()
        {
            columns.Add(new MmcListViewColumn("Name"));
            columns.CollectionChanged += (sender, e) => Changes.Raise(this);
            resultNodes.CollectionChanged += (sender, e) => Changes.Raise(this);
        }

        public ObservableCollection<MmcListViewColumn> Columns
        {
            get { return columns; }
        }

        public ObservableCollection<ResultNode> ResultNodes
        {
            get { return resultNodes; }
        }
    }

    public sealed class MmcListViewColumn
    {
        private int width = 100;

        public MmcListViewColumn(string title)
        {
            Title = title;
        }

        public string Title { get; set; }

        public void SetWidth(int width)
        {
            this.width = width;
        }

        internal int Width
        {
            get { return width; }
        }
    }

    [Flags]
    public enum MmcListViewOptions
    {
        None = 0,
        ExcludeScopeNodes = 1
    }

    /// <summary>
    /// A view that shows a message: a title and a text.
    /// </summary>
    public sealed class MessageView : View
    {
        public string Title { get; set; }

        public string BodyText { get; set; }

        internal override void Create()
        {
            MessageViewDescription messageDescription = (MessageViewDescription)Description;
            Title = messageDescription.Title;
            BodyText = messageDescription.BodyText;
        }
    }

    /// <summary>
    /// What the console needs to create a view of a scope node.
    /// </summary>
    public abstract class ViewDescription
    {
        public string DisplayName { get; set; }

        public Type ViewType { get; set; }
    }

    public sealed class FormViewDescription : ViewDescription
    {
        public Type ControlType { get; set; }
    }

    public sealed class MmcListViewDescription : ViewDescription
    {
        public MmcListViewOptions Options { get; set; }
    }

    public sealed class MessageViewDescription : ViewDescription
    {
        public MessageViewDescription()
        {
            ViewType = typeof(MessageView);
        }

        public string Title { get; set; }

        public string BodyText { get; set; }
    }

    /// <summary>
    /// The views of a scope node; the console opens the one at DefaultIndex.
    /// </summary>
    public sealed class ViewDescriptionCollection : ObservableCollection<ViewDescription>
    {
        private readonly ScopeNode owner;
        private int defaultIndex;

        internal ViewDescriptionCollection(ScopeNode owner)
        {
            this.owner = owner;
        }

        public int DefaultIndex
        {
            get { return defaultIndex; }
            set
            {
                defaultIndex = value;
                Changes.Raise(owner);
            }
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnCollectionChanged(e);
            Changes.Raise(owner);
        }
    }
}
