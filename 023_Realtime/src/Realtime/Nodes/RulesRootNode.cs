/*
 * Builds the console node under which real-time alert rules are listed. The constructor requires
 * the provider behind the client proxy to support IChangeReporterRealTime, asks it for the managed
 * object's rules folder and loads a RuleCollection from there. The icon shows whether any rule in
 * that collection is enabled. Child RuleNodes are created on first expansion or by Refresh, and
 * only for rules of type RealTimeAlerts. Each root node built so far subscribes to the static
 * Notify event and rebuilds its list view and icon when the sender is a RuleFormView.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Microsoft.ManagementConsole;
using EllaVan.ChangeReporterProviderInterfaces;
using EllaVan.SnapInLib;
using EllaVan.ChangeReporterConfigurator;
using Microsoft.ManagementConsole.Advanced;
using System.Windows.Forms;

namespace EllaVan.ChangeReporterRealTime.SnapInNodes
{
    public class RulesRootNode<FilterType, AlertTemplateType> : BaseScopeNode
        where FilterType : IFilter
        where AlertTemplateType : ICustomAlertTemplate
    {
        private RuleCollection<FilterType, AlertTemplateType> _rules;
        private ProviderReference _providerRef;

        public RulesRootNode(IChangeReporterProviderClientProxy clientProxy, IRuleNameProcessor<FilterType, AlertTemplateType> ruleNameProcessor)
            : base(false)
        {
            // The proxy must be a ProviderReference object, or this cast throws before any other
            // check runs.
            _providerRef = (ProviderReference)clientProxy;

            // A provider without the real-time interface makes construction fail with an
            // ArgumentException after the error is traced.
            if (!_providerRef.SupportsInterface<IChangeReporterRealTime>())
            {
                String s = String.Empty;
                System.Diagnostics.Trace.TraceError(s);
                throw new ArgumentException(s);
            }

            string rulesFolderPath = ((ProviderReference)clientProxy).SupportedInterface<IChangeReporterRealTime>().ProviderRulesFolderPath(clientProxy.ManagedObjectName).ToString();

            _rules = new RuleCollection<FilterType, AlertTemplateType>(rulesFolderPath, ruleNameProcessor);

            // refresh icon
            RefreshIcon();
            // rest of initialization
            DisplayName = Resources2.GetText54();
            // Set once after the first RefreshIcon; later RefreshIcon calls update only
            // ImageIndex.
            SelectedImageIndex = ImageIndex;
            Tag = _rules;

            //Registration for handle messages from Other MMC elements.
            BaseScopeNode.Notify += delegate(Object obj, NotifyEventArgs args)
                {
                    // Notifications from any other sender are ignored.
                    if (obj is RuleFormView)
                    {
                        RefreshMmsListView();
                        RefreshIcon();
                    }

                };

            RefreshMmsListView();
        }

        public ProviderReference ProviderReference
        {
            get { return _providerRef; }
        }

        #region Methods

        public void RefreshIcon()
        {
            if (_rules.Enabled)
            {
                SetIcon(Resources2.GetIcon01());
            }
            else
            {
                SetIcon(Resources2.GetIcon03());
            }
        }

        private void SetIcon(Icon icon)
        {
            ImageIndex = AddSmallIcon(icon, false);
        }

        /// <summary>
        /// Clearing first means repeated calls leave exactly one view description, the rule list
        /// view, at index 0.
        /// </summary>
        public void RefreshMmsListView()
        {
            // Now create the Web ViewDescription
            MmcListViewDescription lvd = new MmcListViewDescription();
            lvd.DisplayName = Resources2.GetText47();
            lvd.ViewType = typeof(RuleListView<FilterType, AlertTemplateType>);

            ViewDescriptions.Clear();
            this.ViewDescriptions.Add(lvd);
            ViewDescriptions.DefaultIndex = 0;
        }

        /// <summary>
        /// Children are inserted only when there are none, so expanding again does not add
        /// duplicate nodes.
        /// </summary>
        protected override void OnExpand(AsyncStatus status)
        {
            if (this.Children.Count == 0)                
            {                
                InsertChildren();            
            }
        }

        /// <summary>
        /// Rebuilds nodes from the in-memory collection; rule files are not read again.
        /// </summary>
        public void Refresh()
        {
            this.Children.Clear();

            RefreshIcon();
            InsertChildren();
        }

        public void InsertChildren()
        {
            foreach (Rule<FilterType, AlertTemplateType> rule in _rules)
            {
                // Rules of other types stay in the collection but get no node.
                if (rule.Type == RuleType.RealTimeAlerts)
                {
                    AddChild(rule);
                }
            }
        }

        /// <summary>
        /// Detaches only the node; RuleNode.OnDelete removes the rule and its file from the
        /// collection before calling this.
        /// </summary>
        public void RemoveChild(RuleNode<FilterType, AlertTemplateType> node)
        {
            this.Children.Remove(node);
        }

        /// <summary>
        /// Unlike InsertChildren, this neither checks the rule type nor adds the rule to the
        /// collection; the caller does that.
        /// </summary>
        internal ScopeNode AddRule(Rule<FilterType, AlertTemplateType> rule)
        {
            return AddChild(rule);
        }

        private RuleNode<FilterType, AlertTemplateType> AddChild(Rule<FilterType, AlertTemplateType> rule)
        {
            RuleNode<FilterType, AlertTemplateType> node = new RuleNode<FilterType, AlertTemplateType>(this, rule);
            Children.Add(node);
            return node;
        }
        #endregion

    }
}
