/*
 * Provides the wizard's last page: it lists the collected platform and rules, and on Finish writes
 * them into Options. A new platform or a copy is added with all its rules. For an edited platform,
 * the stored name and description are updated, and its old rules are swapped for the shared list.
 * Both paths then apply the WriteUnknownMessages setting and save both the platform list and the
 * options.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Text;

using System.Windows.Forms;


using EllaVanLib.WizardFramework;

using SyslogLib;
using SyslogLib.Rules;

using CRPlatform = sessioninterfaces.ComputerCollectionTypes.Platform;


namespace EllaVan.ChangeReporterSnapIn{
	public class FinishNewPlatformWizardPage : EllaVanLib.WizardFramework.WizardPage{
		private System.ComponentModel.IContainer components;
        private Label label2;
        private TextBox CreatePlatformInfoTextBox;
        private Label label1;
        private SyslogLib.WizardSharedData sharedData;
	    private Options options;
        private bool isEditable = true;
		
		
		public FinishNewPlatformWizardPage(EllaVanLib.WizardFramework.WizardSheet wizard, Options options, SyslogLib.WizardSharedData sharedData, bool isEditable): base(wizard){
			Headline = StringResolver.Lookup(-1384265090);
            this.sharedData = sharedData;
		    this.options = options;
		    this.isEditable = isEditable;
			InitializeComponent();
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
            this.label2 = new System.Windows.Forms.Label();
            this.CreatePlatformInfoTextBox = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 329);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(161, 13);
            this.label2.TabIndex = 8;
            this.label2.Text = "Press \"Finish\" to create platform";
            // 
            // CreatePlatformInfoTextBox
            // 
            this.CreatePlatformInfoTextBox.Location = new System.Drawing.Point(6, 29);
            this.CreatePlatformInfoTextBox.Multiline = true;
            this.CreatePlatformInfoTextBox.Name = "CreatePlatformInfoTextBox";
            this.CreatePlatformInfoTextBox.ReadOnly = true;
            this.CreatePlatformInfoTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.CreatePlatformInfoTextBox.Size = new System.Drawing.Size(510, 288);
            this.CreatePlatformInfoTextBox.TabIndex = 10;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 7);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(42, 13);
            this.label1.TabIndex = 9;
            this.label1.Text = "Info:";
            // 
            // FinishNewPlatformWizardPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.CreatePlatformInfoTextBox);
            this.Controls.Add(this.label1);
            this.Name = "FinishNewPlatformWizardPage";
            this.Size = new System.Drawing.Size(520, 354);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
        #endregion

        public override bool OnFinish(){
            // A negative ID means a new platform, and isEditable false means a copy; both are
            // added rather than updated.
            if (sharedData.PlatformId < 0 || !isEditable) {
                options.Platforms.Add(sharedData.Platform);

                string source = String.Empty;
                if (sharedData.RulesInfo.Count > 0)
                {
                    // Every rule takes the event source of the last rule in the list. With no
                    // rules, source stays empty and the loop does nothing.
                    source = sharedData.RulesInfo[sharedData.RulesInfo.Count - 1].ORule.EventSource;
                }
                
                foreach(RuleInfo rule in sharedData.RulesInfo){
                    rule.ORule.EventSource = source;
                    options.RManager.Add(rule);
                }
                // Without rules, an empty rule entry is still stored under the platform's ID, so
                // the platform keeps its WriteUnknownMessages setting.
                if (sharedData.RulesInfo.Count == 0) {
                    SyslogLib.Rules.RuleManager.PlatformInfo pi = new SyslogLib.Rules.RuleManager.PlatformInfo();
                    pi.RulesInfo = new List<RuleInfo>();
                    pi.WriteUnknownMessages = sharedData.WriteUnknownMessages;
                    options.Rules.Add(sharedData.Platform.ID, pi);
                }
            }
            else {
                foreach(CRPlatform p in options.Platforms){
                    if(p.ID == sharedData.Platform.ID){
                        // The platform object is removed and added again after its name and
                        // description change. This moves it to the end of AvailablePlatforms.
                        sharedData.AvailablePlatforms.Remove(p);
                        p.Name = sharedData.Platform.Name;
                        p.Description = sharedData.Platform.Description;
                        sharedData.AvailablePlatforms.Add(p);
                    }
                }
                if (options.Rules.ContainsKey(sharedData.Platform.ID)) {
                    // The rules are copied into a separate list first, so the removal loop does
                    // not enumerate the collection that RManager.Remove works on.
                    List<RuleInfo> list = new List<RuleInfo>();
                    foreach (RuleInfo ri in options.Rules[sharedData.Platform.ID].RulesInfo) {
                        list.Add(ri);
                    }
                    foreach (RuleInfo ri in list) {
                        options.RManager.Remove(ri);
                    }
                    options.Save();
                }
                // The shared list, built from copies on the first page and changed on later ones,
                // takes the place of the removed rules.
                foreach (RuleInfo ri in sharedData.RulesInfo) {
                    options.RManager.Add(ri);
                }
            }
            if (options.Rules.ContainsKey(sharedData.Platform.ID)) {
                options.Rules[sharedData.Platform.ID].WriteUnknownMessages = sharedData.WriteUnknownMessages;
            }
            options.Platforms.Save();
            options.Save();
            return true;
        }

        public override void OnActivated()
        {
            // The summary is rebuilt on each activation, so changes made after going Back appear
            // here.
            Wizard.EnableButton(NavButtonType.Back, true);
            Wizard.EnableButton(NavButtonType.Finish, true);
            FillInfoTextBox();
        }

        private void FillInfoTextBox()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("Platform: " + sharedData.Platform.Name + Environment.NewLine);
            sb.Append("Description: " + sharedData.Platform.Description + Environment.NewLine + Environment.NewLine);
            int cur = 0;
            foreach (RuleInfo ei in sharedData.RulesInfo)
            {
                // cur is increased after use, so numbering starts at Rule[0].
                sb.Append("Rule[" + cur++ + "], RuleName:" + ei.ORule.Name + Environment.NewLine);
            }
            CreatePlatformInfoTextBox.Text = sb.ToString();
        }
	}
}
