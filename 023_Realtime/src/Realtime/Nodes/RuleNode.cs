/*
 * Shows one rule as a console scope node. The constructor takes the label from the rule's name,
 * the list sub-item from its description and the icon from its enabled flag, and attaches a form
 * view built from RuleUserControl and RuleFormView. Delete and rename both change the rule's file
 * on disk through the rule's own RuleCollection back-reference, and delete also drops this node
 * from the parent RulesRootNode, which is also where the node gets its ProviderReference.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using Microsoft.ManagementConsole;
using EllaVan.ChangeReporterProviderInterfaces;
using EllaVan.SnapInLib;
using EllaVan.ChangeReporterRealTime.Forms;
using EllaVan.ChangeReporterConfigurator;
using Microsoft.ManagementConsole.Advanced;
using System.Windows.Forms;

namespace EllaVan.ChangeReporterRealTime.SnapInNodes
{
    /// <summary>
    /// ScopeNode class for MMS filters.
    /// </summary>
    public class RuleNode<FilterType, AlertTemplateType> : BaseScopeNode
        where FilterType : IFilter
        where AlertTemplateType : ICustomAlertTemplate
    {
        /// <summary>
        /// The rule shown; also stored in Tag, and its RuleCollection back-reference is how delete
        /// and rename reach the collection that owns its file.
        /// </summary>
        private Rule<FilterType, AlertTemplateType> _ruleValue;

        public RuleNode(ScopeNode parentNode, Rule<FilterType, AlertTemplateType> rule)
            : base(true)
        {
            _ruleValue = rule;

            DisplayName = _ruleValue.Name;
            // icons
            if (_ruleValue.Enabled)
            {
                // Icon 01 marks an enabled rule and icon 03 a disabled one; RefreshIcon applies
                // the same choice after the flag changes.
                SetIcon(Resources2.GetIcon01());
            }
            else
            {
                SetIcon(Resources2.GetIcon03());
            }

            Tag = _ruleValue;

            // standard verbs supported by this node
            this.EnabledStandardVerbs = StandardVerbs.Properties | StandardVerbs.Delete | StandardVerbs.Rename;

            // Set up the Web pages displayed for this object
            FormViewDescription fvd = new FormViewDescription();
            fvd.DisplayName = Resources2.GetText40();
            // The control is generic over the same type arguments, so it works on the same rule
            // type as this node.
            fvd.ControlType = typeof(Forms.RuleUserControl<FilterType,AlertTemplateType>);
            fvd.ViewType = typeof(RuleFormView);

            this.ViewDescriptions.Add(fvd);
            this.ViewDescriptions.DefaultIndex = 0;

            this.SubItemDisplayNames.Add(rule.Description);
        }

        public ProviderReference ProviderReference
        {
            // Assumes the parent is a RulesRootNode with the same type arguments; any other parent
            // makes this cast throw InvalidCastException.
            get { return ((RulesRootNode<FilterType, AlertTemplateType>)Parent).ProviderReference; }
        }

        #region Methods
        private void SetIcon(Icon icon)
        {
            ImageIndex = AddSmallIcon(icon, false);
        }

        public void RefreshIcon()
        {
            if (_ruleValue.Enabled)
            {
                SetIcon(Resources2.GetIcon01());
            }
            else
            {
                SetIcon(Resources2.GetIcon03());
            }
        }
        #endregion


        #region  BaseScopeNode 

        /// <summary>
        /// The rule is removed only if the user answers Yes; otherwise nothing changes.
        /// </summary>
        protected override void OnDelete(SyncStatus status)
        {
            MessageBoxParameters pms = new MessageBoxParameters();
            pms.Caption = Resources2.GetText23();
            pms.Buttons = MessageBoxButtons.YesNo; pms.Icon = MessageBoxIcon.Question;
            pms.Text = String.Format(Resources2.GetText53(), _ruleValue.Name);
            if (SnapIn.Console.ShowDialog(pms) == DialogResult.Yes)
            {
                // Removing from the collection deletes the rule's file and clears its
                // back-reference before the node leaves the tree.
                _ruleValue.RuleCollection.Remove(_ruleValue);
                ((RulesRootNode<FilterType,AlertTemplateType>)Parent).RemoveChild(this);
            }
        }

        /// <summary>
        /// An empty new name is ignored and the old name stays.
        /// </summary>
        protected override void OnRename(string newText, SyncStatus status)
        {
            if (newText.Length != 0)
            {
                RuleCollection<FilterType, AlertTemplateType> rules = _ruleValue.RuleCollection;
                // Remove must come before the name changes, because the file to delete is found
                // from the current name; renaming first would leave the old file behind. Add then
                // saves under the new name, and if that save fails the rule stays out of the
                // collection.
                rules.Remove(_ruleValue);
                _ruleValue.Name = newText;
                rules.Add(_ruleValue);
                DisplayName = newText;
            }
        }

        #endregion
    }
}
