using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ComputerCollectionCRProviderType.Forms;
using EllaVan.ComputerCollectionCRProviderType.Wizard;
using sessioninterfaces.ComputerCollectionTypes;

namespace EllaVan.ComputerCollectionCRProviderType
{
    /// <summary>
    /// The list of the scope's discovery objects, with Add (the new object wizard), Edit (the edit wizard of a file
    /// server, the edit form of the others) and Remove. Each change is made in the configuration it was given and
    /// told through ComputersChangedEvent.
    /// </summary>
    public class SpecifyComputersUserControl : UserControl
    {
        public delegate void ComputersChanged();

        public event ComputersChanged ComputersChangedEvent;

        private ComputerCollectionConfiguration configuration;
        private ManagedObject managedObject;
        private ListView lstComputers;
        private ColumnHeader colPlatform;
        private ColumnHeader colObject;
        private Button btnAdd;
        private Button btnEdit;
        private Button btnRemove;

        public SpecifyComputersUserControl()
        {
            InitializeComponent();
        }

        public void InitializeComputerCollectionControl(ComputerCollectionConfiguration configuration, ManagedObject managedObject)
        {
            this.configuration = configuration;
            this.managedObject = managedObject;
            FillList();
        }

        private void FillList()
        {
            lstComputers.BeginUpdate();
            lstComputers.Items.Clear();
            foreach (DiscoverySharedObject dso in configuration.DiscoverySharedObjects)
            {
                ListViewItem item = new ListViewItem(dso.Platform == null ? string.Empty : dso.Platform.Name) { Tag = dso };
                item.SubItems.Add(dso.Source == null ? string.Empty : dso.Source.ToStringEx());
                lstComputers.Items.Add(item);
            }
            lstComputers.EndUpdate();
            SetButtonsState();
        }

        private void SetButtonsState()
        {
            btnEdit.Enabled = lstComputers.SelectedItems.Count == 1;
            btnRemove.Enabled = lstComputers.SelectedItems.Count > 0;
        }

        private void OnChanged()
        {
            FillList();
            if (ComputersChangedEvent != null)
                ComputersChangedEvent();
        }

        private void BtnAddClick(object sender, EventArgs e)
        {
            NewComputerWizard wizard = new NewComputerWizard(new List<Platform>(PlatformCollection.Load()),
                new List<DiscoverySharedObject>(configuration.DiscoverySharedObjects), managedObject.ProviderReferences);
            if (wizard.Start(FindForm()) != DialogResult.OK || wizard.SharedObjects.Count == 0)
                return;
            configuration.DiscoverySharedObjects.AddRange(wizard.SharedObjects);
            OnChanged();
        }

        private void BtnEditClick(object sender, EventArgs e)
        {
            DiscoverySharedObject dso = (DiscoverySharedObject)lstComputers.SelectedItems[0].Tag;
            List<DiscoverySharedObject> others = new List<DiscoverySharedObject>(configuration.DiscoverySharedObjects);
            others.Remove(dso);
            DiscoverySharedObject edited = null;
            if (dso.Source is WindowsFileServerSource)
            {
                EditComputerWizard wizard = new EditComputerWizard(new DiscoverySharedObject(dso.Platform, (SharedObjectSource)dso.Source.Clone()));
                wizard.DisallowedSharedObjects = others;
                wizard.ProviderReferences = managedObject.ProviderReferences;
                wizard.AddPage(new WindowsFileServerWizardPage(wizard));
                wizard.AddPage(new FinishEditWizardPage(wizard));
                if (wizard.Start(FindForm()) == DialogResult.OK)
                    edited = new DiscoverySharedObject(wizard.Platform, wizard.Source);
            }
            else
            {
                using (SharedObjectEditForm form = new SharedObjectEditForm())
                {
                    form.Initialize(dso, others);
                    if (form.ShowDialog(FindForm()) == DialogResult.OK)
                        edited = form.SharedObject;
                }
            }
            if (edited == null)
                return;
            configuration.DiscoverySharedObjects[configuration.DiscoverySharedObjects.IndexOf(dso)] = edited;
            OnChanged();
        }

        private void BtnRemoveClick(object sender, EventArgs e)
        {
            foreach (ListViewItem item in lstComputers.SelectedItems)
                configuration.DiscoverySharedObjects.Remove((DiscoverySharedObject)item.Tag);
            OnChanged();
        }

        private void InitializeComponent()
        {
            lstComputers = new ListView();
            colPlatform = new ColumnHeader();
            colObject = new ColumnHeader();
            btnAdd = new Button();
            btnEdit = new Button();
            btnRemove = new Button();
            SuspendLayout();
            colPlatform.Text = "Platform";
            colPlatform.Width = 180;
            colObject.Text = "Object";
            colObject.Width = 460;
            lstComputers.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            lstComputers.Columns.AddRange(new[] { colPlatform, colObject });
            lstComputers.FullRowSelect = true;
            lstComputers.HideSelection = false;
            lstComputers.Location = new Point(3, 30);
            lstComputers.Name = "lstComputers";
            lstComputers.Size = new Size(681, 293);
            lstComputers.TabIndex = 0;
            lstComputers.View = View.Details;
            lstComputers.SelectedIndexChanged += (sender, e) => SetButtonsState();
            lstComputers.DoubleClick += (sender, e) => { if (btnEdit.Enabled) BtnEditClick(sender, e); };
            btnAdd.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnAdd.Location = new Point(690, 30);
            btnAdd.Name = "btnAdd";
            btnAdd.Size = new Size(75, 23);
            btnAdd.TabIndex = 1;
            btnAdd.Text = "Add...";
            btnAdd.Click += BtnAddClick;
            btnEdit.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnEdit.Location = new Point(690, 59);
            btnEdit.Name = "btnEdit";
            btnEdit.Size = new Size(75, 23);
            btnEdit.TabIndex = 2;
            btnEdit.Text = "Edit...";
            btnEdit.Click += BtnEditClick;
            btnRemove.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnRemove.Location = new Point(690, 88);
            btnRemove.Name = "btnRemove";
            btnRemove.Size = new Size(75, 23);
            btnRemove.TabIndex = 3;
            btnRemove.Text = "Remove";
            btnRemove.Click += BtnRemoveClick;
            Controls.Add(lstComputers);
            Controls.Add(btnAdd);
            Controls.Add(btnEdit);
            Controls.Add(btnRemove);
            Name = "SpecifyComputersUserControl";
            Size = new Size(769, 326);
            ResumeLayout(false);
        }
    }
}
