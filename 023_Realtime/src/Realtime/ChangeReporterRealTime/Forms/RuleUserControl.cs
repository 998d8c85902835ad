/*
 * Shows one monitoring rule in a console form view and saves each user change at once through the
 * rule's RuleCollection.Save. The console calls IFormViewControl.Initialize after construction.
 * That call takes the view, the provider reference and the rule from the scope node, fills the
 * controls and adds an enable/disable action to the actions pane. The checkbox, that action, the
 * description editor and the nested filter editor all change the same rule object.
 */
using System;
using System.Windows.Forms;
using Microsoft.ManagementConsole;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterRealTime.SnapInNodes;
using EllaVan.SnapInLib;
using sessioninterfaces;
using Action = Microsoft.ManagementConsole.Action;
using MessageBox = System.Windows.Forms.MessageBox;

namespace EllaVan.ChangeReporterRealTime.Forms
{
    /// <summary>
    /// Control that shows and edits a monitoring rule.
    /// </summary>
    public partial class RuleUserControl<FilterType, AlertTemplateType> : EllavanUserControl, IFormViewControl
        where FilterType : IFilter
        where AlertTemplateType : ICustomAlertTemplate
    {
        /// <summary>
        /// These fields stay null until Initialize runs, and the handlers below use them.
        /// </summary>
        RuleFormView ruleFormView;

        ProviderReference providerReference;

        EditFiltersUserControl<FilterType, AlertTemplateType> editfiltersUserControl;

        Rule<FilterType, AlertTemplateType> rule;

        public RuleUserControl()
        {
            InitializeComponent();
            // The nested filter editor must exist before Initialize calls LoadValues, which
            // configures it.
            InitializeEditFiltersUserControl();
        }

        #region IFormViewControl Members

        void IFormViewControl.Initialize(FormView formView)
        {
            this.ruleFormView = (RuleFormView)formView;

            this.providerReference = (
                (RuleNode<FilterType, AlertTemplateType>)formView.ScopeNode).ProviderReference;

            // The rule is carried in the scope node's Tag.
            this.rule = (Rule<FilterType, AlertTemplateType>)this.ruleFormView.ScopeNode.Tag;

            LicenseClickSender = ruleFormView;

            // Setting the checkbox in LoadValues can raise its CheckedChanged handler, which
            // rebuilds the action only when the pane already has items, so the action is added
            // afterwards.
            this.LoadValues();
            this.AddConfigurationActions();
        }


        void AddConfigurationActions()
        {
            // The caption and tag are fixed at creation: tag 1 disables an enabled rule and tag 2
            // enables a disabled one, so the item is replaced after every toggle.
            Action action;
            if (this.rule.Enabled)
            {
                 action = new Action("Disable Rule", string.Empty);
                 action.Tag = 1;
            }
            else
            {
                 action = new Action("Enable Rule", string.Empty);
                 action.Tag = 2;
            }
            action.Triggered +=
                 new Action.ActionEventHandler(delegate(object sender, ActionEventArgs e)
                                                   {
                                                       switch ((int)e.Action.Tag)
                                                       {
                                                           case 1:
                                                               // Replaces pane item 0, taken to be this action,
                                                               // with one that matches the new state. Setting the
                                                               // checkbox last raises its CheckedChanged handler
                                                               // when the value changes, and that handler applies
                                                               // the same state again.
                                                               this.EnableCB_CheckedChanged(false);
                                                               this.ruleFormView.ActionsPaneItems.RemoveAt(0);
                                                               this.AddConfigurationActions();
                                                               this.enabledCB.Checked = false;
                                                               break;
                                                           case 2:
                                                               this.EnableCB_CheckedChanged(true);
                                                               this.ruleFormView.ActionsPaneItems.RemoveAt(0);
                                                               this.AddConfigurationActions();
                                                               this.enabledCB.Checked = true;
                                                               break;
                                                       }
                                                   });

            this.ruleFormView.ActionsPaneItems.Add(action);
        }

        void editfiltersUserControl_TemplateChanged()
        {
            this.rule.RuleCollection.Save(this.rule);
        }      

        void LoadValues()
        {
            this.nameLabel.Text = rule.Name;
            this.descriptionLabel.Text = rule.Description;
            this.enabledCB.Checked = rule.Enabled;
            this.editfiltersUserControl.Enabled = enabledCB.Checked;
            this.ruleImage.Image = enabledCB.Checked ?
                Resources2.GetIcon02().ToBitmap():
                Resources2.GetIcon04().ToBitmap();
            this.editfiltersUserControl.InitializeEditFiltersUserControl(this.rule, providerReference);
            // The handler is subscribed here, so each call to LoadValues adds one more handler.
            this.editfiltersUserControl.FiltersChangedEvent += new EditFiltersUserControl<FilterType, AlertTemplateType>.FiltersChanged(this.Filters_Changed);                              
        }

        void Filters_Changed()
        {
            this.rule.RuleCollection.Save(this.rule);            
        }

        void ExpandButton_Click(object s, EventArgs a)
        {
            DescriptionEditor descriptionEditor = new DescriptionEditor();
            // Turns each lone \n into \r\n for the multi-line editor, so "a\nb" becomes "a\r\nb".
            // After an insert the next index is the \n, now preceded by \r, so it is skipped. A \n
            // at index 0 is left alone, and the label keeps the converted text even if the dialog
            // is cancelled.
            for (int i = 1; i < this.descriptionLabel.Text.Length; i++)
            {
                if (this.descriptionLabel.Text[i] == '\n' && this.descriptionLabel.Text[i - 1] != '\r')
                    this.descriptionLabel.Text = this.descriptionLabel.Text.Insert(i, "\r");
            }
            descriptionEditor.description.Text = this.descriptionLabel.Text;
            if (descriptionEditor.ShowDialog() == DialogResult.OK)
            {                
                this.descriptionLabel.Text = rule.Description = descriptionEditor.description.Text;
                this.rule.RuleCollection.Save(this.rule);
            }
        }

        #endregion

        /// <summary>
        /// Applies an enabled state from either the checkbox or the action, updating the rule, the
        /// node icon, the image and the filter editor, sending a RULE_UPDATED notice, then saving.
        /// </summary>
        void EnableCB_CheckedChanged(Boolean state)
        {
            this.rule.Enabled = state;
            ((RuleNode<FilterType, AlertTemplateType>)this.ruleFormView.ScopeNode).RefreshIcon();
            if (this.rule.Enabled)
            {
                this.ruleImage.Image = Resources2.GetIcon02().ToBitmap();
            }
            else
            {
                this.ruleImage.Image = Resources2.GetIcon04().ToBitmap();
            }
            this.ruleFormView.NotifyNodes(ActionType.RULE_UPDATED, null);
            this.editfiltersUserControl.Enabled = rule.Enabled;
            this.rule.RuleCollection.Save(this.rule);
        }
    };
}
