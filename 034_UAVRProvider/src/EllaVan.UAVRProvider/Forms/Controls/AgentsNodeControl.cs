/*
 * Shows the agents of one managed object in a list and polls the server every five seconds while
 * the view is visible. Each refresh fetches agent statuses and merges duplicates by key. It then
 * removes, adds or updates rows without redrawing, and recomputes the server status label, the
 * running count, the detail text and which action controls are enabled. itemAgentDictionary and
 * agentList.Items are kept in step, so every refresh and every error path touches both. Initialize
 * must run before OnShow, because every server call and status lookup reads
 * Provider.ManagedObjectName.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.ManagementConsole;
using EllaVan.ChangeReporterProviderInterfaces;
using EllaVan.UAVRProvider.AgentStatuses;
using EllaVan.UAVRProvider.Forms.Controls.Helpers;
using sessioninterfaces;
using UAVR.AgentStatuses;
using UAVR.ServerLib.AgentStatuses;

namespace EllaVan.UAVRProvider.Forms.Controls {
    using global::Configuration;

    /// <summary>
    /// Agents Node Control
    /// </summary>
    public class AgentsNodeControl : EllavanUserControl, IFormViewControl {
        /// <summary>
        /// Owns the context menu strip, which is created with this container, so disposing it in
        /// Dispose also disposes the menu.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ListView agentList;
        private System.Windows.Forms.ColumnHeader computerNameColumn;
        private System.Windows.Forms.ColumnHeader statusColumn;
        private System.Windows.Forms.ColumnHeader lastConnectionColumn;
        private System.Windows.Forms.TextBox detailBox;
        private System.Windows.Forms.Label agentsLabel;
        private System.Windows.Forms.Label detailsLabel;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem updateToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem uninstallToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem reinstallToolStripMenuItem;
        private System.Windows.Forms.PictureBox serverStatusPicture;
        private System.Windows.Forms.Label serverStatusLabel;
        private System.Windows.Forms.Label runningAgentsLabel;
        private System.Windows.Forms.Label serverStatus;
        private System.Windows.Forms.Label runningAgents;
        private System.Windows.Forms.Button updateButton;
        private System.Windows.Forms.Button uninstallButton;
        private System.Windows.Forms.Button reinstallButton;
        /// <summary>
        /// Set by Initialize from the scope node's Tag; its ManagedObjectName scopes every server
        /// call and status lookup in this control.
        /// </summary>
        private IChangeReporterProviderClientProxy Provider;
        /// <summary>
        /// Created disabled in the constructor; OnShow enables it and OnHide disables it, so
        /// polling only happens while the view is shown.
        /// </summary>
        private readonly Timer timer;
        /// <summary>
        /// Maps an agent key (UniqID, or ComputerName when UniqID is empty) to its list row.
        /// Comparison ignores case, so "PC01" and "pc01" share one row.
        /// </summary>
        private Dictionary<string, ListViewItem> itemAgentDictionary = new Dictionary<string, ListViewItem>(StringComparer.InvariantCultureIgnoreCase);

        /// <summary>
        /// Context menu item Reinstall: Handles whether the item is enabled.
        /// </summary>
        private bool IsUninstallItemEnabled()
        {
            // Returns false when nothing is selected, or when AgentState or InstallationState is
            // null. Otherwise it is true only when the last installation operation was an
            // Uninstall that ended in Success.
            AgentStatusDto item = GetSelectedAgentItem();
            if (item == null) return false;
            return item.Status.AgentState != null && item.Status.AgentState.InstallationState != null &&
                    item.Status.AgentState.InstallationState.Status == InstallationStatus.Success &&
                    item.Status.AgentState.InstallationState.Type == InstallationOperationType.Uninstall;
        }

        /// <summary>
        /// Context menu item Uninstall enabled state
        /// </summary>
        /// <returns></returns>
        private bool IsReinstallEnabled()
        {
            // Delegates to IsUninstallItemEnabled, so the reinstall and uninstall controls are
            // enabled under the same condition.
            return IsUninstallItemEnabled();
        }

        /// <summary>
        /// Context menu item Update: Handles whether the item is enabled.
        /// </summary>
        private bool IsUpdateItemEnabled() 
        {
            AgentStatusDto item = GetSelectedAgentItem();
            if (item == null) return false;
            // Same null checks as IsUninstallItemEnabled, but true only for a successful Update
            // operation.
            return item.Status.AgentState != null && item.Status.AgentState.InstallationState != null &&
                   item.Status.AgentState.InstallationState.Status == InstallationStatus.Success &&
                   item.Status.AgentState.InstallationState.Type == InstallationOperationType.Update;
        }

        private AgentStatusDto GetSelectedAgentItem() 
        {
            // MultiSelect is false, so at most one row can be selected and index 0 is that row.
            if (agentList.SelectedItems.Count == 0)
                return null;
            ListViewItem selectedItem = agentList.SelectedItems[0];
            // The as cast yields null when the Tag is not an AgentStatusDto, so callers treat that
            // case like no selection.
            return selectedItem.Tag as AgentStatusDto;
        }

        /// <summary>
        /// Context menu item Update: Handles the Click event.
        /// </summary>
        private void updateToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SendCommand();
        }

        /// <summary>
        /// Context menu item Uninstall: Handles the Click event.
        /// </summary>
        private void uninstallToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SendCommand();
        }

        /// <summary>
        /// Both the Update and the Uninstall actions, from the menu and from the buttons, end here
        /// and send ForceRemoveAgent for the selected agent's UniqID. With no selection, nothing is
        /// sent.
        /// </summary>
        private void SendCommand() {
            AgentStatusDto item = GetSelectedAgentItem();
            if (item != null)
                InstanceHolder.GetServerClient().ForceRemoveAgent(Provider.ManagedObjectName, item.UniqID);
        }

        /// <summary>
        /// Context menu item Reinstall: Handles the Click event.
        /// </summary>
        private void reinstallToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Reinstall();
        }

        /// <summary>
        /// Sends RetryInstallation for the selected agent. With no selection, nothing is sent.
        /// </summary>
        private void Reinstall()
        {
            AgentStatusDto item = GetSelectedAgentItem();
            if (item != null)
                InstanceHolder.GetServerClient().RetryInstallation(Provider.ManagedObjectName, item.UniqID);
        }

        private void UpdateButton_Click(object sender, EventArgs e)
        {
            SendCommand();
        }

        private void UninstallButton_Click(object sender, EventArgs e)
        {
            SendCommand();
        }

        private void ReinstallButton_Click(object sender, EventArgs e)
        {
            Reinstall();
        }

        /// <summary>
        /// Agent List: Handles SelectedIndexChanged event.
        /// </summary>
        private void agentList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Both calls read the new selection; the detail box is cleared when the selection
            // becomes empty.
            UpdateContextMenuItemState();
            UpdateAgentDetail();
        }

        /// <summary>
        /// The timer's 5000 ms interval is set here, but it stays disabled until OnShow.
        /// </summary>
        public AgentsNodeControl() {
            InitializeComponent();
            Dock = DockStyle.Fill;
            timer = new Timer();
            timer.Tick += OnTimerTick;
            timer.Interval = 5000;
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// panel, EllavanEMC and license are not declared in this class and come from the base
        /// control. Layout and text are applied from resources, and the context menu is attached to
        /// agentList.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AgentsNodeControl));
            this.agentList = new System.Windows.Forms.ListView();
            this.computerNameColumn = new System.Windows.Forms.ColumnHeader();
            this.statusColumn = new System.Windows.Forms.ColumnHeader();
            this.lastConnectionColumn = new System.Windows.Forms.ColumnHeader();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.updateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.uninstallToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.reinstallToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.detailBox = new System.Windows.Forms.TextBox();
            this.agentsLabel = new System.Windows.Forms.Label();
            this.detailsLabel = new System.Windows.Forms.Label();
            this.serverStatusLabel = new System.Windows.Forms.Label();
            this.runningAgentsLabel = new System.Windows.Forms.Label();
            this.serverStatus = new System.Windows.Forms.Label();
            this.runningAgents = new System.Windows.Forms.Label();
            this.serverStatusPicture = new System.Windows.Forms.PictureBox();
            this.updateButton = new System.Windows.Forms.Button();
            this.uninstallButton = new System.Windows.Forms.Button();
            this.reinstallButton = new System.Windows.Forms.Button();
            this.panel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.EllavanEMC)).BeginInit();
            this.contextMenuStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.serverStatusPicture)).BeginInit();
            this.SuspendLayout();
            // 
            // panel
            // 
            resources.ApplyResources(this.panel, StringDecoder.DecodeString(-761839559));
            this.panel.Controls.Add(this.updateButton);
            this.panel.Controls.Add(this.reinstallButton);
            this.panel.Controls.Add(this.uninstallButton);
            this.panel.Controls.Add(this.runningAgents);
            this.panel.Controls.Add(this.serverStatus);
            this.panel.Controls.Add(this.detailBox);
            this.panel.Controls.Add(this.runningAgentsLabel);
            this.panel.Controls.Add(this.serverStatusLabel);
            this.panel.Controls.Add(this.serverStatusPicture);
            this.panel.Controls.Add(this.agentsLabel);
            this.panel.Controls.Add(this.detailsLabel);
            this.panel.Controls.Add(this.agentList);
            this.panel.Controls.SetChildIndex(this.agentList, 0);
            this.panel.Controls.SetChildIndex(this.detailsLabel, 0);
            this.panel.Controls.SetChildIndex(this.agentsLabel, 0);
            this.panel.Controls.SetChildIndex(this.serverStatusPicture, 0);
            this.panel.Controls.SetChildIndex(this.serverStatusLabel, 0);
            this.panel.Controls.SetChildIndex(this.runningAgentsLabel, 0);
            this.panel.Controls.SetChildIndex(this.detailBox, 0);
            this.panel.Controls.SetChildIndex(this.serverStatus, 0);
            this.panel.Controls.SetChildIndex(this.runningAgents, 0);
            this.panel.Controls.SetChildIndex(this.uninstallButton, 0);
            this.panel.Controls.SetChildIndex(this.reinstallButton, 0);
            this.panel.Controls.SetChildIndex(this.updateButton, 0);
            this.panel.Controls.SetChildIndex(this.license, 0);
            this.panel.Controls.SetChildIndex(this.EllavanEMC, 0);
            // 
            // EllavanEMC
            // 
            resources.ApplyResources(this.EllavanEMC, StringDecoder.DecodeString(-761839571));
            // 
            // agentList
            // 
            this.agentList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.computerNameColumn,
            this.statusColumn,
            this.lastConnectionColumn});
            this.agentList.ContextMenuStrip = this.contextMenuStrip;
            resources.ApplyResources(this.agentList, StringDecoder.DecodeString(-761839526));
            this.agentList.FullRowSelect = true;
            this.agentList.MultiSelect = false;
            this.agentList.Name = StringDecoder.DecodeString(-761839526);
            this.agentList.ShowGroups = false;
            this.agentList.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.agentList.UseCompatibleStateImageBehavior = false;
            this.agentList.View = System.Windows.Forms.View.Details;
            this.agentList.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.List_OnColumnClick);
            this.agentList.SelectedIndexChanged += new System.EventHandler(this.agentList_SelectedIndexChanged);
            // 
            // computerNameColumn
            // 
            resources.ApplyResources(this.computerNameColumn, StringDecoder.DecodeString(-761836926));
            // 
            // statusColumn
            // 
            resources.ApplyResources(this.statusColumn, StringDecoder.DecodeString(-761837140));
            // 
            // lastConnectionColumn
            // 
            resources.ApplyResources(this.lastConnectionColumn, StringDecoder.DecodeString(-761839545));
            // 
            // contextMenuStrip
            // 
            resources.ApplyResources(this.contextMenuStrip, StringDecoder.DecodeString(-761839501));
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.updateToolStripMenuItem,
            this.uninstallToolStripMenuItem,
            this.reinstallToolStripMenuItem});
            this.contextMenuStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Table;
            this.contextMenuStrip.Name = StringDecoder.DecodeString(-761839501);
            this.contextMenuStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            this.contextMenuStrip.ShowImageMargin = false;
            this.contextMenuStrip.ShowItemToolTips = false;
            this.contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.OnOpeningPopUpMenu);
            // 
            // updateToolStripMenuItem
            // 
            resources.ApplyResources(this.updateToolStripMenuItem, StringDecoder.DecodeString(-761837670));
            this.updateToolStripMenuItem.Name = StringDecoder.DecodeString(-761837670);
            this.updateToolStripMenuItem.Click += new System.EventHandler(this.updateToolStripMenuItem_Click);
            // 
            // uninstallToolStripMenuItem
            // 
            resources.ApplyResources(this.uninstallToolStripMenuItem, StringDecoder.DecodeString(-761837638));
            this.uninstallToolStripMenuItem.Name = StringDecoder.DecodeString(-761837638);
            this.uninstallToolStripMenuItem.Click += new System.EventHandler(this.uninstallToolStripMenuItem_Click);
            // 
            // reinstallToolStripMenuItem
            // 
            resources.ApplyResources(this.reinstallToolStripMenuItem, StringDecoder.DecodeString(-761837608));
            this.reinstallToolStripMenuItem.Name = StringDecoder.DecodeString(-761837608);
            this.reinstallToolStripMenuItem.Click += new System.EventHandler(this.reinstallToolStripMenuItem_Click);
            // 
            // detailBox
            // 
            this.detailBox.BackColor = System.Drawing.Color.White;
            this.detailBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.detailBox, StringDecoder.DecodeString(-761837571));
            this.detailBox.Name = StringDecoder.DecodeString(-761837571);
            this.detailBox.ReadOnly = true;
            // 
            // agentsLabel
            // 
            resources.ApplyResources(this.agentsLabel, StringDecoder.DecodeString(-761836765));
            this.agentsLabel.ForeColor = System.Drawing.Color.Black;
            this.agentsLabel.Name = StringDecoder.DecodeString(-761836765);
            // 
            // detailsLabel
            // 
            resources.ApplyResources(this.detailsLabel, StringDecoder.DecodeString(-761839246));
            this.detailsLabel.Name = StringDecoder.DecodeString(-761839246);
            // 
            // serverStatusLabel
            // 
            resources.ApplyResources(this.serverStatusLabel, StringDecoder.DecodeString(-761837593));
            this.serverStatusLabel.Name = StringDecoder.DecodeString(-761837593);
            // 
            // runningAgentsLabel
            // 
            resources.ApplyResources(this.runningAgentsLabel, StringDecoder.DecodeString(-761837800));
            this.runningAgentsLabel.Name = StringDecoder.DecodeString(-761837800);
            // 
            // serverStatus
            // 
            resources.ApplyResources(this.serverStatus, StringDecoder.DecodeString(-761837811));
            this.serverStatus.Name = StringDecoder.DecodeString(-761837811);
            // 
            // runningAgents
            // 
            resources.ApplyResources(this.runningAgents, StringDecoder.DecodeString(-761837763));
            this.runningAgents.Name = StringDecoder.DecodeString(-761837763);
            // 
            // serverStatusPicture
            // 
            this.serverStatusPicture.Image = (System.Drawing.Image)ImageResources.ax();
            resources.ApplyResources(this.serverStatusPicture, StringDecoder.DecodeString(-761837787));
            this.serverStatusPicture.Name = StringDecoder.DecodeString(-761837787);
            this.serverStatusPicture.TabStop = false;
            // 
            // updateButton
            // 
            resources.ApplyResources(this.updateButton, StringDecoder.DecodeString(-761837741));
            this.updateButton.Name = StringDecoder.DecodeString(-761837741);
            this.updateButton.UseVisualStyleBackColor = true;
            this.updateButton.Click += new System.EventHandler(this.UpdateButton_Click);
            // 
            // uninstallButton
            // 
            resources.ApplyResources(this.uninstallButton, StringDecoder.DecodeString(-761837706));
            this.uninstallButton.Name = StringDecoder.DecodeString(-761837706);
            this.uninstallButton.UseVisualStyleBackColor = true;
            this.uninstallButton.Click += new System.EventHandler(this.UninstallButton_Click);
            // 
            // reinstallButton
            // 
            resources.ApplyResources(this.reinstallButton, StringDecoder.DecodeString(-761837925));
            this.reinstallButton.Name = StringDecoder.DecodeString(-761837925);
            this.reinstallButton.UseVisualStyleBackColor = true;
            this.reinstallButton.Click += new System.EventHandler(this.ReinstallButton_Click);
            // 
            // AgentsNodeControl
            // 
            resources.ApplyResources(this, StringDecoder.DecodeString(-761836677));
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.DoubleBuffered = true;
            this.Name = StringDecoder.DecodeString(-761837949);
            this.ShowLicense = true;
            this.Controls.SetChildIndex(this.panel, 0);
            this.panel.ResumeLayout(false);
            this.panel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.EllavanEMC)).EndInit();
            this.contextMenuStrip.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.serverStatusPicture)).EndInit();
            this.ResumeLayout(false);
        }
        
        /// <summary>
        /// The cast throws if the scope node's Tag is not an IChangeReporterProviderClientProxy.
        /// The provider configuration is loaded here, before any refresh.
        /// </summary>
        public void Initialize(FormView view) {
            Provider = (IChangeReporterProviderClientProxy)view.ScopeNode.Tag;
            new UAVRConfigurator().Load(Provider.ProviderConfiguration);
        }

        public void OnShow() {
            timer.Enabled = true;
            // Refreshes at once rather than waiting for the first 5-second tick.
            RefreshContent();
        }

        public void OnHide() {
            // Closes an open context menu so its actions cannot fire on a hidden view.
            contextMenuStrip.Hide();
            timer.Enabled = false;
        }

        private void RefreshContent()
        {
            // Any exception from the server call or the list update puts the control into the
            // disconnected state handled below.
            try {
                var agentsStatusInfo = new List<AgentStatusDto>(InstanceHolder.GetServerClient().GetAgents(Provider.ManagedObjectName));

                UpdateListView(agentsStatusInfo);

                serverStatus.Text = LocalizedStrings.LocalizedString05();
                serverStatus.ForeColor = Color.Green;

                // Counts rows whose computer status is Running. For example, 3 running out of 5
                // rows fills the format with 3 and 5.
                int runningAgentsCount = itemAgentDictionary.Count(p => IsAgentRunning(p.Value));
                runningAgents.Text = string.Format(LocalizedStrings.LocalizedString06(), runningAgentsCount, itemAgentDictionary.Count);
            }
            catch (Exception ex) {
                // The rows and the dictionary are cleared together so they stay in step. The
                // detail box then shows the exception message instead of agent details.
                agentList.Items.Clear();
                itemAgentDictionary.Clear();

                serverStatus.Text = LocalizedStrings.LocalizedString04();
                serverStatus.ForeColor = Color.Red;
                runningAgents.Text = LocalizedStrings.LocalizedString24();

                detailBox.Text = string.Format(StringDecoder.DecodeString(-761837909), ex.Message);
                Trace.TraceError(ex.ToString());
            }
        }

        /// <summary>
        /// Updates the ListView data.
        /// </summary>
        /// <param name="agentsStatusInfo">The collection of agent status data.</param>
        private void UpdateListView(IEnumerable<AgentStatusDto> agentsStatusInfo)
        {
            // Duplicates are merged before the view is touched, so each key maps to exactly one
            // row.
            IDictionary<string, AgentStatusDto> agents = UniqueAgentsDictionary(agentsStatusInfo);
            // The helper wraps the changes in BeginUpdate/EndUpdate, and EndUpdate runs even if an
            // update step throws.
            ListViewHelper.UpdateListViewWithoutRedraw(agentList, listView =>
            {
                // Stale rows are removed first. Afterwards the dictionary holds only keys present
                // in the new data, plus any rows added in the loop.
                ClearRemove(agents);
                foreach (KeyValuePair<string, AgentStatusDto> entry in agents)
                    AddOrUpdateListViewItem(entry.Key, entry.Value);
            });
            // Runs after the rows change because the selected row's Tag may have been replaced or
            // its row removed.
            UpdateAgentDetail();
            UpdateContextMenuItemState();
        }

        /// <summary>
        /// Get a dictionary of unique agents
        /// </summary>
        /// <param name="agentsStatusInfo"></param>
        /// <returns></returns>
        private static IDictionary<string,AgentStatusDto> UniqueAgentsDictionary(IEnumerable<AgentStatusDto> agentsStatusInfo)
        {
            IDictionary<string, AgentStatusDto> newAgentsDictionary = new Dictionary<string, AgentStatusDto>(StringComparer.InvariantCultureIgnoreCase);

            foreach (AgentStatusDto agentStatus in agentsStatusInfo)
            {
                // An agent with an empty UniqID is keyed by its ComputerName. For example, UniqID
                // "" and ComputerName "HOST1" gives the key "HOST1".
                var key = string.IsNullOrEmpty(agentStatus.UniqID)
                              ? agentStatus.ComputerName
                              : agentStatus.UniqID;
                AgentStatusDto value;
                if (!newAgentsDictionary.TryGetValue(key, out value))
                {
                    newAgentsDictionary[key] = agentStatus;
                }
                else
                {
                    // The first record for a key is kept. A later duplicate only fills in
                    // installation or computer info that the first lacks, and it does so by
                    // writing into the first record's Status object. For example, if the first has
                    // no installation info and the second has it, the first receives the second's
                    // AgentState.
                    if (!value.Status.HasInstallationInfo && agentStatus.Status.HasInstallationInfo)
                    {
                        value.Status.AgentState = agentStatus.Status.AgentState;
                    }
                    if (!value.Status.HasInitialComputerInfo && agentStatus.Status.HasInitialComputerInfo)
                    {
                        value.Status.ComputerState = agentStatus.Status.ComputerState;
                    }
                }
            }
            return newAgentsDictionary;
        }


        /// <summary>
        /// Removes entries that are not included anymore in new dicitionary.
        /// </summary>
        /// <param name="newAgentsDictionary">The new agents dictionary.</param>
        private void ClearRemove(IDictionary<string, AgentStatusDto> newAgentsDictionary)
        {
            // Keys are collected first and removed in a second pass, because removing from a
            // Dictionary while enumerating its Keys throws InvalidOperationException.
            List<string> toBeRemoved = new List<string>();

            foreach (var oldAgentKey in itemAgentDictionary.Keys)
            {
                if (!newAgentsDictionary.ContainsKey(oldAgentKey))
                {
                    toBeRemoved.Add(oldAgentKey);
                }
            }

            foreach (string uniqueKey in toBeRemoved)
            {
                agentList.Items.Remove(itemAgentDictionary[uniqueKey]);
                itemAgentDictionary.Remove(uniqueKey);
            }
        }

        /// <summary>
        /// Adds or updated list view item.
        /// </summary>
        /// <param name="key">The key of agent.</param>
        /// <param name="newValue">The new agent status.</param>
        private void AddOrUpdateListViewItem(string key, AgentStatusDto newValue)
        {
            // An existing row is updated in place, which keeps the selection and position that
            // replacing the row would lose.
            if (itemAgentDictionary.ContainsKey(key))
            {
                //item exists: just update
                UpdateItem(itemAgentDictionary[key], newValue);
            }
            else
            {
                // item does not exists: add new item
                AddNewItem(key, newValue);
            }
        }

        /// <summary>
        /// Add a new ListView item.
        /// </summary>
        private void AddNewItem(string key, AgentStatusDto newValue)
        {
            // The subitem order (name as Text, then status, then last connection) matches the
            // three columns, and UpdateItem depends on it through indices 0 to 2.
            ListViewItem listViewItem = new ListViewItem();
            listViewItem.Tag = newValue;
            listViewItem.Text = newValue.ComputerName;
            listViewItem.SubItems.Add(AgentStatusHelpers.GetStatusText(AgentStatusHelpers.GetComputerStatus(newValue.Status, Provider.ManagedObjectName)));
            listViewItem.SubItems.Add(AgentStatusHelpers.GetLastConnectionText(newValue.Status));
            itemAgentDictionary[key] = listViewItem;
            agentList.Items.Add(listViewItem);
        }

        /// <summary>
        /// Update existing item.
        /// </summary>
        private void UpdateItem(ListViewItem item, AgentStatusDto viewModel)
        {
            item.Tag = viewModel;
            // SubItems[0] is the same text as the item's Text, which is the computer name column.
            item.SubItems[0].Text = viewModel.ComputerName;
            item.SubItems[1].Text = AgentStatusHelpers.GetStatusText(AgentStatusHelpers.GetComputerStatus(viewModel.Status, Provider.ManagedObjectName));
            item.SubItems[2].Text = AgentStatusHelpers.GetLastConnectionText(viewModel.Status);
        }

        /// <summary>
        /// A Windows Forms timer raises Tick on the UI thread, so RefreshContent can touch controls
        /// directly.
        /// </summary>
        void OnTimerTick(object sender, EventArgs e)
        {
            RefreshContent();
        }

        /// <summary>
        /// Agent List: Handles Opening the pop-up menu
        /// </summary>
        private void OnOpeningPopUpMenu(object sender, CancelEventArgs e)
        {
            // Cancelling the opening when no agent row is selected keeps the menu from showing
            // over empty space.
            if (GetSelectedAgentItem() != null) {
                UpdateContextMenuItemState();
                e.Cancel = false;
            } else
                e.Cancel = true;
        }

        private void UpdateAgentDetail() {
            // Becomes empty when nothing is selected; otherwise shows the status detail for the
            // selected agent's computer status.
            detailBox.Text = GetSelectedAgentItem() == null ? string.Empty : AgentStatusHelpers.GetStatusDetail(AgentStatusHelpers.GetComputerStatus(GetSelectedAgentItem().Status, Provider.ManagedObjectName), GetSelectedAgentItem().Status);
        }
        private void UpdateContextMenuItemState() {
            // Each button and its menu item share one enabled state, so both routes to an action
            // stay consistent.
            reinstallButton.Enabled = reinstallToolStripMenuItem.Enabled =  IsUninstallItemEnabled();
            uninstallButton.Enabled = uninstallToolStripMenuItem.Enabled = IsReinstallEnabled();
            updateButton.Enabled = updateToolStripMenuItem.Enabled = IsUpdateItemEnabled();
        }

        /// <summary>
        /// Holds the last clicked column index; -1 means no column has been clicked yet, so the
        /// first click on any column sorts ascending.
        /// </summary>
        private int ListViewItemSorter = -1;

        private void List_OnColumnClick(object sender, ColumnClickEventArgs e) {
            // Clicking a new column starts ascending, and clicking the same column again flips the
            // order. For example, clicking column 1 twice gives ascending and then descending.
            if (e.Column != ListViewItemSorter) {
                ListViewItemSorter = e.Column;
                agentList.Sorting = SortOrder.Ascending;
            } else {
                if (agentList.Sorting == SortOrder.Ascending)
                    agentList.Sorting = SortOrder.Descending;
                else
                    agentList.Sorting = SortOrder.Ascending;
            }

            agentList.Sort();
            this.agentList.ListViewItemSorter = new ListViewItemComparer(e.Column, agentList.Sorting);
        }

        private bool IsAgentRunning(ListViewItem item)
        {
            var agent = item.Tag as AgentStatusDto;
            // Rows whose Tag is not an AgentStatusDto are not counted as running.
            return agent != null && AgentStatusHelpers.GetComputerStatus(agent.Status, Provider.ManagedObjectName) == ComputerStatusEnum.Running;
        }

    }
}
