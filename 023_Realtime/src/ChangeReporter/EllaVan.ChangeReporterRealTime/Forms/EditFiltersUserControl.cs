using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using global::EllaVan.ChangeReporterConfigurator;
using global::EllaVan.ChangeReporterProviderInterfaces;
using EllaVanLib;

namespace EllaVan.ChangeReporterRealTime.Forms;

/// <summary>
/// Edits one rule's including filters and its recipients, writing every change straight into the
/// Rule passed to InitializeEditFiltersUserControl.
/// </summary>
public class EditFiltersUserControl<FilterType, AlertTemplateType> : UserControl where FilterType : IFilter where AlertTemplateType : ICustomAlertTemplate

{
	public delegate void FiltersChanged();

	public delegate void TemplateChanged();

	private FiltersChanged eoFiltersChangedEvent;

	private TemplateChanged eoTemplateChangedEvent;

	private bool eoEditingAllowed = true;

	private Rule<FilterType, AlertTemplateType> eoRule;

	private ContextMenu eoTransportMenu = new ContextMenu();

	/// <summary>
	/// Maps the text shown in recipientList to the address stored in the rule. Key and value are
	/// equal for HTML recipients and differ for SMS numbers shown in provider form.
	/// </summary>
	private Dictionary<string, string> eoAddressesCashe = new Dictionary<string, string>();

	private ProviderReference eoProviderRef;

	private IContainer components;

	private Button buttonChangeFilter;

	private Button buttonRemoveEmail;

	private Button buttonAddEmail;

	private ListView recipientList;

	private ColumnHeader bhfilterColumnRecipient;

	private Button buttonRemoveFilter;

	private Button buttonChooseFilter;

	private ListView filtersList;

	private ColumnHeader buttonColumnName;

	private ColumnHeader buttonColumnDescription;

	private PictureBox pbAnalyzerDetails;

	private Label labelRecipientsSeparator;

	private Label label3;

	private PictureBox pbSubTitle;

	private Label labelFiltersSeparator;

	private ImageList imageListFilters;

	private ImageList imageListRecipients;

	private Label label1;

	private Label label2;

	private Button populateAllertScopeBtn;

	private Label allertScopeLbl;

	private ColumnHeader bhfilterColumnAlertType;

	private Button applyTemplateToEmail;

	private ColumnHeader bhfilterColumnHowToNotify;

	public event FiltersChanged FiltersChangedEvent
	{
		// MethodImplOptions.Synchronized and lock(this) take the same monitor on this instance, so
		// the inner lock simply re-enters it.
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
		{
			lock (this)
			{
				eoFiltersChangedEvent = (FiltersChanged)Delegate.Combine(eoFiltersChangedEvent, value);
			}
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
		{
			lock (this)
			{
				eoFiltersChangedEvent = (FiltersChanged)Delegate.Remove(eoFiltersChangedEvent, value);
			}
		}
	}

	public event TemplateChanged TemplateChangedEvent
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
		{
			lock (this)
			{
				eoTemplateChangedEvent = (TemplateChanged)Delegate.Combine(eoTemplateChangedEvent, value);
			}
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
		{
			lock (this)
			{
				eoTemplateChangedEvent = (TemplateChanged)Delegate.Remove(eoTemplateChangedEvent, value);
			}
		}
	}

	public int NotificationsCount
	{
		get
		{
			return recipientList.Items.Count;
		}
	}

	private void InitLang1()
	{
		_ = ((IChangeReporterRealTime)eoProviderRef.SupportedInterface<IChangeReporterRealTime>()).MultipleFilterName;
		buttonChooseFilter.Text = Resources2.GetText01();
		buttonChangeFilter.Text = Resources2.GetText12();
		buttonRemoveFilter.Text = Resources2.GetText36();
		buttonAddEmail.Text = Resources2.GetText01();
		buttonRemoveEmail.Text = Resources2.GetText36();
		populateAllertScopeBtn.Text = Resources2.GetText12();
		label2.Text = Resources2.GetText32();
		label3.Text = Resources2.GetText22();
		allertScopeLbl.Text = Resources2.GetText05();
		buttonColumnName.Text = Resources2.GetText21();
		buttonColumnDescription.Text = Resources2.GetText20();
		buttonColumnName.Width = 122;
		buttonColumnDescription.Width = 235;
		bhfilterColumnRecipient.Text = Resources2.GetText30();
		bhfilterColumnAlertType.Text = Resources2.GetText33();
		bhfilterColumnRecipient.Width = 208;
		bhfilterColumnAlertType.Width = 70;
		bhfilterColumnHowToNotify.Text = Resources2.GetText31();
		bhfilterColumnHowToNotify.Width = 70;
	}

	public EditFiltersUserControl()
	{
		InitializeComponent();
		pbSubTitle.Image = Resources2.GetBitmap04();
		pbAnalyzerDetails.Image = Resources2.GetBitmap05();
		// The HTML entry gives the dialog every current row, lower-cased and trimmed.
		eoTransportMenu.MenuItems.Add(Resources2.GetText15(), delegate
		{
			List<MailAddress> list = new List<MailAddress>();
			foreach (ListViewItem item in recipientList.Items)
			{
				MailAddress item2 = new MailAddress
				{
					Mail = item.Text.ToLower().Trim()
				};
				list.Add(item2);
			}
			MailAddressForm mailAddressForm = new MailAddressForm(list)
			{
				Text = ResourcesEx.NewEmailAddress
			};
			if (mailAddressForm.ShowDialog(this) == DialogResult.OK)
			{
				AddAddressToList(mailAddressForm.MailAddress, MessageFormat.Html);
				UpdateConfigurationAddresses();
				if (eoFiltersChangedEvent != null)
				{
					eoFiltersChangedEvent();
				}
			}
		});
		eoTransportMenu.MenuItems.Add(Resources2.GetText49(), delegate
		{
			// The SMS editor gets the live address cache and the configurator's SMTP settings.
			SMTPSettings smtpSettings = ((global::EllaVan.ChangeReporterConfigurator.ChangeReporterConfigurator)eoProviderRef.ChangeReporterConfigurator).Configuration.Settings.SMTPSettings;
			SMSGateEditor sMSGateEditor = new SMSGateEditor(eoAddressesCashe, smtpSettings);
			if (sMSGateEditor.ShowDialog(this) == DialogResult.OK)
			{
				AddAddressToList(sMSGateEditor.MailAddress, MessageFormat.SMS);
				UpdateConfigurationAddresses();
				if (eoFiltersChangedEvent != null)
				{
					eoFiltersChangedEvent();
				}
			}
		});
	}

	public void InitializeEditFiltersUserControl(Rule<FilterType, AlertTemplateType> rule, ProviderReference providerReference)
	{
		// The provider reference must be set before InitLang1, which dereferences it. The rule
		// must be set before DisplayDetails, which reads it.
		eoProviderRef = providerReference;
		eoRule = rule;
		InitLang1();
		DisplayDetails();
	}

	private void DisplayDetails()
	{
		filtersList.Items.Clear();
		foreach (FilterType includingFilter in eoRule.IncludingFilters)
		{
			AddFilterToList(includingFilter);
		}
		recipientList.Items.Clear();
		// The cache is cleared together with the list; otherwise a second call would Add keys that
		// are already present.
		eoAddressesCashe.Clear();
		foreach (RecipientConfiguration<AlertTemplateType> recipient in eoRule.Recipients)
		{
			AddAddressToList(recipient.Email, recipient.AlertTemplate.DeliveryType);
		}
		SetButtonStates();
	}

	/// <summary>
	/// An empty string counts as numeric. char.IsDigit accepts any Unicode decimal digit, not only
	/// 0-9.
	/// </summary>
	private bool IsNumeric(string aText)
	{
		string text = aText;
		foreach (char c in text)
		{
			if (!char.IsDigit(c))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Turns "digits@domain", where the domain is a value in PhoneProviders.Providers, into display
	/// text built from the digits and the first provider key with that domain. Any other address is
	/// returned unchanged, including one with more than one '@'.
	/// </summary>
	private string DisambiguateAddress(string anAddress)
	{
		char[] separator = new char[1] { '@' };
		string[] array = anAddress.Split(separator);
		string text = anAddress;
		if (array.Length == 2 && PhoneProviders.Providers.ContainsValue(array[1]) && IsNumeric(array[0]))
		{
			string arg = string.Empty;
			foreach (KeyValuePair<string, string> provider in PhoneProviders.Providers)
			{
				if (provider.Value == array[1])
				{
					arg = provider.Key;
					break;
				}
			}
			text = string.Format(StringDecoder.Lookup(895106227), array[0], arg);
		}
		return text;
	}

	private void AddAddressToList(string anAddress, MessageFormat aFormat)
	{
		// This label column says only HTML or SMS, while the third column holds the MessageFormat
		// name.
		string text = ((aFormat != MessageFormat.Html) ? Resources2.GetText49() : Resources2.GetText15());
		string text2 = DisambiguateAddress(anAddress);
		// Dictionary.Add throws if two recipients have the same display text.
		eoAddressesCashe.Add(text2, anAddress);
		ListViewItem listViewItem = new ListViewItem();
		listViewItem.Text = text2;
		listViewItem.SubItems.Add(text);
		listViewItem.SubItems.Add(aFormat.ToString());
		listViewItem.ImageIndex = 0;
		recipientList.Items.Add(listViewItem);
	}

	private void AddFilterToList(IFilter anIFilter)
	{
		ListViewItem listViewItem = new ListViewItem();
		listViewItem.Text = anIFilter.Name;
		listViewItem.ImageIndex = 0;
		listViewItem.Tag = anIFilter;
		listViewItem.SubItems.Add(anIFilter.Description);
		listViewItem.ToolTipText = anIFilter.Description;
		filtersList.Items.Add(listViewItem);
	}

	private void UpdateFilterItem(ListViewItem anItem, IFilter aFilter)
	{
		anItem.Text = aFilter.Name;
		anItem.SubItems[1].Text = aFilter.Description;
	}

	private void RemoveFilterFromList(ListViewItem anItem)
	{
		FilterType item = (FilterType)anItem.Tag;
		if (item != null)
		{
			eoRule.IncludingFilters.Remove(item);
			filtersList.Items.Remove(anItem);
		}
	}

	private void ListView1_DoubleClick(object sender, EventArgs e)
	{
		if (filtersList.SelectedItems.Count != 1)
		{
			return;
		}
		ListViewItem listViewItem = filtersList.SelectedItems[0];
		FilterType val = (FilterType)listViewItem.Tag;
		IFilterEditor<FilterType> val2 = (IFilterEditor<FilterType>)(object)((IChangeReporterRealTime)eoProviderRef.SupportedInterface<IChangeReporterRealTime>()).FilterEditor((IChangeReporterProviderClientProxy)eoProviderRef);
		val2.InitializeEdit(val);
		val2.ExistingNames = GetCollectionOfIFilterNames(eoRule.IncludingFilters);
		// The filter's own name is dropped from the list so that saving it unchanged is not taken
		// as a clash.
		val2.ExistingNames.Remove(val.Name);
		val2.IsFullVersion = true;
		if (((Form)(object)val2).ShowDialog() == DialogResult.OK)
		{
			// The editor changes the filter object in place, so only the list row needs
			// refreshing.
			listViewItem.Text = val.Name;
			listViewItem.SubItems[1].Text = val.Description;
			if (eoFiltersChangedEvent != null)
			{
				eoFiltersChangedEvent();
			}
		}
	}

	private void FiltersList_SelectedIndexChanged(object sender, EventArgs e)
	{
		buttonRemoveFilter.Enabled = filtersList.SelectedItems.Count > 0;
		buttonChangeFilter.Enabled = filtersList.SelectedItems.Count == 1;
	}

	private void buttonRemoveFilter_Click(object sender, EventArgs e)
	{
		if (filtersList.SelectedItems.Count < 1)
		{
			return;
		}
		foreach (ListViewItem item in filtersList.SelectedItems)
		{
			FilterType filter = (FilterType)item.Tag;
			if (filter != null)
			{
				eoRule.IncludingFilters.Remove(filter);
				item.Remove();
			}
		}
		if (eoFiltersChangedEvent != null)
		{
			eoFiltersChangedEvent();
		}
	}

	private void buttonChooseFilter_Click(object sender, EventArgs e)
	{
		if (eoProviderRef == null)
		{
			return;
		}
		IFilterEditor<FilterType> editor = (IFilterEditor<FilterType>)(object)((IChangeReporterRealTime)eoProviderRef.SupportedInterface<IChangeReporterRealTime>()).FilterEditor((IChangeReporterProviderClientProxy)eoProviderRef);
		editor.InitializeAdd();
		editor.ExistingNames = GetCollectionOfIFilterNames(eoRule.IncludingFilters);
		editor.IsFullVersion = true;
		if (((Form)(object)editor).ShowDialog() == DialogResult.OK)
		{
			eoRule.IncludingFilters.Add(editor.Filter);
			AddFilterToList(editor.Filter);
			if (eoFiltersChangedEvent != null)
			{
				eoFiltersChangedEvent();
			}
		}
	}

	private void buttonAddEmail_Click(object sender, EventArgs e)
	{
		Button button = (Button)sender;
		eoTransportMenu.Show(this, new Point(button.Left, button.Bottom));
	}

	private void recipientList_SelectedIndexChanged(object sender, EventArgs e)
	{
		buttonRemoveEmail.Enabled = recipientList.SelectedItems.Count > 0;
		applyTemplateToEmail.Enabled = recipientList.SelectedItems.Count == 1;
	}

	private void applyTemplateToEmail_Click(object sender, EventArgs e)
	{
		IAlertTemplateEditor<AlertTemplateType> editor = (IAlertTemplateEditor<AlertTemplateType>)(object)((IChangeReporterRealTime)eoProviderRef.SupportedInterface<IChangeReporterRealTime>()).TemplateEditor;
		foreach (ListViewItem item in recipientList.SelectedItems)
		{
			foreach (RecipientConfiguration<AlertTemplateType> recipient in eoRule.Recipients)
			{
				// Rows show disambiguated text, so a recipient matches on either its raw address
				// or its display form, ignoring case.
				if (string.Compare(recipient.Email, item.Text, true) == 0 || string.Compare(DisambiguateAddress(recipient.Email), item.Text, true) == 0)
				{
					editor.InitializeEdit(recipient.AlertTemplate);
					if (((Form)(object)editor).ShowDialog() == DialogResult.OK)
					{
						recipient.AlertTemplate = editor.AlertTemplate;
					}
					if (eoTemplateChangedEvent == null)
					{
						break;
					}
					item.SubItems[2].Text = recipient.AlertTemplate.DeliveryType.ToString();
					eoTemplateChangedEvent();
					break;
				}
			}
		}
	}

	private void DisableButtons()
	{
		recipientList.Enabled = false;
		buttonAddEmail.Enabled = false;
		buttonRemoveEmail.Enabled = false;
		applyTemplateToEmail.Enabled = false;
		allertScopeLbl.Enabled = false;
		populateAllertScopeBtn.Enabled = false;
	}

	private void SetButtonStates()
	{
		recipientList.Enabled = true;
		// The recipient list stays enabled for viewing even when editing is not allowed.
		if (!eoEditingAllowed)
		{
			return;
		}
		buttonAddEmail.Enabled = true;
		allertScopeLbl.Enabled = true;
		populateAllertScopeBtn.Enabled = true;
		buttonRemoveEmail.Enabled = recipientList.SelectedItems.Count > 0;
		applyTemplateToEmail.Enabled = recipientList.SelectedItems.Count == 1;
	}

	private void buttonRemoveEmail_Click(object sender, EventArgs e)
	{
		foreach (ListViewItem item in recipientList.SelectedItems)
		{
			recipientList.Items.Remove(item);
			// The cache is keyed by display text, which is what the row shows.
			eoAddressesCashe.Remove(item.Text);
		}
		// This runs after the cache removals, so every recipient whose stored address is no longer
		// a cache value is dropped.
		eoRule.Recipients.RemoveAll((RecipientConfiguration<AlertTemplateType> r) => !eoAddressesCashe.ContainsValue(r.Email));
		UpdateConfigurationAddresses();
		if (eoFiltersChangedEvent != null)
		{
			eoFiltersChangedEvent();
		}
	}

	private void UpdateConfigurationAddresses()
	{
		foreach (KeyValuePair<string, string> item in eoAddressesCashe)
		{
			// Only addresses that no recipient holds yet are added. The format is inferred from
			// the cache: key equal to value means HTML, otherwise SMS.
			if (eoRule.Recipients.Find((RecipientConfiguration<AlertTemplateType> r) => (r.Email == item.Value)) == null)
			{
				AddEmailRecipient(item.Value, (item.Key == item.Value) ? MessageFormat.Html : MessageFormat.SMS);
			}
		}
	}

	private void AddEmailRecipient(string anEmail, MessageFormat aFormat)
	{
		eoRule.Recipients.Add(new RecipientConfiguration<AlertTemplateType>(anEmail, aFormat));
	}

	private List<string> GetCollectionOfIFilterNames(List<FilterType> filters)
	{
		List<string> list = new List<string>(filters.Count);
		foreach (FilterType filter in filters)
		{
			list.Add(((IFilter)filter).Name);
		}
		return list;
	}

	private void populateAllertScopeBtn_Click(object sender, EventArgs e)
	{
		IAlertTemplateEditor<AlertTemplateType> val = (IAlertTemplateEditor<AlertTemplateType>)(object)((IChangeReporterRealTime)eoProviderRef.SupportedInterface<IChangeReporterRealTime>()).TemplateEditor;
		val.InitializeEdit(eoRule.AlertTemplate);
		if (((Form)(object)val).ShowDialog() == DialogResult.OK)
		{
			eoRule.AlertTemplate = val.AlertTemplate;
		}
		if (eoTemplateChangedEvent != null)
		{
			eoTemplateChangedEvent();
		}
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		components = new Container();
		buttonChangeFilter = new Button();
		buttonRemoveEmail = new Button();
		buttonAddEmail = new Button();
		recipientList = new ListView();
		bhfilterColumnRecipient = new ColumnHeader();
		bhfilterColumnAlertType = new ColumnHeader();
		bhfilterColumnHowToNotify = new ColumnHeader();
		imageListRecipients = new ImageList(components);
		buttonRemoveFilter = new Button();
		buttonChooseFilter = new Button();
		filtersList = new ListView();
		buttonColumnName = new ColumnHeader();
		buttonColumnDescription = new ColumnHeader();
		imageListFilters = new ImageList(components);
		pbAnalyzerDetails = new PictureBox();
		labelRecipientsSeparator = new Label();
		label3 = new Label();
		pbSubTitle = new PictureBox();
		labelFiltersSeparator = new Label();
		label1 = new Label();
		label2 = new Label();
		populateAllertScopeBtn = new Button();
		allertScopeLbl = new Label();
		applyTemplateToEmail = new Button();
		((ISupportInitialize)pbAnalyzerDetails).BeginInit();
		((ISupportInitialize)pbSubTitle).BeginInit();
		SuspendLayout();
		buttonChangeFilter.Enabled = false;
		buttonChangeFilter.Location = new Point(433, 85);
		buttonChangeFilter.Name = StringDecoder.Lookup(895106179);
		buttonChangeFilter.Size = new Size(75, 23);
		buttonChangeFilter.TabIndex = 4;
		buttonChangeFilter.Text = StringDecoder.Lookup(895105998);
		buttonChangeFilter.UseVisualStyleBackColor = true;
		buttonChangeFilter.Click += ListView1_DoubleClick;
		buttonRemoveEmail.Enabled = false;
		buttonRemoveEmail.Location = new Point(433, 241);
		buttonRemoveEmail.Name = StringDecoder.Lookup(895106196);
		buttonRemoveEmail.Size = new Size(75, 23);
		buttonRemoveEmail.TabIndex = 9;
		buttonRemoveEmail.Text = StringDecoder.Lookup(895105104);
		buttonRemoveEmail.UseVisualStyleBackColor = true;
		buttonRemoveEmail.Click += buttonRemoveEmail_Click;
		buttonAddEmail.Location = new Point(433, 212);
		buttonAddEmail.Name = StringDecoder.Lookup(895106294);
		buttonAddEmail.Size = new Size(75, 23);
		buttonAddEmail.TabIndex = 8;
		buttonAddEmail.Text = StringDecoder.Lookup(895105135);
		buttonAddEmail.UseVisualStyleBackColor = true;
		buttonAddEmail.Click += buttonAddEmail_Click;
		recipientList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
		recipientList.Columns.AddRange(new ColumnHeader[3] { bhfilterColumnRecipient, bhfilterColumnAlertType, bhfilterColumnHowToNotify });
		recipientList.FullRowSelect = true;
		recipientList.GridLines = true;
		recipientList.HideSelection = false;
		recipientList.Location = new Point(44, 214);
		recipientList.Name = StringDecoder.Lookup(895106259);
		recipientList.Size = new Size(373, 107);
		recipientList.TabIndex = 7;
		recipientList.UseCompatibleStateImageBehavior = false;
		recipientList.View = View.Details;
		recipientList.SelectedIndexChanged += recipientList_SelectedIndexChanged;
		bhfilterColumnRecipient.Text = StringDecoder.Lookup(895106095);
		bhfilterColumnRecipient.Width = 108;
		bhfilterColumnAlertType.Text = StringDecoder.Lookup(895106111);
		bhfilterColumnHowToNotify.Text = StringDecoder.Lookup(895106052);
		bhfilterColumnHowToNotify.Width = 82;
		imageListRecipients.ColorDepth = ColorDepth.Depth32Bit;
		imageListRecipients.ImageSize = new Size(16, 16);
		imageListRecipients.TransparentColor = Color.Transparent;
		buttonRemoveFilter.Enabled = false;
		buttonRemoveFilter.Location = new Point(433, 114);
		buttonRemoveFilter.Name = StringDecoder.Lookup(895106071);
		buttonRemoveFilter.Size = new Size(75, 23);
		buttonRemoveFilter.TabIndex = 5;
		buttonRemoveFilter.Text = StringDecoder.Lookup(895105104);
		buttonRemoveFilter.UseVisualStyleBackColor = true;
		buttonRemoveFilter.Click += buttonRemoveFilter_Click;
		buttonChooseFilter.Location = new Point(433, 56);
		buttonChooseFilter.Name = StringDecoder.Lookup(895106158);
		buttonChooseFilter.Size = new Size(75, 23);
		buttonChooseFilter.TabIndex = 3;
		buttonChooseFilter.Text = StringDecoder.Lookup(895105135);
		buttonChooseFilter.UseVisualStyleBackColor = true;
		buttonChooseFilter.Click += buttonChooseFilter_Click;
		filtersList.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
		filtersList.Columns.AddRange(new ColumnHeader[2] { buttonColumnName, buttonColumnDescription });
		filtersList.FullRowSelect = true;
		filtersList.GridLines = true;
		filtersList.HideSelection = false;
		filtersList.Location = new Point(44, 57);
		filtersList.Name = StringDecoder.Lookup(895106112);
		filtersList.ShowItemToolTips = true;
		filtersList.Size = new Size(373, 106);
		filtersList.TabIndex = 2;
		filtersList.UseCompatibleStateImageBehavior = false;
		filtersList.View = View.Details;
		filtersList.ItemActivate += ListView1_DoubleClick;
		filtersList.SelectedIndexChanged += FiltersList_SelectedIndexChanged;
		buttonColumnName.Text = StringDecoder.Lookup(895105056);
		buttonColumnName.Width = 122;
		buttonColumnDescription.Text = StringDecoder.Lookup(895105069);
		buttonColumnDescription.Width = 231;
		imageListFilters.ColorDepth = ColorDepth.Depth32Bit;
		imageListFilters.ImageSize = new Size(16, 16);
		imageListFilters.TransparentColor = Color.Transparent;
		pbAnalyzerDetails.Location = new Point(2, 180);
		pbAnalyzerDetails.Name = StringDecoder.Lookup(895105231);
		pbAnalyzerDetails.Size = new Size(32, 32);
		pbAnalyzerDetails.SizeMode = PictureBoxSizeMode.StretchImage;
		pbAnalyzerDetails.TabIndex = 163;
		pbAnalyzerDetails.TabStop = false;
		labelRecipientsSeparator.BorderStyle = BorderStyle.Fixed3D;
		labelRecipientsSeparator.Location = new Point(59, 196);
		labelRecipientsSeparator.Name = StringDecoder.Lookup(895105276);
		labelRecipientsSeparator.Size = new Size(698, 2);
		labelRecipientsSeparator.TabIndex = 8;
		labelRecipientsSeparator.TextAlign = ContentAlignment.MiddleLeft;
		label3.AutoSize = true;
		label3.Font = new Font(StringDecoder.Lookup(895105326), 9f, FontStyle.Regular, GraphicsUnit.Point, 204);
		label3.ForeColor = Color.Black;
		label3.Location = new Point(41, 35);
		label3.Name = StringDecoder.Lookup(895106138);
		label3.Size = new Size(286, 15);
		label3.TabIndex = 1;
		label3.Text = StringDecoder.Lookup(895107001);
		pbSubTitle.Location = new Point(2, 1);
		pbSubTitle.Name = StringDecoder.Lookup(895105364);
		pbSubTitle.Size = new Size(32, 32);
		pbSubTitle.SizeMode = PictureBoxSizeMode.StretchImage;
		pbSubTitle.TabIndex = 159;
		pbSubTitle.TabStop = false;
		labelFiltersSeparator.BorderStyle = BorderStyle.Fixed3D;
		labelFiltersSeparator.Location = new Point(74, 19);
		labelFiltersSeparator.Name = StringDecoder.Lookup(895105353);
		labelFiltersSeparator.Size = new Size(722, 2);
		labelFiltersSeparator.TabIndex = 1;
		labelFiltersSeparator.TextAlign = ContentAlignment.MiddleLeft;
		label1.AutoSize = true;
		label1.Font = new Font(StringDecoder.Lookup(895105326), 8.25f, FontStyle.Regular, GraphicsUnit.Point, 204);
		label1.Location = new Point(41, 11);
		label1.Name = StringDecoder.Lookup(895107067);
		label1.Size = new Size(55, 13);
		label1.TabIndex = 0;
		label1.Text = StringDecoder.Lookup(895107016);
		label2.AutoSize = true;
		label2.Font = new Font(StringDecoder.Lookup(895105326), 8.25f, FontStyle.Regular, GraphicsUnit.Point, 204);
		label2.Location = new Point(41, 189);
		label2.Name = StringDecoder.Lookup(895107036);
		label2.Size = new Size(65, 13);
		label2.TabIndex = 6;
		label2.Text = StringDecoder.Lookup(895105302);
		populateAllertScopeBtn.Enabled = false;
		populateAllertScopeBtn.Location = new Point(433, 336);
		populateAllertScopeBtn.Name = StringDecoder.Lookup(895105487);
		populateAllertScopeBtn.Size = new Size(75, 23);
		populateAllertScopeBtn.TabIndex = 11;
		populateAllertScopeBtn.Text = StringDecoder.Lookup(895105500);
		populateAllertScopeBtn.UseVisualStyleBackColor = true;
		populateAllertScopeBtn.Visible = false;
		populateAllertScopeBtn.Click += populateAllertScopeBtn_Click;
		allertScopeLbl.AutoSize = true;
		allertScopeLbl.Location = new Point(41, 341);
		allertScopeLbl.Name = StringDecoder.Lookup(895106875);
		allertScopeLbl.Size = new Size(346, 13);
		allertScopeLbl.TabIndex = 10;
		allertScopeLbl.Text = StringDecoder.Lookup(895105465);
		allertScopeLbl.Visible = false;
		applyTemplateToEmail.Location = new Point(433, 270);
		applyTemplateToEmail.Name = StringDecoder.Lookup(895106834);
		applyTemplateToEmail.Size = new Size(75, 23);
		applyTemplateToEmail.TabIndex = 164;
		applyTemplateToEmail.Text = StringDecoder.Lookup(895105500);
		applyTemplateToEmail.UseVisualStyleBackColor = true;
		applyTemplateToEmail.Click += applyTemplateToEmail_Click;
		AutoScaleDimensions = new SizeF(6f, 13f);
		AutoScaleMode = AutoScaleMode.Font;
		Controls.Add(applyTemplateToEmail);
		Controls.Add(allertScopeLbl);
		Controls.Add(populateAllertScopeBtn);
		Controls.Add(label2);
		Controls.Add(label1);
		Controls.Add(buttonChangeFilter);
		Controls.Add(buttonRemoveEmail);
		Controls.Add(buttonAddEmail);
		Controls.Add(recipientList);
		Controls.Add(buttonRemoveFilter);
		Controls.Add(buttonChooseFilter);
		Controls.Add(filtersList);
		Controls.Add(pbAnalyzerDetails);
		Controls.Add(labelRecipientsSeparator);
		Controls.Add(label3);
		Controls.Add(pbSubTitle);
		Controls.Add(labelFiltersSeparator);
		Name = StringDecoder.Lookup(895106921);
		Size = new Size(514, 378);
		((ISupportInitialize)pbAnalyzerDetails).EndInit();
		((ISupportInitialize)pbSubTitle).EndInit();
		ResumeLayout(false);
		PerformLayout();
	}
}
