/*
 * Shows one managed object in a console form view: its name and icon, how many providers are
 * enabled against how many are available for its type, and a list with one row per installed
 * provider showing its status and description. Each row's Tag holds an IProviderStateController,
 * which the row methods read back through GetProviderStateController. The controller polls its
 * provider and raises status and error events that update the row. Polling runs while the view is
 * shown and is suspended when it is hidden or the list is rebuilt. When the first enabled provider
 * supplies both a form type and a view type, a control of the form type is placed on a second tab.
 * The Start and Stop buttons and the context menu act on the single selected row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterProviderInterfaces;
using sessioninterfaces;
using Microsoft.ManagementConsole;
using EllaVan.SnapInLib;
using EllaVanLib;
using EllaVanLib.Controls;

namespace EllaVan.ChangeReporterSnapIn
{
    /// <summary>
    /// Implements IFormViewControl so the console can attach it to a ManagedObjectFormView, and
    /// IEllaVanFormView so it exposes a caption, a shared tag and a show hook like the provider
    /// views it hosts.
    /// </summary>
    public class ManagedObjectUserControl : UserControl, IFormViewControl, IEllaVanFormView
    {
        #region Fields

        /// <summary>
        /// Set in IFormViewControl.Initialize; supplies the tree node, the view lifecycle handlers
        /// and the provider-change dialog.
        /// </summary>
        private ManagedObjectFormView m_formView;
        /// <summary>
        /// Source of the ManagedObject read by every UI method, so Initialize must set it before
        /// the Load event runs InitializeUserInterface.
        /// </summary>
        private INodeRefresher m_node;
        /// <summary>
        /// Second tab page of tvProviders that hosts the provider's own control; it stays null when
        /// no such control is created.
        /// </summary>
        private TabPage m_providerViewTabPage;
        /// <summary>
        /// Provider-supplied view created in InitializeProviderView; null when there are no enabled
        /// providers or the provider has no form or view type, which is why OnShow checks it.
        /// </summary>
        private IEllaVanFormView m_providerView;
        /// <summary>
        /// Last tooltip text set on the list, kept so mouse moves over the same row do not call
        /// SetToolTip again.
        /// </summary>
        private string m_lastToolTipText = string.Empty;
        private IContainer components;

        private TabControlEx tvProviders;
        private TabPage tabPage;
        private Label lblProviderView;
        private Button btnShowProviderView;
        private Label managedObjectNameLabel;
        private Label separatorLabel;
        private PictureBox managedObjectImagePictureBox;
        private Label providerCountLabel;
        private Button btnWatcherProperties;
        private ListView lstProviders;
        private ColumnHeader providerColumnHeader;
        private ColumnHeader statusColumnHeader;
        private ColumnHeader descriptionColumnHeader;
        private ImageList providersIconList;
        private ContextMenuStrip contextMenuStrip;
        private ToolStripMenuItem startWatcherStripMenuItem;
        private ToolStripMenuItem stopWatcherStripMenuItem;
        private EllavanUserControl bannerControl;
        private Label lblManageProviders;
        private Button btnStopWatcher;
        private Button btnStartWatcher;
        private Label lblProvidersList;
        private ToolTip toolTip;

        #endregion

        #region Constructors

        /// <summary>
        /// InitializeComponent must run before the caption is assigned, because the Caption setter
        /// writes to tabPage, which InitializeComponent creates.
        /// </summary>
        public ManagedObjectUserControl()
        {
            InitializeComponent();
            Dock = DockStyle.Fill;
            ((IEllaVanFormView)this).Caption = UiResources.GetText083();
        }

        #endregion

        #region IFormViewControl Members

        /// <summary>
        /// The cast throws if the view is not a ManagedObjectFormView. The handlers registered here
        /// tie the list's polling to the view's lifecycle: shown resumes it, hidden suspends it,
        /// shutdown shuts each controller down, and refresh reloads the object.
        /// </summary>
        void IFormViewControl.Initialize(FormView view)
        {
            Tag = view;
            m_formView = (ManagedObjectFormView)view;
            m_node = m_formView.GetTreeNodeViewTag();
            m_formView.AddRefreshHandler(UpdateMO);
            m_formView.AddShownHandler(OnViewShown);
            m_formView.AddHiddenHandler(OnViewHidden);
            m_formView.AddShutdownHandler(OnViewShutdown);
            bannerControl.LicenseClickSender = m_formView;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Shuts down the controller of every row currently in the list.
        /// </summary>
        private void OnViewShutdown()
        {
            ForEachDo(ShutdownController);
        }

        /// <summary>
        /// Polling resumes before OnShow reselects the first row, so the status shown and the
        /// button state come from active controllers.
        /// </summary>
        private void OnViewShown()
        {
            ResumePolling();
            ((IEllaVanFormView)this).OnShow();
        }

        /// <summary>
        /// Applies the action to the controller of each row in turn. GetProviderStateController
        /// throws ArgumentException for a row whose Tag is not a controller, which ends the loop at
        /// that row.
        /// </summary>
        private void ForEachDo(Action<IProviderStateController> action)
        {
            foreach (ListViewItem listViewItem in lstProviders.Items)
            {
                var providerStateController = GetProviderStateController(listViewItem);
                action(providerStateController);
            }
        }

        private void ResumePolling()
        {
            ForEachDo(StartPollingController);
        }

        private void SuspendPolling()
        {
            ForEachDo(StopPollingController);
        }

        /// <summary>
        /// Stops polling for every row and closes an open context menu, so no menu stays open while
        /// the view is hidden.
        /// </summary>
        private void OnViewHidden()
        {
            SuspendPolling();
            HideContextMenu();
        }

        private static void ShutdownController(IProviderStateController stateController)
        {
            stateController.Shutdown();
        }

        private static void StartPollingController(IProviderStateController stateController)
        {
            stateController.StartPolling();
        }

        private static void StopPollingController(IProviderStateController stateController)
        {
            stateController.StopPolling();
        }

        void IEllaVanFormView.OnInitialize()
        {
        }

        /// <summary>
        /// Does nothing unless a provider view was created. Setting item 0's Selected to true, then
        /// false, then true makes a real selection change happen even when item 0 was already
        /// selected, so lstProviders_SelectedIndexChanged runs and the Start and Stop buttons match
        /// that provider. Focus is then moved to the list.
        /// </summary>
        void IEllaVanFormView.OnShow()
        {
            if (m_providerView != null)
            {
                m_providerView.OnShow();
                if (lstProviders.Items.Count > 0)
                {
                    lstProviders.Items[0].Selected = true;
                    lstProviders.Items[0].Selected = false;
                    lstProviders.Items[0].Selected = true;
                    lstProviders.Select();
                }
            }
        }

        /// <summary>
        /// Always reads the node's current ManagedObject; assignments are ignored.
        /// </summary>
        object IEllaVanFormView.SharedTag
        {
            get { return m_node.ManagedObject; }
            set { }
        }

        string IEllaVanFormView.Caption
        {
            get { return tabPage.Text; }
            set { tabPage.Text = value; }
        }

        private void ManagedObjectUserControl_Load(object sender, EventArgs e)
        {
            Initialize();
        }

        /// <summary>
        /// Any exception while building the UI is reported on this control rather than propagated,
        /// so a failing provider view or missing data leaves a partly filled page instead of
        /// breaking the console.
        /// </summary>
        private void Initialize()
        {
            try
            {
                InitializeUserInterface();
            }
            catch (Exception ex)
            {
                MessageDisplay.ShowExceptionOnControl(UiResources.GetText026(), ex, this);
            }
        }

        /// <summary>
        /// The order matters. InitializeProviderView may add the second tab, and
        /// AlignProviderTabPage then decides on tab count. Icons are loaded before rows are built,
        /// because rows find their icon by ImageKey. For the count label, the first argument is the
        /// number of enabled references. The second is the number of providers known for the object
        /// type, or the enabled count when that lookup returns none; for example, 2 enabled
        /// references and no known providers give 2 and 2.
        /// </summary>
        private void InitializeUserInterface()
        {
            managedObjectNameLabel.Text = m_node.ManagedObject.DisplayName;
            managedObjectImagePictureBox.Image = GetObjectImage();
            IEnumerable<IChangeReporterProviderInterfaces> plugins = GetAllProviders();
            providerCountLabel.Text = string.Format(UiResources.GetText080(), GetCountProviders(m_node.ManagedObject.ProviderReferences), plugins.Count() == 0 ? GetCountProviders(m_node.ManagedObject.ProviderReferences) : plugins.Count());
            InitializeProviderView();
            AlignProviderTabPage();
            InitializeProviderIconList();
            InitializeListView();
            ManageButtonState();
        }

        /// <summary>
        /// Counts the references that ProviderChecker reports as installed and writes the count to
        /// the trace as a warning.
        /// </summary>
        private int GetCountProviders(List<ProviderReference> providerReferences)
        {
            List<ProviderReference> enabledProviders = GetEnabledProviders(providerReferences);
            Trace.TraceWarning("enabledProvidersCount = {0}", new object[] { enabledProviders.Count });
            return enabledProviders.Count;
        }

        /// <summary>
        /// Выбирает только включенные провайдеры из колекции parPRs.
        /// </summary>
        /// <param name="parPRs">Колекция с провайдерами.</param>
        private static List<ProviderReference> GetEnabledProviders(List<ProviderReference> parPRs)
        {
            return ProviderChecker.GetInstalledProviderReferences(parPRs);
        }

        /// <summary>
        /// Renders the object's icon at 48 by 48 to match the picture box. When the object has no
        /// icon, the fallback resource image is used instead.
        /// </summary>
        private Image GetObjectImage()
        {
            if (m_node.ManagedObject.ManagedObjectIcon == null)
                return UiResources.GetImage168();

            Icon managedObjectImage = new Icon(m_node.ManagedObject.ManagedObjectIcon, new Size(48, 48));

            if (managedObjectImage == null)
                return UiResources.GetImage168();
            return managedObjectImage.ToBitmap();

        }

        /// <summary>
        /// The provider-change button is shown only when more than one provider exists for this
        /// object type, since otherwise there is nothing to choose between.
        /// </summary>
        private void ManageButtonState()
        {
            btnWatcherProperties.Visible = GetAllProviders().Count() > 1;
        }

        /// <summary>
        /// Refresh path used by the form view and after the provider dialog. Unlike
        /// InitializeUserInterface, its first count is the total number of references, not only the
        /// enabled ones, and it neither rebuilds the provider tab nor updates button visibility.
        /// </summary>
        private void UpdateMO()
        {
            managedObjectNameLabel.Text = m_node.ManagedObject.DisplayName;
            managedObjectImagePictureBox.Image = GetObjectImage();
            providerCountLabel.Text = string.Format(UiResources.GetText080(), m_node.ManagedObject.ProviderReferences.Count, GetAllProviders().Count());
            InitializeProviderIconList();
            InitializeListView();
        }

        /// <summary>
        /// Rebuilds the icon list from scratch, keyed by provider name, for installed references
        /// only. The colour depth is raised to 32 bits here, overriding the designer's 8-bit
        /// setting.
        /// </summary>
        private void InitializeProviderIconList()
        {
            providersIconList.Images.Clear();
            providersIconList.ColorDepth = ColorDepth.Depth32Bit;

            foreach (ProviderReference referance in m_node.ManagedObject.ProviderReferences)
            {
                if (ProviderChecker.IsInstalled(referance))
                    providersIconList.Images.Add(referance.ProviderInterfaces.ProviderType.ProviderName, referance.ProviderInterfaces.ProviderType.ProviderIcon);
            }
        }

        /// <summary>
        /// Polling is suspended before the rows are cleared, so the controllers of the old rows
        /// stop before their rows are dropped. A provider that fails to initialise is reported, and
        /// the loop moves on to the next one.
        /// </summary>
        private void InitializeListView()
        {
            SuspendPolling();
            lstProviders.Items.Clear();

            foreach (ProviderReference item in m_node.ManagedObject.ProviderReferences)
            {
                if (ProviderChecker.IsInstalled(item))
                {
                    try
                    {
                        InitializeListViewProvider(item);
                    }
                    catch (Exception ex)
                    {
                        MessageDisplay.ShowExceptionOnControl(string.Format(UiResources.GetText022(), item.ProviderDisplayName), ex, this);
                    }
                }
            }

            // Every column other than the description column is auto-sized (-2 sizes to the header
            // and content), and the widths read back are summed. The description column, third in
            // the designer order, takes the rest: for example, a list 769 wide with columns of 120
            // and 80 gives 769 - 200 - 25 = 544.
            int otherColumnsWidth = 0;
            foreach (ColumnHeader column in lstProviders.Columns)
            {
                if (column.Text != ResourceStrings.LookupString(2076741546))
                {
                    column.Width = -2;
                    otherColumnsWidth += column.Width;
                }
                else
                {
                    column.Width = lstProviders.Width - otherColumnsWidth - 25;
                }
            }

            AutoSetColumnWidth();
            // The list and status column widths are saved, and the list is widened to the control
            // width less 60 so that content auto-sizing is not clipped. The saved widths are then
            // restored.
            int listWidth = lstProviders.Width;
            int statusColumnWidth = lstProviders.Columns[1].Width;
            lstProviders.MaximumSize = new Size(Width - 60, lstProviders.Height);
            lstProviders.Size = lstProviders.MaximumSize;
            lstProviders.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
            lstProviders.Columns[1].Width = statusColumnWidth;
            lstProviders.Width = listWidth;
            // The last column fills whatever the first two leave, less 10: with a list 769 wide
            // and columns of 150 and 90, it gets 769 - 250 = 519.
            lstProviders.Columns[lstProviders.Columns.Count - 1].Width = lstProviders.Width - (lstProviders.Columns[0].Width + lstProviders.Columns[1].Width + 10);

            // Subitem 2 holds the description, set in CreateListViewItem.
            foreach (ListViewItem listViewItem in lstProviders.Items)
            {
                listViewItem.ToolTipText = listViewItem.SubItems[2].Text;
            }

            ManageArrangementUserInterface();
            SetWatcherButtonSize();
            AutoScroll = true;
            // Scrolling starts once the control is narrower than the separator's right edge, which
            // ManageArrangementUserInterface and SetWatcherButtonSize have just aligned with the
            // list.
            AutoScrollMinSize = new Size(separatorLabel.Right, this.bannerControl.Height - tvProviders.ItemSize.Height);
        }

        /// <summary>
        /// The row is added before the event handlers are attached and polling starts, so a status
        /// change raised by polling always finds its row.
        /// </summary>
        private void InitializeListViewProvider(ProviderReference referance)
        {
            IProviderStateController stateController = ProviderStateControllerFactory.CreateController(referance);
            lstProviders.Items.Add(CreateListViewItem(stateController));
            stateController.ChangedStatusEvent += new ChangedStatusFunc(OnStateChangedEvent);
            stateController.ErrorEvent += OnError;
            stateController.StartPolling();
        }

        /// <summary>
        /// Lets the controller handle its own error, then shows the message. If the controller's
        /// handler itself throws, that exception's message is shown instead.
        /// </summary>
        private void OnError(IProviderStateController stateController, Exception exception)
        {
            try
            {
                stateController.OnErrorHandler(this, exception);
                OnProviderUnavailable(exception.Message);
            }
            catch (Exception ex)
            {
                OnProviderUnavailable(ex.Message);
            }
        }

        private void OnProviderUnavailable(string message)
        {
            string caption = UiResources.GetText132();
            string text = message;
            MessageDisplay.ShowErrorMessage(caption, text, this);

        }

        /// <summary>
        /// Stops at the first row whose provider name matches the controller that raised the event.
        /// </summary>
        private void OnStateChangedEvent(IProviderStateController stateController, bool restart)
        {
            foreach (ListViewItem item in lstProviders.Items)
            {
                if (OnStateChangedEvent(stateController, restart, item))
                    break;
            }
        }
        /// <summary>
        /// Returns true only for the matching row. Any selected row visited before or at the match
        /// refreshes the Start and Stop buttons, so they follow the new state. With restart set,
        /// the tree node is notified as well. Exceptions are traced and treated as no match, so the
        /// search continues.
        /// </summary>
        private bool OnStateChangedEvent(IProviderStateController stateController, bool restart, ListViewItem item)
        {
            try
            {
                IProviderStateController providerStateController = GetProviderStateController(item);
                if (lstProviders.SelectedItems.Contains(item))
                    InitializeStartStopButtonState(providerStateController);

                if (providerStateController.ProviderName == stateController.ProviderName)
                {
                    RefreshItemText(item);
                    if (restart) SendMessageBack(stateController.ProviderName);
                    return true;
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError("Exception: {0}", new object[] { ex.Message });
            }

            return false;
        }

        /// <summary>
        /// Subitem layout is fixed: index 0 is the display name, 1 the status and 2 the
        /// description. RefreshItemText, the tooltips and the column sizing all rely on these
        /// indices.
        /// </summary>
        private ListViewItem CreateListViewItem(IProviderStateController stateController)
        {

            ListViewItem item = new ListViewItem();
            item.Text = stateController.ProviderDisplayName;
            item.Tag = stateController;
            item.ImageKey = stateController.ProviderName;
            ListViewItem.ListViewSubItem subItemStatus = new ListViewItem.ListViewSubItem();
            subItemStatus.Text = stateController.Status;
            item.SubItems.Add(subItemStatus);
            ListViewItem.ListViewSubItem subItemDescription = new ListViewItem.ListViewSubItem();
            subItemDescription.Text = stateController.Description;
            item.SubItems.Add(subItemDescription);

            return item;
        }

        private void RefreshItemText(ListViewItem item)
        {
            IProviderStateController stateController = GetProviderStateController(item);
            item.SubItems[1].Text = stateController.Status;
            item.SubItems[2].Text = stateController.Description;
            Trace.TraceInformation("OnStateChanged: {0} {1} {2}", new object[] { stateController.ProviderName, stateController.Status, stateController.Description });
        }

        /// <summary>
        /// Throws when the Tag is missing or is not a controller; every row built by
        /// CreateListViewItem has one.
        /// </summary>
        private static IProviderStateController GetProviderStateController(ListViewItem item)
        {
            IProviderStateController stateController = item.Tag as IProviderStateController;
            if (stateController == null)
                throw new ArgumentException();
            return stateController;
        }

        /// <summary>
        /// Right-aligns both buttons with the list's right edge after its width has been
        /// recalculated.
        /// </summary>
        private void ManageArrangementUserInterface()
        {
            btnShowProviderView.Left = lstProviders.Left + lstProviders.Width - btnShowProviderView.Width + 1; // +1 to align with the horizontal scrollbar
            btnWatcherProperties.Left = lstProviders.Left + lstProviders.Width - btnWatcherProperties.Width + 1;
        }

        /// <summary>
        /// Stretches the separator from its left position to the list's right edge.
        /// </summary>
        private void SetWatcherButtonSize()
        {
            separatorLabel.Width = lstProviders.Left + lstProviders.Width - separatorLabel.Left;
        }

        /// <summary>
        /// Selecting the first row raises SelectedIndexChanged, which sets the Start and Stop
        /// buttons for that provider.
        /// </summary>
        private void AutoSetColumnWidth()
        {
            if (lstProviders.Items.Count > 0)
                lstProviders.Items[0].Selected = true;
        }

        /// <summary>
        /// Asks ProviderLookup for every provider registered for the object's type GUID in its
        /// configurator.
        /// </summary>
        private IEnumerable<IChangeReporterProviderInterfaces> GetAllProviders()
        {
            ManagedObject managedObject = m_node.ManagedObject;
            return ProviderLookup.GetProvidersForType(managedObject.Configuration.Configurator, managedObject.ManagedObjectTypeGUID);
        }

        /// <summary>
        /// With only the main tab, the tab control moves up 20 pixels and grows by 20, which takes
        /// its header strip out of view. The count label and properties button then move up 30 to
        /// close the gap. With a provider tab present, the button and label that lead to it are
        /// shown instead.
        /// </summary>
        private void AlignProviderTabPage()
        {
            const int heightIndent = 30;

            if (tvProviders.TabCount == 1)
            {
                tvProviders.Left = 0;
                tvProviders.Top = -20;
                tvProviders.Height = tvProviders.Height + 20;
                providerCountLabel.Top = providerCountLabel.Top - heightIndent;
                btnWatcherProperties.Top = btnWatcherProperties.Top - heightIndent;
            }
            else
            {
                btnShowProviderView.Visible = true;
                lblProviderView.Visible = true;
            }
        }

        /// <summary>
        /// Used when no provider is enabled: the start, stop and properties buttons are all
        /// disabled.
        /// </summary>
        private void ManageFromElementState()
        {
            btnStartWatcher.Enabled = false;
            btnStopWatcher.Enabled = false;
            btnWatcherProperties.Enabled = false;
        }

        /// <summary>
        /// Both types are taken from the first enabled provider, and both must be non-null, but
        /// only the form type is instantiated. It needs a parameterless constructor and must be a
        /// UserControl that implements IEllaVanFormView, otherwise the cast throws; Initialize
        /// catches and reports that. The shared tag is set before OnInitialize is called.
        /// </summary>
        private void InitializeProviderView()
        {
            if (GetCountProviders(m_node.ManagedObject.ProviderReferences) == 0)
            {
                ManageFromElementState();
                return;
            }

            Type controlType = GetViewType(m_node.ManagedObject);
            Type controlType1 = GetConfigType(m_node.ManagedObject);
            if (controlType == null || controlType1 == null)
                return;

            UserControl control = (UserControl)Activator.CreateInstance(controlType);
            m_providerView = (IEllaVanFormView)control;
            m_providerView.SharedTag = m_node.ManagedObject;
            m_providerViewTabPage = GetProviderViewTabPage();
            m_providerViewTabPage.Text = m_providerView.Caption;
            m_providerViewTabPage.Controls.Add(control);
            m_providerView.OnInitialize();
        }

        /// <summary>
        /// The designer adds one tab, so a count of one means the provider tab has not been created
        /// yet and a new one is made. Otherwise the existing tab at index 1 is reused, so repeated
        /// calls never add a third tab.
        /// </summary>
        private TabPage GetProviderViewTabPage()
        {
            TabPage controlTabPage = null;
            if (tvProviders.Controls.Count == 1)
            {
                controlTabPage = new TabPage();
                tvProviders.Controls.Add(controlTabPage);
                controlTabPage.BackColor = Color.White;
                controlTabPage.Location = new Point(4, 22);
                controlTabPage.Name = "providersTabPage";
                controlTabPage.Padding = new Padding(0);
                controlTabPage.Size = new Size(810, 574);
                controlTabPage.TabIndex = 1;
            }
            else
            {
                controlTabPage = (TabPage)tvProviders.Controls[1];
            }
            return controlTabPage;
        }

        /// <summary>
        /// Only the first enabled reference is used. The result is null when none is enabled or
        /// when its interfaces do not implement IChangeReporterProviderInterfaces2.
        /// </summary>
        private IChangeReporterProviderInterfaces2 GetInterfaces(ManagedObject managedObject)
        {
            List<ProviderReference> installedProviderReferences = GetEnabledProviders(managedObject.ProviderReferences);
            if (installedProviderReferences.Count == 0)
                return null;

            ProviderReference providerReference = installedProviderReferences[0];

            return providerReference.ProviderInterfaces as IChangeReporterProviderInterfaces2;
        }

        private Type GetViewType(ManagedObject managedObject)
        {
            Type dialogType = null;
            IChangeReporterProviderInterfaces2 interfaces = GetInterfaces(managedObject);

            if (interfaces == null)
                return dialogType;

            dialogType = interfaces.ProviderType.FormType;
            return dialogType;
        }

        private Type GetConfigType(ManagedObject managedObject)
        {
            Type dialogType = null;
            IChangeReporterProviderInterfaces2 interfaces = GetInterfaces(managedObject);
            if (interfaces == null)
                return dialogType;

            dialogType = interfaces.ProviderType.ViewType;
            return dialogType;
        }

        /// <summary>
        /// Wired to btnShowProviderView; switches to the provider tab at index 1.
        /// </summary>
        private void btnStartersUpGroup_Click(object sender, EventArgs e)
        {
            tvProviders.SelectTab(1);
        }

        /// <summary>
        /// Opens the provider change through the form view, then reloads the name, icons and rows.
        /// </summary>
        private void btnWatcherProperties_Click(object sender, EventArgs e)
        {
            m_formView.ChangeProviders();
            UpdateMO();
        }

        /// <summary>
        /// With MultiSelect off, there is at most one selected row. When none is selected, both
        /// buttons are disabled.
        /// </summary>
        private void lstProviders_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (lstProviders.SelectedItems.Count > 0)
            {
                IProviderStateController stateController = GetProviderStateController(lstProviders.SelectedItems[0]);
                InitializeStartStopButtonState(stateController);
                return;
            }
            btnStartWatcher.Enabled = false;
            btnStopWatcher.Enabled = false;
        }

        /// <summary>
        /// SetToolTip is called only when the wrapped description differs from the last one set, so
        /// moving within the same row does not reset the tooltip.
        /// </summary>
        private void lstProviders_MouseMove(object sender, MouseEventArgs e)
        {
            ListViewItem item = lstProviders.GetItemAt(e.X, e.Y);
            if (item != null)
            {
                string toolTipText = WrapText(item.SubItems[2].Text, 60);
                if (m_lastToolTipText != toolTipText)
                {
                    m_lastToolTipText = toolTipText;
                    toolTip.SetToolTip(lstProviders, toolTipText);
                }
            }
        }

        /// <summary>
        /// The menu opens only on a right click with a row selected; its items are enabled for that
        /// row's controller before it is shown at the cursor.
        /// </summary>
        private void lstProviders_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right && lstProviders.SelectedItems.Count > 0)
            {
                IProviderStateController selectStateController = GetProviderStateController(lstProviders.SelectedItems[0]);
                ShowContextMenu(selectStateController).Show(lstProviders, e.Location);
            }
        }

        /// <summary>
        /// Identifies the clicked item by comparing its text with the lookups used for the start
        /// and stop item texts in InitializeComponent.
        /// </summary>
        private void contextMenuStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (lstProviders.SelectedItems.Count > 0)
            {
                if (e.ClickedItem.Text == ResourceStrings.LookupString(2076741688))
                {
                    HandleStart(lstProviders.SelectedItems);
                }
                if (e.ClickedItem.Text == ResourceStrings.LookupString(2076741826))
                {
                    HandleStop(lstProviders.SelectedItems);
                }
            }
        }

        /// <summary>
        /// Removes the matches of the looked-up pattern and returns short text as it is. Longer
        /// text is split on spaces, and a looked-up separator is appended after each word. Only
        /// word lengths are counted, and the break comes after the word that passes the limit, so a
        /// line can exceed it. For example, with a limit of 10, "alpha beta gamma" sums to 5, then
        /// 9, then 14, so the line breaks after gamma.
        /// </summary>
        private string WrapText(string text, int maxLineLength)
        {
            text = Regex.Replace(text, ResourceStrings.LookupString(2076741847), string.Empty);
            if (maxLineLength >= text.Length)
                return text;

            string[] words = text.Split(new char[] { ' ' });
            StringBuilder builder = new StringBuilder();
            int lineLength = 0;
            foreach (string word in words)
            {
                lineLength += word.Length;
                builder.Append(word);
                builder.Append(ResourceStrings.LookupString(2076751982));
                if (lineLength > maxLineLength)
                {
                    builder.Append(Environment.NewLine);
                    lineLength = 0;
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// Items 0 and 1 are start and stop, in the designer's AddRange order.
        /// InitializeStartStopButtonState also calls this only to update their enabled state,
        /// without showing the menu.
        /// </summary>
        private ContextMenuStrip ShowContextMenu(IProviderStateController stateController)
        {
            int startPosition = 0;
            int stopPosition = startPosition + 1;

            contextMenuStrip.Items[startPosition].Enabled = CanStart(stateController);
            contextMenuStrip.Items[stopPosition].Enabled = CanStop(stateController);

            return contextMenuStrip;
        }

        /// <summary>
        /// Start is allowed only when the controller reports CanStart and the provider is not
        /// running.
        /// </summary>
        private static bool CanStart(IProviderStateController stateController)
        {
            return stateController.CanStart ? !stateController.IsRunning : false;
        }

        /// <summary>
        /// Stop is allowed only when the controller's CanStart flag is set and the provider is
        /// running.
        /// </summary>
        private static bool CanStop(IProviderStateController stateController)
        {
            return stateController.CanStart ? stateController.IsRunning : false;
        }

        /// <summary>
        /// Matches the provider name case-insensitively under the current culture; returns null
        /// when no reference matches.
        /// </summary>
        private ProviderReference GetProviderReference(string providerName)
        {
            return m_node.ManagedObject.ProviderReferences.Find(pr => providerName.Equals(pr.ProviderName, StringComparison.CurrentCultureIgnoreCase));
        }

        /// <summary>
        /// Throws ArgumentException when no reference has that name. Otherwise the tree node is
        /// refreshed with a Rename notification that carries the reference.
        /// </summary>
        private void SendMessageBack(string providerName)
        {
            if (m_formView != null)
            {
                ProviderReference referance = GetProviderReference(providerName);
                if (referance == null) throw new ArgumentException();
                NotifyEventArgs e = new NotifyEventArgs();
                e.Action = ActionType.Rename;
                e.Tag = referance;
                m_formView.GetTreeNodeViewTag().RefreshNode(e);
            }
        }

        private void HideContextMenu()
        {
            if (contextMenuStrip.Visible)
                contextMenuStrip.Hide();
        }

        private void startWatcherStripMenuItem_Click(object sender, EventArgs e)
        {
            if (lstProviders.SelectedItems.Count > 0)
            {
                HandleStart(lstProviders.SelectedItems);
            }
        }

        private void stopWatcherStripMenuItem_Click(object sender, EventArgs e)
        {
            if (lstProviders.SelectedItems.Count > 0)
            {
                HandleStop(lstProviders.SelectedItems);
            }
        }

        private static void BeforeProviderStarted(ProviderReference pr)
        {
            ProviderReference r = pr; EllaVan.ProviderInteropController.ProviderInteropController.BeforeProviderStarted(r.ProviderInterfaces, pr, pr.ProviderPriority);
        }

        private void SetEnabledButton(Button button, bool state)
        {
            Button b = button; b.Enabled = state;
        }

        /// <summary>
        /// Syncs the buttons and context menu items with the controller's current state.
        /// </summary>
        private void InitializeStartStopButtonState(IProviderStateController stateController)
        {
            SetEnabledButton(btnStartWatcher, CanStart(stateController));
            SetEnabledButton(btnStopWatcher, CanStop(stateController));
            ShowContextMenu(stateController);
        }

        /// <summary>
        /// A provider that can no longer start is not started; the buttons are refreshed instead,
        /// so they show its current state.
        /// </summary>
        private void HandleStart(ListView.SelectedListViewItemCollection selectedListViewItemCollection)
        {
            foreach (ListViewItem item in selectedListViewItemCollection)
            {
                IProviderStateController stateController = GetProviderStateController(item);
                if (CanStart(stateController))
                    Activate(stateController);
                else
                {
                    InitializeStartStopButtonState(stateController);
                }
            }
        }

        /// <summary>
        /// The provider interop controller is told about the start, with the reference's priority,
        /// before Start is called, and a wait cursor is shown for the duration of both calls.
        /// </summary>
        private void Activate(IProviderStateController providerStateController)
        {
            using (new WaitCursor()) 
            {
                BeforeProviderStarted(GetProviderReference(providerStateController.ProviderName));
                providerStateController.Start();
            }
        }

        /// <summary>
        /// Providers that cannot be stopped are skipped without any message.
        /// </summary>
        private void HandleStop(ListView.SelectedListViewItemCollection selectedListViewItemCollection)
        {
            foreach (ListViewItem item in selectedListViewItemCollection)
            {
                IProviderStateController stateController = GetProviderStateController(item);
                if (CanStop(stateController))
                    stateController.Stop();
            }
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Disposing the container releases the image list, context menu and tooltip that were
        /// created with it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Besides layout, this fixes orders other code depends on: the columns are provider,
        /// status and description, and the menu items are start then stop. The list allows one
        /// selection at a time, the Start and Stop buttons share the handlers used by the menu
        /// items, and Load triggers Initialize.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ManagedObjectUserControl));
            providersIconList = new ImageList(components);
            contextMenuStrip = new ContextMenuStrip(components);
            startWatcherStripMenuItem = new ToolStripMenuItem();
            stopWatcherStripMenuItem = new ToolStripMenuItem();
            tvProviders = new TabControlEx();
            tabPage = new TabPage();
            btnShowProviderView = new Button();
            btnWatcherProperties = new Button();
            bannerControl = new EllavanUserControl();
            lstProviders = new ListView();
            providerColumnHeader = new ColumnHeader();
            statusColumnHeader = new ColumnHeader();
            descriptionColumnHeader = new ColumnHeader();
            providerCountLabel = new Label();
            lblProviderView = new Label();
            managedObjectNameLabel = new Label();
            separatorLabel = new Label();
            managedObjectImagePictureBox = new PictureBox();
            lblProvidersList = new Label();
            lblManageProviders = new Label();
            btnStartWatcher = new Button();
            btnStopWatcher = new Button();
            toolTip = new ToolTip(components);
            contextMenuStrip.SuspendLayout();
            tvProviders.SuspendLayout();
            tabPage.SuspendLayout();
            bannerControl.SuspendLayout();
            ((ISupportInitialize)managedObjectImagePictureBox).BeginInit();
            SuspendLayout();

            providersIconList.ColorDepth = ColorDepth.Depth8Bit;
            providersIconList.ImageSize = new Size(16, 16);
            providersIconList.TransparentColor = Color.Transparent;

            contextMenuStrip.Items.AddRange(new ToolStripItem[] { startWatcherStripMenuItem, stopWatcherStripMenuItem });
            contextMenuStrip.Name = ResourceStrings.LookupString(2076741848);
            contextMenuStrip.RenderMode = ToolStripRenderMode.System;
            contextMenuStrip.Size = new Size(99, 48);
            contextMenuStrip.ItemClicked += new ToolStripItemClickedEventHandler(contextMenuStrip_ItemClicked);

            startWatcherStripMenuItem.Image = UiResources.GetImage162();
            startWatcherStripMenuItem.Name = ResourceStrings.LookupString(2076741874);
            startWatcherStripMenuItem.Size = new Size(98, 22);
            startWatcherStripMenuItem.Text = ResourceStrings.LookupString(2076741688);

            stopWatcherStripMenuItem.Image = UiResources.GetImage060();
            stopWatcherStripMenuItem.Name = ResourceStrings.LookupString(2076741760);
            stopWatcherStripMenuItem.Size = new Size(98, 22);
            stopWatcherStripMenuItem.Text = ResourceStrings.LookupString(2076741826);

            tvProviders.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            tvProviders.Controls.Add(tabPage);
            tvProviders.Location = new Point(0, 0);
            tvProviders.Name = ResourceStrings.LookupString(2076741788);
            tvProviders.SelectedIndex = 0;
            tvProviders.Size = new Size(818, 597);
            tvProviders.TabIndex = 118;

            tabPage.AutoScroll = true;
            tabPage.BackColor = Color.White;
            tabPage.BackgroundImageLayout = ImageLayout.None;
            tabPage.Controls.Add(btnShowProviderView);
            tabPage.Controls.Add(btnWatcherProperties);
            tabPage.Controls.Add(bannerControl);
            tabPage.Location = new Point(0, 20);
            tabPage.Margin = new Padding(0);
            tabPage.Name = ResourceStrings.LookupString(2076741806);
            tabPage.Size = new Size(818, 577);
            tabPage.TabIndex = 0;
            tabPage.Text = ResourceStrings.LookupString(2076741823);

            btnShowProviderView.Location = new Point(660, 115);
            btnShowProviderView.Name = ResourceStrings.LookupString(2076741965);
            btnShowProviderView.Size = new Size(132, 23);
            btnShowProviderView.TabIndex = 123;
            btnShowProviderView.Text = ResourceStrings.LookupString(2076741978);
            btnShowProviderView.UseVisualStyleBackColor = true;
            btnShowProviderView.Visible = false;
            btnShowProviderView.Click += new EventHandler(btnStartersUpGroup_Click);

            btnWatcherProperties.Location = new Point(660, 144);
            btnWatcherProperties.Name = ResourceStrings.LookupString(2076742006);
            btnWatcherProperties.Size = new Size(132, 23);
            btnWatcherProperties.TabIndex = 125;
            btnWatcherProperties.Text = ResourceStrings.LookupString(2076741896);
            btnWatcherProperties.UseVisualStyleBackColor = true;
            btnWatcherProperties.Click += new EventHandler(btnWatcherProperties_Click);

            bannerControl.BackColor = SystemColors.Window;
            bannerControl.Controls.Add(lstProviders);
            bannerControl.Controls.Add(providerCountLabel);
            bannerControl.Controls.Add(lblProviderView);
            bannerControl.Controls.Add(managedObjectNameLabel);
            bannerControl.Controls.Add(separatorLabel);
            bannerControl.Controls.Add(managedObjectImagePictureBox);
            bannerControl.Controls.Add(lblProvidersList);
            bannerControl.Controls.Add(lblManageProviders);
            bannerControl.Controls.Add(btnStartWatcher);
            bannerControl.Controls.Add(btnStopWatcher);
            bannerControl.Dock = DockStyle.Fill;
            bannerControl.LicenseClickSender = null;
            bannerControl.Location = new Point(0, 0);
            bannerControl.Name = ResourceStrings.LookupString(2076741932);
            bannerControl.Size = new Size(818, 577);
            bannerControl.TabIndex = 128;

            lstProviders.Columns.AddRange(new ColumnHeader[] { providerColumnHeader, statusColumnHeader, descriptionColumnHeader });
            lstProviders.FullRowSelect = true;
            lstProviders.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            lstProviders.HideSelection = false;
            lstProviders.Location = new Point(23, 212);
            lstProviders.MultiSelect = false;
            lstProviders.Name = ResourceStrings.LookupString(2076742086);
            lstProviders.Size = new Size(769, 259);
            lstProviders.SmallImageList = providersIconList;
            lstProviders.TabIndex = 127;
            lstProviders.UseCompatibleStateImageBehavior = false;
            lstProviders.View = System.Windows.Forms.View.Details;
            lstProviders.SelectedIndexChanged += new EventHandler(lstProviders_SelectedIndexChanged);
            lstProviders.MouseClick += new MouseEventHandler(lstProviders_MouseClick);
            lstProviders.MouseMove += new MouseEventHandler(lstProviders_MouseMove);

            providerColumnHeader.Text = ResourceStrings.LookupString(2076742107);
            providerColumnHeader.Width = 51;

            statusColumnHeader.Text = ResourceStrings.LookupString(2076742126);
            statusColumnHeader.Width = 45;

            descriptionColumnHeader.Text = ResourceStrings.LookupString(2076741546);
            descriptionColumnHeader.Width = 300;

            providerCountLabel.AutoSize = true;
            providerCountLabel.Font = new Font(ResourceStrings.LookupString(2076745822), 9F, FontStyle.Regular, GraphicsUnit.Point, (byte)204);
            providerCountLabel.ForeColor = SystemColors.ControlText;
            providerCountLabel.Location = new Point(20, 151);
            providerCountLabel.Name = ResourceStrings.LookupString(2076745925);
            providerCountLabel.Size = new Size(351, 15);
            providerCountLabel.TabIndex = 121;
            providerCountLabel.Text = ResourceStrings.LookupString(2076742141);

            lblProviderView.AutoSize = true;
            lblProviderView.Font = new Font(ResourceStrings.LookupString(2076745822), 9F, FontStyle.Regular, GraphicsUnit.Point, (byte)204);
            lblProviderView.Location = new Point(20, 119);
            lblProviderView.Name = ResourceStrings.LookupString(2076745946);
            lblProviderView.Size = new Size(200, 15);
            lblProviderView.TabIndex = 124;
            lblProviderView.Text = ResourceStrings.LookupString(2076742213);
            lblProviderView.Visible = false;

            managedObjectNameLabel.AutoSize = true;
            managedObjectNameLabel.Font = new Font(ResourceStrings.LookupString(2076745822), 12F, FontStyle.Regular, GraphicsUnit.Point, (byte)204);
            managedObjectNameLabel.ForeColor = Color.FromArgb(0, 51, 153);
            managedObjectNameLabel.Location = new Point(77, 76);
            managedObjectNameLabel.Name = ResourceStrings.LookupString(2076751217);
            managedObjectNameLabel.Size = new Size(184, 21);
            managedObjectNameLabel.TabIndex = 120;
            managedObjectNameLabel.Text = ResourceStrings.LookupString(2076742249);

            separatorLabel.BorderStyle = BorderStyle.Fixed3D;
            separatorLabel.Location = new Point(136, 89);
            separatorLabel.Name = ResourceStrings.LookupString(2076742159);
            separatorLabel.Size = new Size(656, 2);
            separatorLabel.TabIndex = 119;
            separatorLabel.TextAlign = ContentAlignment.MiddleLeft;

            managedObjectImagePictureBox.Image = (Image)resources.GetObject(ResourceStrings.LookupString(2076742171));
            managedObjectImagePictureBox.Location = new Point(23, 63);
            managedObjectImagePictureBox.Name = ResourceStrings.LookupString(2076742343);
            managedObjectImagePictureBox.Size = new Size(48, 48);
            managedObjectImagePictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
            managedObjectImagePictureBox.TabIndex = 118;
            managedObjectImagePictureBox.TabStop = false;

            lblProvidersList.AutoSize = true;
            lblProvidersList.Font = new Font(ResourceStrings.LookupString(2076745822), 9F, FontStyle.Regular, GraphicsUnit.Point, (byte)204);
            lblProvidersList.Location = new Point(20, 181);
            lblProvidersList.Name = ResourceStrings.LookupString(2076742373);
            lblProvidersList.Size = new Size(424, 15);
            lblProvidersList.TabIndex = 132;
            lblProvidersList.Text = ResourceStrings.LookupString(2076742394);

            lblManageProviders.AutoSize = true;
            lblManageProviders.Font = new Font(ResourceStrings.LookupString(2076745822), 9F, FontStyle.Regular, GraphicsUnit.Point, (byte)204);
            lblManageProviders.Location = new Point(20, 481);
            lblManageProviders.Name = ResourceStrings.LookupString(2076742487);
            lblManageProviders.Size = new Size(194, 15);
            lblManageProviders.TabIndex = 131;
            lblManageProviders.Text = ResourceStrings.LookupString(2076742505);

            btnStartWatcher.Location = new Point(23, 508);
            btnStartWatcher.Name = ResourceStrings.LookupString(2076742418);
            btnStartWatcher.Size = new Size(75, 23);
            btnStartWatcher.TabIndex = 129;
            btnStartWatcher.Text = ResourceStrings.LookupString(2076741688);
            btnStartWatcher.UseVisualStyleBackColor = true;
            btnStartWatcher.Click += new EventHandler(startWatcherStripMenuItem_Click);

            btnStopWatcher.Location = new Point(105, 508);
            btnStopWatcher.Name = ResourceStrings.LookupString(2076742434);
            btnStopWatcher.Size = new Size(75, 23);
            btnStopWatcher.TabIndex = 130;
            btnStopWatcher.Text = ResourceStrings.LookupString(2076741826);
            btnStopWatcher.UseVisualStyleBackColor = true;
            btnStopWatcher.Click += new EventHandler(stopWatcherStripMenuItem_Click);

            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoScroll = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            BackColor = SystemColors.ControlLightLight;
            Controls.Add(tvProviders);
            Margin = new Padding(0);
            Name = ResourceStrings.LookupString(2076742461);
            Size = new Size(818, 567);
            Load += new EventHandler(ManagedObjectUserControl_Load);
            contextMenuStrip.ResumeLayout(false);
            tvProviders.ResumeLayout(false);
            tabPage.ResumeLayout(false);
            bannerControl.ResumeLayout(false);
            bannerControl.PerformLayout();
            ((ISupportInitialize)managedObjectImagePictureBox).EndInit();
            ResumeLayout(false);
        }

        #endregion
    }
}
