/*
 * A wizard page that builds a provider's set of real-time alert rules and shows them as a
 * checkable list. The list items are the working store: each item's Tag holds a Rule, and
 * GetDisplayedRules reads the rules back, copying each checkbox state into Enabled. On the first
 * activation the provider's default rules fill the list. Add and Properties open a NewRuleWizard
 * on a rule object and update the list on OK. OnNext publishes the rule names to the provider, and
 * OnFinish adds every listed rule to a RuleCollection bound to the provider's rules folder.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterProviderInterfaces;
using EllaVan.ChangeReporterRealTime.Wizard;
using EllaVanLib.WizardFramework;
using RuleType = EllaVan.ChangeReporterRealTime.RuleType;

namespace EllaVan.ChangeReporterRealTime.ProviderWizardPages
{
    public class RulesWizardPage<FilterType, AlertTemplateType> : WizardPage
		where FilterType : IFilter
		where AlertTemplateType: ICustomAlertTemplate
	{
		#region Member variables
		/// <summary>
		/// Every use casts this proxy to ProviderReference to reach the provider's
		/// IChangeReporterRealTime interface.
		/// </summary>
		private IChangeReporterProviderClientProxy m_clientProxy;
		/// <summary>
		/// OnFinish fills this collection. Its FolderPath is set at construction and set again on
		/// every activation.
		/// </summary>
		private RuleCollection<FilterType, AlertTemplateType> m_rules;

        /// <summary>
        /// Stays true until the first OnActivated, which loads the default rules once. Later
        /// activations keep the user's edited list instead of resetting it.
        /// </summary>
        private bool m_createDefaultSet = true;
        /// <summary>
        /// When true, NEXT stays disabled while the list is empty. When false, which is the
        /// default, NEXT is always enabled.
        /// </summary>
        private bool m_RequiredRules = false;

		public RulesWizardPage(WizardSheet wizard,
			IChangeReporterProviderClientProxy clientProxy,
            IRuleNameProcessor<FilterType, AlertTemplateType> ruleNameProcessor)
			: base(wizard)
		{
			m_clientProxy = clientProxy;
			ProviderReference providerRef = (ProviderReference)clientProxy;
            // The rules folder path comes from the managed object's name, and the name processor
            // is passed on to the collection.
            m_rules = new RuleCollection<FilterType, AlertTemplateType>(providerRef.SupportedInterface<IChangeReporterRealTime>().ProviderRulesFolderPath(((ManagedObject)providerRef.ManagedObject).Name).ToString(), ruleNameProcessor);
            string monitoringPlanName = sessioninterfaces.NameConvertor.FormatName(
                (string) providerRef.SupportedInterface<IChangeReporterRealTime>().MultipleAlertName);
            Headline = String.Format(Resources2.GetText08(), monitoringPlanName);

			// InitializeComponent must run first, because LoadIcon and InitializeOtherComponents
			// use the controls it creates.
			InitializeComponent();
			LoadIcon();
			InitializeOtherComponents();
		}
		#endregion

		#region Properties
		/// <summary>
		/// The list is built from the list items on each read, so every read also syncs each rule's
		/// Enabled flag from its checkbox.
		/// </summary>
		public List<Rule<FilterType, AlertTemplateType>> DisplayedRules
		{
			get
			{
				return GetDisplayedRules();
			}
		}

        public bool RequiredRules
        {
            get
            {
                return this.m_RequiredRules;
            }
            set
            {
                m_RequiredRules = value;
            }

        }
		#endregion

		#region Private Methods
		private void InitializeOtherComponents()
		{
			ProviderReference providerRef = (ProviderReference)m_clientProxy;
			providerRef.SupportedInterface<IChangeReporterRealTime>();
			// Replaces the designer's fixed texts with resource strings; the widths repeat the
			// designer values.
			labelHeadline.Text = Resources2.GetText04();
			buttonAdd.Text = Resources2.GetText01();
			buttonProperties.Text = Resources2.GetText12();
			buttonRemove.Text = Resources2.GetText36();
			columnHeaderName.Text = Resources2.GetText03();
			columnHeaderDescription.Text = Resources2.GetText02();
			columnHeaderName.Width = 148;
			columnHeaderDescription.Width = 241;
		}

		private void LoadIcon()
		{
			// This icon becomes image index 0, which AddListItem gives to every item.
			smallImageList.Images.Add(Resources2.GetIcon01());
		}

		/// <summary>
		/// Replaces all items; a null list leaves the page empty.
		/// </summary>
		public void InitRules(List<Rule<FilterType, AlertTemplateType>> rules)
		{
			listViewRules.Items.Clear();
			if (rules != null)
			{
				foreach (Rule<FilterType, AlertTemplateType> rule in rules)
				{
					AddListItem(rule);
				}
			}
		}

        /// <summary>
        /// Returns true as soon as one displayed rule has zero recipients; an empty list gives
        /// false.
        /// </summary>
        public bool IsAnyEmailListEmpty()
        {
            foreach(Rule<FilterType, AlertTemplateType> rule in GetDisplayedRules())
            {
                if(rule.Recipients.Count == 0)
                {
                    return true;
                }
            }
            return false;
        }
		#endregion

		#region Overridden Members
		public override void OnActivated()
		{
			Wizard.EnableButton(NavButtonType.NEXT, !WizardListIsEmpty());

			ProviderReference providerRef = (ProviderReference)m_clientProxy;
			string providerName = ((ManagedObject)providerRef.ManagedObject).Name;
			string ruleFolderPath = providerRef.SupportedInterface<IChangeReporterRealTime>().ProviderRulesFolderPath(providerName).ToString();
            // The path is read again on every activation, so the collection follows the provider's
            // current rules folder.
            m_rules.FolderPath = ruleFolderPath;

            if (m_createDefaultSet)
            {
                // The cast expects DefaultRules to hold exactly this generic list type; any other
                // type throws InvalidCastException.
                List<Rule<FilterType, AlertTemplateType>> defaultRules = (List<Rule<FilterType, AlertTemplateType>>)providerRef.SupportedInterface<IChangeReporterRealTime>().DefaultRules;
                InitRules(defaultRules);
                Wizard.EnableButton(NavButtonType.NEXT, !WizardListIsEmpty());
                // Cleared after loading, so coming back to this page does not replace the user's
                // list with the defaults.
                m_createDefaultSet = false;
                return;
            }

            // Empty email lists are not initialized correctly.
            if (IsAnyEmailListEmpty())
            {
                List<Rule<FilterType, AlertTemplateType>> defaultRules = (List<Rule<FilterType, AlertTemplateType>>)(providerRef.SupportedInterface<IChangeReporterRealTime>().DefaultRules);
                // The rules are read back from the items, with Enabled synced, before InitRules
                // clears those items and adds the rules again.
                List<Rule<FilterType, AlertTemplateType>> currentRules = GetDisplayedRules();
                if (currentRules == null)
                {
                    InitRules(defaultRules);
                    return;
                }
                else
                {
                    InitRules(currentRules);
                    return;
                }
            }
		}

		public override bool OnNext()
		{
			// Names of all listed rules, checked or not, are published to the provider before
			// navigation continues.
			List<string> ruleNames = new List<string>();
			foreach (Rule<FilterType, AlertTemplateType> rule in GetDisplayedRules())
			{
				ruleNames.Add(rule.Name);
			}
			((ProviderReference)m_clientProxy).SupportedInterface<IChangeReporterRealTime>().CurrentRulesNames = ruleNames;
			return base.OnNext();
		}

		public override bool OnFinish()
		{
			// This page always reports success; the return value does not depend on the write.
			WriteRulesToProvider();
			return true;
		}
		#endregion

		#region Helper Methods
		private bool WizardListIsEmpty()
		{
			bool isEmpty = false;
			// Example: with RequiredRules false, an empty list still gives false here, so NEXT
			// stays enabled.
			if (m_RequiredRules == true)
				isEmpty = (listViewRules.Items.Count == 0);
			return isEmpty;
		}

		private ManagedObject SelectedTargetManObject()
		{
			EllaVan.ChangeReporterProviderInterfaces.IChangeReporterProviderClientProxy2 clientProxy2 = this.m_clientProxy as EllaVan.ChangeReporterProviderInterfaces.IChangeReporterProviderClientProxy2;

			return (ManagedObject) clientProxy2.ManagedObject;
		}
		
		private List<Rule<FilterType, AlertTemplateType>> GetDisplayedRules()
		{
			ListViewItem listItem;
			List<Rule<FilterType, AlertTemplateType>> displayedRules = new List<Rule<FilterType, AlertTemplateType>>();
			Rule<FilterType, AlertTemplateType> rule;
			foreach (ListViewItem item in listViewRules.Items)
			{
				listItem = item;
				// Items without a Rule in Tag are skipped. The returned list holds the same Rule
				// objects as the items, not copies.
				rule = (Rule<FilterType, AlertTemplateType>)listItem.Tag;
				if (rule != null)
				{
					rule.Enabled = listItem.Checked;
					displayedRules.Add(rule);
				}
			}
			return displayedRules;
		}

		/// <summary>
		/// Writes list of a selected alerts configuration to the end Provider's configuration
		/// </summary>
		private void WriteRulesToProvider()
		{
			// Each displayed rule, with Enabled taken from its checkbox, is added to m_rules.
			if (listViewRules.Items.Count > 0)
			{
				foreach (Rule<FilterType, AlertTemplateType> rule in GetDisplayedRules())
				{
					m_rules.Add(rule);
				}
			}
		}

		private Rule<FilterType, AlertTemplateType> CreateRule()
		{
			// A new rule starts with an empty including-filter list, the RealTimeAlerts type and
			// alert sending on. Its other fields keep Rule's defaults.
			Rule<FilterType, AlertTemplateType> rule = new Rule<FilterType, AlertTemplateType>();
			rule.IncludingFilters = new List<FilterType>();
			rule.Type = RuleType.RealTimeAlerts;
			rule.SendAlerts = true;
			return rule;
		}

		private void AddListItem(Rule<FilterType, AlertTemplateType> rule)
		{
			ListViewItem listItem = new ListViewItem();
			listItem.Text = rule.Name;
			listItem.ImageIndex = 0;
			// Tag links the item to its rule, and GetDisplayedRules, RemoveListItem and the
			// handlers read it back. The sub item added next sits at index 1, which
			// OnRulePropertiesChanged updates.
			listItem.Tag = rule;
			listItem.SubItems.Add(rule.Description);
			listItem.Checked = rule.Enabled;
			listViewRules.Items.Add(listItem);
		}

		private void RemoveListItem(ListViewItem listItem)
		{
			Rule<FilterType, AlertTemplateType> rule = (Rule<FilterType, AlertTemplateType>)listItem.Tag;
			// Only items that carry a rule are removed.
			if (rule != null)
				listViewRules.Items.Remove(listItem);
		}
		#endregion

		#region Control Handlers
		private void OnButtonAdd(object sender, EventArgs e)
		{
			Rule<FilterType, AlertTemplateType> rule = CreateRule();
			// The current item texts go to NewRuleWizard as the names already in use.
			List<string> usedNames = new List<string>(listViewRules.Items.Count);
			foreach (ListViewItem listItem in listViewRules.Items)
			{
				usedNames.Add(listItem.Text);
			}
			NewRuleWizard<FilterType, AlertTemplateType> wizard = new NewRuleWizard<FilterType, AlertTemplateType>(rule, usedNames, (ProviderReference)m_clientProxy);
			// On cancel the new rule is dropped. On OK it is listed and the NEXT state is checked
			// again.
			if (DialogResult.OK == wizard.Start(Wizard))
			{
                AddListItem(rule);
                Wizard.EnableButton(NavButtonType.NEXT, !WizardListIsEmpty());
			}
		}
		
		private void OnRulesListSelectionChanged(object sender, EventArgs e)
		{
			buttonRemove.Enabled = (listViewRules.SelectedItems.Count > 0);
			// Remove works on any non-empty selection; Properties needs exactly one selected item.
			buttonProperties.Enabled = (listViewRules.SelectedItems.Count == 1);
		}

		private void OnButtonProperties(object sender, EventArgs e)
		{
			if (listViewRules.SelectedItems.Count != 1)
				return;
			ListViewItem listItem = listViewRules.SelectedItems[0];
			Rule<FilterType, AlertTemplateType> rule = (Rule<FilterType, AlertTemplateType>)listItem.Tag;
			// Always construct a list of inuse names, but exclude our rule
			List<string> inuseNames = new List<string>(listViewRules.Items.Count);
			foreach (ListViewItem listItemIter in listViewRules.Items)
			{
				// Exclusion is by text, so every item whose name equals the selected item's name
				// is left out, not only the selected item.
				if (listItemIter.Text != listItem.Text)
				{
					inuseNames.Add(listItemIter.Text);
				}
			}
			NewRuleWizard<FilterType, AlertTemplateType> wizard = new NewRuleWizard<FilterType, AlertTemplateType>(rule, inuseNames, (ProviderReference)m_clientProxy);
			wizard.Title = Resources2.GetText14();
			// The same rule object went to the wizard, so on OK its fields are copied back into
			// the list item.
			if (DialogResult.OK == wizard.Start(null))
			{
				OnRulePropertiesChanged(listItem, rule);
			}
		}

		private void OnRulePropertiesChanged(ListViewItem listItem, Rule<FilterType, AlertTemplateType> rule)
		{
			listItem.Text = rule.Name;
			listItem.SubItems[1].Text = rule.Description;
			listItem.Checked = rule.Enabled;
		}

		/// <summary>
		/// Keeps Enabled in step with the checkbox at once. The cast expects the item's Tag to hold
		/// a rule.
		/// </summary>
		private void OnRuleItemChecked(object sender, ItemCheckedEventArgs e)
		{
			// Save the state of the checkbox
			((Rule<FilterType, AlertTemplateType>)e.Item.Tag).Enabled = e.Item.Checked;
		}

		private void OnButtonRemove(object sender, EventArgs e)
		{
			foreach (ListViewItem listItem in listViewRules.SelectedItems)
			{
				RemoveListItem(listItem);
			}
			// Removing items can empty the list, so the NEXT state is checked again.
			Wizard.EnableButton(NavButtonType.NEXT, !WizardListIsEmpty());
		}
		#endregion

		#region Component Handlers
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Component Designer generated code
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private Button buttonRemove;
		private Button buttonAdd;
		/// <summary>
		/// Each item's Tag holds its Rule. Column 0 shows the name, sub item 1 shows the
		/// description, and the checkbox mirrors Enabled.
		/// </summary>
		private ListView listViewRules;
		private ColumnHeader columnHeaderName;
		private ColumnHeader columnHeaderDescription;
		private Label labelRules;
		private Button buttonProperties;
		private ImageList smallImageList;
        private Label labelHeadline;

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.buttonRemove = new System.Windows.Forms.Button();
			this.buttonAdd = new System.Windows.Forms.Button();
			this.listViewRules = new System.Windows.Forms.ListView();
			this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderDescription = new System.Windows.Forms.ColumnHeader();
			this.smallImageList = new System.Windows.Forms.ImageList(this.components);
			this.labelRules = new System.Windows.Forms.Label();
			this.buttonProperties = new System.Windows.Forms.Button();
			this.labelHeadline = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// buttonRemove
			// 
			this.buttonRemove.Enabled = false;
			this.buttonRemove.Location = new System.Drawing.Point(419, 119);
			this.buttonRemove.Name = "buttonRemove";
			this.buttonRemove.Size = new System.Drawing.Size(75, 23);
			this.buttonRemove.TabIndex = 5;
			this.buttonRemove.Text = "Remove";
			this.buttonRemove.UseVisualStyleBackColor = true;
			this.buttonRemove.Click += new System.EventHandler(this.OnButtonRemove);
			// 
			// buttonAdd
			// 
			this.buttonAdd.Location = new System.Drawing.Point(419, 61);
			this.buttonAdd.Name = "buttonAdd";
			this.buttonAdd.Size = new System.Drawing.Size(75, 23);
			this.buttonAdd.TabIndex = 3;
			this.buttonAdd.Text = "Add";
			this.buttonAdd.UseVisualStyleBackColor = true;
			this.buttonAdd.Click += new System.EventHandler(this.OnButtonAdd);
			// 
			// listViewRules
			// 
			this.listViewRules.CheckBoxes = true;
			this.listViewRules.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderName,
            this.columnHeaderDescription});
			this.listViewRules.FullRowSelect = true;
			this.listViewRules.GridLines = true;
			this.listViewRules.Location = new System.Drawing.Point(6, 61);
			this.listViewRules.Name = "listViewRules";
			this.listViewRules.Size = new System.Drawing.Size(407, 283);
			this.listViewRules.SmallImageList = this.smallImageList;
			this.listViewRules.TabIndex = 2;
			this.listViewRules.UseCompatibleStateImageBehavior = false;
			this.listViewRules.View = System.Windows.Forms.View.Details;
			this.listViewRules.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.OnRuleItemChecked);
			this.listViewRules.SelectedIndexChanged += new System.EventHandler(this.OnRulesListSelectionChanged);
			// 
			// columnHeaderName
			// 
			this.columnHeaderName.Text = "Name";
			this.columnHeaderName.Width = 148;
			// 
			// columnHeaderDescription
			// 
			this.columnHeaderDescription.Text = "Description";
			this.columnHeaderDescription.Width = 241;
			// 
			// smallImageList
			// 
			this.smallImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.smallImageList.ImageSize = new System.Drawing.Size(16, 16);
			this.smallImageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// labelRules
			// 
			this.labelRules.AutoSize = true;
			this.labelRules.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.labelRules.ForeColor = System.Drawing.Color.Black;
			this.labelRules.Location = new System.Drawing.Point(3, 43);
			this.labelRules.Name = "labelRules";
			this.labelRules.Size = new System.Drawing.Size(97, 15);
			this.labelRules.TabIndex = 1;
			this.labelRules.Text = "Configured alerts:";
			// 
			// buttonProperties
			// 
			this.buttonProperties.Enabled = false;
			this.buttonProperties.Location = new System.Drawing.Point(419, 90);
			this.buttonProperties.Name = "buttonProperties";
			this.buttonProperties.Size = new System.Drawing.Size(75, 23);
			this.buttonProperties.TabIndex = 4;
			this.buttonProperties.Text = "Properties";
			this.buttonProperties.UseVisualStyleBackColor = true;
			this.buttonProperties.Click += new System.EventHandler(this.OnButtonProperties);
			// 
			// labelHeadline
			// 
			this.labelHeadline.Location = new System.Drawing.Point(3, 10);
			this.labelHeadline.Name = "labelHeadline";
			this.labelHeadline.Size = new System.Drawing.Size(491, 33);
			this.labelHeadline.TabIndex = 0;
			this.labelHeadline.Text = "Select whether to use Default configuration or create a Custom one:";
			// 
			// RulesWizardPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Controls.Add(this.listViewRules);
			this.Controls.Add(this.labelHeadline);
			this.Controls.Add(this.buttonProperties);
			this.Controls.Add(this.buttonRemove);
			this.Controls.Add(this.buttonAdd);
			this.Controls.Add(this.labelRules);
			this.Name = "RulesWizardPage";
			this.Size = new System.Drawing.Size(500, 350);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
