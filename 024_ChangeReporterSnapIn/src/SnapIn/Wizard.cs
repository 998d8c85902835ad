// The new managed object wizard: its shared data, the sheet, the order of its pages and the pages the snap-in adds.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterProviderInterfaces;
using EllaVan.ProviderInteropController;
using EllaVanLib.WizardFramework;

namespace EllaVan.ChangeReporterSnapIn
{
    /// <summary>
    /// What the pages of the wizard build together: the new managed object, the provider the wizard was started for
    /// (if any) and the state of the pages added on the way.
    /// </summary>
    public class WizardSharedData
    {
        private readonly ManagedObject managedObject = new ManagedObject();
        private readonly WizardState state = new WizardState();

        public ManagedObject ManagedObject
        {
            get { return managedObject; }
        }

        /// <summary>The provider the wizard adds a managed object for; null when the user chooses the type first.</summary>
        public IChangeReporterProviderInterfaces ProviderBased { get; set; }

        public WizardState GetState()
        {
            return state;
        }

        public sealed class WizardState
        {
            private readonly List<IDetailsProvider> detailsProviders = new List<IDetailsProvider>();

            /// <summary>The snapshot reporting page while the wizard shows it.</summary>
            internal WizardPage AdditionalSettingsPage { get; set; }

            /// <summary>Forgets the pages that follow a page whose choice changed (they are built again).</summary>
            public void ClearWizardData()
            {
                detailsProviders.Clear();
                AdditionalSettingsPage = null;
            }

            /// <summary>Adds a page's details to the summary of the wizard.</summary>
            public void SubscribeWizardPage(IDetailsProvider page)
            {
                if (!detailsProviders.Contains(page))
                    detailsProviders.Add(page);
            }

            internal IEnumerable<string> Details
            {
                get { return detailsProviders.Select(page => page.Details).Where(details => !string.IsNullOrEmpty(details)); }
            }
        }
    }

    /// <summary>
    /// The wizard that adds a managed object: it starts with the choice of the object's type; that choice adds the
    /// pages that follow.
    /// </summary>
    public class NewManagedObjectWizard : WizardSheet
    {
        private readonly WizardSharedData wizardSharedData = new WizardSharedData();

        public NewManagedObjectWizard(ChangeReporterConfigurator.ChangeReporterConfigurator configurator)
        {
            Title = UiResources.GetText092().TrimEnd('.');
            AddPage(new ChooseObjectTypeWizardPage(this, configurator, wizardSharedData));
        }

        public WizardSharedData WizardSharedData
        {
            get { return wizardSharedData; }
        }
    }

    internal static class ManagedObjectSetup
    {
        /// <summary>Adds the page that names the managed object of the chosen type and sets its account: the type's own
        /// page where its descriptor has one.</summary>
        public static void SetProperties(WizardSheet wizard, ChangeReporterConfigurator.ChangeReporterConfigurator configurator, WizardSharedData data, IManagedObjectTypeDescriptor type)
        {
            wizard.AddPage(type.SpecifyObjectWizardPage(wizard, configurator, data.ManagedObject) ?? new SpecifyManagedObjectWizardPage(wizard, configurator, data));
        }

        public static void SetManagedObjectWizard(WizardSheet wizard, ChangeReporterConfigurator.ChangeReporterConfigurator configurator, WizardSharedData data, IManagedObjectTypeDescriptor type)
        {
            SetProperties(wizard, configurator, data, type);
        }
    }

    internal static class PageNavigator
    {
        /// <summary>
        /// Adds the pages that follow the choice of the type: the SQL reporting page when a provider has SQL reports,
        /// then the provider pages and the last page.
        /// </summary>
        public static void AfterFinishConfigurePageActions(WizardSheet wizard, ChangeReporterConfigurator.ChangeReporterConfigurator configurator, WizardSharedData data)
        {
            if (data.ManagedObject.ProviderReferences.Exists(ProviderFilter.IncludesInDBName))
            {
                if (string.IsNullOrEmpty(configurator.Configuration.Settings.SQLReportingSettings.SQLServer))
                    wizard.AddPage(new SQLSettingsWizardPage(wizard, configurator, data));
                else
                    wizard.AddPage(new ConfiguredSQLSettingsWizardPage(wizard, configurator, data));
            }
            ManagedObjectWizardBuilder.ConfigureWizard(wizard, data, configurator);
        }
    }

    internal static class WizardFlow
    {
        /// <summary>
        /// Shows the snapshot reporting page after the SQL page when SQL reporting is used and a provider can write its
        /// snapshots to the database; takes it away otherwise.
        /// </summary>
        public static void AddAdditionalSettingsPage(WizardSheet wizard, ChangeReporterConfigurator.ChangeReporterConfigurator configurator, WizardSharedData data, bool show)
        {
            WizardSharedData.WizardState state = data.GetState();
            show &= data.ManagedObject.ProviderReferences.Exists(reference => reference.SupportsInterface<IChangeReporterSession2DBImporter>());
            if (show && state.AdditionalSettingsPage == null)
            {
                state.AdditionalSettingsPage = new SnapshotReportingWizardPage(wizard, configurator, data);
                wizard.AddNextPage(state.AdditionalSettingsPage);
            }
            else if (!show && state.AdditionalSettingsPage != null)
            {
                wizard.RemovePage(state.AdditionalSettingsPage);
                state.AdditionalSettingsPage = null;
            }
        }
    }

    internal static class ProviderFilter
    {
        /// <summary>Whether the managed object has several providers to choose from.</summary>
        public static bool IsDefaultProperties(ProviderReference reference)
        {
            ManagedObject managedObject = reference.ManagedObject as ManagedObject;
            return managedObject != null && managedObject.ProviderReferences.Count > 1;
        }

        /// <summary>Whether the provider keeps its reports in its own SQL Server database.</summary>
        public static bool IncludesInDBName(ProviderReference reference)
        {
            return ProviderInteropController.ProviderInteropController.HasSQLReports(reference.ProviderInterfaces, reference.ProviderPriority);
        }

        public static WizardPage CreateWizardPage(WizardSheet wizard, ChangeReporterConfigurator.ChangeReporterConfigurator configurator, WizardSharedData data)
        {
            return new ChooseProvidersWizardPage(wizard, data);
        }
    }

    /// <summary>
    /// The providers of a managed object's type, checked when they watch the object.
    /// </summary>
    internal sealed class ProviderChoiceList : CheckedListBox
    {
        private readonly ManagedObject managedObject;
        private readonly List<IChangeReporterProviderInterfaces> providers;

        public ProviderChoiceList(ManagedObject managedObject, IEnumerable<IChangeReporterProviderInterfaces> providers)
        {
            this.managedObject = managedObject;
            this.providers = providers.ToList();
            CheckOnClick = true;
            foreach (IChangeReporterProviderInterfaces provider in this.providers)
                Items.Add(provider.ProviderType.ProviderDisplayName, managedObject.ProviderReferences.Exists(reference => reference.ProviderName == provider.ProviderType.ProviderName));
        }

        /// <summary>
        /// Makes the checked providers those of the managed object (a provider taken away releases its task and
        /// settings); false, with nothing changed, when none is checked.
        /// </summary>
        public bool Apply()
        {
            if (CheckedIndices.Count == 0)
            {
                MessageBox.Show(this, "Select at least one provider.", UiResources.GetText084(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            for (int i = 0; i < providers.Count; i++)
            {
                string name = providers[i].ProviderType.ProviderName;
                ProviderReference reference = managedObject.ProviderReferences.Find(item => item.ProviderName == name);
                if (GetItemChecked(i) && reference == null)
                {
                    reference = new ProviderReference();
                    reference.ProviderName = name;
                    reference.ManagedObjectName = managedObject.Name;
                    reference.ManagedObject = managedObject;
                    managedObject.ProviderReferences.Add(reference);
                }
                else if (!GetItemChecked(i) && reference != null)
                {
                    if (!string.IsNullOrEmpty(managedObject.Name))
                        ProviderActions.ReleaseIfInstalled(reference);
                    managedObject.ProviderReferences.Remove(reference);
                }
            }
            return true;
        }
    }

    /// <summary>The wizard page where the user chooses the providers that watch the new managed object.</summary>
    internal sealed class ChooseProvidersWizardPage : WizardPage
    {
        private readonly ProviderChoiceList providers;

        public ChooseProvidersWizardPage(WizardSheet wizard, WizardSharedData data)
            : base(wizard)
        {
            Headline = ResourceStrings.LookupString(2076741896).TrimEnd('.');
            ManagedObject managedObject = data.ManagedObject;
            providers = new ProviderChoiceList(managedObject, managedObject.ProviderReferences.Select(reference => reference.ProviderInterfaces));
            providers.Dock = DockStyle.Fill;
            Controls.Add(providers);
            Size = new Size(500, 300);
        }

        public override bool OnNext()
        {
            return providers.Apply();
        }
    }

    /// <summary>The mail server the reports are sent through, asked for when none is set yet.</summary>
    internal sealed class SMTPServerWizardPage : WizardPage
    {
        private readonly ChangeReporterConfigurator.ChangeReporterConfigurator configurator;
        private readonly TextBox server = new TextBox();
        private readonly NumericUpDown port = new NumericUpDown();
        private readonly TextBox fromAddress = new TextBox();

        public SMTPServerWizardPage(WizardSheet wizard, ChangeReporterConfigurator.ChangeReporterConfigurator configurator, WizardSharedData data)
            : base(wizard)
        {
            this.configurator = configurator;
            Headline = UiResources.GetText150();
            TaskInfo task = new TaskInfo();
            port.Maximum = 65535;
            port.Value = task.def_email_port;
            server.Text = task.def_DC_name;
            fromAddress.Text = task.def_email_admin;
            AddRow(0, "SMTP server:", server);
            AddRow(1, "Port:", port);
            AddRow(2, "From address:", fromAddress);
            Size = new Size(500, 300);
        }

        private void AddRow(int row, string label, Control input)
        {
            Controls.Add(new Label { Text = label, Location = new Point(3, 6 + row * 30), Size = new Size(110, 20) });
            input.Location = new Point(120, 3 + row * 30);
            input.Size = new Size(300, 20);
            Controls.Add(input);
        }

        public override bool OnNext()
        {
            if (server.Text.Trim().Length == 0 || !fromAddress.Text.Contains("@"))
            {
                MessageBox.Show(this, "Specify the SMTP server and the address the reports are sent from.", UiResources.GetText084(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            SMTPSettings settings = configurator.Configuration.Settings.SMTPSettings;
            settings.ServerName = server.Text.Trim();
            settings.Port = (int)port.Value;
            settings.FromAddress = fromAddress.Text.Trim();
            configurator.Save();
            UpdateCommonSettingsEventPublisher.UpdateSMTPSettings(configurator);
            return true;
        }
    }

    /// <summary>Whether the providers that can collect through agents use them for the new managed object.</summary>
    internal sealed class AgentsWizardPage : WizardPage
    {
        private readonly WizardSharedData data;
        private readonly CheckBox useAgents = new CheckBox();

        public AgentsWizardPage(WizardSheet wizard, ChangeReporterConfigurator.ChangeReporterConfigurator configurator, WizardSharedData data)
            : base(wizard)
        {
            this.data = data;
            Headline = "Data collection agents";
            useAgents.Text = "Collect the data through agents installed on the audited computers";
            useAgents.Location = new Point(3, 3);
            useAgents.Size = new Size(480, 24);
            Controls.Add(useAgents);
            Size = new Size(500, 300);
        }

        public override bool OnNext()
        {
            foreach (ProviderReference reference in data.ManagedObject.ProviderReferences)
            {
                if (reference.SupportsInterface<IChangeReporterAgentsProvider>() && !reference.IsFilledByUser)
                    reference.SupportedInterface<IChangeReporterAgentsProvider>().UseAgents(reference, useAgents.Checked);
            }
            return true;
        }
    }

    /// <summary>The last page: what the wizard will add.</summary>
    public sealed class FinishNewManagedObjectWizardPage : WizardPage
    {
        private readonly WizardSharedData data;
        private readonly TextBox summary = new TextBox();

        public FinishNewManagedObjectWizardPage(WizardSheet wizard, ChangeReporterConfigurator.ChangeReporterConfigurator configurator, WizardSharedData data)
            : base(wizard)
        {
            this.data = data;
            Headline = "Completing the New Managed Object Wizard";
            summary.Multiline = true;
            summary.ReadOnly = true;
            summary.Dock = DockStyle.Fill;
            Controls.Add(summary);
            Size = new Size(500, 300);
        }

        public override void OnActivated()
        {
            ManagedObject managedObject = data.ManagedObject;
            StringBuilder text = new StringBuilder();
            text.AppendLine(UiResources.GetText083() + ": " + managedObject.DisplayName);
            text.AppendLine("Type: " + managedObject.TypeName);
            text.AppendLine("Providers: " + string.Join(", ", managedObject.ProviderReferences.Select(reference => reference.ProviderDisplayName).ToArray()));
            text.AppendLine("Account: " + managedObject.CurrentAccountName);
            foreach (string details in data.GetState().Details)
                text.AppendLine(details);
            summary.Text = text.ToString();
        }
    }
}
