/*
 * Runs the first page of the platform wizard, where the user sets a syslog platform's name,
 * description and ID and chooses whether to start from an existing platform's rules. The
 * constructor fills the combo box from the shared list of available platforms and builds a sorted
 * ID list, which GetFreeId uses to suggest an unused ID. OnNext validates the input, stores a new
 * platform object in the shared WizardSharedData, and rebuilds the shared rule list by copying
 * rules from the chosen source platform or from the edited platform. It skips that rebuild when a
 * later page has already changed the rules. When isEditable is false the page works in copy mode:
 * the source platform is preselected, and a new name and ID are derived for the copy.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;

using System.Windows.Forms;

using EllaVanLib.WizardFramework;

using SyslogLib;
using SyslogLib.Rules;

using CRPlatform = sessioninterfaces.ComputerCollectionTypes.Platform;

namespace EllaVan.ChangeReporterSnapIn{
	public class CreateNewPlatformWizardPage : EllaVanLib.WizardFramework.WizardPage{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label PortLabel;
		private System.Windows.Forms.TextBox Description;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox NameTextBox;
		private System.Windows.Forms.NumericUpDown PlatformIDNumeric;
		private System.Windows.Forms.RadioButton EditRulesRadioButton;
		private System.Windows.Forms.RadioButton PlatformExistingNewRadioButton;
	    private System.Windows.Forms.ComboBox PlatformExistingChoiceComboBox;
        private System.Windows.Forms.Label label4;
        private EllaVanLib.HLine hLine1;
        private System.Windows.Forms.Label label5;
        private EllaVanLib.HLine hLine2;
        private PictureBox pictureBox1;
        private Label label6;
        /// <summary>
        /// Holds every available platform ID in ascending order, used to pick a free ID and to
        /// reject duplicates.
        /// </summary>
        private List<int> CRPlatformIDsSorted = new List<int>();
        /// <summary>
        /// Platform names in the same order as sharedData.AvailablePlatforms, not sorted, so an
        /// index found here also indexes that list in ValidatePage.
        /// </summary>
        private List<string> CRPlatformNamesSorted = new List<string>();
        private SyslogLib.WizardSharedData sharedData;
        private Options options;
        /// <summary>
        /// Records whether the "existing" radio button was checked when OnNext last ran, so that a
        /// later toggle can be detected.
        /// </summary>
        private bool EditedPlatformIdChanged;
		private bool isEditable = true;
		
		/// <summary>
		/// The order of calls matters. Controls must exist before LoadPlatformIDsNames fills them.
		/// The sorted ID list must be built before SetDefaultControllerState calls GetFreeId.
		/// LoadPlatformIDsNames also reads options.Platforms by sharedData.PlatformId before copy
		/// mode overwrites that ID.
		/// </summary>
		public CreateNewPlatformWizardPage(EllaVanLib.WizardFramework.WizardSheet wizard, Options options, SyslogLib.WizardSharedData sharedData, bool isEditable): base( wizard ){
			this.sharedData = sharedData;
            this.options = options;
			this.isEditable = isEditable;
			InitializeComponent();
            LoadPlatformIDsNames();
			if(!isEditable)
				PlatformExistingNewRadioButton.Checked = true;
			InitializeBoundwidth();
			SetDefaultControllerState();
			EditedPlatformIdChanged = PlatformExistingNewRadioButton.Checked;
		}

        public override bool OnNext(){
			if(ValidatePage()){
				CRPlatform platform = new CRPlatform();
                platform.IsSyslog = true;
				platform.ID = (int)PlatformIDNumeric.Value;
				platform.Name = NameTextBox.Text.Trim();
				platform.Description = Description.Text;
				sharedData.Platform = platform;
				
				// Switching between the two modes makes any rules chosen on later pages stale, so
				// the flag is reset and the rule list is rebuilt below.
				if(PlatformExistingNewRadioButton.Checked != EditedPlatformIdChanged){
				    sharedData.AlreadyChangedRules = false;
					EditedPlatformIdChanged = PlatformExistingNewRadioButton.Checked;
				}
				
				if (!sharedData.AlreadyChangedRules){
					sharedData.RulesInfo.Clear();
				}
				
				// In "existing" mode the source ID is found by matching the combo box text against
				// platform names. If nothing matches, tmpId stays 0, and rules are copied only if
				// options.Rules has key 0.
				if (PlatformExistingNewRadioButton.Checked && !sharedData.AlreadyChangedRules){
					int tmpId = 0;
					foreach(CRPlatform p in sharedData.AvailablePlatforms){
						if(p.Name == (string)PlatformExistingChoiceComboBox.SelectedItem){
							tmpId = p.ID;
							break;
						}
					}
					
					if (options.Rules.ContainsKey(tmpId)){
						foreach(RuleInfo rule in options.Rules[tmpId].RulesInfo){
							RuleInfo newRule = new RuleInfo();
                            newRule.ORule = new SyslogLib.Rules.Rule();
							
							newRule.Enabled					= rule.Enabled;
							newRule.Order					= rule.Order;
                            // Each copy gets a fresh GUID and the new platform's ID. Its event
                            // source is rebuilt from that ID, so a platform with ID 105 gets
                            // "SyslogMsgForPlatform105".
                            newRule.RuleGuid                = Guid.NewGuid();
							newRule.ORule.Description		= rule.ORule.Description;
							newRule.ORule.EventLevel		= rule.ORule.EventLevel;
							newRule.ORule.EventID			= rule.ORule.EventID;
                            newRule.ORule.EventSource       = "SyslogMsgForPlatform" + sharedData.Platform.ID;
							newRule.ORule.Name				= rule.ORule.Name;
							newRule.ORule.PlatformID		= sharedData.Platform.ID;
							newRule.ORule.RegExp			= rule.ORule.RegExp;
							newRule.ORule.RuleID			= rule.ORule.RuleID;
							newRule.ORule.UserName			= rule.ORule.UserName;
							
							sharedData.RulesInfo.Add(newRule);
						}
						sharedData.WriteUnknownMessages = options.Rules[tmpId].WriteUnknownMessages;
					}
				}
				else if(sharedData.PlatformId > 0
                        && !sharedData.AlreadyChangedRules
                        && options.Rules.ContainsKey(sharedData.PlatformId))
                {
					foreach (RuleInfo rule in options.Rules[sharedData.PlatformId].RulesInfo){
						RuleInfo newRule = new RuleInfo();
                        newRule.ORule = new SyslogLib.Rules.Rule();
						
						newRule.Enabled					= rule.Enabled;
						newRule.Order					= rule.Order;
                        newRule.RuleGuid                = Guid.NewGuid();
						newRule.ORule.Description		= rule.ORule.Description;
						newRule.ORule.EventLevel		= rule.ORule.EventLevel;
						newRule.ORule.EventID			= rule.ORule.EventID;
						newRule.ORule.EventSource		= rule.ORule.EventSource;
						newRule.ORule.Name				= rule.ORule.Name;
						newRule.ORule.PlatformID		= sharedData.Platform.ID;
						newRule.ORule.RegExp			= rule.ORule.RegExp;
						newRule.ORule.RuleID			= rule.ORule.RuleID;
						newRule.ORule.UserName			= rule.ORule.UserName;
						
						sharedData.RulesInfo.Add(newRule);
					}
					sharedData.WriteUnknownMessages = options.Rules[sharedData.PlatformId].WriteUnknownMessages;

					
				}
				return true;
			}
			else{
				return false;
			}
		}

		public override void OnActivated(){
			Wizard.EnableButton(NavButtonType.Next, true);
		}


		#region LocalMethods

        /// <summary>
        /// Sets up the page for one of three cases. When an existing platform is edited, the mode
        /// and ID controls are locked and its stored name and description are shown. For a new
        /// platform, "Edit" is selected. In copy mode, the name becomes the source name plus a free
        /// number, and the notice picture and label are shown.
        /// </summary>
        private void LoadPlatformIDsNames()
        {
            CRPlatform[] collection = sharedData.AvailablePlatforms.ToArray();
            if (sharedData.PlatformId >= 0 && isEditable) {
                EditRulesRadioButton.Enabled = false;
                PlatformExistingNewRadioButton.Enabled = false;
                PlatformExistingChoiceComboBox.Enabled = false;
                PlatformIDNumeric.Enabled = false;
                PlatformIDNumeric.Enabled = false;
                Headline = StringResolver.Lookup(-1384264301);
                NameTextBox.Text = options.Platforms[sharedData.PlatformId].Name;
                Description.Text = options.Platforms[sharedData.PlatformId].Description;
            }
            else
            {
                PlatformExistingChoiceComboBox.Enabled = false;
                Headline = StringResolver.Lookup(-1384264305);
                EditRulesRadioButton.Select();
                if (!isEditable) {
                    NameTextBox.Text = options.Platforms[sharedData.PlatformId].Name + StringResolver.Lookup(-1384264327) + GetFreeNameNumber(options.Platforms[sharedData.PlatformId].Name) + StringResolver.Lookup(-1384264341);
                    pictureBox1.Visible = label6.Visible = true;
                    EditRulesRadioButton.Enabled = false;
                    PlatformExistingNewRadioButton.Select();
                }
                Description.Text = ResourceStrings.GetStringResource13();
            }
            // The platform with ID 1 is never offered as a source.
            foreach (CRPlatform platform in collection) {
                if (platform.ID != 1) {
                    PlatformExistingChoiceComboBox.Items.Add(platform.Name);
                }
            }

            if (PlatformExistingChoiceComboBox.Items.Count > 0) {
                // In copy mode the source platform's own name is selected; otherwise the first
                // entry is. IndexOf returns -1 when the name is absent, which leaves nothing
                // selected.
                PlatformExistingChoiceComboBox.SelectedIndex = !isEditable ? PlatformExistingChoiceComboBox.Items.IndexOf(options.Platforms[sharedData.PlatformId].Name) : 0;
            }
        }

        /// <summary>
        /// Returns the lowest number, counting up from 1, not already used as a suffix on names
        /// that start with the given name. The text after the separator string, with trailing ')'
        /// removed, is parsed as the number, and unparsable suffixes are ignored. With suffixes 1,
        /// 2 and 4, s goes 1→2→3, then 4≠3 stops the scan, so the result is "3".
        /// </summary>
        private string GetFreeNameNumber(string name) {
            List<int> numbers = new List<int>();
            foreach(CRPlatform platform in sharedData.AvailablePlatforms){
                string str = platform.Name;
                if(str.StartsWith(name)){
                    string nums = str.Substring(str.IndexOf(StringResolver.Lookup(-1384264365)) + StringResolver.Lookup(-1384264365).Length);
                    nums = nums.TrimEnd(')');
                    int num;
                    if (int.TryParse(nums, out num)) {
                        numbers.Add(num);
                    }
                }
            }
            numbers.Sort();
            int s = 1;
            foreach (int num in numbers) {
                if (num == s) s++;
                else break;
            }
            return s.ToString();
        }

        /// <summary>
        /// CheckedChanged fires when the button becomes checked and also when it becomes unchecked.
        /// Each time, the combo box is enabled and the description shows the selected source name.
        /// </summary>
        private void PlatformExistingNewRadioButton_CheckedChanged(object sender, EventArgs e){
            PlatformExistingChoiceComboBox.Enabled = true;
            Description.Text = string.Format(ResourceStrings.GetStringResource01(), (string)PlatformExistingChoiceComboBox.SelectedItem);
		}

        private void EditRulesRadioButton_CheckedChanged(object sender, EventArgs e){
            PlatformExistingChoiceComboBox.Enabled = false;
            Description.Text = ResourceStrings.GetStringResource13();
        }


        private void InitializeBoundwidth()
        {
            CRPlatformNamesSorted.Clear();
            CRPlatformIDsSorted.Clear();
			foreach (CRPlatform p in sharedData.AvailablePlatforms){
                CRPlatformIDsSorted.Add(p.ID);
                CRPlatformNamesSorted.Add(p.Name);
            }

            CRPlatformIDsSorted.Sort();
        }

		/// <summary>
		/// A new platform (negative ID) and a copy both get the lowest free ID; an edited platform
		/// keeps its own ID. In copy mode the new ID is written back to sharedData.PlatformId, so
		/// later validation and the finish page treat it as this platform's ID.
		/// </summary>
		private void SetDefaultControllerState(){
            if (sharedData.PlatformId < 0)
            {
                PlatformIDNumeric.Value = GetFreeId();
            }
			else if (isEditable) {
				PlatformIDNumeric.Value = sharedData.PlatformId;
            }
            else
            {
                PlatformIDNumeric.Value = GetFreeId();
            }
            if (!isEditable)
            {
                sharedData.PlatformId = (int)PlatformIDNumeric.Value;
            }
        }

        /// <summary>
        /// Counts up from the control's Minimum, 100, past IDs already taken. With IDs 100, 101 and
        /// 103 in use, the result is 102.
        /// </summary>
        private int GetFreeId()
        {
            CRPlatformIDsSorted.Sort();
            int result = (int)PlatformIDNumeric.Minimum;
            while (CRPlatformIDsSorted.Contains(result) && result <= (int)PlatformIDNumeric.Maximum){
				++result;
			}
			return result;
		}

		/// <summary>
		/// Shows an error box and returns false for an empty name. It does the same when the
		/// trimmed, case-insensitive name matches a platform whose ID differs from
		/// sharedData.PlatformId, so an edited platform may keep its own name. The third check uses
		/// FindIndex on the sorted ID list; it fails when that index is positive and the ID found
		/// is not sharedData.PlatformId.
		/// </summary>
		private bool ValidatePage(){
			bool bRet = true;
			
			if (string.IsNullOrEmpty(NameTextBox.Text)){
                MessageBox.Show( ResourceStrings.GetStringResource06(), ResourceStrings.GetStringResource12(), MessageBoxButtons.OK, MessageBoxIcon.Error );
				bRet = false;
			}
			else if(CRPlatformNamesSorted.FindIndex(delegate(string p) { return p.Trim().ToUpper() == NameTextBox.Text.Trim().ToUpper(); }) >= 0
					&& sharedData.AvailablePlatforms.ToArray()[CRPlatformNamesSorted.FindIndex(delegate(string p) { return p.Trim().ToUpper() == NameTextBox.Text.Trim().ToUpper(); })].ID != sharedData.PlatformId)
			{
				MessageBox.Show( ResourceStrings.GetStringResource05(), ResourceStrings.GetStringResource12(), MessageBoxButtons.OK, MessageBoxIcon.Error );
				bRet = false;
            }
            else if (CRPlatformIDsSorted.FindIndex(delegate(int p) { return p == (int)PlatformIDNumeric.Value; }) > 0
                && CRPlatformIDsSorted[CRPlatformIDsSorted.FindIndex(delegate(int p) { return p == (int)PlatformIDNumeric.Value; })] != sharedData.PlatformId){
                MessageBox.Show( ResourceStrings.GetStringResource04(), ResourceStrings.GetStringResource12(), MessageBoxButtons.OK, MessageBoxIcon.Error );
				bRet = false;
			}
			return bRet;
		}

        /// <summary>
        /// Choosing another source in "existing" mode resets AlreadyChangedRules, so the next
        /// OnNext copies that source's rules again. In copy mode the suggested name also follows
        /// the new source.
        /// </summary>
        private void PlatformExistingChoiceComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (PlatformExistingNewRadioButton.Checked)
            {
                Description.Text = string.Format(ResourceStrings.GetStringResource01(), (string)PlatformExistingChoiceComboBox.SelectedItem);
                sharedData.AlreadyChangedRules = false;
                if (!isEditable)
                {
                    NameTextBox.Text = (string)PlatformExistingChoiceComboBox.SelectedItem + StringResolver.Lookup(-1384264327) + GetFreeNameNumber((string)PlatformExistingChoiceComboBox.SelectedItem) + StringResolver.Lookup(-1384264341);
                }
            }
        }

        
        protected override void Dispose( bool disposing ){
			if( disposing && components != null){
				components.Dispose();
			}
			base.Dispose( disposing );
        }

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.PortLabel = new System.Windows.Forms.Label();
            this.Description = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.NameTextBox = new System.Windows.Forms.TextBox();
            this.PlatformIDNumeric = new System.Windows.Forms.NumericUpDown();
            this.EditRulesRadioButton = new System.Windows.Forms.RadioButton();
            this.PlatformExistingNewRadioButton = new System.Windows.Forms.RadioButton();
            this.PlatformExistingChoiceComboBox = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.hLine1 = new EllaVanLib.HLine();
            this.label5 = new System.Windows.Forms.Label();
            this.hLine2 = new EllaVanLib.HLine();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label6 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.PlatformIDNumeric)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // PortLabel
            // 
            this.PortLabel.AutoSize = true;
            this.PortLabel.Location = new System.Drawing.Point(19, 186);
            this.PortLabel.Name = "PortLabel";
            this.PortLabel.Size = new System.Drawing.Size(63, 13);
            this.PortLabel.TabIndex = 140;
            this.PortLabel.Text = "Description";
            // 
            // Description
            // 
            this.Description.Location = new System.Drawing.Point(22, 202);
            this.Description.Multiline = true;
            this.Description.Name = "Description";
            this.Description.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.Description.Size = new System.Drawing.Size(498, 123);
            this.Description.TabIndex = 5;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(19, 138);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(38, 13);
            this.label1.TabIndex = 137;
            this.label1.Text = "Name";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(19, 333);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(62, 13);
            this.label2.TabIndex = 138;
            this.label2.Text = "Platform ID";
            // 
            // NameTextBox
            // 
            this.NameTextBox.Location = new System.Drawing.Point(22, 154);
            this.NameTextBox.Name = "Name";
            this.NameTextBox.Size = new System.Drawing.Size(498, 20);
            this.NameTextBox.TabIndex = 4;
            this.NameTextBox.Text = "Syslog Messages";
            // 
            // PlatformIDNumeric
            // 
            this.PlatformIDNumeric.Enabled = false;
            this.PlatformIDNumeric.Location = new System.Drawing.Point(88, 331);
            this.PlatformIDNumeric.Maximum = new decimal(new int[] {
            65536,
            0,
            0,
            0});
            this.PlatformIDNumeric.Minimum = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.PlatformIDNumeric.Name = "PlatformIDNumeric";
            this.PlatformIDNumeric.Size = new System.Drawing.Size(58, 20);
            this.PlatformIDNumeric.TabIndex = 6;
            this.PlatformIDNumeric.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            // 
            // EditRulesRadioButton
            // 
            this.EditRulesRadioButton.AutoSize = true;
            this.EditRulesRadioButton.Location = new System.Drawing.Point(22, 55);
            this.EditRulesRadioButton.Name = "EditRulesRadioButton";
            this.EditRulesRadioButton.Size = new System.Drawing.Size(47, 17);
            this.EditRulesRadioButton.TabIndex = 1;
            this.EditRulesRadioButton.TabStop = true;
            this.EditRulesRadioButton.Text = "Edit";
            this.EditRulesRadioButton.UseVisualStyleBackColor = true;
            this.EditRulesRadioButton.CheckedChanged += new System.EventHandler(this.EditRulesRadioButton_CheckedChanged);
            // 
            // PlatformExistingNewRadioButton
            // 
            this.PlatformExistingNewRadioButton.AutoSize = true;
            this.PlatformExistingNewRadioButton.Location = new System.Drawing.Point(22, 78);
            this.PlatformExistingNewRadioButton.Name = "PlatformExistingNewRadioButton";
            this.PlatformExistingNewRadioButton.Size = new System.Drawing.Size(49, 17);
            this.PlatformExistingNewRadioButton.TabIndex = 2;
            this.PlatformExistingNewRadioButton.TabStop = true;
            this.PlatformExistingNewRadioButton.Text = "New";
            this.PlatformExistingNewRadioButton.UseVisualStyleBackColor = true;
            this.PlatformExistingNewRadioButton.CheckedChanged += new System.EventHandler(this.PlatformExistingNewRadioButton_CheckedChanged);
            // 
            // PlatformExistingChoiceComboBox
            // 
            this.PlatformExistingChoiceComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.PlatformExistingChoiceComboBox.FormattingEnabled = true;
            this.PlatformExistingChoiceComboBox.Location = new System.Drawing.Point(73, 77);
            this.PlatformExistingChoiceComboBox.Name = "PlatformExistingChoiceComboBox";
            this.PlatformExistingChoiceComboBox.Size = new System.Drawing.Size(447, 21);
            this.PlatformExistingChoiceComboBox.TabIndex = 3;
            this.PlatformExistingChoiceComboBox.SelectedIndexChanged += new System.EventHandler(this.PlatformExistingChoiceComboBox_SelectedIndexChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(3, 30);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(75, 13);
            this.label4.TabIndex = 144;
            this.label4.Text = "Create Platform";
            // 
            // hLine1
            // 
            this.hLine1.Location = new System.Drawing.Point(80, 37);
            this.hLine1.Name = "hLine1";
            this.hLine1.Size = new System.Drawing.Size(432, 2);
            this.hLine1.TabIndex = 145;
            this.hLine1.TabStop = false;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(7, 114);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(98, 13);
            this.label5.TabIndex = 146;
            this.label5.Text = "Platform Info";
            // 
            // hLine2
            // 
            this.hLine2.Location = new System.Drawing.Point(105, 121);
            this.hLine2.Name = "hLine2";
            this.hLine2.Size = new System.Drawing.Size(410, 2);
            this.hLine2.TabIndex = 147;
            this.hLine2.TabStop = false;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(ResourceStrings.GetBitmapResource01()));
            this.pictureBox1.InitialImage = null;
            this.pictureBox1.Location = new System.Drawing.Point(6, 5);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(16, 16);
            this.pictureBox1.TabIndex = 158;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Visible = false;
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(24, 2);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(467, 26);
            this.label6.TabIndex = 159;
            this.label6.Text = StringResolver.Lookup(-1384266814);
            this.label6.Visible = false;
            // 
            // CreateNewPlatformWizardPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label6);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.hLine2);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.hLine1);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.EditRulesRadioButton);
            this.Controls.Add(this.PlatformExistingNewRadioButton);
            this.Controls.Add(this.PlatformExistingChoiceComboBox);
            this.Controls.Add(this.PortLabel);
            this.Controls.Add(this.Description);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.NameTextBox);
            this.Controls.Add(this.PlatformIDNumeric);
            this.Name = "CreateNewPlatformWizardPage";
            this.Size = new System.Drawing.Size(520, 354);
            ((System.ComponentModel.ISupportInitialize)(this.PlatformIDNumeric)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
		#endregion
	}
}
