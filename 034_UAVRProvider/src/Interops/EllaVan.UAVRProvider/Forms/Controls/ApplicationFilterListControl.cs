/*
 * Edits a list of application and window-name filter pairs shown in a two-column ListView.
 * ConfiguredValues reads the rows out or replaces them. Add and Edit open
 * AddOrEditApplicationFilterForm with a validator that returns an error text, or an empty string
 * when the input is accepted. Each row's Name holds the lowercased ToString of its filter, which
 * is the key used to detect duplicates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Configuration;
using EllaVan.UAVRProvider.Forms.Controls.Helpers;

namespace EllaVan.UAVRProvider.Forms.Controls {
    public partial class ApplicationFilterListControl : UserControl {
        private IContainer components;
        private Button add;
        private Button remove;
        private ListView filters;
        private ColumnHeader application;
        private ColumnHeader windowName;
        private Button edit;

        public ApplicationFilterListControl() {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ApplicationFilterListControl));
            this.add = new System.Windows.Forms.Button();
            this.remove = new System.Windows.Forms.Button();
            this.filters = new System.Windows.Forms.ListView();
            this.application = new System.Windows.Forms.ColumnHeader();
            this.windowName = new System.Windows.Forms.ColumnHeader();
            this.edit = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // add
            // 
            resources.ApplyResources(this.add, "add");
            this.add.Name = "add";
            this.add.UseVisualStyleBackColor = true;
            this.add.Click += new System.EventHandler(this.OnAddFilterButtonClick);
            // 
            // remove
            // 
            resources.ApplyResources(this.remove, "remove");
            this.remove.Name = "remove";
            this.remove.UseVisualStyleBackColor = true;
            this.remove.Click += new System.EventHandler(this.OnRemoveClicked);
            // 
            // filters
            // 
            resources.ApplyResources(this.filters, "filters");
            this.filters.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.application,
            this.windowName});
            this.filters.FullRowSelect = true;
            this.filters.MultiSelect = false;
            this.filters.Name = "filters";
            this.filters.UseCompatibleStateImageBehavior = false;
            this.filters.View = System.Windows.Forms.View.Details;
            this.filters.Resize += new System.EventHandler(this.OnFiltersResize);
            // 
            // application
            // 
            resources.ApplyResources(this.application, "application");
            // 
            // windowName
            // 
            resources.ApplyResources(this.windowName, "windowName");
            // 
            // edit
            // 
            resources.ApplyResources(this.edit, "edit");
            this.edit.Name = "edit";
            this.edit.UseVisualStyleBackColor = true;
            this.edit.Click += new System.EventHandler(this.OnEditFilterButtonClick);
            // 
            // ApplicationFilterListControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.edit);
            this.Controls.Add(this.add);
            this.Controls.Add(this.remove);
            this.Controls.Add(this.filters);
            this.Name = "ApplicationFilterListControl";
            this.ResumeLayout(false);

        }
        /// <summary>
        /// Hidden from the designer property grid and from editor browsing, so it is only set in
        /// code.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public List<ApplicationFilterItem> ConfiguredValues {
            get {
                List<ApplicationFilterItem> result = new List<ApplicationFilterItem>();
                foreach (ListViewItem row in filters.Items) {
                    // SubItems[1] is the window name that AddListViewItem adds as the second
                    // column.
                    result.Add(new ApplicationFilterItem(row.Text, row.SubItems[1].Text));
                }
                return result;
            }
            set {
                // A null value leaves the current rows untouched; an empty list clears them.
                if (value != null) {
                    filters.Items.Clear();
                    foreach (ApplicationFilterItem filter in value) {
                        AddListViewItem(filter);
                    }
                }
            }
        }

        /// <summary>
        /// Add a new listview item to
        /// </summary>
        /// <param name="filter">New Application filter input </param>
        private void AddListViewItem(ApplicationFilterItem filter) {
            ListViewItem item = new ListViewItem(filter.application);
            item.SubItems.Add(filter.windowName);
            // The lowercased key lets IndexOfKey in IsUniqueFilter find a matching row regardless
            // of case.
            item.Name = filter.ToString().ToLower();
            filters.Items.Add(item);
        }

        /// <summary>
        /// Validation Method on Add new application filter input
        /// </summary>
        /// <param name="item">New Application filter input </param>
        private bool IsUniqueFilter(ApplicationFilterItem item) {
            // Returns true when a row with the same key already exists, so a true result means the
            // filter is already in the list.
            return !(filters.Items.IndexOfKey(item.ToString().ToLower()) == -1);
        }

        /// <summary>
        ///  Remove selected items in the list view.
        /// </summary>
        /// <param name="listView"></param>
        private static void RemoveSelectedItems(ListView listView) {
            // MultiSelect is false, so at most one row is selected here.
            foreach (ListViewItem item in listView.SelectedItems) {
                listView.Items.Remove(item);
            }
        }

        /// <summary>
        /// handle the in add a new application filter form
        /// </summary>
        /// <param name="input">New Application filter input </param>
        /// <param name="mode">Form mode</param>
        /// <returns></returns>
        private string FilterInputValidator(ApplicationFilterItem input, AddOrEditApplicationFilterForm.Mode mode) {
            // Only in Add mode is an existing match rejected, with LocalizedString08 as the
            // message; an empty string accepts the input.
            if (mode == AddOrEditApplicationFilterForm.Mode.Add && IsUniqueFilter(input))
                return LocalizedStrings.LocalizedString08();

            return string.Empty;
        }

        /// <summary>
        /// handle the in edit a new application filter form
        /// </summary>
        /// <param name="input">New Application filter input</param>
        /// <param name="mode">Form mode</param>
        /// <returns></returns>
        private string EditFilterValidator(ApplicationFilterItem input, AddOrEditApplicationFilterForm.Mode mode) {
            // The selected row, which is the one being edited, is left out. Saving an edit with
            // unchanged values therefore does not collide with itself.
            List<ApplicationFilterItem> modifiedFilters = new List<ApplicationFilterItem>();

            // collects all entries except the one that we want to modify.
            foreach (ListViewItem item in filters.Items) {
                if (!item.Selected)
                    modifiedFilters.Add(new ApplicationFilterItem(item.Text, item.SubItems[1].Text));
            }

            // Matching relies on ApplicationFilterItem.Equals, and only in Update mode is a match
            // rejected.
            if (mode == AddOrEditApplicationFilterForm.Mode.Update && modifiedFilters.Exists(p => p.Equals(input)))
                return LocalizedStrings.LocalizedString08();

            return string.Empty;
        }
        private void OnFiltersResize(object sender, EventArgs e) {
            // With a 15-pixel margin, a 400-pixel-wide list with 2 columns gets (400 - 30) / 2 =
            // 185 pixels per column.
            filters.ResizeAllColumnEvenly(15);
        }

        private void OnAddFilterButtonClick(object sender, EventArgs e) { 
            var form = new AddOrEditApplicationFilterForm();
            form.ValidationRule = FilterInputValidator;

            // A filter is added only when the dialog closes with OK.
            if (form.ShowDialog() == DialogResult.OK) {
                AddListViewItem(form.InputResult);
            }
        }

        private void OnRemoveClicked(object sender, EventArgs e) {
            filters.UpdateListViewWithoutRedraw(RemoveSelectedItems);
        }

        private ListViewItem SelectedFilter() {
            if (filters.SelectedItems.Count == 0)
                return null;
            return filters.SelectedItems[0];
        }

        private void OnEditFilterButtonClick(object sender, EventArgs e) {
           
            ListViewItem selectedItem = SelectedFilter();

            // With no row selected, the Edit button does nothing.
            if (selectedItem == null)return;
            var fileList = new ApplicationFilterItem(selectedItem.Text, selectedItem.SubItems[1].Text);
            var form = new AddOrEditApplicationFilterForm(fileList)
            {
                ValidationRule = EditFilterValidator
            };

            if (form.ShowDialog() == DialogResult.OK) {
                // selectedItem was captured before the dialog opened, so the row that was selected
                // then is the one updated with the form's result.
                filters.UpdateListViewWithoutRedraw(listView => UpdateListViewItem(selectedItem, form.InputResult));
            }
        }
    }
}
