/*
 * Modal dialog for choosing strings either as "all", through one radio button, or as a checked
 * subset in a checkbox ListView. Show fills the list, marks the preselected entries and opens the
 * dialog; afterwards the caller reads IsAllSelected and Selected. Every radio or checkbox change
 * goes through Enable, which keeps the list and the OK button in step with the choice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;

namespace EllaVan.UAVRProvider.Forms
{
    public class MultiSelectForm : Form
    {
        private System.ComponentModel.IContainer components = null;
        private ListView UAVRItems;
        private ColumnHeader headerDescription;
        private Button buttonCancel;
        private Button buttonOK;
        private RadioButton withoutSelectionRadioButton;
        private RadioButton selectionRadioButton;

        public MultiSelectForm()
        {
            this.InitializeComponent();
        }

        public DialogResult Show(IEnumerable<string> selected, IEnumerable<string> all)
        {
            // The set ignores case, so a preselected "admins" checks an item "Admins";
            // Enumerable.Contains in PopulateFromList uses the HashSet's own comparer.
            PopulateFromList(all, new HashSet<string>(selected, StringComparer.InvariantCultureIgnoreCase));

            this.Enable();

            return this.ShowDialog(this.Parent);
        }

        private void PopulateFromList(IEnumerable<string> items, IEnumerable<string> selected)
        {
            this.UAVRItems.Items.Clear();

            // Null and empty strings are skipped; a duplicate in items gets its own row.
            foreach (var s in items.Where(s => !String.IsNullOrEmpty(s)))
                this.UAVRItems.Items.Add(new ListViewItem(s) { Checked = selected.Contains(s) });

            // Width -1 sizes the single column to its longest item.
            headerDescription.Width = -1;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool IsAllSelected
        {
            get { return this.withoutSelectionRadioButton.Checked; }
            set
            {
                this.withoutSelectionRadioButton.Checked = value;
				this.selectionRadioButton.Checked = !value;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
		public HashSet<string> Selected
        {
            // Builds a fresh, case-sensitive set from the checked rows, so duplicate rows collapse
            // to one entry.
            get { return new HashSet<string>(this.UAVRItems.CheckedItems.Cast<ListViewItem>().Select(i => i.Text)); }
        }

        private void saveConfiguration_Resize(object sender, EventArgs e)
        {
            EllaVan.UAVRProvider.Forms.Controls.Helpers.ListViewHelper.ResizeAllColumnEvenly(UAVRItems, 30);
        }

        private void saveConfiguration_Load(object sender, EventArgs e)
        {
            EllaVan.UAVRProvider.Forms.Controls.Helpers.ListViewHelper.ResizeAllColumnEvenly(UAVRItems, 30);
        }

        private void radioButton1_CheckedChanged(object sender, EventArgs e)
        {
            this.Enable();
        }

        /// <summary>
        /// The list is editable only in subset mode, and OK needs either "all" mode or at least one
        /// checked item; e.g. subset mode with nothing checked disables OK.
        /// </summary>
        private void Enable()
        {
            this.UAVRItems.Enabled = this.selectionRadioButton.Checked;
            this.buttonOK.Enabled = this.withoutSelectionRadioButton.Checked || (this.selectionRadioButton.Checked && this.UAVRItems.CheckedItems.Count > 0);
        }

        private void radioButton2_CheckedChanged(object sender, EventArgs e)
        {
            this.Enable();
        }

        private void Items_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            this.Enable();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MultiSelectForm));
            this.UAVRItems = new ListView();
            this.headerDescription = new ColumnHeader();
            this.buttonCancel = new Button();
            this.buttonOK = new Button();
            this.withoutSelectionRadioButton = new RadioButton();
            this.selectionRadioButton = new RadioButton();
            this.SuspendLayout();

            resources.ApplyResources(this.UAVRItems, global::StringDecoder.DecodeString(-761836906));
            this.UAVRItems.CheckBoxes = true;
            this.UAVRItems.Columns.AddRange(new ColumnHeader[] { this.headerDescription });
            this.UAVRItems.FullRowSelect = true;
            this.UAVRItems.Name = global::StringDecoder.DecodeString(-761836906);
            this.UAVRItems.Sorting = SortOrder.Ascending;
            this.UAVRItems.UseCompatibleStateImageBehavior = false;
            this.UAVRItems.View = View.Details;
            this.UAVRItems.ItemChecked += new ItemCheckedEventHandler(this.Items_ItemChecked);
            this.UAVRItems.Resize += new EventHandler(this.saveConfiguration_Resize);

            resources.ApplyResources(this.headerDescription, global::StringDecoder.DecodeString(-761836926));

            resources.ApplyResources(this.buttonCancel, global::StringDecoder.DecodeString(-761836795));
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Name = global::StringDecoder.DecodeString(-761836795);
            this.buttonCancel.UseVisualStyleBackColor = true;

            resources.ApplyResources(this.buttonOK, global::StringDecoder.DecodeString(-761836882));
            this.buttonOK.DialogResult = DialogResult.OK;
            this.buttonOK.Name = global::StringDecoder.DecodeString(-761836882);
            this.buttonOK.UseVisualStyleBackColor = true;

            resources.ApplyResources(this.withoutSelectionRadioButton, global::StringDecoder.DecodeString(-761836896));
            this.withoutSelectionRadioButton.Checked = true;
            this.withoutSelectionRadioButton.Name = global::StringDecoder.DecodeString(-761836896);
            this.withoutSelectionRadioButton.TabStop = true;
            this.withoutSelectionRadioButton.UseVisualStyleBackColor = true;
            this.withoutSelectionRadioButton.CheckedChanged += new EventHandler(this.radioButton1_CheckedChanged);

            resources.ApplyResources(this.selectionRadioButton, global::StringDecoder.DecodeString(-761836846));
            this.selectionRadioButton.Name = global::StringDecoder.DecodeString(-761836846);
            this.selectionRadioButton.UseVisualStyleBackColor = true;
            this.selectionRadioButton.CheckedChanged += new EventHandler(this.radioButton2_CheckedChanged);

            resources.ApplyResources(this, global::StringDecoder.DecodeString(-761836677));
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.selectionRadioButton);
            this.Controls.Add(this.withoutSelectionRadioButton);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.UAVRItems);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = global::StringDecoder.DecodeString(-761836810);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new EventHandler(this.saveConfiguration_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
