using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterProviderInterfaces;
using EllaVan.ChangeReporterRealTime.Forms;
using EllaVan.ChangeReporterRealTime.SnapInNodes;
using EllaVan.ChangeReporterSnapIn.Tests;
using Microsoft.ManagementConsole;

namespace EllaVan.ChangeReporterRealTime.Tests
{
    /// <summary>The provider's filter: a name and a description.</summary>
    [Serializable]
    public class ChangeFilter : IFilter
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public bool Equals(IFilter other) { return other != null && other.Name == Name; }
        public object Clone() { return MemberwiseClone(); }
    }

    /// <summary>The provider's alert template: how the alert is delivered and its subject.</summary>
    [Serializable]
    public class ChangeAlertTemplate : ICustomAlertTemplate
    {
        public MessageFormat DeliveryType { get; set; }
        public string Subject { get; set; } = "Change detected";
    }

    /// <summary>The provider's filter editor: the name and the description typed in.</summary>
    public class ChangeFilterEditor : Form, IFilterEditor<ChangeFilter>
    {
        public readonly TextBox FilterName = new TextBox();
        public readonly TextBox FilterDescription = new TextBox { Top = 30 };

        public ChangeFilterEditor()
        {
            Controls.Add(FilterName);
            Controls.Add(FilterDescription);
            Controls.Add(new Button { Text = "OK", Top = 60, DialogResult = DialogResult.OK });
            FormClosing += (sender, e) =>
            {
                if (DialogResult != DialogResult.OK) return;
                Filter.Name = FilterName.Text;
                Filter.Description = FilterDescription.Text;
            };
        }

        public ChangeFilter Filter { get; private set; }
        public List<string> ExistingNames { get; set; }
        public bool IsFullVersion { get; set; }

        public void InitializeAdd() { Filter = new ChangeFilter(); }

        public void InitializeEdit(ChangeFilter filter)
        {
            Filter = filter;
            FilterName.Text = filter.Name;
            FilterDescription.Text = filter.Description;
        }
    }

    /// <summary>The provider's template editor: the subject typed in.</summary>
    public class ChangeAlertTemplateEditor : Form, IAlertTemplateEditor<ChangeAlertTemplate>
    {
        public readonly TextBox Subject = new TextBox();

        public ChangeAlertTemplateEditor()
        {
            Controls.Add(Subject);
            FormClosing += (sender, e) => AlertTemplate.Subject = Subject.Text;
        }

        public ChangeAlertTemplate AlertTemplate { get; private set; }

        public void InitializeEdit(ChangeAlertTemplate alertTemplate)
        {
            AlertTemplate = alertTemplate;
            Subject.Text = alertTemplate.Subject;
        }
    }

    /// <summary>
    /// A provider with real-time alerts: it hands the library its filter and template types and editors, keeps the rules
    /// of each managed object in &lt;console install folder&gt;/Rules/&lt;object&gt; and offers two default rules.
    /// </summary>
    public class RealTimeTestProvider : TestProvider, IChangeReporterRealTime
    {
        public object FilterEditor(IChangeReporterProviderClientProxy clientProxy) { return new ChangeFilterEditor(); }
        public object TemplateEditor { get { return new ChangeAlertTemplateEditor(); } }
        public object AlertName { get { return "change alert"; } }
        public object MultipleAlertName { get { return "change alerts"; } }
        public object FilterName { get { return "change filter"; } }
        public object MultipleFilterName { get { return "change filters"; } }
        public object ProviderRulesFolderPath(string MOName) { return Path.Combine(ConfigurationSettings.GetChangeReporterInstallPath(), "Rules", MOName); }
        public object CurrentRulesNames { get; set; }

        public object DefaultRules
        {
            get
            {
                return new[] { "Group membership changes", "Account lockouts" }.Select(name =>
                {
                    Rule<ChangeFilter, ChangeAlertTemplate> rule = new Rule<ChangeFilter, ChangeAlertTemplate> { Name = name, Description = "Default rule" };
                    rule.IncludingFilters.Add(new ChangeFilter { Name = name });
                    rule.Recipients.Add(new RecipientConfiguration<ChangeAlertTemplate>("admin@corp.example"));
                    return rule;
                }).ToList();
            }
        }
    }

    /// <summary>
    /// The tests' snap-in (also opened by hand: mmc.exe 023_Realtime.Tests.dll, once a console install has a managed object
    /// watched by RealTimeTestProvider): its root is the Alerts node of the first managed object's provider reference.
    /// </summary>
    [SnapInSettings("{3F7B2C1E-9A4D-4E6B-8C21-0D5A7E23F023}", DisplayName = "EllaVan Alerts")]
    public class AlertsSnapIn : SnapIn
    {
        public AlertsSnapIn()
        {
            ChangeReporterConfigurator.ChangeReporterConfigurator configurator = new ChangeReporterConfigurator.ChangeReporterConfigurator();
            configurator.Load();
            ProviderReference reference = configurator.Configuration.ConfigurationRoot.ManagedObjects[0].ProviderReferences[0];
            RootNode = new RulesRootNode<ChangeFilter, ChangeAlertTemplate>(reference, new RulesNamesProcessor<ChangeFilter, ChangeAlertTemplate>());
        }
    }
}
