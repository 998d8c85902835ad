using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.ManagementConsole;
using SyslogLib;
using CRPlatform = sessioninterfaces.ComputerCollectionTypes.Platform;

namespace EllaVan.ChangeReporterSnapIn
{
    /// <summary>
    /// The Syslog node's view: the syslog platforms with their rule counts, from the options of the event log manager's
    /// syslog service (paths in HKLM\SOFTWARE\EllaVan\Event Log Manager\Syslog); New, Copy and Edit open the platform wizard.
    /// </summary>
    public class SyslogUserControl : UserControl, IFormViewControl
    {
        private ListView platformList;
        private Button btnNew;
        private Button btnCopy;
        private Button btnEdit;
        private Options options;

        public SyslogUserControl()
        {
            InitializeComponent();
        }

        public void Initialize(FormView view)
        {
            RegistryKeys.WriteDefaultKeys("elm", false);
            options = Options.Load((string)RegistryKeys.ReadKey(RegistryKeys.Keys.OPTIONS_PATH_KEY, "elm"),
                (string)RegistryKeys.ReadKey(RegistryKeys.Keys.RULES_PATH_KEY, "elm"));
            FillPlatforms();
        }

        private void FillPlatforms()
        {
            platformList.Items.Clear();
            foreach (CRPlatform platform in options.Platforms)
            {
                if (!platform.IsSyslog) continue;
                int rules = options.Rules.ContainsKey(platform.ID) ? options.Rules[platform.ID].RulesInfo.Count : 0;
                ListViewItem item = new ListViewItem(new string[] { platform.Name, platform.ID.ToString(), rules.ToString(), platform.Description });
                item.Tag = platform;
                platformList.Items.Add(item);
            }
        }

        private void RunWizard(int platformId, bool isEditable)
        {
            List<CRPlatform> available = new List<CRPlatform>();
            foreach (CRPlatform platform in options.Platforms)
                available.Add(platform);
            using (NewPlatformWizard wizard = new NewPlatformWizard(options, platformId, available, isEditable))
            {
                if (wizard.Start(this) == DialogResult.OK)
                    FillPlatforms();
            }
        }

        private void OpenSelected(bool isEditable)
        {
            if (platformList.SelectedItems.Count == 1)
                RunWizard(((CRPlatform)platformList.SelectedItems[0].Tag).ID, isEditable);
        }

        private void InitializeComponent()
        {
            Size = new Size(710, 330);
            platformList = new ListView();
            btnNew = new Button();
            btnCopy = new Button();
            btnEdit = new Button();
            platformList.View = System.Windows.Forms.View.Details;
            platformList.FullRowSelect = true;
            platformList.HideSelection = false;
            platformList.MultiSelect = false;
            platformList.Columns.Add("Platform", 180);
            platformList.Columns.Add("ID", 50);
            platformList.Columns.Add("Rules", 50);
            platformList.Columns.Add("Description", 300);
            platformList.Location = new Point(12, 12);
            platformList.Size = new Size(600, 300);
            platformList.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
            platformList.ItemActivate += delegate { OpenSelected(true); };
            btnNew.Text = "New...";
            btnCopy.Text = "Copy...";
            btnEdit.Text = "Edit...";
            btnNew.Click += delegate { RunWizard(-1, true); };
            btnCopy.Click += delegate { OpenSelected(false); };
            btnEdit.Click += delegate { OpenSelected(true); };
            int top = 12;
            foreach (Button button in new Button[] { btnNew, btnCopy, btnEdit })
            {
                button.Location = new Point(622, top);
                button.Anchor = AnchorStyles.Top | AnchorStyles.Right;
                top += 29;
            }
            Controls.AddRange(new Control[] { platformList, btnNew, btnCopy, btnEdit });
            BackColor = Color.White;
        }
    }
}
