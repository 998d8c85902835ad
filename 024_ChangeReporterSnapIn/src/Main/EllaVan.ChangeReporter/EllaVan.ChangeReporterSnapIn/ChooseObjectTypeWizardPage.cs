/*
 * Lets the user pick a managed object type in a wizard and then builds the rest of the wizard for
 * that type. On load the list is filled with types from every configured provider ("Monitored
 * Items"), followed by registry types not already listed ("Supported Items"). Selecting an item
 * shows its description, and Next is enabled only for provider-backed descriptors. On Next, the
 * following pages are rebuilt unless the shared managed object already has the selected type GUID.
 * Rebuilding trims later pages, adds account and SMTP pages when needed, writes the type into the
 * shared data, and recreates provider references in provider order.
 */
using System;
using System.Collections.Generic;
using EllaVanLib.WizardFramework;
using EllaVan.ChangeReporterConfigurator;
using System.Windows.Forms;
using EllaVan.ChangeReporterProviderInterfaces;
using EllaVan.ManagedObjectTypes;
using System.Diagnostics;

namespace EllaVan.ChangeReporterSnapIn
{
    public class ChooseObjectTypeWizardPage : EllaVanLib.WizardFramework.WizardPage
    {
        #region Fields

        private System.ComponentModel.IContainer components;
        private ListView _typesList;
        private ImageList _typesListImages;
        private RichTextBox _typeDescriptionTextBlock;
        /// <summary>
        /// Supplies the provider map, the meta-provider order table and the schedule and SMTP
        /// settings that this page reads.
        /// </summary>
        private EllaVan.ChangeReporterConfigurator.ChangeReporterConfigurator _crpConfigurator;

        /// <summary>
        /// Wizard state shared with the other pages; this page reads its type GUID and overwrites
        /// its type name, type GUID and provider references.
        /// </summary>
        private WizardSharedData _wizardSharedData;
        #endregion //Fields


        #region Constructors

        public ChooseObjectTypeWizardPage(WizardSheet wizard, EllaVan.ChangeReporterConfigurator.ChangeReporterConfigurator changeReporterConfigurator, WizardSharedData wizardSharedData)
            : base(wizard)
        {
            // Stored before InitializeComponent, although nothing reads them until the Load event.
            _crpConfigurator = changeReporterConfigurator;
            _wizardSharedData = wizardSharedData;
            this.InitializeComponent();
            this.Headline = UiResources.GetText032();
        }

        #endregion //Constructors

        #region Overloads

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion //Overloads

        #region Methods

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.ListViewGroup listViewGroup1 = new System.Windows.Forms.ListViewGroup("Monitored Items", System.Windows.Forms.HorizontalAlignment.Left);
            System.Windows.Forms.ListViewGroup listViewGroup2 = new System.Windows.Forms.ListViewGroup("Supported Items", System.Windows.Forms.HorizontalAlignment.Left);
            this._typesList = new System.Windows.Forms.ListView();
            this._typesListImages = new System.Windows.Forms.ImageList(this.components);
            this._typeDescriptionTextBlock = new System.Windows.Forms.RichTextBox();
            this.SuspendLayout();
            // 
            // _typesList
            // 
            listViewGroup1.Header = "Monitored Items";
            listViewGroup1.Name = "CurrentItemsGroup";
            listViewGroup2.Header = "Supported Items";
            listViewGroup2.Name = "SupportedItemsGroup";

            this._typesList.Groups.AddRange(new System.Windows.Forms.ListViewGroup[] { listViewGroup1, listViewGroup2 });
            this._typesList.HideSelection = false;
            this._typesList.LargeImageList = this._typesListImages;
            this._typesList.Location = new System.Drawing.Point(26, 0);
            this._typesList.MultiSelect = false;
            this._typesList.Name = "_typesList";
            this._typesList.Size = new System.Drawing.Size(446, 240);
            this._typesList.TabIndex = 7;
            this._typesList.UseCompatibleStateImageBehavior = false;
            this._typesList.ItemSelectionChanged += new ListViewItemSelectionChangedEventHandler(
                delegate(object sender, ListViewItemSelectionChangedEventArgs e)
                {
                    string itemDescription = string.Empty;
                    bool exists = e.IsSelected && e.Item.Tag is IManagedObjectTypeDescriptor;

                    if (exists)
                    {
                        IManagedObjectTypeDescriptor mo = (IManagedObjectTypeDescriptor)e.Item.Tag;
                        itemDescription = mo.TypeProviderDescription;
                    }
                    else if (e.Item.Tag is ManagedObjectTypeGuid)
                    {
                        itemDescription = ((ManagedObjectTypeGuid)e.Item.Tag).Description;
                    }
                    this._typeDescriptionTextBlock.Text = itemDescription;

                    this.Wizard.EnableButton(NavButtonType.Next, exists);
                });
            // 
            // _typesListImages
            // 
            this._typesListImages.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this._typesListImages.ImageSize = new System.Drawing.Size(32, 32);
            this._typesListImages.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // _typeDescriptionTextBlock
            // 
            this._typeDescriptionTextBlock.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._typeDescriptionTextBlock.Location = new System.Drawing.Point(26, 252);
            this._typeDescriptionTextBlock.Name = "_typeDescriptionTextBlock";
            this._typeDescriptionTextBlock.ReadOnly = true;
            this._typeDescriptionTextBlock.Size = new System.Drawing.Size(446, 96);
            this._typeDescriptionTextBlock.TabIndex = 10;
            this._typeDescriptionTextBlock.Text = string.Empty;
            this._typeDescriptionTextBlock.LinkClicked += new LinkClickedEventHandler(_typeDescriptionTextBlock_LinkClicked);
            // 
            // ChooseObjectTypeWizardPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this._typeDescriptionTextBlock);
            this.Controls.Add(this._typesList);
            this.MinimumSize = new System.Drawing.Size(500, 362);
            this.Name = "ChooseObjectTypeWizardPage";
            this.Size = new System.Drawing.Size(500, 362);
            this.Load += new System.EventHandler(this.ChooseObjectType_Load);
            this.ResumeLayout(false);
        }

        void _typeDescriptionTextBlock_LinkClicked(object sender, LinkClickedEventArgs e)
        {
            LinkClickedEventArgs args = e;
            // Passes the clicked link text straight to Process.Start, which opens it with the
            // shell's registered handler.
            Process.Start(args.LinkText);
        }

        private void ChooseObjectType_Load(object sender, EventArgs e)
        {
            // Disables Cancel for as long as this page is shown, so it cannot be used from this
            // page.
            this.Wizard.EnableButton(NavButtonType.Cancel, false);

            this.AnalyzeType();
            // Must run before ConfigureProviderSettings: the image added here takes index 0, which
            // every "Supported Items" entry uses. Provider icons are appended after it.
            this.ConfigureImageList();
            this.ConfigureProviderSettings();
            this.FirstTypeSelect();
        }

        private void ConfigureImageList()
        {
            this._typesListImages.Images.Add(SecondaryResources.GetSecondaryImage002());
        }

        private void FirstTypeSelect()
        {
            // Selecting the first item raises ItemSelectionChanged, so the description box and the
            // Next button state are set without user action.
            if (this._typesList.Items.Count > 0)
                this._typesList.Items[0].Selected = true;
        }

        private void RemoveFollowingPages()
        {
            // Discards pages after this one so that a new type choice does not keep pages built
            // for the previous one.
            ManagedObjectWizardBuilder.TrimPagesAfter(this.Wizard, _wizardSharedData, this);
        }

        private void CreateAccount()
        {
            // Credential and SMTP pages are added only when those settings are missing, and they
            // are appended before anything added later in ConfigurePageSerialization.
            if (!(_crpConfigurator.Configuration.Settings.ScheduleSettings.IsAccountEstablished()))
            {
                this.Wizard.AddPage(new ChooseCredentialsWizardPage(this.Wizard, _crpConfigurator, _wizardSharedData));
            }
            if (!(_crpConfigurator.Configuration.Settings.SMTPSettings.IsSMTPSettingsEstablished()))
            {
                this.Wizard.AddPage(new SMTPServerWizardPage(this.Wizard, _crpConfigurator, _wizardSharedData));
            }
        }
        private void ChooseType()
        {
            if (this._typesList.SelectedItems.Count == 0)
                throw new ArgumentException();

            ListViewItem selectedItem = this._typesList.SelectedItems[0];

            IManagedObjectTypeDescriptor manageType = (IManagedObjectTypeDescriptor)selectedItem.Tag;

            ManagedObjectSetup.SetProperties(this.Wizard, _crpConfigurator, _wizardSharedData, manageType);
        }

        private void ConfigurePageSerialization()
        {
            // The order matters: the type name and GUID are written to the shared data before
            // ChooseType passes that data to ManagedObjectSetup, and provider references are
            // rebuilt last. An empty selection makes any of these steps throw ArgumentException.
            CreateAccount();
            this.ConfigureManagedObject();
            this.ChooseType();
            this.ConfigureProviderOrder();

            PageNavigator.AfterFinishConfigurePageActions(this.Wizard, _crpConfigurator, _wizardSharedData);

        }

        public override bool OnNext()
        {
            try
            {
                // A true result means the shared object already holds the selected type, so the
                // existing pages are kept and nothing is rebuilt.
                if (!GetItemTypeInfo())
                {
                    this.RemoveFollowingPages();
                    this.ConfigurePageSerialization();
                }
            }
            catch (Exception ex)
            {
                // Any failure while building the pages is shown to the user, and false keeps the
                // wizard on this page.
                MessageDisplay.ShowExceptionOnControl(UiResources.GetText027(), ex, this);
                return false;
            }

            return true;
        }

        private void ConfigureProviderSettings()
        {
            foreach (KeyValuePair<string, IChangeReporterProviderInterfaces> item in _crpConfigurator.ChangeReporterProviders)
            {
                ConfigureConfigurationPageForProvider(item);
            }
            this.PopulateItemTypes();
        }

        /// <summary>
        /// The loop variable item carries only the provider; its string key is unused. Each
        /// descriptor the provider exposes is offered to InitializeTypesCollection.
        /// </summary>
        private void ConfigureConfigurationPageForProvider(KeyValuePair<string, IChangeReporterProviderInterfaces> item)
        {
            IManagedObjectTypeDescriptor type = null;
            IChangeReporterProviderInterfaces provider = item.Value;
            foreach (IManagedObjectTypeDescriptor manObj in provider.Provider.ManagedObjectTypeDescriptors)
            {
                type = manObj;
                InitializeTypesCollection(type);
            }
        }

        private void InitializeTypesCollection(IManagedObjectTypeDescriptor manObj)
        {
            int pos = GetObjectPosition(manObj);

            // Deduplicates by type GUID. When two providers expose the same type, only the first
            // one reached keeps a list entry and the Tag for that type.
            if (pos != -1)
            {
                return;
            }
            string itemTypeName = manObj.TypeName;
            System.Drawing.Icon itemTypeIcon = manObj.TypeIcon;
            int imagePos = -1;

            // Icons are keyed by type name. A second type with the same name reuses the first
            // type's icon even if its own icon differs.
            if (this._typesListImages.Images.ContainsKey(itemTypeName))
            {
                imagePos = this._typesListImages.Images.IndexOfKey(itemTypeName);
            }
            else
            {
                _typesListImages.Images.Add(itemTypeName, itemTypeIcon);
                imagePos = this._typesListImages.Images.Count - 1;
            }

            ListViewItem item = new ListViewItem();
            item.Text = itemTypeName;
            item.ImageIndex = imagePos;
            item.Tag = manObj;
            // Looks the group up by name rather than by index.
            item.Group = this._typesList.Groups["CurrentItemsGroup"];

            this._typesList.Items.Add(item);
        }

        private void PopulateItemTypes()
        {
            foreach (KeyValuePair<System.Guid, EllaVan.ManagedObjectTypes.ManagedObjectTypeGuid> item in ManagedObjectTypeManager.Collection)
            {
                // Compares only against group 0, the "Monitored Items" group added first in
                // InitializeComponent, so registry types already offered by a provider are not
                // listed twice.
                int pos = GetManagedObjectTypeManagerPosition(item.Key);
                if (pos == -1)
                {
                    leaveManagedObjectTypeToList(item.Value);
                }
            }
        }

        private void leaveManagedObjectTypeToList(ManagedObjectTypeGuid @type)
        {
            ListViewItem listitem = new ListViewItem();
            listitem.Text = type.Name;
            // Index 0 is the image added in ConfigureImageList.
            listitem.ImageIndex = 0;
            listitem.Checked = false;
            listitem.Tag = type;
            listitem.Group = _typesList.Groups["SupportedItemsGroup"];

            _typesList.Items.Add(listitem);
        }

        private int GetObjectPosition(IManagedObjectTypeDescriptor manObj)
        {
            int pos = -1;
            Guid guid = manObj.TypeGUID;
            // Iterates group 0 only. Every item there carries an IManagedObjectTypeDescriptor Tag,
            // which makes the cast on each item hold.
            foreach (ListViewItem item in _typesList.Groups[0].Items)
            {
                IManagedObjectTypeDescriptor tempManObj = (IManagedObjectTypeDescriptor)item.Tag;
                Guid temp = tempManObj.TypeGUID;
                if (guid == temp)
                {
                    // Returns the item's index in the whole ListView, not its position within the
                    // group.
                    pos = item.Index;
                    break;
                }
            }
            return pos;
        }

        /// <summary>
        /// Uses the same GUID match over group 0 as GetObjectPosition, but takes a raw GUID from
        /// the registry key.
        /// </summary>
        private int GetManagedObjectTypeManagerPosition(Guid typeGuid)
        {
            ListViewItem item = null;
            int pos = -1;
            foreach (ListViewItem item1 in this._typesList.Groups[0].Items)
            {
                item = item1;
                IManagedObjectTypeDescriptor manObj = (IManagedObjectTypeDescriptor)item.Tag;
                Guid temp = manObj.TypeGUID;
                if (typeGuid == temp)
                {
                    pos = item.Index;
                    break;
                }
            }
            return pos;
        }
        private void ConfigureProviderOrder()
        {
            List<IChangeReporterProviderInterfaces> providersToCheck = GetNeedToCheckProviders();

            // Existing references are cleared, so references from a previous choice never
            // accumulate.
            _wizardSharedData.ManagedObject.ProviderReferences.Clear();

            // Keyed by each provider's ProviderOrder; for example, orders 5 and 2 yield references
            // in the order 2, 5. Two providers with the same order make Add throw
            // ArgumentException, which OnNext reports to the user.
            SortedList<int, IChangeReporterProviderInterfaces> providerOrderTable = new SortedList<int, IChangeReporterProviderInterfaces>();
            Provider meta;
            foreach (IChangeReporterProviderInterfaces provider in providersToCheck)
            {
                // Providers that have no meta-provider entry get no reference.
                if (_crpConfigurator.MetaProviders.ContainsKey(provider.ProviderType.ProviderName))
                {
                    meta = _crpConfigurator.MetaProviders[provider.ProviderType.ProviderName];
                    providerOrderTable.Add(meta.ProviderOrder, provider);
                }
            }
            ProviderReference pr;
            foreach (IChangeReporterProviderInterfaces provider in providerOrderTable.Values)
            {
                pr = new ProviderReference();
                pr.ProviderName = provider.ProviderType.ProviderName;
                
                pr.ManagedObject = _wizardSharedData.ManagedObject;
                _wizardSharedData.ManagedObject.ProviderReferences.Add(pr);
            }
        }

        private void ConfigureManagedObject()
        {
            if (this._typesList.SelectedItems.Count == 0)
                throw new ArgumentException();

            ListViewItem selectedItem = this._typesList.SelectedItems[0];

            IManagedObjectTypeDescriptor manageType = (IManagedObjectTypeDescriptor)selectedItem.Tag;
            this._wizardSharedData.ManagedObject.TypeName = manageType.TypeName;
            // Stored as the GUID's default string form; GetItemTypeInfo later checks this string
            // for emptiness.
            this._wizardSharedData.ManagedObject.TypeGUID = manageType.TypeGUID.ToString();


        }

        private List<IChangeReporterProviderInterfaces> GetNeedToCheckProviders()
        {
            List<IChangeReporterProviderInterfaces> ProvidersToCheck = new List<IChangeReporterProviderInterfaces>();
            if (this._typesList.SelectedItems.Count == 0)
                throw new ArgumentException();

            ListViewItem selectedItem = this._typesList.SelectedItems[0];

            IManagedObjectTypeDescriptor manageType = (IManagedObjectTypeDescriptor)selectedItem.Tag;

            foreach (KeyValuePair<string, IChangeReporterProviderInterfaces> item in this._crpConfigurator.ChangeReporterProviders)
            {
                IChangeReporterProviderInterfaces interfaceObj = item.Value;
                List<IManagedObjectTypeDescriptor> col = interfaceObj.Provider.ManagedObjectTypeDescriptors;
                // A provider qualifies when any of its descriptors shares the selected type's
                // GUID, not only the descriptor object placed in the list item's Tag.
                bool elementExists = col.Exists(delegate(IManagedObjectTypeDescriptor descriptor) { return manageType.TypeGUID == descriptor.TypeGUID; });
                if (elementExists)
                {
                    ProvidersToCheck.Add(interfaceObj);
                }
            }
            return ProvidersToCheck;
        }

        private bool GetItemTypeInfo()
        {
            if (this._typesList.SelectedItems.Count == 0)
                throw new ArgumentException();

            ListViewItem selectedItem = this._typesList.SelectedItems[0];

            IManagedObjectTypeDescriptor manageType = (IManagedObjectTypeDescriptor)selectedItem.Tag;

            // When no type has been stored yet, the result is false, so the first Next always
            // builds the following pages.
            if (string.IsNullOrEmpty(this._wizardSharedData.ManagedObject.TypeGUID))
                return false;

            // Compares the shared object's ManagedObjectTypeGUID with the GUID of the selected
            // descriptor.
            return this._wizardSharedData.ManagedObject.ManagedObjectTypeGUID == manageType.TypeGUID;
        }
        #endregion //Methods

        private void AnalyzeType()
        {
        }
    }
}
