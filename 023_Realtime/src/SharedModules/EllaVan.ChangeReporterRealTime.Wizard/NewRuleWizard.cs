/*
 * Hosts a three-step wizard that fills in one rule object: a name page, then a filters page, then
 * a finish page that shows a summary. All three pages get the same Rule instance, so edits made on
 * earlier pages appear in the finish page's summary. This includes the name, description and
 * enabled flag that the name page writes on Next, and the filters chosen on the filters page. The
 * provider reference is kept here and exposed as a property because the name page reads it back
 * through its Wizard.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterProviderInterfaces;
using EllaVanLib.WizardFramework;
using sessioninterfaces;

namespace EllaVan.ChangeReporterRealTime.Wizard 
{
    public class NewRuleWizard<FilterType, AlertTemplateType> : WizardSheet
        where FilterType : IFilter
        where AlertTemplateType : ICustomAlertTemplate
    {
      /// <summary>
      /// Required designer variable.
      /// </summary>
      private System.ComponentModel.Container components = null;
      List<string> m_existingNames;
      ProviderReference m_providerReference;
      
      public ProviderReference ProviderReference 
      {
          get
          {
              return this.m_providerReference;
          }
      }

      public NewRuleWizard(Rule<FilterType, AlertTemplateType> rule, List<string> existingNames, ProviderReference providerReference) {
         // Must be set before AddPages runs, because the name page's constructor casts its Wizard
         // to this type and reads ProviderReference to build its headline.
         m_providerReference = providerReference;
         // Passed to the name page, which compares names case-insensitively against this list;
         // null is allowed there and skips the duplicate check.
         m_existingNames = existingNames;
         InitializeComponent();
		 this.Icon = Resources2.GetIcon05();
		 AddPages( rule, providerReference );
         // Runs after InitializeComponent so that the localized title replaces the English default
         // that InitializeComponent sets.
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
          // 
          // NewRuleWizard
          // 
          this.SuspendLayout();
          this.ClientSize = new System.Drawing.Size(500, 417);
          this.Name = "NewRuleWizard";
          this.ShowIcon = false;
          this.Text = "Create a New Rule";
          this.Title = "Create a New Rule";
          this.ResumeLayout(false);
          
      }
      #endregion 
      private void ApplyLocalization() {
          string localizedTitle = Resources2.GetText29();
          this.Title = localizedTitle;
          this.Text = localizedTitle;
      }

      private void AddPages(Rule<FilterType, AlertTemplateType> rule, ProviderReference providerReference) {
         this.AddPage(new RuleNameWizardPage<FilterType, AlertTemplateType>(this, rule, m_existingNames));
         this.AddPage(new RuleFiltersWizardPage<FilterType, AlertTemplateType>(this, rule, providerReference));
         this.AddPage( new FinishNewRuleWizardPage<FilterType, AlertTemplateType>( this, rule ) );
      }
   }
}
