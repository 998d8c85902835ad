namespace EllaVan.ChangeReporterRealTime.Wizard {    
    public class FinishNewRuleWizardPage<FilterType, AlertTemplateType> : EllaVanLib.WizardFramework.WizardPage
        where FilterType : IFilter
        where AlertTemplateType : ICustomAlertTemplate {
       /// <summary>
       /// Required designer variable.
       /// </summary>
       private System.ComponentModel.IContainer components;
       private System.Windows.Forms.Label label1;
       private System.Windows.Forms.TextBox summaryText;
       private System.Windows.Forms.Label label2;
       private Rule<FilterType, AlertTemplateType> m_rule;
        
       public FinishNewRuleWizardPage(EllaVanLib.WizardFramework.WizardSheet wizard, Rule<FilterType, AlertTemplateType> rule) : base(wizard) {
          m_rule = rule;
          InitializeComponent();
          
          summaryText.Text = Resources2.GetText60();          
          Headline = Resources2.GetText27();       
          ApplyLocalization();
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
          this.label1 = new System.Windows.Forms.Label();
          this.summaryText = new System.Windows.Forms.TextBox();
          this.label2 = new System.Windows.Forms.Label();
          this.SuspendLayout();
          // 
          // label1
          // 
          this.label1.AutoSize = true;
          this.label1.Location = new System.Drawing.Point(6, 284);
          this.label1.Name = "label1";
          this.label1.Size = new System.Drawing.Size(154, 13);
          this.label1.TabIndex = 2;
          this.label1.Text = "Comment (Optional):";
          // 
          // summaryText
          // 
          this.summaryText.Location = new System.Drawing.Point(9, 25);
          this.summaryText.Multiline = true;
          this.summaryText.Name = "summaryText";
          this.summaryText.ReadOnly = true;
          this.summaryText.Size = new System.Drawing.Size(486, 244);
          this.summaryText.TabIndex = 1;
          // 
          // label2
          // 
          this.label2.AutoSize = true;
          this.label2.Location = new System.Drawing.Point(6, 8);
          this.label2.Name = "label2";
          this.label2.Size = new System.Drawing.Size(42, 13);
          this.label2.TabIndex = 0;
          this.label2.Text = "Summary:";
          // 
          // FinishNewRuleWizardPage
          // 
          this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
          this.Controls.Add(this.label1);
          this.Controls.Add(this.summaryText);
          this.Controls.Add(this.label2);
          this.Name = "FinishNewRuleWizardPage";
          this.ResumeLayout(false);
          this.PerformLayout();

       }
       #endregion

       public override void OnActivated() {
          summaryText.Text = string.Format( Resources2.GetText26(),
             string.Format( Resource.wizatd_lastpage_02, Resource.rprt_title_strRuleName, m_rule.Name ),
             string.Format( Resource.wizatd_lastpage_02, Resource.rprt_title_strRuleDescription,
             (string.IsNullOrEmpty(m_rule.Description) ? Resources2.GetText28() : m_rule.Description) ),
             GetRuleFiltersText(),
             GetRuleRecipientsText() );
          Wizard.FocusButton(EllaVanLib.WizardFramework.NavButtonType.Finish);
       }

       #region Helper Functions
       private void ApplyLocalization() {
          label2.Text = Resources2.GetText59();
          label1.Text = Resources2.GetText58();          
       }

       private string GetRuleFiltersText() {
          string result = string.Empty;
          bool first = true;
          foreach( FilterType filter in m_rule.IncludingFilters ) {
             IFilter filterObj = filter as IFilter;
             if(!first)
                result += System.Environment.NewLine;
             else
                first = false;
             result += string.Format(Resource.wizatd_lastpage_02, Resource.rprt_title_strIncludingFilters, filterObj.Name);
          }
          return result;
       }

       private string GetRuleRecipientsText() {
          RecipientConfiguration<AlertTemplateType> tmp = null;
          string result = string.Empty;
          foreach( RecipientConfiguration<AlertTemplateType> recip in m_rule.Recipients ) {
             tmp = recip;
             if( !string.IsNullOrEmpty( tmp.Email ) )
                result += string.Format(Resource.wizatd_lastpage_02, Resource.rprt_title_strRecipients, (tmp.IsPhoneNumber() ? tmp.EmailAsPhoneNumber : tmp.Email));
          }

          if(string.IsNullOrEmpty(result) ) result = Resource.rprt_title_strRecipients + Resources2.GetText28();
          return result;
       }
       #endregion
    }
}
