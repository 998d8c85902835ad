/*
 * Edits a list of container paths that are to be excluded, shown in a one-column list view. A
 * caller sets ExcludeContainers before showing the dialog and reads it back after the dialog
 * closes. The Add button appends a path picked in a container browser, and Remove deletes the
 * selected entry. UpdateControls keeps Remove enabled only while the list has focus and a
 * selection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using sessioninterfaces.Properties;

namespace sessioninterfaces.DiscoveryControls
{
    public class ExcludeContainerForm : Form
    {
        #region Winform

        private IContainer _components;
        private ListView _containerListView;
        private Button _closeButton;
        private Button _cancelButton;
        private ColumnHeader _containerColumnHeader;
        private Button _addRouteButton;
        /// <summary>
        /// Its Enabled state is set only by UpdateControls, which runs on selection changes, after
        /// each Add attempt and from the property setter.
        /// </summary>
        private Button _delRouteButton;
        private Label _inputLabel; 
        #endregion

        public ExcludeContainerForm()
        {
            InitializeComponent();
        }

        #region Properties

        /// <summary>
        /// The getter builds a fresh set from the item texts on every call, so changes to the
        /// returned set do not reach the list. The setter replaces all items with the given values
        /// and refreshes the button state.
        /// </summary>
        public EllaVanLib.HashSet<string> ExcludeContainers
        {
            get
            {
                var list = GetSet(null);
                foreach (ListViewItem listViewItem in _containerListView.Items)
                    list.Add(listViewItem.Text);
                return list;
            }
            set
            {
                GetSet(value);
                _containerListView.Items.Clear();
                foreach (string str in value)
                    _containerListView.Items.Add(str);
                UpdateControls();
            }
        }
        #endregion

        #region HashSetControl

        private static EllaVanLib.HashSet<string> GetSet(IEnumerable<string> dom)
        {
            if (dom == null)
                return new EllaVanLib.HashSet<string>();
            else
                return new EllaVanLib.HashSet<string>(dom); 
        }

        /// <summary>
        /// Linear scan that compares ordinal text ignoring case, so "OU=Sales" matches an existing
        /// "ou=sales" and counts as a duplicate.
        /// </summary>
        private static bool DoesListViewContainItem(ListView.ListViewItemCollection list, string item)
        {
            foreach (ListViewItem listItem in list)
                if (String.Compare(listItem.Text, item, StringComparison.OrdinalIgnoreCase) == 0)
                    return true;

            return false;
        }

        #endregion

        #region Events
        private void AddDomainButton_Click(object sender, EventArgs e)
        {
            // Browse receives this by ref and writes the chosen container path into it; the path
            // is used only when the result maps to Ok.
            var script = String.Empty;

            if (BrowseResult.Ok == AdContainerBrowser.ToBrowseResult(AdContainerBrowser.Browse(
                Handle,
                DiscoveryRes.BrowseContainerTitle,
                DiscoveryRes.BrowseContainerText,
                ref script)))
            {
                if (!DoesListViewContainItem(_containerListView.Items, script))
                {
                    _containerListView.Items.Add(script);
                }
                else
                {
                    MessageBox.Show(DiscoveryRes.STR_ERROR_CONTAINER_ALREADY_EXISTS, DiscoveryRes.MessageBoxCaption,
                       MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

            // Runs whatever the outcome, including a cancelled browse, so the Remove button
            // reflects the current list.
            UpdateControls();
        }

        private void UpdateControls()
        {
            // Requires focus on the list view as well as a selection, so focus elsewhere keeps
            // Remove disabled even with an item selected.
            _delRouteButton.Enabled = ActiveControl == _containerListView && _containerListView.SelectedItems.Count > 0;
        }

        private void RemoveDomainButton_Click(object sender, EventArgs e)
        {
            var selectedItems = _containerListView.SelectedItems;
            foreach (ListViewItem listViewItem in selectedItems)
            {
                _containerListView.Items.Remove(listViewItem);
            }
        }

        private void ResizeColumns(Object sender, EventArgs e)
        {
            AdjustColumns();
        }

        private void AdjustColumns()
        {
            ColumnHeader header = _containerListView.Columns[0];
            Rectangle rectangle = _containerListView.ClientRectangle;
            // Leaves 16 pixels of the client width unused: a client width of 230 gives a 214-pixel
            // column. Called from the form's Resize event.
            header.Width = rectangle.Width - 16;
        }

        protected override void Dispose(Boolean disposing)
        {
            if (disposing && _components != null)
            {
                _components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Designer
        /// <summary>
        /// Multi-select is off, so at most one entry is selected. Ok and Cancel carry dialog
        /// results and are the accept and cancel buttons, so Enter closes the form with OK and
        /// Escape closes it with Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            _containerListView = new ListView();
            _containerColumnHeader = new ColumnHeader();
            _closeButton = new Button();
            _cancelButton = new Button();
            _addRouteButton = new Button();
            _delRouteButton = new Button();
            _inputLabel = new Label();
            this.SuspendLayout();

            _containerListView.Anchor =
                AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _containerListView.Columns.AddRange(new[]
            {
                _containerColumnHeader
            });
            _containerListView.FullRowSelect = true;
            _containerListView.Location = new Point(13, 32);
            _containerListView.MultiSelect = false;
            _containerListView.Name = "_containerListView";
            _containerListView.Size = new Size(232, 245);
            _containerListView.TabIndex = 0;
            _containerListView.UseCompatibleStateImageBehavior = false;
            _containerListView.View = View.Details;
            _containerListView.ItemSelectionChanged += (s, e) => UpdateControls();
            _containerColumnHeader.Text = "";
            _containerColumnHeader.Width = 196;
            _closeButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _closeButton.DialogResult = DialogResult.OK;
            _closeButton.Location = new Point(170, 288);
            _closeButton.Name = "_closeButton";
            _closeButton.Size = new Size(75, 23);
            _closeButton.TabIndex = 1;
            _closeButton.Text = "Ok";
            _closeButton.UseVisualStyleBackColor = true;
            _cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _cancelButton.DialogResult = DialogResult.Cancel;
            _cancelButton.Location = new Point(251, 288);
            _cancelButton.Name = "_cancelButton";
            _cancelButton.Size = new Size(75, 23);
            _cancelButton.TabIndex = 2;
            _cancelButton.Text = "Cancel";
            _cancelButton.UseVisualStyleBackColor = true;
            _addRouteButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            _addRouteButton.Location = new Point(251, 32);
            _addRouteButton.Name = "_addRouteButton";
            _addRouteButton.Size = new Size(75, 23);
            _addRouteButton.TabIndex = 3;
            _addRouteButton.Text = "Add...";
            _addRouteButton.UseVisualStyleBackColor = true;
            _addRouteButton.Click += AddDomainButton_Click;
            _delRouteButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            _delRouteButton.Location = new Point(251, 61);
            _delRouteButton.Name = "_delRouteButton";
            _delRouteButton.Size = new Size(75, 23);
            _delRouteButton.TabIndex = 4;
            _delRouteButton.Text = "Remove";
            _delRouteButton.UseVisualStyleBackColor = true;
            _delRouteButton.Click += RemoveDomainButton_Click;
            _inputLabel.AutoSize = true;
            _inputLabel.Location = new Point(10, 14);
            _inputLabel.Name = "_inputLabel";
            _inputLabel.Size = new Size(312, 13);
            _inputLabel.TabIndex = 5;
            _inputLabel.Text = @"Select containers that will be excluded from the scope of your monitoring plan:";

            AcceptButton = _closeButton;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            CancelButton = _cancelButton;
            this.ClientSize = new Size(338, 318);
            this.Controls.Add(_inputLabel);
            this.Controls.Add(_delRouteButton);
            this.Controls.Add(_addRouteButton);
            this.Controls.Add(_cancelButton);
            this.Controls.Add(_closeButton);
            this.Controls.Add(_containerListView);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            this.MinimumSize = new Size(344, 346);
            this.Name = "ExcludeDomainForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            this.Text = @"Exclusion of AD Containers";
            Resize += ResizeColumns;
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
