using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using EllaVan.ChangeReporterSnapIn;
using SyslogLib;
using SyslogLib.Rules;

namespace EllaVan.Syslog.SnapIn.Forms
{
    /// <summary>
    /// The rules of the platform the wizard builds: a grid row per rule (tagged with its RuleInfo), added and edited
    /// in the syslog rule editor, and whether messages that no rule matches go to the junk folder.
    /// </summary>
    public class RulesViewControl : UserControl
    {
        public DataGridView dataGridView;
        public CheckBox cbJunkFolder;
        private Button btnAdd;
        private Button btnEdit;
        private Button btnRemove;
        private readonly Options options;
        private readonly SyslogLib.WizardSharedData sharedData;

        public RulesViewControl(Options options, SyslogLib.WizardSharedData sharedData)
        {
            this.options = options;
            this.sharedData = sharedData;
            InitializeComponent();
        }

        public void FillGridView()
        {
            dataGridView.Rows.Clear();
            foreach (RuleInfo rule in sharedData.RulesInfo)
                AddRow(rule);
        }

        private void AddRow(RuleInfo rule)
        {
            int index = dataGridView.Rows.Add();
            dataGridView.Rows[index].Tag = rule;
            ShowRow(dataGridView.Rows[index]);
        }

        private static void ShowRow(DataGridViewRow row)
        {
            RuleInfo rule = (RuleInfo)row.Tag;
            row.SetValues(rule.Enabled, rule.ORule.Name, rule.ORule.EventID, rule.ORule.RegExp, rule.ORule.Description);
        }

        private List<string> RuleNames(DataGridViewRow except)
        {
            List<string> names = new List<string>();
            foreach (DataGridViewRow row in dataGridView.Rows)
                if (row != except)
                    names.Add(((RuleInfo)row.Tag).ORule.Name);
            return names;
        }

        private void Add(object sender, EventArgs e)
        {
            int platformId = sharedData.Platform != null ? sharedData.Platform.ID : sharedData.PlatformId;
            RuleInfo rule = new RuleInfo();
            rule.ORule = new Rule();
            rule.ORule.PlatformID = platformId;
            rule.ORule.EventSource = "SyslogMsgForPlatform" + platformId;
            rule.RuleGuid = Guid.NewGuid();
            rule.Enabled = true;
            rule.Order = dataGridView.Rows.Count;
            SyslogRuleEditor editor = new SyslogRuleEditor(rule, false);
            editor.existingRuleNames = RuleNames(null);
            if (editor.ShowDialog(this) == DialogResult.OK)
                AddRow(rule);
        }

        private void Edit(object sender, EventArgs e)
        {
            if (dataGridView.CurrentRow == null) return;
            DataGridViewRow row = dataGridView.CurrentRow;
            SyslogRuleEditor editor = new SyslogRuleEditor((RuleInfo)row.Tag, false);
            editor.existingRuleNames = RuleNames(row);
            if (editor.ShowDialog(this) == DialogResult.OK)
                ShowRow(row);
        }

        private void Remove(object sender, EventArgs e)
        {
            foreach (DataGridViewRow row in dataGridView.SelectedRows)
                dataGridView.Rows.Remove(row);
        }

        private void InitializeComponent()
        {
            dataGridView = new DataGridView();
            cbJunkFolder = new CheckBox();
            btnAdd = new Button();
            btnEdit = new Button();
            btnRemove = new Button();
            dataGridView.AllowUserToAddRows = false;
            dataGridView.AllowUserToDeleteRows = false;
            dataGridView.ReadOnly = true;
            dataGridView.RowHeadersVisible = false;
            dataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dataGridView.Columns.Add(new DataGridViewCheckBoxColumn { HeaderText = "Enabled", Width = 55 });
            dataGridView.Columns.Add("Name", "Name");
            dataGridView.Columns.Add("EventID", "Event ID");
            dataGridView.Columns.Add("RegExp", "Regular expression");
            dataGridView.Columns.Add("Description", "Description");
            dataGridView.Location = new Point(3, 3);
            dataGridView.Size = new Size(428, 310);
            dataGridView.CellDoubleClick += Edit;
            btnAdd.Text = "Add...";
            btnAdd.Location = new Point(440, 3);
            btnAdd.Click += Add;
            btnEdit.Text = "Edit...";
            btnEdit.Location = new Point(440, 32);
            btnEdit.Click += Edit;
            btnRemove.Text = "Remove";
            btnRemove.Location = new Point(440, 61);
            btnRemove.Click += Remove;
            cbJunkFolder.Text = "Write messages that no rule matches to the junk folder";
            cbJunkFolder.AutoSize = true;
            cbJunkFolder.Location = new Point(3, 324);
            cbJunkFolder.CheckedChanged += delegate { sharedData.WriteUnknownMessages = cbJunkFolder.Checked; };
            Controls.AddRange(new Control[] { dataGridView, btnAdd, btnEdit, btnRemove, cbJunkFolder });
            Size = new Size(520, 354);
        }
    }
}
