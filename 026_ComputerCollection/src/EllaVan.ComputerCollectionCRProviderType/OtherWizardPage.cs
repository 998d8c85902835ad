using System.Drawing;
using System.Windows.Forms;
using EllaVanLib.WizardFramework;
using sessioninterfaces.ComputerCollectionTypes;
using sessioninterfaces.DiscoveryControls;

namespace EllaVan.ComputerCollectionCRProviderType.Wizard
{
    /// <summary>The page of the platforms without a page of their own (syslog devices, ...): the host's name.</summary>
    public class OtherWizardPage : WizardPage
    {
        private readonly NewComputerWizard wizard;
        private readonly NameUserControl hostName = new NameUserControl();

        public OtherWizardPage(NewComputerWizard wizard) : base(wizard)
        {
            this.wizard = wizard;
            Label label = new Label { AutoSize = true, Location = new Point(3, 0), Text = "Specify the name or IP address of the host:" };
            hostName.Location = new Point(6, 20);
            hostName.Name = "hostName";
            hostName.ErrorMessageCaption = ResStrings.CH;
            hostName.Initialize(new ComputerNameSource());
            Controls.Add(label);
            Controls.Add(hostName);
            Name = "OtherWizardPage";
            Size = new Size(428, 300);
        }

        public override bool OnNext()
        {
            if (!hostName.ValidateSource() || !NewComputerWizard.IsAllowedToAdd(wizard.DisallowedSharedObjects, new DiscoverySharedObject(wizard.Platform, hostName.Source)))
                return false;
            wizard.Source = hostName.Source;
            wizard.ImportMode = false;
            return base.OnNext();
        }
    }

    /// <summary>
    /// The page after a NetApp filer's page: the provider that audits NetApp checks the filer's settings and the
    /// problems it found are listed.
    /// </summary>
    public class NetAppWizardPage : WizardPage
    {
        private readonly NewComputerWizard wizard;
        private readonly INetAppVerifier verifier;
        private readonly ListView problemList = new ListView();

        public NetAppWizardPage(NewComputerWizard wizard, INetAppVerifier verifier) : base(wizard)
        {
            this.wizard = wizard;
            this.verifier = verifier;
            Headline = "Verify the NetApp Filer";
            problemList.Dock = DockStyle.Fill;
            problemList.Name = "problemList";
            problemList.View = View.List;
            Controls.Add(problemList);
            Name = "NetAppWizardPage";
            Size = new Size(428, 300);
        }

        public override void OnActivated()
        {
            problemList.Items.Clear();
            NetAppFileServerSource source = wizard.Source as NetAppFileServerSource;
            if (verifier == null || source == null)
                problemList.Items.Add("The filer's settings cannot be verified: no installed provider verifies NetApp filers.");
            else
                foreach (NetAppReportItem item in verifier.VerifyNetApp(source).ProblemList)
                    problemList.Items.Add(item.Text);
            base.OnActivated();
        }
    }
}
