/*
 * Shows a provider's rule collection as an MMC list view and drives its actions pane. OnInitialize
 * sizes the columns, takes the rule collection from the scope node's Tag and builds the pane. The
 * pane holds a create-rule action plus one enable-all or disable-all toggle chosen from the
 * collection's Enabled flag, and ActionTriggered dispatches on each action's WizardAction tag. A
 * toggle saves every rule it changes, refreshes the root node and rebuilds the pane; creating a
 * rule runs a wizard and keeps the rule only on OK.
 */
using System;
using System.Collections.Generic;
using Microsoft.ManagementConsole;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterProviderInterfaces;
using EllaVan.ChangeReporterRealTime;
using EllaVan.ChangeReporterRealTime.SnapInNodes;
using EllaVan.ChangeReporterRealTime.Wizard;
using EllaVanLib.WizardFramework;
using System.Windows.Forms;
using Action = Microsoft.ManagementConsole.Action;

internal sealed class RuleListView<TFilter, TCustomAlertTemplate>
    : MmcListView
    where TFilter : IFilter
    where TCustomAlertTemplate : ICustomAlertTemplate
{
    private RuleCollection<TFilter, TCustomAlertTemplate> _Rules;

    // Protected Methods (1) 

    protected override void OnInitialize(AsyncStatus status)
    {
        base.OnInitialize(status);

        Columns.Add(new MmcListViewColumn(Resources2.GetText02()));

        Columns[0].SetWidth(200);
        Columns[1].SetWidth(200);

        // The scope node's Tag must hold a RuleCollection with the same type arguments, or this
        // cast throws.
        this._Rules = (RuleCollection<TFilter, TCustomAlertTemplate>)this.ScopeNode.Tag;

        this.InitializeActionsPane();
    }

    // Private Methods (4) 

    private void InitializeActionsPane()
    {
        // Clearing first lets the pane be rebuilt after a toggle without duplicating actions.
        this.ActionsPaneItems.Clear();

        ProviderReference providerRef = ((RulesRootNode<TFilter, TCustomAlertTemplate>)this.ScopeNode).ProviderReference;

        // The provider's AlertName is cast to string and inserted into the localized create-rule
        // label.
        string name = (string)providerRef.SupportedInterface<IChangeReporterRealTime>().AlertName;
        string label = string.Format(Resources2.GetText25(), name);
        Microsoft.ManagementConsole.Action action = new Action(label, String.Empty);
        action.Triggered += new Action.ActionEventHandler(ActionTriggered);
        action.Tag = WizardAction.CreateRule;
        this.ActionsPaneItems.Add(action);

        // Only one toggle is offered, chosen by the collection's current Enabled flag.
        if (!this._Rules.Enabled)
        {
            action = new Action(Resources2.GetText16(), string.Empty);
            action.Triggered += new Action.ActionEventHandler(ActionTriggered);
            action.Tag = WizardAction.EnableAllRule;
        }
        else
        {
            action = new Action(Resources2.GetText11(), string.Empty);
            action.Triggered += new Action.ActionEventHandler(ActionTriggered);
            action.Tag = WizardAction.DisableAllRules;
        }
        this.ActionsPaneItems.Add(action);
    }

    private void ActionTriggered(Object sender, ActionEventArgs e)
    {
        switch ((WizardAction)e.Action.Tag)
        {
            case WizardAction.CreateRule:
                BeginNewRule();
                break;
            case WizardAction.EnableAllRule:
                this.EnableDisableAll(true);
                // Rebuilt so the toggle matches the collection's Enabled flag after the change.
                this.InitializeActionsPane();
                break;
            case WizardAction.DisableAllRules:
                this.EnableDisableAll(false);
                this.InitializeActionsPane();
                break;
            default:
                break;
        }
    }

    private void EnableDisableAll(bool enabled)
    {
        foreach (Rule<TFilter, TCustomAlertTemplate> rule in this._Rules)
        {
            // Only rules whose state differs are changed and saved; rules already in the target
            // state cause no writes.
            if (rule.Enabled != enabled)
            {
                rule.Enabled = enabled;
                this._Rules.Save(rule);
            }
        }
        RulesRootNode<TFilter, TCustomAlertTemplate> rootNode = (RulesRootNode<TFilter, TCustomAlertTemplate>)this.ScopeNode;
        // The root node is refreshed once, after the loop, not once for each rule.
        rootNode.Refresh();
    }

    private void BeginNewRule()
    {
        Rule<TFilter, TCustomAlertTemplate> realTimeRule = null;
        List<string> names = new List<string>();

        // Collects the names of existing real-time alert rules for the wizard; rules of other
        // types are left out.
        foreach (Rule<TFilter, TCustomAlertTemplate> rule in this._Rules)
        {
            if (rule.Type == RuleType.RealTimeAlerts)
            {
                names.Add(rule.Name);
            }
        }

        realTimeRule = new Rule<TFilter, TCustomAlertTemplate>();
        // The new rule has SendAlerts turned on before the wizard edits it.
        realTimeRule.SendAlerts = true;
        RulesRootNode<TFilter, TCustomAlertTemplate> parentNode = (RulesRootNode<TFilter, TCustomAlertTemplate>)this.ScopeNode;

        NewRuleWizard<TFilter, TCustomAlertTemplate> wiz = new NewRuleWizard<TFilter, TCustomAlertTemplate>(realTimeRule, names, parentNode.ProviderReference);
        // The rule stays outside the collection unless the wizard returns OK; otherwise it is
        // discarded.
        if (DialogResult.OK == wiz.Start(null))
        {
            // The rule is added to the collection first, then given a scope node, which is
            // selected.
            this._Rules.Add(realTimeRule);

            ScopeNode node = parentNode.AddRule(realTimeRule);
            this.SelectScopeNode(node);
        }
    }
}
