using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Security.Principal;
using System.Windows.Forms;
using Configuration;

namespace EllaVan.UAVRProvider.Forms.Controls
{
    /// <summary>
    /// Which users are recorded: all, or only the listed users and groups; and the listed users and groups that are never
    /// recorded. An account is entered by name and kept with its SID.
    /// </summary>
    public class UserFilterControl : UserControl
    {
        private readonly CheckBox includeCheck = new CheckBox { Name = "includeCheck", Text = "Record only these users and groups:", AutoSize = true };
        private readonly CheckBox excludeCheck = new CheckBox { Name = "excludeCheck", Text = "Never record these users and groups:", AutoSize = true };
        private readonly ListBox includeList = new ListBox { Name = "includeList", DisplayMember = "displayName" };
        private readonly ListBox excludeList = new ListBox { Name = "excludeList", DisplayMember = "displayName" };
        private readonly TextBox includeName = new TextBox { Name = "includeName" };
        private readonly TextBox excludeName = new TextBox { Name = "excludeName" };
        private readonly Button includeAdd = new Button { Name = "includeAdd", Text = "Add" };
        private readonly Button excludeAdd = new Button { Name = "excludeAdd", Text = "Add" };
        private readonly Button includeRemove = new Button { Name = "includeRemove", Text = "Remove" };
        private readonly Button excludeRemove = new Button { Name = "excludeRemove", Text = "Remove" };

        public UserFilterControl()
        {
            Size = new Size(470, 290);
            Place(includeCheck, includeList, includeName, includeAdd, includeRemove, 0);
            Place(excludeCheck, excludeList, excludeName, excludeAdd, excludeRemove, 145);
            includeCheck.CheckedChanged += delegate { EnableLists(); };
            excludeCheck.CheckedChanged += delegate { EnableLists(); };
            includeAdd.Click += delegate { AddAccount(includeName, includeList); };
            excludeAdd.Click += delegate { AddAccount(excludeName, excludeList); };
            includeRemove.Click += delegate { RemoveSelected(includeList); };
            excludeRemove.Click += delegate { RemoveSelected(excludeList); };
            EnableLists();
        }

        private void Place(CheckBox check, ListBox list, TextBox name, Button add, Button remove, int top)
        {
            check.Location = new Point(0, top);
            list.SetBounds(0, top + 22, 360, 80);
            list.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            name.SetBounds(0, top + 108, 360, 20);
            name.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            add.SetBounds(368, top + 106, 90, 23);
            remove.SetBounds(368, top + 22, 90, 23);
            add.Anchor = remove.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            Controls.AddRange(new Control[] { check, list, name, add, remove });
        }

        private void EnableLists()
        {
            foreach (Control c in new Control[] { includeList, includeName, includeAdd, includeRemove })
                c.Enabled = includeCheck.Checked;
            foreach (Control c in new Control[] { excludeList, excludeName, excludeAdd, excludeRemove })
                c.Enabled = excludeCheck.Checked;
        }

        /// <summary>Adds the account named in the box, with its SID, when the system knows it.</summary>
        private void AddAccount(TextBox nameBox, ListBox list)
        {
            string name = nameBox.Text.Trim();
            if (name.Length == 0)
                return;
            string sid;
            try
            {
                sid = new NTAccount(name).Translate(typeof(SecurityIdentifier)).Value;
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, string.Format("The account {0} is not found: {1}", name, ex.Message), LocalizedStrings.LocalizedString12());
                return;
            }
            list.Items.Add(new UserFilterEntry { sid = sid, accountName = name, displayName = name, schemaType = "user" });
            nameBox.Clear();
        }

        private static void RemoveSelected(ListBox list)
        {
            if (list.SelectedIndex >= 0)
                list.Items.RemoveAt(list.SelectedIndex);
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public UserFilterConfiguration FilterConfiguration
        {
            get
            {
                var cfg = new UserFilterConfiguration { useIncludeFilter = includeCheck.Checked, useExcludeFilter = excludeCheck.Checked };
                foreach (UserFilterEntry entry in includeList.Items)
                    cfg.includeFilter.Add(entry);
                foreach (UserFilterEntry entry in excludeList.Items)
                    cfg.excludeFilter.Add(entry);
                return cfg;
            }
            set
            {
                var cfg = value ?? new UserFilterConfiguration();
                includeList.Items.Clear();
                excludeList.Items.Clear();
                foreach (UserFilterEntry entry in cfg.includeFilter)
                    includeList.Items.Add(entry);
                foreach (UserFilterEntry entry in cfg.excludeFilter)
                    excludeList.Items.Add(entry);
                includeCheck.Checked = cfg.useIncludeFilter;
                excludeCheck.Checked = cfg.useExcludeFilter;
                EnableLists();
            }
        }
    }
}
