/*
 * Lets the user pick one managed-object type from those offered by the provider in
 * WizardSharedData.ProviderBased, and then sets up the rest of the wizard for that type. When the
 * page loads, the Back button is turned off, a base image is added, the list is filled with one
 * item per descriptor GUID and the first item is selected. Choosing an item shows its description
 * and turns Next on. On Next, pages after this one are trimmed, and credential or SMTP pages are
 * added if those settings are missing. The chosen type and a fresh provider reference are then
 * written into the shared ManagedObject, and pages for the provider are added. If any of this
 * fails, the error is shown and the wizard stays on this page.
 */
namespace EllaVan.ChangeReporterSnapIn
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using EllaVan.ChangeReporterConfigurator;
    using EllaVan.ChangeReporterProviderInterfaces;
    using EllaVanLib.WizardFramework;

    public class ChooseManagedObjectWizardPage : WizardPage
    {
        /// <summary>
        /// Owns imgList (it is created with this container), so disposing it also releases the
        /// images.
        /// </summary>
        private IContainer components;
        private TextBox txtDescription;
        private ListView lstManagedObjectTypes;
        private ImageList imgList;
        private ChangeReporterConfigurator ChangeReporterConfigurator;
        private WizardSharedData WizardSharedData;

        /// <summary>
        /// The configurator and shared data are stored before InitializeComponent, because the Load
        /// and selection handlers set up there read them later.
        /// </summary>
        public ChooseManagedObjectWizardPage(WizardSheet wizard, ChangeReporterConfigurator changeReporterConfigurator, WizardSharedData wizardSharedData) : base(wizard)
        {
            ChangeReporterConfigurator = changeReporterConfigurator;
            WizardSharedData = wizardSharedData;
            InitializeComponent();
            base.Headline = UiResources.GetText032();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            System.Windows.Forms.ListViewGroup listViewGroup1 = new System.Windows.Forms.ListViewGroup(ResourceStrings.LookupString(2076746857), HorizontalAlignment.Left);
            System.Windows.Forms.ListViewGroup listViewGroup2 = new System.Windows.Forms.ListViewGroup(ResourceStrings.LookupString(2076746752), HorizontalAlignment.Left);

            this.txtDescription = new TextBox();
            this.lstManagedObjectTypes = new ListView();
            this.imgList = new ImageList(this.components);

            base.SuspendLayout();

            this.txtDescription.Location = new Point(3, 260);
            this.txtDescription.Multiline = true;
            this.txtDescription.Name = ResourceStrings.LookupString(2076746785);
            this.txtDescription.ReadOnly = true;
            this.txtDescription.Size = new Size(0x1eb, 0x53);
            this.txtDescription.TabIndex = 9;
            listViewGroup1.Header = ResourceStrings.LookupString(2076746857);
            listViewGroup1.Name = ResourceStrings.LookupString(2076746959);
            listViewGroup2.Header = ResourceStrings.LookupString(2076746752);
            listViewGroup2.Name = ResourceStrings.LookupString(2076746986);
            this.lstManagedObjectTypes.Groups.AddRange(new System.Windows.Forms.ListViewGroup[] { listViewGroup1, listViewGroup2 });
            this.lstManagedObjectTypes.HideSelection = false;
            this.lstManagedObjectTypes.LargeImageList = this.imgList;
            this.lstManagedObjectTypes.Location = new Point(3, 2);
            this.lstManagedObjectTypes.MultiSelect = false;
            this.lstManagedObjectTypes.Name = ResourceStrings.LookupString(2076746911);
            this.lstManagedObjectTypes.Size = new Size(0x1eb, 0xf4);
            this.lstManagedObjectTypes.TabIndex = 7;
            this.lstManagedObjectTypes.UseCompatibleStateImageBehavior = false;
            this.lstManagedObjectTypes.ItemSelectionChanged += (o,e) => 
            {
                IManagedObjectTypeDescriptor mot = null;
                if (e.Item.Tag is IManagedObjectTypeDescriptor)
                {
                    mot = (IManagedObjectTypeDescriptor)e.Item.Tag;
                }
                else
                {
                    mot = GetManageObjectDescriptor((((EllaVan.ChangeReporterConfigurator.ManagedObject)(e.Item.Tag)).ManagedObjectTypeGUID));
                }

                this.txtDescription.Text = mot.TypeProviderDescription;
                base.Wizard.EnableButton(NavButtonType.Next, e.IsSelected);
            };

            this.imgList.ColorDepth = ColorDepth.Depth32Bit;
            this.imgList.ImageSize = new Size(0x20, 0x20);
            this.imgList.TransparentColor = Color.Transparent;

            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.Controls.Add(this.txtDescription);
            base.Controls.Add(this.lstManagedObjectTypes);

            this.MinimumSize = new Size(500, 362);
            base.Name = ResourceStrings.LookupString(2076746929);
            base.Size = new System.Drawing.Size(500, 362);
            this.Load += (sender, e) => 
            {
                base.Wizard.EnableButton(NavButtonType.Back, false);
                this.InitializeImageList();
                this.SelectManagedObjectTypeDescriptor();
                this.SelectFirstItem();
            };
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        private void InitializeImageList()
        {
            // Added before any descriptor icons, so the first type icon gets index 1, not 0.
            this.imgList.Images.Add(SecondaryResources.GetSecondaryImage002());
        }

        private void SelectFirstItem()
        {
            if (this.lstManagedObjectTypes.Items.Count > 0)
            {
                this.lstManagedObjectTypes.Items[0].Selected = true;
            }
        }

        private void SetEditMode()
        {
            // Runs first in OnNext, so trimming finishes before SetWizardNavigation appends pages
            // after this one.
            ManagedObjectWizardBuilder.TrimPagesAfter(base.Wizard, this.WizardSharedData, this);
        }

        private void SetManagedObjectWizard()
        {
            if (this.lstManagedObjectTypes.SelectedItems.Count == 0)
            {
                // Caught in OnNext, which shows the error and returns false so the wizard does not
                // move on.
                throw new ArgumentException();
            }
            ListViewItem item = this.lstManagedObjectTypes.SelectedItems[0];
            // Items added by AddManagedObjectTypeDescriptors carry their descriptor as the Tag.
            IManagedObjectTypeDescriptor mot = (IManagedObjectTypeDescriptor)item.Tag;
            ManagedObjectSetup.SetManagedObjectWizard(base.Wizard, this.ChangeReporterConfigurator, this.WizardSharedData, mot);
        }

        private void SetWizardNavigation()
        {
            // Credential and SMTP pages are added only when the saved settings lack them, and
            // before the type-specific pages.
            if (!this.ScheduleSettings.IsAccountEstablished())
            {
                base.Wizard.AddPage(new ChooseCredentialsWizardPage(base.Wizard, this.ChangeReporterConfigurator, this.WizardSharedData));
            }

            if (!this.SMTPSettings.IsSMTPSettingsEstablished())
            {
                base.Wizard.AddPage(new SMTPServerWizardPage(base.Wizard, this.ChangeReporterConfigurator, this.WizardSharedData));
            }

            // The type GUID and name must be on the shared ManagedObject before
            // SetManagedObjectWizard and the provider pages use it.
            this.SetManagedObjectTypeSelected();
            this.SetManagedObjectWizard();

            // The reference is built before the list is cleared, and it captures the
            // ManagedObject's current Name. The list then holds only this one reference, whatever
            // earlier passes added.
            ProviderReference pr = GetProviderReference(this.WizardSharedData.ProviderBased.ProviderType.ProviderName);
            ClearProviderReferences();
            this.WizardSharedData.ManagedObject.ProviderReferences.Add(pr);
            AddProviderPages(pr);
        }

        private void ClearProviderReferences()
        {
            this.WizardSharedData.ManagedObject.ProviderReferences.Clear();
        }

        private ProviderReference GetProviderReference(string providerName)
        {
            ProviderReference pref = new ProviderReference();
            pref.ProviderName = providerName;
            pref.ManagedObject = WizardSharedData.ManagedObject;
            pref.ManagedObjectName = WizardSharedData.ManagedObject.Name;
            return pref;
        }

        private void AddProviderPages(ProviderReference refer)
        {
            // Reads the provider reference from WizardSharedData, where SetWizardNavigation has
            // just stored it.
            ManagedObjectWizardBuilder.ConfigureWizard(base.Wizard, this.WizardSharedData, this.ChangeReporterConfigurator);
        }

        private ScheduleSettings ScheduleSettings
        {
            get
            {
                // Read through the configurator on every access, so checks always see the current
                // settings.
                return this.ChangeReporterConfigurator.Configuration.Settings.ScheduleSettings;
            }
        }

        private SMTPSettings SMTPSettings
        {
            get
            {
                return this.ChangeReporterConfigurator.Configuration.Settings.SMTPSettings;
            }
        }

        public override bool OnNext()
        {
            try
            {
                this.SetEditMode();
                this.SetWizardNavigation();
            }
            catch (Exception ex)
            {
                MessageDisplay.ShowExceptionOnControl(UiResources.GetText027(), ex, this);
                return false;
            }
            // Returning true lets the wizard go on to the pages that were just added.
            return true;
        }

        private void SelectManagedObjectTypeDescriptor()
        {
            this.SelectManagedObjectTypeDescriptor(this.WizardSharedData.ProviderBased);
        }

        private void SelectManagedObjectTypeDescriptor(IChangeReporterProviderInterfaces provider)
        {
            // Each descriptor goes through AddManagedObjectTypeDescriptors, which skips any whose
            // GUID is already listed.
            foreach (IManagedObjectTypeDescriptor mot in provider.Provider.ManagedObjectTypeDescriptors)
            {
                AddManagedObjectTypeDescriptors(mot);
            }
        }

        private void AddManagedObjectTypeDescriptors(IManagedObjectTypeDescriptor mot)
        {
            int imageIndex = GetImageIndexByGUID(mot);
            // A GUID already in the group returns its image index, not -1, so the same type is
            // never listed twice.
            if (imageIndex != -1)
            {
                return;
            }

            int iconIndex = AddImageToIocList(mot.TypeName, mot.TypeIcon);
            ListViewItem lvi = new ListViewItem();
            lvi.Text = mot.TypeName;
            lvi.ImageIndex = iconIndex;
            lvi.Tag = mot;
            // Uses the same group key that GetImageIndexByGUID searches, so later duplicate checks
            // can find this item.
            lvi.Group = lstManagedObjectTypes.Groups[ResourceStrings.LookupString(2076746959)];
            lstManagedObjectTypes.Items.Add(lvi);
        }

        private IManagedObjectTypeDescriptor GetManageObjectDescriptor(Guid guid)
        {
            // Used by the selection handler when an item's Tag is a ManagedObject rather than a
            // descriptor.
            return WizardSharedData.ProviderBased.Provider.ManagedObjectTypeDescriptors.Find(f => f.TypeGUID == guid);
        }

        private int GetImageIndexByGUID(IManagedObjectTypeDescriptor managedObjectTypeDescriptor)
        {
            int imageIndex = -1;
            Guid currentMOTypeGUID = managedObjectTypeDescriptor.TypeGUID;
            // Only items in this one group are searched, and each Tag is expected to be a
            // descriptor.
            foreach (ListViewItem currentitem in lstManagedObjectTypes.Groups[ResourceStrings.LookupString(2076746959)].Items)
            {
                IManagedObjectTypeDescriptor mot = (IManagedObjectTypeDescriptor)currentitem.Tag;
                Guid tempGUID = mot.TypeGUID;
                if (currentMOTypeGUID == tempGUID)
                {
                    imageIndex = currentitem.ImageIndex;
                    break;
                }
            }
            return imageIndex;
        }

        private void SetManagedObjectTypeSelected()
        {
            if (this.lstManagedObjectTypes.SelectedItems.Count == 0)
            {
                throw new ArgumentException();
            }

            var selectedItem = lstManagedObjectTypes.SelectedItems[0];
            var mot = (IManagedObjectTypeDescriptor)selectedItem.Tag;
            WizardSharedData.ManagedObject.TypeName = mot.TypeName;
            // The GUID is stored as its string form.
            WizardSharedData.ManagedObject.TypeGUID = mot.TypeGUID.ToString();
        }

        /// <summary>
        /// Images are keyed by type name, so two types with the same name share the first icon
        /// added. For example, after the base image, type A gets index 1, type B gets 2, and a
        /// second A returns 1.
        /// </summary>
        private int AddImageToIocList(string name, Icon icon)
        {
            int iconIndex = -1;
            if (imgList.Images.ContainsKey(name))
            {
                iconIndex = imgList.Images.IndexOfKey(name);
            }
            else
            {
                imgList.Images.Add(name, icon);
                // The new image is the last one in the list, so its index is Count - 1.
                iconIndex = imgList.Images.Count - 1;
            }
            return iconIndex;
        }
    }
}
