// MMC 3.0 stand-in: the console window (what mmc.exe shows). It creates a snap-in the way MMC does, shows its
// scope-node tree, opens the selected node's view, lists the node's and the view's actions and runs them, and opens
// property sheets. Its public methods let tests drive it without clicks.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.ManagementConsole.Advanced;

namespace Microsoft.ManagementConsole.Host
{
    public class ConsoleWindow : Form
    {
        private static readonly StandardVerbs[] Verbs = { StandardVerbs.Refresh, StandardVerbs.Rename, StandardVerbs.Delete, StandardVerbs.Properties };

        private readonly SnapIn snapIn;
        private readonly TreeView tree = new TreeView();
        private readonly Label resultTitle = new Label();
        private readonly Panel resultPane = new Panel();
        private readonly FlowLayoutPanel actionsPane = new FlowLayoutPanel();
        private readonly ToolStripStatusLabel statusLabel = new ToolStripStatusLabel();
        private readonly ImageList images = new ImageList();
        private readonly ToolTip toolTip = new ToolTip();
        private readonly SplitContainer split = new SplitContainer();
        private readonly Dictionary<ScopeNode, TreeNode> treeNodes = new Dictionary<ScopeNode, TreeNode>();
        private readonly Dictionary<Tuple<ScopeNode, ViewDescription>, View> views = new Dictionary<Tuple<ScopeNode, ViewDescription>, View>();
        private readonly Dictionary<View, Control> viewControls = new Dictionary<View, Control>();
        private ScopeNode selectedNode;
        private View currentView;
        private bool syncing;
        private bool selecting;
        private bool driving;

        /// <summary>
        /// Opens the console on the snap-in of an assembly.
        /// </summary>
        public ConsoleWindow(string snapInAssemblyPath)
            : this(CreateSnapIn(snapInAssemblyPath))
        {
        }

        public ConsoleWindow(SnapIn snapIn)
        {
            this.snapIn = snapIn;
            BuildWindow();
            snapIn.Console.Owner = this;
            Changes.Raised += OnChanged;
            Changes.SelectRequested += OnSelectRequested;
            snapIn.SmallImages.Changed += OnImagesChanged;
            OnImagesChanged(null, EventArgs.Empty);
            snapIn.Initialize();
            BuildTree();
        }

        /// <summary>
        /// Creates the snap-in of an assembly as MMC does: the class that carries SnapInSettingsAttribute,
        /// through its parameterless constructor.
        /// </summary>
        public static SnapIn CreateSnapIn(string assemblyPath)
        {
            // The snap-in's own references (of any version, as its binding redirects would allow) come from its folder.
            string folder = Path.GetDirectoryName(Path.GetFullPath(assemblyPath));
            AppDomain.CurrentDomain.AssemblyResolve += (sender, e) =>
            {
                string candidate = Path.Combine(folder, new AssemblyName(e.Name).Name + ".dll");
                return File.Exists(candidate) ? Assembly.LoadFrom(candidate) : null;
            };
            Assembly assembly = Assembly.LoadFrom(Path.GetFullPath(assemblyPath));
            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                types = ex.Types.Where(type => type != null).ToArray();
            }
            foreach (Type type in types)
            {
                if (typeof(SnapIn).IsAssignableFrom(type) && !type.IsAbstract && type.IsDefined(typeof(SnapInSettingsAttribute), false))
                    return (SnapIn)Activator.CreateInstance(type, true);
            }
            throw new ArgumentException("No snap-in class (SnapIn with SnapInSettingsAttribute) in " + assemblyPath);
        }

        public SnapIn SnapIn
        {
            get { return snapIn; }
        }

        public ScopeNode SelectedNode
        {
            get { return selectedNode; }
        }

        /// <summary>
        /// The view open in the result pane (null when the selected node has none).
        /// </summary>
        public View CurrentView
        {
            get { return currentView; }
        }

        /// <summary>
        /// Answers the snap-in's message boxes instead of the user (null: show them).
        /// </summary>
        public Func<MessageBoxParameters, DialogResult> MessageBoxAnswer
        {
            get { return Advanced.Console.MessageBoxAnswer; }
            set { Advanced.Console.MessageBoxAnswer = value; }
        }

        /// <summary>
        /// Runs the dialogs the snap-in shows through the console instead of showing them modally (null: show them).
        /// </summary>
        public Func<Form, DialogResult> DialogAnswer
        {
            get { return Advanced.Console.DialogAnswer; }
            set { Advanced.Console.DialogAnswer = value; }
        }

        /// <summary>
        /// Selects a node by the display names on its path from the root, separated by '/', expanding on the way.
        /// </summary>
        public ScopeNode SelectNode(string path)
        {
            string[] names = path.Split('/');
            ScopeNode node = snapIn.RootNode;
            if (node == null || node.DisplayName != names[0])
                throw new ArgumentException("No node " + path);
            for (int i = 1; i < names.Length; i++)
            {
                Drive(() => Expand(node));
                node = node.Children.FirstOrDefault(child => child.DisplayName == names[i]);
                if (node == null)
                    throw new ArgumentException("No node " + path);
            }
            Drive(() => Select(node));
            return node;
        }

        /// <summary>
        /// Runs an action of the selected node or of its view, or a standard verb (Refresh, Delete, Properties), by name.
        /// </summary>
        public void RunAction(string displayName)
        {
            foreach (KeyValuePair<Action, object> entry in Actions())
            {
                if (entry.Key.DisplayName == displayName)
                {
                    Drive(() => Run(entry.Key, entry.Value));
                    return;
                }
            }
            foreach (StandardVerbs verb in EnabledVerbs())
            {
                if (verb.ToString() == displayName && verb != StandardVerbs.Rename)
                {
                    Drive(() => Run(verb));
                    return;
                }
            }
            throw new ArgumentException("No action " + displayName);
        }

        /// <summary>
        /// Renames the selected node as the user does by editing its label (the node's OnRename decides).
        /// </summary>
        public void Rename(string newText)
        {
            Drive(() => selectedNode.DoRename(newText, new SyncStatus()));
        }

        /// <summary>
        /// Opens the selected node's property sheet (as MMC does, modeless); null when the node adds no page.
        /// </summary>
        public PropertySheetDialog OpenProperties()
        {
            PropertySheetDialog dialog = null;
            Drive(() => dialog = ShowProperties());
            return dialog;
        }

        #region Window

        private void BuildWindow()
        {
            Text = "Console Root";
            Size = new Size(1100, 700);
            images.ColorDepth = ColorDepth.Depth32Bit;
            images.ImageSize = new Size(16, 16);

            tree.Dock = DockStyle.Fill;
            tree.HideSelection = false;
            tree.LabelEdit = true;
            tree.ImageList = images;
            tree.BeforeExpand += (sender, e) => Guard(() => CallExpand(e.Node));
            tree.AfterSelect += (sender, e) =>
            {
                if (!syncing && e.Node.Tag is ScopeNode)
                    Guard(() => ShowNode((ScopeNode)e.Node.Tag));
            };
            tree.BeforeLabelEdit += (sender, e) => e.CancelEdit = (((ScopeNode)e.Node.Tag).EnabledStandardVerbs & StandardVerbs.Rename) == 0;
            tree.AfterLabelEdit += (sender, e) =>
            {
                e.CancelEdit = true;
                if (e.Label != null)
                    Guard(() => ((ScopeNode)e.Node.Tag).DoRename(e.Label, new SyncStatus()));
            };

            resultTitle.Dock = DockStyle.Top;
            resultTitle.Height = 24;
            resultTitle.Font = new Font(Font, FontStyle.Bold);
            resultTitle.TextAlign = ContentAlignment.MiddleLeft;
            resultPane.Dock = DockStyle.Fill;

            actionsPane.Dock = DockStyle.Right;
            actionsPane.Width = 220;
            actionsPane.FlowDirection = FlowDirection.TopDown;
            actionsPane.WrapContents = false;
            actionsPane.AutoScroll = true;
            actionsPane.BorderStyle = BorderStyle.FixedSingle;

            split.Dock = DockStyle.Fill;
            split.FixedPanel = FixedPanel.Panel1;
            split.Panel1.Controls.Add(tree);
            split.Panel2.Controls.Add(resultPane);
            split.Panel2.Controls.Add(resultTitle);
            split.Panel2.Controls.Add(actionsPane);

            StatusStrip status = new StatusStrip();
            status.Items.Add(statusLabel);
            Controls.Add(split);
            Controls.Add(status);
        }

        protected override void OnLoad(EventArgs e)
        {
            split.SplitterDistance = 260;
            base.OnLoad(e);
        }

        private void OnImagesChanged(object sender, EventArgs e)
        {
            for (int i = images.Images.Count; i < snapIn.SmallImages.Count; i++)
                images.Images.Add(snapIn.SmallImages[i]);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (currentView != null)
                currentView.DoHide();
            foreach (View view in views.Values)
                view.DoShutdown(new SyncStatus());
            Advanced.Console.MessageBoxAnswer = null;
            Advanced.Console.DialogAnswer = null;
            Changes.Raised -= OnChanged;
            Changes.SelectRequested -= OnSelectRequested;
            snapIn.SmallImages.Changed -= OnImagesChanged;
            base.OnFormClosed(e);
        }

        /// <summary>
        /// Runs a hook of the snap-in: an error goes to a message box, or to the caller when a test drives the console.
        /// </summary>
        private void Guard(System.Action work)
        {
            try
            {
                work();
            }
            catch (Exception ex)
            {
                if (driving)
                    throw;
                MessageBox.Show(this, ex.ToString(), "Snap-in error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void Drive(System.Action work)
        {
            bool wasDriving = driving;
            driving = true;
            try
            {
                work();
            }
            finally
            {
                driving = wasDriving;
            }
        }

        private AsyncStatus NewStatus(string work)
        {
            AsyncStatus status = new AsyncStatus();
            statusLabel.Text = work;
            status.Completed += (sender, e) =>
            {
                if (IsHandleCreated && InvokeRequired)
                    BeginInvoke((MethodInvoker)(() => statusLabel.Text = status.StatusText));
                else
                    statusLabel.Text = status.StatusText;
            };
            return status;
        }

        private void Done(AsyncStatus status)
        {
            if (!status.ManualCompletion)
                statusLabel.Text = "Ready";
        }

        #endregion

        #region Scope pane

        private void BuildTree()
        {
            syncing = true;
            tree.Nodes.Clear();
            treeNodes.Clear();
            if (snapIn.RootNode != null)
            {
                Text = Title();
                tree.Nodes.Add(NewTreeNode(snapIn.RootNode));
            }
            syncing = false;
        }

        private string Title()
        {
            SnapInSettingsAttribute settings = (SnapInSettingsAttribute)Attribute.GetCustomAttribute(snapIn.GetType(), typeof(SnapInSettingsAttribute));
            return (settings != null && settings.DisplayName != null ? settings.DisplayName : "Console Root") + " - " + snapIn.RootNode.DisplayName;
        }

        private TreeNode NewTreeNode(ScopeNode node)
        {
            TreeNode treeNode = new TreeNode();
            treeNode.Tag = node;
            treeNodes[node] = treeNode;
            UpdateTreeNode(treeNode);
            SyncChildren(treeNode);
            return treeNode;
        }

        private void UpdateTreeNode(TreeNode treeNode)
        {
            ScopeNode node = (ScopeNode)treeNode.Tag;
            treeNode.Text = node.DisplayName;
            treeNode.ImageIndex = node.ImageIndex;
            treeNode.SelectedImageIndex = node.SelectedImageIndex >= 0 ? node.SelectedImageIndex : node.ImageIndex;
        }

        /// <summary>
        /// Makes the tree node's children those of its scope node; before the first expansion a node shows an
        /// expand mark unless it hides it.
        /// </summary>
        private void SyncChildren(TreeNode treeNode)
        {
            ScopeNode node = (ScopeNode)treeNode.Tag;
            bool wasSyncing = syncing;
            syncing = true;
            TreeNode selected = tree.SelectedNode;
            Dictionary<ScopeNode, TreeNode> existing = new Dictionary<ScopeNode, TreeNode>();
            foreach (TreeNode child in treeNode.Nodes)
            {
                if (child.Tag is ScopeNode)
                    existing[(ScopeNode)child.Tag] = child;
            }
            treeNode.Nodes.Clear();
            foreach (ScopeNode child in node.Children)
            {
                TreeNode childTreeNode;
                if (existing.TryGetValue(child, out childTreeNode))
                    existing.Remove(child);
                else
                    childTreeNode = NewTreeNode(child);
                treeNode.Nodes.Add(childTreeNode);
            }
            if (!node.Expanded && node.Children.Count == 0 && !node.HideExpandIcon)
                treeNode.Nodes.Add(new TreeNode());
            foreach (TreeNode removed in existing.Values)
                Forget(removed);
            if (selected != null && selected.TreeView == tree)
                tree.SelectedNode = selected;
            syncing = wasSyncing;
            if (selected != null && selected.TreeView != tree)
                Select(node);
        }

        private void Forget(TreeNode treeNode)
        {
            ScopeNode node = treeNode.Tag as ScopeNode;
            if (node == null)
                return;
            treeNodes.Remove(node);
            foreach (var key in views.Keys.Where(key => key.Item1 == node).ToList())
            {
                View view = views[key];
                if (view == currentView)
                    continue;
                view.DoShutdown(new SyncStatus());
                views.Remove(key);
                resultPane.Controls.Remove(viewControls[view]);
                viewControls.Remove(view);
            }
            foreach (TreeNode child in treeNode.Nodes)
                Forget(child);
        }

        /// <summary>
        /// Expands a node in the tree; the tree's BeforeExpand calls the node's expand hook.
        /// </summary>
        private void Expand(ScopeNode node)
        {
            TreeNode treeNode = treeNodes[node];
            if (treeNode.IsExpanded)
                return;
            treeNode.Expand();
            if (!node.Expanded)
                CallExpand(treeNode);
        }

        /// <summary>
        /// Calls OnExpand the first time a node expands, then shows its children.
        /// </summary>
        private void CallExpand(TreeNode treeNode)
        {
            ScopeNode node = (ScopeNode)treeNode.Tag;
            if (!node.Expanded)
            {
                AsyncStatus status = NewStatus("Expanding " + node.DisplayName);
                node.DoExpand(status);
                Done(status);
            }
            SyncChildren(treeNode);
        }

        /// <summary>
        /// Selects a node of the snap-in's tree, expanding its ancestors.
        /// </summary>
        private void Select(ScopeNode node)
        {
            List<ScopeNode> ancestors = new List<ScopeNode>();
            for (ScopeNode parent = node.Parent; parent != null; parent = parent.Parent)
                ancestors.Insert(0, parent);
            if ((ancestors.Count > 0 ? ancestors[0] : node) != snapIn.RootNode)
                return;
            foreach (ScopeNode ancestor in ancestors)
                Expand(ancestor);
            TreeNode treeNode = treeNodes[node];
            if (tree.SelectedNode == treeNode)
                ShowNode(node);
            else
                tree.SelectedNode = treeNode;
        }

        private void OnSelectRequested(object sender, EventArgs e)
        {
            ScopeNode node = (ScopeNode)sender;
            if (selecting || InvokeRequired)
                BeginInvoke((MethodInvoker)(() => Guard(() => Select(node))));
            else
                Guard(() => Select(node));
        }

        private void OnChanged(object sender, EventArgs e)
        {
            if (IsHandleCreated && InvokeRequired)
            {
                BeginInvoke((MethodInvoker)(() => OnChanged(sender, e)));
                return;
            }
            if (sender is SnapIn)
            {
                BuildTree();
                return;
            }
            ScopeNode node = sender as ScopeNode;
            TreeNode treeNode;
            if (node != null && treeNodes.TryGetValue(node, out treeNode))
            {
                UpdateTreeNode(treeNode);
                if (node == snapIn.RootNode)
                    Text = Title();
                SyncChildren(treeNode);
            }
            if (selectedNode == null || selecting)
                return;
            if (node == selectedNode && DefaultView(node) != (currentView == null ? null : currentView.Description))
            {
                Guard(() => ShowNode(node));
                return;
            }
            if (node == selectedNode || sender == currentView || (node != null && node.Parent == selectedNode) || sender is ResultNode)
            {
                ShowTitle();
                FillList();
                FillActionsPane();
            }
        }

        #endregion

        #region Result pane

        private static ViewDescription DefaultView(ScopeNode node)
        {
            if (node.ViewDescriptions.Count == 0)
                return null;
            int index = node.ViewDescriptions.DefaultIndex;
            return node.ViewDescriptions[index >= 0 && index < node.ViewDescriptions.Count ? index : 0];
        }

        /// <summary>
        /// Shows a node: its default view in the result pane (created and initialized the first time) and its actions.
        /// </summary>
        private void ShowNode(ScopeNode node)
        {
            selecting = true;
            try
            {
                selectedNode = node;
                // MMC enumerates a node's children when it is first selected, for its result pane.
                if (!node.Expanded)
                    CallExpand(treeNodes[node]);
                ViewDescription description = DefaultView(node);
                if (currentView == null || currentView.ScopeNode != node || currentView.Description != description)
                {
                    if (currentView != null)
                    {
                        viewControls[currentView].Visible = false;
                        View hidden = currentView;
                        currentView = null;
                        hidden.DoHide();
                    }
                    if (description != null)
                        OpenView(node, description);
                }
                ShowTitle();
                FillList();
                FillActionsPane();
            }
            finally
            {
                selecting = false;
            }
        }

        private void OpenView(ScopeNode node, ViewDescription description)
        {
            Tuple<ScopeNode, ViewDescription> key = Tuple.Create(node, description);
            View view;
            if (!views.TryGetValue(key, out view))
            {
                view = (View)Activator.CreateInstance(description.ViewType);
                AsyncStatus status = NewStatus("Opening " + description.DisplayName);
                view.Initialize(node, description, status);
                Done(status);
                Control control = CreateViewControl(view);
                resultPane.Controls.Add(control);
                views[key] = view;
                viewControls[view] = control;
            }
            currentView = view;
            viewControls[view].Visible = true;
            viewControls[view].BringToFront();
            view.DoShow();
        }

        private void ShowTitle()
        {
            string viewName = currentView == null ? null : currentView.Description.DisplayName;
            resultTitle.Text = selectedNode.DisplayName + (string.IsNullOrEmpty(viewName) ? "" : " - " + viewName);
        }

        private Control CreateViewControl(View view)
        {
            FormView formView = view as FormView;
            if (formView != null)
                return formView.Control;
            MessageView messageView = view as MessageView;
            if (messageView != null)
            {
                Label body = new Label();
                body.Dock = DockStyle.Fill;
                body.Padding = new Padding(12);
                body.Text = messageView.BodyText;
                Label title = new Label();
                title.Dock = DockStyle.Top;
                title.Height = 32;
                title.Padding = new Padding(12, 8, 12, 0);
                title.Font = new Font(Font.FontFamily, 11, FontStyle.Bold);
                title.Text = messageView.Title;
                Panel panel = new Panel();
                panel.Dock = DockStyle.Fill;
                panel.BackColor = SystemColors.Window;
                panel.Controls.Add(body);
                panel.Controls.Add(title);
                return panel;
            }
            if (view is MmcListView)
            {
                ListView list = new ListView();
                list.Dock = DockStyle.Fill;
                list.View = System.Windows.Forms.View.Details;
                list.FullRowSelect = true;
                list.SmallImageList = images;
                list.DoubleClick += (sender, e) =>
                {
                    if (list.SelectedItems.Count > 0 && list.SelectedItems[0].Tag is ScopeNode)
                        Guard(() => Select((ScopeNode)list.SelectedItems[0].Tag));
                };
                return list;
            }
            return new Panel { Dock = DockStyle.Fill };
        }

        /// <summary>
        /// Fills the list of a list view: its columns, a row per child scope node (unless excluded) and per result node.
        /// </summary>
        private void FillList()
        {
            MmcListView view = currentView as MmcListView;
            if (view == null)
                return;
            ListView list = (ListView)viewControls[view];
            list.BeginUpdate();
            list.Columns.Clear();
            list.Items.Clear();
            foreach (MmcListViewColumn column in view.Columns)
                list.Columns.Add(column.Title, column.Width);
            MmcListViewDescription description = view.Description as MmcListViewDescription;
            if (description == null || (description.Options & MmcListViewOptions.ExcludeScopeNodes) == 0)
            {
                foreach (ScopeNode child in view.ScopeNode.Children)
                    list.Items.Add(NewRow(child));
            }
            foreach (ResultNode resultNode in view.ResultNodes)
                list.Items.Add(NewRow(resultNode));
            list.EndUpdate();
        }

        private static ListViewItem NewRow(Node node)
        {
            ListViewItem item = new ListViewItem(node.DisplayName, node.ImageIndex);
            foreach (string text in node.SubItemDisplayNames)
                item.SubItems.Add(text);
            item.Tag = node;
            return item;
        }

        #endregion

        #region Actions pane

        /// <summary>
        /// The actions of the selected node, then those of its view, each with its owner.
        /// </summary>
        private List<KeyValuePair<Action, object>> Actions()
        {
            List<KeyValuePair<Action, object>> actions = new List<KeyValuePair<Action, object>>();
            if (selectedNode != null)
            {
                foreach (Action action in selectedNode.ActionsPaneItems.OfType<Action>())
                    actions.Add(new KeyValuePair<Action, object>(action, selectedNode));
            }
            if (currentView != null)
            {
                foreach (Action action in currentView.ActionsPaneItems.OfType<Action>())
                    actions.Add(new KeyValuePair<Action, object>(action, currentView));
            }
            return actions;
        }

        private IEnumerable<StandardVerbs> EnabledVerbs()
        {
            if (selectedNode == null)
                return Enumerable.Empty<StandardVerbs>();
            return Verbs.Where(verb => (selectedNode.EnabledStandardVerbs & verb) != 0);
        }

        private void FillActionsPane()
        {
            actionsPane.SuspendLayout();
            actionsPane.Controls.Clear();
            if (selectedNode != null)
            {
                AddHeading(selectedNode.DisplayName);
                foreach (KeyValuePair<Action, object> entry in Actions().Where(entry => entry.Value == selectedNode))
                    AddLink(entry.Key.DisplayName, entry.Key.Description, () => Run(entry.Key, entry.Value));
                foreach (StandardVerbs verb in EnabledVerbs())
                    AddLink(verb.ToString(), string.Empty, () => Run(verb));
                if (currentView != null && currentView.ActionsPaneItems.Count > 0)
                {
                    AddHeading(currentView.Description.DisplayName ?? "View");
                    foreach (KeyValuePair<Action, object> entry in Actions().Where(entry => entry.Value == currentView))
                        AddLink(entry.Key.DisplayName, entry.Key.Description, () => Run(entry.Key, entry.Value));
                }
            }
            actionsPane.ResumeLayout();
        }

        private void AddHeading(string text)
        {
            Label heading = new Label();
            heading.Text = text;
            heading.Font = new Font(Font, FontStyle.Bold);
            heading.Width = actionsPane.Width - 12;
            heading.BackColor = SystemColors.ControlLight;
            actionsPane.Controls.Add(heading);
        }

        private void AddLink(string text, string description, System.Action run)
        {
            LinkLabel link = new LinkLabel();
            link.Text = text;
            link.AutoSize = true;
            link.Margin = new Padding(12, 3, 3, 3);
            toolTip.SetToolTip(link, description);
            // Run after the click: the action may rebuild the pane that holds this link.
            link.LinkClicked += (sender, e) => BeginInvoke((MethodInvoker)(() => Guard(run)));
            actionsPane.Controls.Add(link);
        }

        /// <summary>
        /// Runs an action: raises its Triggered event, then calls its owner's OnAction.
        /// </summary>
        private void Run(Action action, object owner)
        {
            AsyncStatus status = NewStatus(action.DisplayName);
            action.Trigger();
            ScopeNode node = owner as ScopeNode;
            if (node != null)
                node.DoAction(action, status);
            else
                ((View)owner).DoAction(action, status);
            Done(status);
        }

        private void Run(StandardVerbs verb)
        {
            ScopeNode node = selectedNode;
            switch (verb)
            {
                case StandardVerbs.Refresh:
                    AsyncStatus status = NewStatus("Refreshing " + node.DisplayName);
                    node.DoRefresh(status);
                    Done(status);
                    break;
                case StandardVerbs.Rename:
                    treeNodes[node].BeginEdit();
                    break;
                case StandardVerbs.Delete:
                    node.DoDelete(new SyncStatus());
                    break;
                case StandardVerbs.Properties:
                    ShowProperties();
                    break;
            }
        }

        private PropertySheetDialog ShowProperties()
        {
            PropertyPageCollection pages = new PropertyPageCollection();
            selectedNode.DoAddPropertyPages(pages);
            if (pages.Count == 0)
                return null;
            PropertySheetDialog dialog = new PropertySheetDialog(selectedNode.DisplayName + " Properties", pages);
            dialog.Show(this);
            return dialog;
        }

        #endregion
    }
}
