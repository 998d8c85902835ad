using System;
using System.Collections.Generic;
using System.Windows.Forms;
using EllaVan.ChangeReporterProviderInterfaces;
using sessioninterfaces;

namespace EllaVan.ChangeReporterRealTime.Wizard {    
    public class RuleNameWizardPage<FilterType, AlertTemplateType> : EllaVanLib.WizardFramework.WizardPage
        where FilterType : IFilter
        where AlertTemplateType : ICustomAlertTemplate {
       private EllaVanLib.WizardFramework.WizardSheet m_wizard;
       private Rule<FilterType, AlertTemplateType> m_rule;
       private System.Windows.Forms.IButtonControl m_defaultButton;
       private List<string> m_existingNames;
       private System.ComponentModel.IContainer components;
       private System.Windows.Forms.PictureBox summaryImage;
       private System.Windows.Forms.Label label1;
       private System.Windows.Forms.TextBox ruleNameTextBox;
       private System.Windows.Forms.Label label2;
       private System.Windows.Forms.TextBox ruleCommentTextBox;
       private System.Windows.Forms.CheckBox ruleEnabledCheckBox;
       
       public RuleNameWizardPage(EllaVanLib.WizardFramework.WizardSheet wizard, Rule<FilterType, AlertTemplateType> rule, List<string> existingNames) : base(wizard) {
           m_existingNames = existingNames;
           m_wizard = wizard;
           m_rule = rule;
          InitializeComponent();
          summaryImage.Image = Resources2.GetBitmap07();

          EllaVan.ChangeReporterConfigurator.ProviderReference providerRefernce = ((NewRuleWizard<FilterType, AlertTemplateType>)Wizard).ProviderReference;
          string ruleName = NameConvertor.FormatName(providerRefernce.SupportedInterface<IChangeReporterRealTime>().AlertName, NameFormat.Plain);
          Headline = string.Format(Resources2.GetText52(), ruleName);
          ApplyLocalization();
       }
       
       private void ApplyLocalization() {
            ruleEnabledCheckBox.Text = Resources2.GetText42();
            label1.Text = Resources2.GetText43();
            label2.Text = Resources2.GetText41();                    
       }

       public override void OnActivated() {
         Wizard.EnableButton( EllaVanLib.WizardFramework.NavButtonType.Next, !IsMissedInput );
         ruleNameTextBox.Text = m_rule.Name;
         ruleEnabledCheckBox.Checked = m_rule.Enabled;
         ruleCommentTextBox.Text = m_rule.Description;
         ruleNameTextBox.Focus();
      }

       private List<string> GetLoweCaseNames() {
           List<string> result = new List<string>();
           if (m_existingNames != null)
               foreach (string name in m_existingNames)
                   result.Add(name.ToLower());
           return result;
       }

       public override bool OnNext() {            
            this.ruleNameTextBox.Text = this.ruleNameTextBox.Text.Trim();            
            List<string> tempList = GetLoweCaseNames();
            string tmpText = this.ruleNameTextBox.Text.ToLower();
            if (m_existingNames != null && tempList.Contains(tmpText)) {
               MessageBox.Show(
                   String.Format(Resources2.GetText56(), sessioninterfaces.NameConvertor.FormatName(((NewRuleWizard<FilterType, AlertTemplateType>)this.Wizard).ProviderReference.SupportedInterface<IChangeReporterRealTime>().AlertName, NameFormat.Plain)), sessioninterfaces.ResourcesEx.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
               return false;
            }
            InitializeRule();
            return true;
       }

       private void InitializeRule() {
            m_rule.Name = ruleNameTextBox.Text;
            m_rule.Description = ruleCommentTextBox.Text;
            m_rule.Enabled = ruleEnabledCheckBox.Checked;
       }
       #region Component Designer generated code
       
       private void On_ruleTextBox_TextChanged(object sender, System.EventArgs e) {
           Wizard.EnableButton( EllaVanLib.WizardFramework.NavButtonType.Next, !IsMissedInput );
       }
       
       private bool IsMissedInput {
           get {
               string text = ruleNameTextBox.Text;
               text = text.Trim();
               return text.Length == 0;
           }
       }
       
       private void On_ruleCommentTextBox_Enter(object sender, System.EventArgs e) {
            m_defaultButton = m_wizard.AcceptButton;
            m_wizard.AcceptButton = null;
       }
       
       /// <summary>
       /// Clean up any resources being used.
       /// </summary>
       protected override void Dispose(bool disposing) {
          if( disposing && components != null )
             components.Dispose();
          base.Dispose( disposing );
       }


        #region Component Designer generated code
        /// <summary>
       /// Required method for Designer support - do not modify
       /// the contents of this method with the code editor.
       /// </summary>
       private void InitializeComponent() {
            this.summaryImage = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.ruleNameTextBox = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.ruleCommentTextBox = new System.Windows.Forms.TextBox();
            this.ruleEnabledCheckBox = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.summaryImage)).BeginInit();
            this.SuspendLayout();
            // 
            // summaryImage
            // 
            this.summaryImage.Location = new System.Drawing.Point(3, 3);
            this.summaryImage.Name = "summaryImage";
            this.summaryImage.Size = new System.Drawing.Size(32, 32);
            this.summaryImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.summaryImage.TabIndex = 0;
            this.summaryImage.TabStop = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 59);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(38, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Name:";
            // 
            // ruleNameTextBox
            // 
            this.ruleNameTextBox.Location = new System.Drawing.Point(47, 56);
            this.ruleNameTextBox.MaxLength = 50;
            this.ruleNameTextBox.Name = "ruleNameTextBox";
            this.ruleNameTextBox.Size = new System.Drawing.Size(464, 20);
            this.ruleNameTextBox.TabIndex = 2;
            this.ruleNameTextBox.TextChanged += new System.EventHandler(this.On_ruleTextBox_TextChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 102);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(63, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Comment:";
            // 
            // ruleCommentTextBox
            // 
            this.ruleCommentTextBox.Location = new System.Drawing.Point(6, 118);
            this.ruleCommentTextBox.Multiline = true;
            this.ruleCommentTextBox.Name = "ruleCommentTextBox";
            this.ruleCommentTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.ruleCommentTextBox.Size = new System.Drawing.Size(505, 268);
            this.ruleCommentTextBox.TabIndex = 4;
            this.ruleCommentTextBox.Leave += new System.EventHandler(delegate(object sender, System.EventArgs e){((Form)m_wizard).AcceptButton = m_defaultButton;});
            this.ruleCommentTextBox.Enter += new System.EventHandler(On_ruleCommentTextBox_Enter);
            // 
            // ruleEnabledCheckBox
            // 
            this.ruleEnabledCheckBox.AutoSize = true;
            this.ruleEnabledCheckBox.Location = new System.Drawing.Point(50, 18);
            this.ruleEnabledCheckBox.Name = "ruleEnabledCheckBox";
            this.ruleEnabledCheckBox.Size = new System.Drawing.Size(101, 17);
            this.ruleEnabledCheckBox.TabIndex = 0;
            this.ruleEnabledCheckBox.Text = "Rule is Enabled";
            this.ruleEnabledCheckBox.UseVisualStyleBackColor = true;
            // 
            // RuleNameWizardPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.ruleEnabledCheckBox);
            this.Controls.Add(this.ruleCommentTextBox);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.ruleNameTextBox);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.summaryImage);
            this.Name = "RuleNameWizardPage";
            this.Size = new System.Drawing.Size(514, 389);
            ((System.ComponentModel.ISupportInitialize)(this.summaryImage)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
       #endregion
        #endregion
    }
}
