/*
 * Shows one syslog rule in a modal dialog, either for editing or read-only viewing. The
 * constructor builds the controls, fills them from the RuleInfo, then either lets the Enabled box
 * unlock the fields or, when viewing, locks everything and makes Cancel the only button. On OK the
 * handler runs RuleIsOk and copies the fields back into the same RuleInfo only when it returns OK.
 * Otherwise it shows an error and focuses the offending box.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using SyslogLib.Rules;

namespace EllaVan.ChangeReporterSnapIn
{
    public partial class SyslogRuleEditor : Form
    {
        /// <summary>
        /// Rule being edited, changed in place only in the OK branch, so Cancel or Escape leave it
        /// as it was.
        /// </summary>
        private RuleInfo rinfo;

        /// <summary>
        /// A typed name that equals an entry after trimming, compared case-sensitively, is rejected
        /// as NameExists, so the edited rule's own name must not be listed or saving it unchanged
        /// fails.
        /// </summary>
        public List<string> existingRuleNames = new List<string>();
        /// <summary>
        /// Also read by the OK handler, which in viewing mode closes with DialogResult.OK and skips
        /// validation.
        /// </summary>
        public bool isViewing;

        public SyslogRuleEditor(RuleInfo ruleInfo, bool isViewing)
        {
            this.rinfo = ruleInfo;
            this.isViewing = isViewing;

            // Must run first, because CreateComboBoxItems and EnableControls use the controls it
            // creates.
            InitializeComponent();
            CreateComboBoxItems();
            if (!this.isViewing)
            {
                EnableControls(this.cbxEnabled.Checked);
            }
            else
            {
                this.Text = EllaVanMessages.MsgRuleEditor_HdrView;

                this.btnOK.Visible = false;
                this.btnCancel.Text = EllaVanMessages.MsgGeneral_OK;
                this.AcceptButton = this.btnCancel;

                // Disabling the box keeps CheckedChanged from unlocking the fields again.
                this.cbxEnabled.Enabled = false;

                this.EnableControls(false);
            }
        }

        /// <summary>
        /// Fills the level list with a display name for every EventLogEntryType value, then loads
        /// each field from rinfo.ORule. Setting cbxEnabled.Checked raises CheckedChanged only when
        /// the value changes, so field state is applied explicitly at the end.
        /// </summary>
        private void CreateComboBoxItems()
        {
            foreach (var evt in Enum.GetValues(typeof (EventLogEntryType)))
                this.comboBoxEvtLevel.Items.Add(GetEventLogEntryName((EventLogEntryType) evt));

            // Gives the list a selection up front; the rule's own level replaces it below by
            // matching the same display string.
            this.comboBoxEvtLevel.SelectedItem = this.comboBoxEvtLevel.Items[0];

            this.cbxEnabled.Checked = rinfo.Enabled;
            this.textBoxDescription.Text = rinfo.ORule.Description;
            this.numEventID.Value = rinfo.ORule.EventID;
            this.textBoxEvtSource.Text = rinfo.ORule.EventSource;
            this.textBoxRuleName.Text = rinfo.ORule.Name;
            this.textBoxRegExp.Text = rinfo.ORule.RegExp;
            this.comboBoxEvtLevel.SelectedItem = GetEventLogEntryName(rinfo.ORule.EventLevel);
            this.textBoxUserName.Text = rinfo.ORule.UserName;

            EnableControls(cbxEnabled.Checked);
        }

        /// <summary>
        /// Checks run in a fixed order and the first failure wins: a unique name "a/b" yields
        /// NameContainsBrokenChars before emptiness is tested. A blank source matches the pattern,
        /// passes the source check, and ends at NoEvtSource.
        /// </summary>
        private RuleValidationResult RuleIsOk()
        {
            if(this.existingRuleNames.Contains(this.textBoxRuleName.Text.Trim()))
                return RuleValidationResult.NameExists;
            if (this.ContainsBrokenChars(this.textBoxRuleName.Text.Trim()))
                return RuleValidationResult.NameContainsBrokenChars;
            // True here means the source failed the allowed-character pattern.
            if (this.IsSourceRegisterable(this.textBoxEvtSource.Text.Trim()))
                return RuleValidationResult.EvtSourceContainsBrokenChars;
            if (string.IsNullOrEmpty(this.textBoxRuleName.Text.Trim()) ||
                string.IsNullOrEmpty(this.textBoxRegExp.Text.Trim()))
            {
                return RuleValidationResult.NoRequiredData;
            }
            if (string.IsNullOrEmpty(this.textBoxEvtSource.Text.Trim()) ||
                string.IsNullOrEmpty(this.textBoxEvtSource.Text.Trim()))
            {
                return RuleValidationResult.NoEvtSource;
            }

            return RuleValidationResult.OK;
        }

        /// <summary>
        /// Returns true at the first forbidden character found, e.g. "Disk:C" stops at ":".
        /// </summary>
        private bool ContainsBrokenChars(string str)
        {
            string[] brokenChars = new string[]
                                       {
                                            @"<", @">", @"/", @":", @"\", @"?", @"*", @"""", @"|"
                                       };

            foreach (string ch in brokenChars)
                if (str.Contains(ch))
                    return true;

            return false;
        }

        /// <summary>
        /// Returns true when the name does not match the pattern; an empty string matches because
        /// of the trailing *, so it returns false.
        /// </summary>
        private bool IsSourceRegisterable(string srcName)
        {
            Regex reg = new Regex(@"^[a-zA-Z0-9\s,.-_]*$");

            return(!reg.IsMatch(srcName));
        }

        /// <summary>
        /// Maps a level to its display string; GetEventLogEntryEnum is its inverse, and any value
        /// without a case throws ArgumentException.
        /// </summary>
        private string GetEventLogEntryName(EventLogEntryType evType)
        {
            switch (evType)
            {
                    case EventLogEntryType.Error:
                        return EllaVanMessages.MsgEventLogEntryType_Error;
                    case EventLogEntryType.FailureAudit:
                        return EllaVanMessages.MsgEventLogEntryType_FailureAudit;
                    case EventLogEntryType.Information:
                        return EllaVanMessages.MsgEventLogEntryType_Information;
                    case EventLogEntryType.SuccessAudit:
                        return EllaVanMessages.MsgEventLogEntryType_SuccessAudit;
                    case EventLogEntryType.Warning:
                        return EllaVanMessages.MsgEventLogEntryType_Warning;
                    default:
                        throw new ArgumentException();
            }
        }

        /// <summary>
        /// The string case labels compile only because these messages are constants; text equal to
        /// none of them throws ArgumentException.
        /// </summary>
        private EventLogEntryType GetEventLogEntryEnum(string evType)
        {
            switch (evType)
            {
                    case EllaVanMessages.MsgEventLogEntryType_Error:
                        return EventLogEntryType.Error;
                    case EllaVanMessages.MsgEventLogEntryType_FailureAudit:
                        return EventLogEntryType.FailureAudit;
                    case EllaVanMessages.MsgEventLogEntryType_Information:
                        return EventLogEntryType.Information;
                    case EllaVanMessages.MsgEventLogEntryType_SuccessAudit:
                        return EventLogEntryType.SuccessAudit;
                    case EllaVanMessages.MsgEventLogEntryType_Warning:
                        return EventLogEntryType.Warning;
                    default:
                        throw new ArgumentException();
            }
        }

        /// <summary>
        /// Text boxes become read-only rather than disabled, while the numeric box and level list
        /// are disabled outright.
        /// </summary>
        private void EnableControls(bool state)
        {
            this.textBoxDescription.ReadOnly =
                this.textBoxRegExp.ReadOnly = 
                    this.textBoxEvtSource.ReadOnly =
                        this.textBoxRuleName.ReadOnly =
                            this.textBoxUserName.ReadOnly = !state;
            this.numEventID.Enabled = this.comboBoxEvtLevel.Enabled = state;
        }

        private void cbxEnabled_CheckedChanged(object sender, EventArgs e)
        {
            this.EnableControls(cbxEnabled.Checked);
        }

        protected override void Dispose(bool disposing)
        {
            // Skips disposal when no container was ever assigned.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(SyslogRuleEditor));
            this.labelRegExpInfo = new System.Windows.Forms.Label();
            this.cbxEnabled = new System.Windows.Forms.CheckBox();
            this.labelEvtID = new System.Windows.Forms.Label();
            this.numEventID = new System.Windows.Forms.NumericUpDown();
            this.labelEvtLevel = new System.Windows.Forms.Label();
            this.comboBoxEvtLevel = new System.Windows.Forms.ComboBox();
            this.labelEvtSource = new System.Windows.Forms.Label();
            this.textBoxEvtSource = new System.Windows.Forms.TextBox();
            this.labelRegExp = new System.Windows.Forms.Label();
            this.textBoxRegExp = new System.Windows.Forms.TextBox();
            this.labelRuleName = new System.Windows.Forms.Label();
            this.textBoxRuleName = new System.Windows.Forms.TextBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.labelDescription = new System.Windows.Forms.Label();
            this.textBoxDescription = new System.Windows.Forms.TextBox();
            this.labelUserName = new System.Windows.Forms.Label();
            this.textBoxUserName = new System.Windows.Forms.TextBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.numEventID)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // labelRegExpInfo
            // 
            this.labelRegExpInfo.Location = new System.Drawing.Point(49, 218);
            this.labelRegExpInfo.Name = "labelRegExpInfo";
            this.labelRegExpInfo.Size = new System.Drawing.Size(380, 29);
            this.labelRegExpInfo.TabIndex = 21;
            this.labelRegExpInfo.Text = "labelRuleName";
            // 
            // cbxEnabled
            // 
            this.cbxEnabled.AutoSize = true;
            this.cbxEnabled.Location = new System.Drawing.Point(10, 7);
            this.cbxEnabled.Name = "cbxEnabled";
            this.cbxEnabled.Size = new System.Drawing.Size(98, 17);
            this.cbxEnabled.TabIndex = 1;
            this.cbxEnabled.Text = "labelEnableRule";
            this.cbxEnabled.UseVisualStyleBackColor = true;
            this.cbxEnabled.CheckedChanged += new System.EventHandler(this.cbxEnabled_CheckedChanged);
            // 
            // labelEvtID
            // 
            this.labelEvtID.AutoSize = true;
            this.labelEvtID.Location = new System.Drawing.Point(28, 327);
            this.labelEvtID.Name = "labelEvtID";
            this.labelEvtID.Size = new System.Drawing.Size(52, 13);
            this.labelEvtID.TabIndex = 24;
            this.labelEvtID.Text = "labelEvtID";
            // 
            // numEventID
            // 
            this.numEventID.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.numEventID.Location = new System.Drawing.Point(95, 325);
            this.numEventID.Maximum = new decimal(new int[] {
            10000000,
            0,
            0,
            0});
            this.numEventID.Name = "numEventID";
            this.numEventID.Size = new System.Drawing.Size(100, 20);
            this.numEventID.TabIndex = 7;
            // 
            // labelEvtLevel
            // 
            this.labelEvtLevel.AutoSize = true;
            this.labelEvtLevel.Location = new System.Drawing.Point(28, 360);
            this.labelEvtLevel.Name = "labelEvtLevel";
            this.labelEvtLevel.Size = new System.Drawing.Size(63, 13);
            this.labelEvtLevel.TabIndex = 28;
            this.labelEvtLevel.Text = "labelEvtType";
            // 
            // comboBoxEvtLevel
            // 
            this.comboBoxEvtLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxEvtLevel.FormattingEnabled = true;
            this.comboBoxEvtLevel.Location = new System.Drawing.Point(95, 357);
            this.comboBoxEvtLevel.Name = "comboBoxEvtLevel";
            this.comboBoxEvtLevel.Size = new System.Drawing.Size(100, 21);
            this.comboBoxEvtLevel.TabIndex = 8;
            // 
            // labelEvtSource
            // 
            this.labelEvtSource.AutoSize = true;
            this.labelEvtSource.Location = new System.Drawing.Point(25, 264);
            this.labelEvtSource.Name = "labelEvtSource";
            this.labelEvtSource.Size = new System.Drawing.Size(44, 13);
            this.labelEvtSource.TabIndex = 22;
            this.labelEvtSource.Text = "labelSource";
            // 
            // textBoxEvtSource
            // 
            this.textBoxEvtSource.Location = new System.Drawing.Point(94, 264);
            this.textBoxEvtSource.Name = "textBoxEvtSource";
            this.textBoxEvtSource.Size = new System.Drawing.Size(335, 20);
            this.textBoxEvtSource.TabIndex = 5;
            // 
            // labelRegExp
            // 
            this.labelRegExp.Location = new System.Drawing.Point(27, 137);
            this.labelRegExp.Name = "labelRegExp";
            this.labelRegExp.Size = new System.Drawing.Size(252, 13);
            this.labelRegExp.TabIndex = 26;
            this.labelRegExp.Text = "labelRegExp";
            // 
            // textBoxRegExp
            // 
            this.textBoxRegExp.Location = new System.Drawing.Point(31, 153);
            this.textBoxRegExp.Multiline = true;
            this.textBoxRegExp.Name = "textBoxRegExp";
            this.textBoxRegExp.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxRegExp.Size = new System.Drawing.Size(398, 53);
            this.textBoxRegExp.TabIndex = 4;
            // 
            // labelRuleName
            // 
            this.labelRuleName.AutoSize = true;
            this.labelRuleName.Location = new System.Drawing.Point(28, 31);
            this.labelRuleName.Name = "labelRuleName";
            this.labelRuleName.Size = new System.Drawing.Size(61, 13);
            this.labelRuleName.TabIndex = 17;
            this.labelRuleName.Text = "labelName";
            // 
            // textBoxRuleName
            // 
            this.textBoxRuleName.Location = new System.Drawing.Point(95, 31);
            this.textBoxRuleName.Name = "textBoxRuleName";
            this.textBoxRuleName.Size = new System.Drawing.Size(334, 20);
            this.textBoxRuleName.TabIndex = 2;
            // 
            // labelDescription
            // 
            this.labelDescription.AutoSize = true;
            this.labelDescription.Location = new System.Drawing.Point(28, 58);
            this.labelDescription.Name = "labelDescription";
            this.labelDescription.Size = new System.Drawing.Size(63, 13);
            this.labelDescription.TabIndex = 19;
            this.labelDescription.Text = "labelRegExp";
            // 
            // textBoxDescription
            // 
            this.textBoxDescription.Location = new System.Drawing.Point(31, 74);
            this.textBoxDescription.Multiline = true;
            this.textBoxDescription.Name = "textBoxDescription";
            this.textBoxDescription.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxDescription.Size = new System.Drawing.Size(398, 53);
            this.textBoxDescription.TabIndex = 3;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(354, 388);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 10;
            this.btnCancel.Text = "labelCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(273, 388);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 9;
            this.btnOK.Text = "labelOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(
                delegate(object sender, EventArgs e)
                    {
                        if (!this.isViewing)
                        {
                            switch (this.RuleIsOk())
                            {
                                    case RuleValidationResult.OK:
                                        this.rinfo.Enabled = this.cbxEnabled.Checked;
                                        this.rinfo.ORule.Description = this.textBoxDescription.Text;
                                        this.rinfo.ORule.EventLevel =
                                            GetEventLogEntryEnum(this.comboBoxEvtLevel.SelectedItem.ToString());
                                        this.rinfo.ORule.EventID = (int) this.numEventID.Value;
                                        this.rinfo.ORule.EventSource = this.textBoxEvtSource.Text;
                                        this.rinfo.ORule.Name = this.textBoxRuleName.Text.Trim();
                                        this.rinfo.ORule.RegExp = this.textBoxRegExp.Text;
                                        this.rinfo.ORule.RuleID = (int) this.numEventID.Value;
                                        this.rinfo.ORule.UserName = this.textBoxUserName.Text.Trim();

                                        this.DialogResult = DialogResult.OK;
                                        this.Close();
                                        break;
                                    case RuleValidationResult.NameExists:
                                        MessageBox.Show(ResourceStrings.GetStringResource15(),
                                            ResourceStrings.GetStringResource12(),
                                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        this.textBoxRuleName.Focus();
                                        break;
                                    case RuleValidationResult.NoRequiredData:
                                        MessageBox.Show(
                                            ResourceStrings.GetStringResource14(),
                                            ResourceStrings.GetStringResource12(),
                                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        this.textBoxRuleName.Focus();
                                        break;
                                    case RuleValidationResult.NameContainsBrokenChars:
                                        MessageBox.Show(
                                            ResourceStrings.GetStringResource10(),
                                            ResourceStrings.GetStringResource12(),
                                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        this.textBoxRuleName.Focus();
                                        break;
                                    case RuleValidationResult.EvtSourceContainsBrokenChars:
                                        MessageBox.Show(
                                            ResourceStrings.GetStringResource11(),
                                            ResourceStrings.GetStringResource12(),
                                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        this.textBoxEvtSource.Focus();
                                        break;
                                    case RuleValidationResult.NoEvtSource:
                                        MessageBox.Show(
                                            ResourceStrings.GetStringResource07(),
                                            ResourceStrings.GetStringResource12(),
                                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        this.textBoxEvtSource.Focus();
                                        break;
                            }
                        }
                        else
                        {
                            this.DialogResult = DialogResult.OK;
                            this.Close();
                        }
                        return ;
                    });
            // 
            // labelUserName
            // 
            this.labelUserName.AutoSize = true;
            this.labelUserName.Location = new System.Drawing.Point(25, 296);
            this.labelUserName.Name = "labelUserName";
            this.labelUserName.Size = new System.Drawing.Size(61, 13);
            this.labelUserName.TabIndex = 29;
            this.labelUserName.Text = "labelSource";
            // 
            // textBoxUserName
            // 
            this.textBoxUserName.Location = new System.Drawing.Point(94, 293);
            this.textBoxUserName.Name = "textBoxUserName";
            this.textBoxUserName.Size = new System.Drawing.Size(335, 20);
            this.textBoxUserName.TabIndex = 6;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ResourceStrings.GetBitmapResource01();
            this.pictureBox1.InitialImage = null;
            this.pictureBox1.Location = new System.Drawing.Point(31, 218);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(16, 16);
            this.pictureBox1.TabIndex = 157;
            this.pictureBox1.TabStop = false;
            // 
            // SyslogRuleEditor
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(441, 423);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.textBoxUserName);
            this.Controls.Add(this.labelUserName);
            this.Controls.Add(this.labelRegExpInfo);
            this.Controls.Add(this.cbxEnabled);
            this.Controls.Add(this.labelEvtID);
            this.Controls.Add(this.numEventID);
            this.Controls.Add(this.labelEvtLevel);
            this.Controls.Add(this.comboBoxEvtLevel);
            this.Controls.Add(this.labelEvtSource);
            this.Controls.Add(this.textBoxEvtSource);
            this.Controls.Add(this.labelRegExp);
            this.Controls.Add(this.textBoxRegExp);
            this.Controls.Add(this.labelRuleName);
            this.Controls.Add(this.textBoxRuleName);
            this.Controls.Add(this.labelDescription);
            this.Controls.Add(this.textBoxDescription);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SyslogRuleEditor";
            this.Text = "labelEditRule";
            this.KeyDown += new KeyEventHandler(
                delegate(object sender, KeyEventArgs e)
                    {
                        if(e.KeyCode == Keys.Escape)
                            Close();
                    });
            ((System.ComponentModel.ISupportInitialize)(this.numEventID)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Label labelDescription;
        private System.Windows.Forms.CheckBox cbxEnabled;
        private System.Windows.Forms.Label labelEvtID;
        private System.Windows.Forms.NumericUpDown numEventID;
        private System.Windows.Forms.Label labelEvtLevel;
        private System.Windows.Forms.ComboBox comboBoxEvtLevel;
        private System.Windows.Forms.Label labelEvtSource;
        private System.Windows.Forms.TextBox textBoxEvtSource;
        private System.Windows.Forms.Label labelRegExp;
        private System.Windows.Forms.TextBox textBoxRegExp;
        private System.Windows.Forms.Label labelRuleName;
        private System.Windows.Forms.TextBox textBoxDescription;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label labelRegExpInfo;
        private System.Windows.Forms.TextBox textBoxRuleName;
        private Label labelUserName;
        private TextBox textBoxUserName;
        /// <summary>
        /// 16×16 image placed just left of labelRegExpInfo.
        /// </summary>
        private PictureBox pictureBox1;
    }
}
