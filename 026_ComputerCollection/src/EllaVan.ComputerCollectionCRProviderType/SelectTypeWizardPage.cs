/*
 * A wizard page that lists the available platforms, grouped as standard or syslog, and builds the
 * rest of the wizard from the user's pick. The constructor sorts the wizard's platform list, adds
 * one list item per platform and preselects the platform with ID 4, or the first item. Selecting
 * an item fills the description box and toggles Next. Pressing Next drops every page after this
 * one and appends a platform page (cached per platform), an extra NetApp page for ID 7 and a
 * finish page. A context menu adds or removes platforms, saving through PlatformCollection and
 * mirroring the change in the wizard's list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ComputerCollectionCRProviderType.Forms;
using EllaVan.ComputerCollectionCRProviderType.Properties;
using EllaVanLib.WizardFramework;
using sessioninterfaces;
using sessioninterfaces.ComputerCollectionTypes;
using sessioninterfaces.DiscoveryControls;

namespace EllaVan.ComputerCollectionCRProviderType.Wizard
{
	public class SelectTypeWizardPage : WizardPage
	{
		private NewComputerWizard wiz;
		private IContainer components;
		private ListView lstTypes;
		private RichTextBox rtbDescription;
		private Label label2;
		private ColumnHeader colHeader;
		/// <summary>
		/// Caches one next page per platform, so going back and choosing the same platform again
		/// reuses that page with whatever the user entered.
		/// </summary>
		private Dictionary<Platform, WizardPage> pages = new Dictionary<Platform, WizardPage>();
		/// <summary>
		/// Filled in OnActivated from the wizard's provider references and handed to each new
		/// NetAppWizardPage. It stays null if no provider supports the interface.
		/// </summary>
		private INetAppVerifier netAppVerifier;

		public SelectTypeWizardPage(NewComputerWizard wizard) : base(wizard)
		{
			InitializeComponent();
			wiz = wizard;
			Headline = Resources.str01002;

			// Stays 0 if no platform has ID 4. If several have it, the last one wins.
			int selectedIndex = 0;
			wizard.AvaliblePlatforms.Sort(new PlatformComparer());
			for (int i = 0; i < wizard.AvaliblePlatforms.Count; i++)
			{
				if (wizard.AvaliblePlatforms[i].ID == 4)
				{
					selectedIndex = i;
				}
				AddPlatformItem(wizard.AvaliblePlatforms[i]);
			}

			// Guard needed because Items[0] would throw on an empty list.
			if (lstTypes.Items.Count > 0)
				lstTypes.Items[selectedIndex].Selected = true;
		}

		private void AddPlatformItem(Platform platform)
		{
			// The icon index comes from AddIcon, which shares one image per platform.ToString()
			// key.
			var item = new ListViewItem() {Text = platform.Name, Tag = platform, ImageIndex = AddIcon(platform)};
			if (platform.IsSyslog)
				item.Group = lstTypes.Groups["Syslog"];
			else
				item.Group = lstTypes.Groups["StandardPlatforms"];
			lstTypes.Items.Add(item);
		}

		public override bool OnNext()
		{
			// Repeatedly removes the page at firstIndex until nothing follows this page. Example:
			// this page at index 1 with 4 pages gives firstIndex 2, and two removals leave 2
			// pages.
			int firstIndex = wiz.GetPageIndex(this) + 1;
			while (firstIndex < wiz.CountPages())
			{
				wiz.RemovePage(firstIndex);
			}

			// Relies on one selected item; Next is disabled while the selection is empty.
			var currentPlatform = (Platform)lstTypes.SelectedItems[0].Tag;
			// Must be set before CreateNextPage, because the WindowsFileServerWizardPage
			// constructor reads wiz.Platform to choose its source type.
			wiz.Platform = currentPlatform;
			WizardPage page = null;

			if (pages.ContainsKey(currentPlatform))
			{
				page = pages[currentPlatform];
			}
			else
			{
				page = CreateNextPage(currentPlatform);
				pages.Add(currentPlatform, page);
			}

			wiz.AddPage(page);
			// The NetApp page is created anew on every Next rather than cached.
			if (currentPlatform.ID == 7)
			{
				wiz.AddPage(new NetAppWizardPage(wiz, netAppVerifier));
			}

			wiz.AddPage(new FinishWizardPage(wiz));

			return base.OnNext();
		}

		private void SetButtonsEnabledState()
		{
			wiz.EnableButton(NavButtonType.Next, lstTypes.SelectedItems.Count != 0);
		}

		public override void OnActivated()
		{
			// If several providers support INetAppVerifier, the last one found is kept.
			foreach (var providerReference in wiz.ProviderReferences)
			{
				if (providerReference.SupportsInterface<INetAppVerifier>())
				{
					netAppVerifier = providerReference.SupportedInterface<INetAppVerifier>();
				}
			}
			base.OnActivated();
			SetButtonsEnabledState();
		}

		/// <summary>
		/// IDs 7, 8 and 10 share WindowsFileServerWizardPage, which picks the concrete source from
		/// the platform ID. Any unlisted ID gets OtherWizardPage.
		/// </summary>
		private WizardPage CreateNextPage(Platform platform)
		{
			WizardPage page;
			switch (platform.ID)
			{
				case 4:
					page = new ComputerWizardPage(wiz);
					break;
				case 5:
					page = new WindowsFileShareWizardPage(wiz);
					break;
				case 6:
					page = new SQLServerInstanceWizardPage(wiz);
					break;
				case 7:
					page = new WindowsFileServerWizardPage(wiz);
					break;
				case 8:
					page = new WindowsFileServerWizardPage(wiz);
					break;
				case 10:
					page = new WindowsFileServerWizardPage(wiz);
					break;
				default:
					page = new OtherWizardPage(wiz);
					break;
			}
			page.Headline = Resources.str01003;
			return page;
		}

		/// <summary>
		/// Fires for deselection too. Button state is first set from the selection count, then a
		/// selected platform with ID 1 forces Next off.
		/// </summary>
		private void WizardListViewSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
		{
			SetButtonsEnabledState();
			if (e.IsSelected)
			{
				var selectedPlatform = (Platform)e.Item.Tag;
				// Syslog formats take the ID as an extra argument, e.g. a syslog platform with a
				// description is formatted with name, ID, description, while others get only name,
				// description.
				var strDescriptionFormat = selectedPlatform.IsSyslog
				                           	? Resources.str01009 // skip ID for non-syslog platforms
				                           	: Resources.str01010;
				var strNoDescriptionFormat = selectedPlatform.IsSyslog 
				                             	? Resources.str01011 // skip ID for non-syslog platforms 
				                             	: Resources.str01012;
				if (String.IsNullOrEmpty(selectedPlatform.Description))
					rtbDescription.Text = selectedPlatform.IsSyslog 
					                      	? String.Format(strNoDescriptionFormat, selectedPlatform.Name, selectedPlatform.ID) 
					                      	: String.Format(strNoDescriptionFormat, selectedPlatform.Name);
				else
					rtbDescription.Text = selectedPlatform.IsSyslog
					                      	? String.Format(strDescriptionFormat, selectedPlatform.Name, selectedPlatform.ID, selectedPlatform.Description) 
					                      	: String.Format(strDescriptionFormat, selectedPlatform.Name, selectedPlatform.Description);

				if (selectedPlatform.ID == 1)
				{
					Wizard.EnableButton(NavButtonType.Next, false);
				}
				else
				{
					Wizard.EnableButton(NavButtonType.Next, true);
				}

			}
			else
			{
				rtbDescription.Text = String.Empty;
			}
		}

		/// <summary>
		/// Creates the image list lazily and adds an icon only for a new key, so platforms with
		/// equal ToString() text share one image index.
		/// </summary>
		private int AddIcon(Platform platform)
		{
			var key = platform.ToString();
			if (lstTypes.SmallImageList == null)
				lstTypes.SmallImageList = new ImageList();

			lstTypes.SmallImageList.ColorDepth = ColorDepth.Depth32Bit;
			if (!lstTypes.SmallImageList.Images.ContainsKey(key))
			{
				var devIcon = platform.Icon;
				lstTypes.SmallImageList.Images.Add(key, devIcon);
			}

			return lstTypes.SmallImageList.Images.IndexOfKey(key);
		}

		/// <summary>
		/// Reloads the stored collection, then saves it with the new platform added. The new item
		/// is appended without re-sorting, and a cancelled dialog changes nothing.
		/// </summary>
		private void NewPlatformButtonClick(object sender, EventArgs e)
		{
			var existedPlatforms = PlatformCollection.Load();
			
			var platformEditor = new PlatformEditor();
			platformEditor.SetExistedPlatforms(existedPlatforms);

			if (platformEditor.ShowDialog() != DialogResult.OK)
				return;

			existedPlatforms.Add(platformEditor.Platform);
			existedPlatforms.Save();

			AddPlatformItem(platformEditor.Platform);
			wiz.AvaliblePlatforms.Add(platformEditor.Platform);
		}

		/// <summary>
		/// Removes each selected platform from storage, the list view and the wizard's list, then
		/// saves once. MultiSelect is off, so at most one item is affected.
		/// </summary>
		private void RemovePlatformClick(object sender, EventArgs e)
		{
			var existedPlatforms = PlatformCollection.Load();

			foreach (ListViewItem item in lstTypes.SelectedItems)
			{
				existedPlatforms.Remove((Platform) item.Tag);
				lstTypes.Items.Remove(item);
				wiz.AvaliblePlatforms.Remove((Platform) item.Tag);
			}

			existedPlatforms.Save();
		}

		#region Component Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The group Name values "StandardPlatforms" and "Syslog" must match the keys
		/// AddPlatformItem looks up. Links in the description box are opened with Process.Start.
		/// </summary>
		private void InitializeComponent()
		{
			var grStandard = new ListViewGroup("Standard platforms", HorizontalAlignment.Left);
			var grSyslog = new ListViewGroup("Syslog", HorizontalAlignment.Left);
			lstTypes = new ListView();
			this.colHeader = new System.Windows.Forms.ColumnHeader();
			rtbDescription = new System.Windows.Forms.RichTextBox();
			this.label2 = new System.Windows.Forms.Label();
			SuspendLayout();

			ColumnHeader[] colHeaders = new ColumnHeader[] {
				this.colHeader};
			lstTypes.Columns.AddRange(colHeaders);
			lstTypes.GridLines = true;

			grStandard.Header = "Standard platforms";
			grStandard.Name = "StandardPlatforms";
			grStandard.Tag = String.Empty;
			grSyslog.Header = "Syslog";
			grSyslog.Name = "Syslog";
			grSyslog.Tag = String.Empty;
			lstTypes.Groups.AddRange(new[] {grStandard, grSyslog});

			lstTypes.HeaderStyle = ColumnHeaderStyle.None;
			lstTypes.HideSelection = false;
			lstTypes.Location = new System.Drawing.Point(3, 16);
			lstTypes.MultiSelect = false;
			lstTypes.Name = "lstTypes";
			lstTypes.Size = new System.Drawing.Size(429, 216);
			lstTypes.TabIndex = 0;
			lstTypes.UseCompatibleStateImageBehavior = false;
			lstTypes.View = System.Windows.Forms.View.Details;
			lstTypes.ItemSelectionChanged += WizardListViewSelectionChanged;
			lstTypes.ContextMenuStrip = new ContextMenuStrip();
			lstTypes.ContextMenuStrip.Items.Add("New platform...", null, NewPlatformButtonClick);
			lstTypes.ContextMenuStrip.Items.Add("Remove platform", null, RemovePlatformClick);
			colHeader.Text = "";
			colHeader.Width = 408;
			rtbDescription.Anchor =
				((System.Windows.Forms.AnchorStyles)
				 ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				    | System.Windows.Forms.AnchorStyles.Left))));
			rtbDescription.Location = new System.Drawing.Point(3, 238);
			rtbDescription.Name = "rtbDescription";
			rtbDescription.ReadOnly = true;
			rtbDescription.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Vertical;
			rtbDescription.Size = new System.Drawing.Size(429, 156);
			rtbDescription.TabIndex = 1;
			rtbDescription.Text = "";
			rtbDescription.LinkClicked += delegate(object sender, LinkClickedEventArgs e)
			                              	{
			                              		var psi = new ProcessStartInfo(e.LinkText);
												Process.Start(psi);
			                               	};

			this.label2.AutoSize = true;
			this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold))));
			this.label2.ForeColor = System.Drawing.SystemColors.WindowText;
			this.label2.Location = new System.Drawing.Point(0, 0);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(226, 13);
			this.label2.TabIndex = 9;
			this.label2.Text = "EllaVan Change Reporter supports the following platforms:";

			AutoScaleDimensions = new System.Drawing.SizeF(6, 13);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			Controls.Add(this.label2);
			Controls.Add(rtbDescription);
			Controls.Add(lstTypes);
			Name = "SelectTypeWizardPage";
			Size = new System.Drawing.Size(435, 397);
			ResumeLayout(false);
			PerformLayout();
		}
		#endregion

	}
}
