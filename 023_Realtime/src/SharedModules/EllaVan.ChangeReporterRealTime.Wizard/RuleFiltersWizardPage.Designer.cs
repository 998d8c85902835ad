using System;
using System.Windows.Forms;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterRealTime.Forms;

namespace EllaVan.ChangeReporterRealTime.Wizard {    
    public class RuleFiltersWizardPage<FilterType, AlertTemplateType> : EllaVanLib.WizardFramework.WizardPage
        where FilterType : IFilter
        where AlertTemplateType : ICustomAlertTemplate {
       /// <summary>
       /// Required designer variable.
       /// </summary>
       private System.ComponentModel.IContainer components;
       private EllaVan.ChangeReporterRealTime.Forms.EditFiltersUserControl<FilterType, AlertTemplateType> editFilters;
       private Rule<FilterType, AlertTemplateType> m_rule;
       private ProviderReference m_providerReference;
       
        public RuleFiltersWizardPage(EllaVanLib.WizardFramework.WizardSheet wizard, Rule<FilterType, AlertTemplateType> rule, ProviderReference providerReference) : base(wizard) {
          InitializeComponent();
          m_rule = rule;
          m_providerReference = providerReference;
          Headline = sessioninterfaces.NameConvertor.FormatName(Resources2.GetText51(), sessioninterfaces.NameFormat.Plain);
          this.Load += new EventHandler(RuleFiltersWizardPage_Load);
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
            this.editFilters = new EllaVan.ChangeReporterRealTime.Forms.EditFiltersUserControl<FilterType, AlertTemplateType>();
            this.SuspendLayout();
            // 
            // editFilters
            // 
            this.editFilters.Location = new System.Drawing.Point(4, 4);
            this.editFilters.Name = "editFilters";
            this.editFilters.Size = new System.Drawing.Size(518, 373);
            this.editFilters.TabIndex = 0;
            // 
            // RuleFiltersWizardPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.editFilters);
            this.Name = "RuleFiltersWizardPage";
            this.Size = new System.Drawing.Size(514, 365);
            this.Load += new System.EventHandler(this.RuleFiltersWizardPage_Load);
            this.ResumeLayout(false);

       }
       #endregion
       public override void OnActivated() {
          Wizard.EnableButton( EllaVanLib.WizardFramework.NavButtonType.Next, !IsMissedInput );
       }

       private void RuleFiltersWizardPage_Load(object sender, EventArgs e) {
          editFilters.InitializeEditFiltersUserControl(m_rule, m_providerReference);
          editFilters.FiltersChangedEvent += new EditFiltersUserControl<FilterType, AlertTemplateType>.FiltersChanged(editFilters_FiltersChangedEvent);
       }         
      
       void editFilters_FiltersChangedEvent() {
           Wizard.EnableButton(EllaVanLib.WizardFramework.NavButtonType.Next, !IsMissedInput);
       } 
         
       private bool IsMissedInput {
           get {
               return m_rule.IncludingFilters.Count == 0;
           }
       }

       public override bool OnNext() {
           bool result = true;
           if (editFilters.NotificationsCount <= 0) {

               DialogResult mbResult = MessageBox.Show(this, Resources2.GetText55(), Wizard.Title, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
               if (mbResult != DialogResult.Yes)
                   result = false;
           }
           return result;
       }
    }
}
