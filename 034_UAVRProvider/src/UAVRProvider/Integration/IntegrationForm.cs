using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using EllaVan.UAVRProvider.Integration;

namespace EllaVan.UAVRProvider.Forms
{
    /// <summary>
    /// Configuration details: joins the user activity records of a managed object to the SQL reporting database of
    /// another product of the same managed object, so that its reports link to the videos.
    /// </summary>
    public class IntegrationForm : Form
    {
        private readonly ReportingSetting _uavrSetting;
        private readonly List<ReportingSetting> _targets;
        private readonly ListView targetList = new ListView { Name = "targetList", View = View.Details, FullRowSelect = true, MultiSelect = false };
        private readonly Button integrateButton = new Button { Name = "integrateButton", Text = "Integrate", DialogResult = DialogResult.None };
        private readonly Button closeButton = new Button { Name = "closeButton", Text = "Close", DialogResult = DialogResult.Cancel };

        public IntegrationForm(ChangeReporterConfigurator.ChangeReporterConfigurator configurator, string managedObjectName)
        {
            var loader = new ReportConfigLoader(configurator);
            string providerName = DisplayResources.DisplayText07();
            _uavrSetting = loader.Find(managedObjectName, providerName);
            _targets = loader.Settings.Where(s => s.moName == managedObjectName && s.providerName != providerName && s.ReportingEnabled).ToList();

            Text = LocalizedStrings.LocalizedString12();
            ClientSize = new Size(460, 260);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            targetList.SetBounds(12, 12, 436, 200);
            targetList.Columns.Add("Product", 220);
            targetList.Columns.Add("Database", 200);
            targetList.SmallImageList = loader.GetProviderImageList();
            foreach (ReportingSetting target in _targets)
                targetList.Items.Add(new ListViewItem(new[] { target.providerDisplayName, target.sqlSettings.DataBase }, target.providerDisplayName) { Tag = target });
            integrateButton.SetBounds(292, 224, 75, 23);
            closeButton.SetBounds(373, 224, 75, 23);
            integrateButton.Click += OnIntegrate;
            CancelButton = closeButton;
            Controls.AddRange(new Control[] { targetList, integrateButton, closeButton });
        }

        /// <summary>The managed object's UAVR data is in SQL Server and another product's reporting database is there to join.</summary>
        public bool IntegrationPossible
        {
            get { return _uavrSetting != null && _uavrSetting.ReportingEnabled && _targets.Count > 0; }
        }

        private void OnIntegrate(object sender, EventArgs e)
        {
            if (targetList.SelectedItems.Count == 0)
                return;
            var target = (ReportingSetting)targetList.SelectedItems[0].Tag;
            try
            {
                IntegrationViewInjector.InjectView(_uavrSetting.sqlSettings, target.sqlSettings.DataBase);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, LocalizedStrings.LocalizedString12());
            }
        }
    }
}
