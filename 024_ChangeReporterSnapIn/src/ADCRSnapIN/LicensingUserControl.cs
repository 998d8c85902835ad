/*
 * Lists the license state of every provider in the configuration, one grid row each, and lets the
 * user import license codes or delete a selected license. The form view's Initialize stores the
 * ConfigurationView in _agent and registers OnRefreshLicense to run whenever the view is shown;
 * every later step reads the configuration through _agent, so nothing works before Initialize.
 * FillGridExt checks each provider's license, settles its edition, dates and count, then hands
 * them to AddLicenseItem. AddLicenseItem formats them through PrepareDataForGridOutput into a
 * LicenseRecord kept in the row's Tag, which the delete action reads. The _licenseExpired flag
 * carries one provider's expiry state from ProcessFreewareOnExpiredLicense to that provider's row
 * and is cleared there.
 */
using System;
using System.Collections.Generic;
using EllaVan.ProviderInteropController;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.ManagementConsole;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterProviderInterfaces;
using EllaVan.CommonHelper;
using EllaVan.SnapInLib;
using EllaVanLib;
using System.Diagnostics;
using sessioninterfaces;
using sessioninterfaces.License;
using ResourcesEx = sessioninterfaces.ResourcesEx;

namespace EllaVan.ChangeReporterSnapIn
{
    public partial class LicensingUserControl : EllavanUserControl, IFormViewControl
    {
        /// <summary>
        /// Licensing type
        /// </summary>
        private enum LicenseEdition
        {
            /// <summary>
            /// Unlicensed is what TakeLicensingType returns when none of its checks match;
            /// Commercial and Unlicensed have no display text in EditionNames.
            /// </summary>
            Unlicensed,
            Freeware,
            Evaluation,
            Enterprise,
            Commercial
        }
        /// <summary>
        /// Licensing data class.
        /// </summary>
        private sealed class LicenseRecord
        {
            /// <summary>
            /// Built only by PrepareDataForGridOutput and stored in ListViewItem.Tag, so the delete
            /// handler can reach the row's edition and LicenseHelper; the text fields hold
            /// ready-formatted grid cells.
            /// </summary>
            private LicenseEdition m_LicenseType;
            private EllaVanLib.LicenseHelper m_sourceData;
            private string m_sValue, m_sProviderName;
            private string m_sFinalDate, m_sFinalSupportDate;
            private string m_sLicensCount, m_sLicensedTo;
            private bool m_bIsExpired, m_bIsSupportExpired, m_bIsRefreshEnabled;

            public LicenseEdition GetEdition()
            {
                return m_LicenseType;
            }
            public void SetEdition(LicenseEdition value)
            {
                m_LicenseType = value;
            }
            /// <summary>
            /// EllaVanLib.LicenseHelper data container.
            /// </summary>
            public EllaVanLib.LicenseHelper GetLicenseHelper()
            {
                return m_sourceData;
            }
            public void SetLicenseHelper(EllaVanLib.LicenseHelper value)
            {
                m_sourceData = value;
            }
            public string GetName()
            {
                return m_sValue;
            }
            public void SetName(string value)
            {
                m_sValue = value;
            }
            public string GetProviderName()
            {
                return m_sProviderName;
            }
            public void SetProviderName(string value)
            {
                m_sProviderName = value;
            }
            public string GetExpirationText()
            {
                return m_sFinalDate;
            }
            public void SetExpirationText(string value)
            {
                m_sFinalDate = value;
            }
            public string GetSupportExpirationText()
            {
                return m_sFinalSupportDate;
            }
            public void SetSupportExpirationText(string value)
            {
                m_sFinalSupportDate = value;
            }
            public string GetLicensedCountText()
            {
                return m_sLicensCount;
            }
            public void SetLicensedCountText(string value)
            {
                m_sLicensCount = value;
            }
            public string GetEditionText()
            {
                return m_sLicensedTo;
            }
            public void SetEditionText(string value)
            {
                m_sLicensedTo = value;
            }
            public bool IsExpired()
            {
                return m_bIsExpired;
            }
            public void SetExpired(bool value)
            {
                m_bIsExpired = value;
            }
            public bool IsViolated()
            {
                // Holds the flag passed to SetViolated, which PrepareDataForGridOutput fills with
                // whether monitored items exceed the licensed count.
                return m_bIsRefreshEnabled;
            }
            public void SetViolated(bool value)
            {
                m_bIsRefreshEnabled = value;
            }
            public bool IsSupportExpiring()
            {
                return m_bIsSupportExpired;
            }
            public void SetSupportExpiring(bool value)
            {
                m_bIsSupportExpired = value;
            }
        }
        /// <summary>
        /// Licensing type description container.
        /// </summary>
        private static class EditionNames
        {
            /// <summary>
            /// Get human readable licensing type description
            /// </summary>
            /// <param name="eType">Licensing type</param>
            public static string GetEditionName(LicenseEdition eType)
            {
                return _GetDescription(eType);
            }
            private static Dictionary<LicenseEdition, string> _licensingTypeDict;
            private static string _GetDescription(LicenseEdition eType)
            {
                // The enum name set here is replaced by TryGetValue, which writes null into
                // sDescription when the edition has no entry, so Unlicensed and Commercial yield
                // null.
                string sDescription = eType.ToString();
                // The dictionary is filled lazily on first use, so UiResources texts are read once
                // and kept for the process.
                if (_licensingTypeDict == null)
                {
                    _licensingTypeDict = new Dictionary<LicenseEdition, string>();
                    _licensingTypeDict.Add(LicenseEdition.Freeware, UiResources.GetText073());
                    _licensingTypeDict.Add(LicenseEdition.Evaluation, UiResources.GetText064());
                    _licensingTypeDict.Add(LicenseEdition.Enterprise, UiResources.GetText059());
                }
                _licensingTypeDict.TryGetValue(eType, out sDescription);

                return sDescription;
            }
        }
        /// <summary>
        /// LicensingUserControl default constructor
        /// </summary>
        public LicensingUserControl()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// Dispose components
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the designer's components container is disposed here; the base class handles
            // its own resources.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        bool _licenseExpired = false;
        ConfigurationView _agent;
        
        #region IFormViewControl Members
        /// <summary>
        /// IFormViewControl members implementation
        /// </summary>
        void IFormViewControl.Initialize(FormView formView)
        {
            // The license strip inherited from the base control is turned off because this control
            // shows its own grid.
            ShowLicense = false;
            _agent = (ConfigurationView)formView;
            // Registering the handler makes the grid refill each time the view is shown, not only
            // on first load.
            _agent.AddShowHandler(new ConfigurationView.ShowHandler(OnRefreshLicense));
            // The image list must exist before the first refresh because each row picks its icon
            // by the keys added here.
            InitializeImageList();
            OnRefreshLicense();
            // No row is selected after a fresh fill, so this starts with the delete button
            // disabled.
            selectedControl(licenseGrid.SelectedItems.Count > 0);
        }

        private void InitializeImageList()
        {
            ImageList imgList = new ImageList();
            imgList.TransparentColor = SystemColors.Window;
            imgList.ColorDepth = ColorDepth.Depth32Bit;
            imgList.ImageSize = new Size(16, 16);
            // These three keys are the only ImageKey values AddLicenseItem assigns; changing one
            // here means changing it there.
            imgList.Images.Add("Success", ResourcesEx.Success);
            imgList.Images.Add("Warning", ResourcesEx.Warning);
            imgList.Images.Add("Error", ResourcesEx.Error);

            licenseGrid.SmallImageList = imgList;
        }

        private void setColumnWidth()
        {
            ColumnHeader header = null;
            foreach (ColumnHeader col in licenseGrid.Columns)
            {
                header = col;

                // Columns 3 and 4 are expiration and support expiration in the designer's column
                // order; they size to the header, the rest to their content.
                ColumnHeaderAutoResizeStyle autoResizeStyle = !ColIndex(header) ? ColumnHeaderAutoResizeStyle.ColumnContent :
                                                                                   ColumnHeaderAutoResizeStyle.HeaderSize;

                header.AutoResize(autoResizeStyle);
            }
        }

        private bool ColIndex(ColumnHeader header)
        {
            return header.Index == 3 || header.Index == 4;
        }

        /// <summary>
        /// Handler fot refresh license clicked
        /// </summary>
        void OnRefreshLicense()
        {
            try
            {
                // Enforcement state is reset before refilling so the re-read licenses are judged
                // afresh.
                LicenseEnforcer.ResetEnforcement();
                FillGridExt();
            }
            catch (Exception ex)
            {
                // Any exception while filling, such as a failed cast or an unparsable count, stops
                // the fill and is shown here; rows already added stay in the grid.
                MessageDisplay.ShowExceptionOnControl(UiResources.GetText020(), ex, this);
            }
        }

        /// <summary>
        /// Check constraits for provider (Free copyis limited number of used providers)
        /// </summary>
        private bool CheckProviderBuildConstraints(EllaVan.ChangeReporterConfigurator.ChangeReporterConfigurator configurator, IChangeReporterProviderInterfaces provider)
        {
            // The meta info is looked up by provider name, and its registry name and order decide
            // whether free-version limits apply; TakeLicensingType treats a true result as
            // Freeware.
            var metaInfo = ProviderMetaInfoAccessor.MetaProviderInfo(provider.ProviderType.ProviderName, configurator);

            return EllaVan.ProviderInteropController.ProviderInteropController.HasFreeVersionConstraints(provider, metaInfo.RegistryName, metaInfo.ProviderOrder);
        }

        /// <summary>
        /// Fill grid with providers license info
        /// </summary>
        private void FillGridExt()
        {
            IChangeReporterProviderLicInfo licProvider;
            EllaVanLib.LicenseHelper licenseData;
            // Rows are cleared first so a refresh never duplicates entries.
            licenseGrid.Items.Clear();

            bool isFreeWareDetail = false;
            foreach (IChangeReporterProviderInterfaces provider in _agent.GetConfiguration().Configurator.ChangeReporterProviders.Values)
            {
                // Every provider is assumed to also implement the license-info interface; if one
                // does not, the cast throws and OnRefreshLicense reports it.
                licProvider = (IChangeReporterProviderLicInfo)(object)provider;
                licenseData = LicenseValidator.CreateLicenseHelper(_agent.GetConfiguration().Configurator, provider);
                // The parameterised check with the provider's product codes runs before the
                // parameterless one; all later reads of licenseData see the state left by both.
                licenseData.CheckLicense(licProvider.ProductCode, licProvider.ProductName, licProvider.ProductCodes, false);
                licenseData.CheckLicense();

                var isMultipleRegConstraint = CheckProviderBuildConstraints(_agent.GetConfiguration().Configurator, provider);
              
                LicenseEdition eType = TakeLicensingType(licenseData, isMultipleRegConstraint);
                DateTime dExpDate = licenseData.licenseExpired, dSupportExpDate = licenseData.licenseSupportExpired;
                string strCount = licenseData.licenseCount;
                int nCount = 0;
                // TryParse leaves nCount at 0 when the stored count is not a number.
                int.TryParse(licenseData.licenseCount, out nCount);

                int nMonitoringItems = LicenseValidator.GetActualItemCount(provider);
                // A live evaluation is shown with both dates set to today plus the days left and
                // an unlimited count; for example 10 days left gives both dates 10 days ahead and
                // the count cell shows the unlimited text.
                if (eType == LicenseEdition.Evaluation && !licenseData.IsLicenseExpired)
                {
                    dSupportExpDate = dExpDate = DateTime.Now.AddDays(licenseData.GetDaysLeft());
                    nCount = int.MaxValue;
                }

                // Only the provider whose product code matches this resource string gets the
                // per-product rules below; all others keep the edition and values computed above.
                if (((IChangeReporterProviderLicInfo)provider.Provider).ProductCode == ResourceStrings.LookupString(2076754863))
                {
                    var ADCRLicense = new ADCR_License(licenseData);
                    // True when the provider is one of three named providers and the license does
                    // not enable that provider's feature.
                    if (CheckIfProviderCanBeMonitored(provider, ADCRLicense))
                    {
                        // With no active product the provider is treated as evaluation; with one,
                        // it becomes unlimited Freeware with no support date and an expiry a
                        // century away, which PrepareDataForGridOutput shows with its far-future
                        // text.
                        if (licenseData.GetActiveProduct() == null)
                        {
                            dSupportExpDate = dExpDate = DateTime.Now.AddDays(licenseData.GetDaysLeft());
                            nCount = int.MaxValue;
                            eType = LicenseEdition.Evaluation;
                        }
                        else
                        {
                            eType = LicenseEdition.Freeware;
                            nCount = int.MaxValue;
                            dSupportExpDate = DateTime.MinValue;
                            dExpDate = DateTime.Now.AddYears(100);
                            ProcessFreewareOnExpiredLicense(licenseData, isMultipleRegConstraint); 
                        }
                    }
                    else
                    {
                        dSupportExpDate = licenseData.licenseSupportExpired;
                        dExpDate = licenseData.licenseExpired;
                        // Unlike the TryParse above, Convert.ToInt32 throws on a non-numeric
                        // count, which ends the fill in OnRefreshLicense's catch.
                        nCount = Convert.ToInt32(licenseData.licenseCount);
                        eType = TakeLicensingType(licenseData, isMultipleRegConstraint);

                        // An evaluation result whose support has expired on an old-generation
                        // license is shown as Enterprise instead.
                        if (eType == LicenseEdition.Evaluation && licenseData.bIsSupportExpire && licenseData.IsOldLicenseGeneration)
                            eType = LicenseEdition.Enterprise;

                        // This must run before AddLicenseItem for the same provider, because it
                        // sets the flag that AddLicenseItem reads and clears.
                        ProcessFreewareOnExpiredLicense(licenseData, isMultipleRegConstraint); 

                    }
                }

               // Providers that count their own licensed items get a suffix on their count cells
               // in PrepareDataForGridOutput.
               var isQuantityOfTargetsChecked = !(provider is ILicensedItemsCounter); 
                isFreeWareDetail |= AddLicenseItem(provider.ProviderType.ProviderDisplayName, eType, dExpDate, dSupportExpDate, nCount, nMonitoringItems, isQuantityOfTargetsChecked, licenseData);
            }

            setColumnWidth();
        }

        private void ProcessFreewareOnExpiredLicense(EllaVanLib.LicenseHelper licenseData, bool isFreeWareDetail)
        {
            // The argument is the free-version constraint result; when it is true, expiry is
            // ignored and the flag stays unset.
            if (isFreeWareDetail) return;
            if (licenseData.IsLicenseExpired)
            {
                _licenseExpired = true;
            }
        }

        private bool CheckIfProviderCanBeMonitored(IChangeReporterProviderInterfaces provider, ADCR_License license)
        {
            // Each clause pairs one provider name with one feature check on the license, so a
            // provider outside these three never qualifies.
            return (provider.ProviderType.ProviderName == ResourceStrings.LookupString(2076755014) && !license.IsECREnabled()) ||
                   (provider.ProviderType.ProviderName == ResourceStrings.LookupString(2076755054) && !license.IsGPCREnabled()) ||
                   (provider.ProviderType.ProviderName == ResourceStrings.LookupString(2076754954) && !license.IsADCREnabled());
        }

        private bool IsError(LicenseRecord data)
        {
            // Over-limit use is an error for any edition, Freeware included; otherwise Freeware is
            // never an error and other editions are errors only when expired.
            if (data.IsViolated())
                return true;

            if (data.GetEdition() == LicenseEdition.Freeware)
                return false;

            return data.IsExpired();
        }

        private bool AddLicenseItem(string sProviderName, LicenseEdition eType, DateTime dExpDate, DateTime dExpSupportDate,
                    int nCount, int nMonitoringItems, bool isQuantityOfTargetsChecked, EllaVanLib.LicenseHelper productInfo)
        {
            ListViewItem lvItem = new ListViewItem();
            LicenseRecord data = PrepareDataForGridOutput(sProviderName, eType, dExpDate, dExpSupportDate, nCount, nMonitoringItems, isQuantityOfTargetsChecked, productInfo);

            lvItem.Text = data.GetName();
            // Icon precedence: start at Success, the expired flag sets Error, support expiring
            // then sets Warning, and IsError last sets Error again; a row red from the flag alone
            // can still show Warning.
            lvItem.ImageKey = "Success";
            lvItem.Checked = eType == LicenseEdition.Evaluation;
            lvItem.Tag = data;

            if (_licenseExpired)
            {
                lvItem.ForeColor = Color.Red;
                lvItem.ImageKey = "Error";
                // Clearing here confines the flag to the provider that set it, so the next row
                // starts unflagged.
                ResetLicenseExpiredFlag();
            }

            if (data.IsSupportExpiring()) lvItem.ImageKey = "Warning";

            if (IsError(data))
            {
                lvItem.ForeColor = System.Drawing.Color.Red;
                lvItem.ImageKey = "Error";
            }
            // Sub-items must follow the designer's column order: provider, edition, expiration,
            // support expiration, licensed count, then the monitored count held in the edition
            // text field.
            lvItem.SubItems.Add(new ListViewItem.ListViewSubItem(lvItem, data.GetProviderName()));

            lvItem.SubItems.Add(new ListViewItem.ListViewSubItem(lvItem, EditionNames.GetEditionName(data.GetEdition())));
            lvItem.SubItems.Add(new ListViewItem.ListViewSubItem(lvItem, data.GetExpirationText()));
            lvItem.SubItems.Add(new ListViewItem.ListViewSubItem(lvItem, data.GetSupportExpirationText()));
            lvItem.SubItems.Add(new ListViewItem.ListViewSubItem(lvItem, data.GetLicensedCountText()));
            lvItem.SubItems.Add(new ListViewItem.ListViewSubItem(lvItem, data.GetEditionText()));

            licenseGrid.Items.Add(lvItem);

            // The return value is only the row's error state from IsError; the expired flag alone
            // does not make it true.
            if (IsError(data)) return true;

            return false;
        }

        private void ResetLicenseExpiredFlag()
        {
            _licenseExpired = false;
        }

        private bool IsLicensedItemsGreaterCount(int nLicCount, int nMonitoringItems, LicenseEdition eType)
        {
            // The Freeware and Evaluation flags are passed so the validator can apply its own
            // rules for those editions.
            return LicenseValidator.ExceedsLicenseLimit(nLicCount, nMonitoringItems, eType == LicenseEdition.Freeware, eType == LicenseEdition.Evaluation);
        }
        
        private LicenseRecord PrepareDataForGridOutput(string sProviderName, LicenseEdition eType, DateTime dExpDate, DateTime dExpSupportDate,
                            int nCount, int nMonitoringItems, bool isQuantityOfTargetsChecked, EllaVanLib.LicenseHelper sourceLicensingData)
        {
            // An empty license name falls back to a fixed evaluation label for Evaluation and to a
            // general text for every other edition.
            string sProductName = sourceLicensingData.licenseName.Trim();
            if (string.IsNullOrEmpty(sProductName))
            {
                if (eType == LicenseEdition.Evaluation)
                {
                    sProductName = ResourceStrings.LookupString(2076754994);
                }
                else
                {
                    sProductName = UiResources.GetText096();
                }
            }

            // A date equal to now counts as expired; with zero days left, the evaluation date set
            // earlier in FillGridExt is already at or before this later Now.
            bool bIsExpired = dExpDate <= DateTime.Now;
            // DateTime.MinValue means no support date, so it never counts as support-expired;
            // Freeware gets MinValue in FillGridExt.
            bool bIsSupportExpired = dExpSupportDate <= DateTime.Now && dExpSupportDate > DateTime.MinValue;
            bool bIsLicensedComsumedMax = IsLicensedItemsGreaterCount(nCount, nMonitoringItems, eType);
                        
            string strExpDate = dExpSupportDate.ToString("d");
            // Dates more than 50 years out show a fixed text instead of a date; MinValue shows the
            // no-date text.
            if (dExpSupportDate > DateTime.Now.AddYears(50)) strExpDate = ResourceStrings.LookupString(2076755157);
            if (dExpSupportDate == DateTime.MinValue) strExpDate = UiResources.GetText098();

            string strDate = (dExpDate > DateTime.Now.AddYears(50)) ? ResourceStrings.LookupString(2076755157) : dExpDate.ToString("d");
            // int.MaxValue is the marker for an unlimited count set in FillGridExt and is shown as
            // text, not as the number.
            string strCount = (nCount == int.MaxValue) ? ResourceStrings.LookupString(2076755162) : nCount.ToString();
            string strCompany = nMonitoringItems.ToString();

            string strFolders = (isQuantityOfTargetsChecked) ? "" : ResourceStrings.LookupString(2076755178);

            // The suffix for self-counting providers goes onto both the licensed and monitored
            // count cells before any marker is appended.
            strCount += strFolders;
            strCompany += strFolders;
            if (bIsSupportExpired)
            {
                strExpDate += ResourceStrings.LookupString(2076755080);
            }
            if (bIsLicensedComsumedMax || bIsExpired)
            {
                if (bIsLicensedComsumedMax) strCompany += ResourceStrings.LookupString(2076755099);
                if (bIsExpired) strDate += ResourceStrings.LookupString(2076755080);
            }
            // Freeware overrides everything above: expiry and support flags are cleared and the
            // date and count cells get fixed texts, while the over-limit flag stays as computed.
            if (eType == LicenseEdition.Freeware)
            {
                bIsExpired = false;
                bIsSupportExpired = false;
                strCount = String.Format(UiResources.GetText169(), strFolders);
                strDate = UiResources.GetText097();
                strExpDate = UiResources.GetText098();
            }
            LicenseRecord data = new LicenseRecord();
            data.SetLicenseHelper(sourceLicensingData);
            data.SetName(sProductName);
            data.SetProviderName(sProviderName);
            data.SetEdition(eType);
            data.SetExpirationText(strDate);
            data.SetSupportExpirationText(strExpDate);
            data.SetLicensedCountText(strCount);
            data.SetEditionText(strCompany);
            data.SetExpired(bIsExpired);
            data.SetViolated(bIsLicensedComsumedMax);
            data.SetSupportExpiring(bIsSupportExpired);
            
            return data;
        }
        /// <summary>
        /// Handler for register product button clicked.
        /// </summary>
        void OnRegisterProduct(object sender, EventArgs e)
        {
            LicenseForm frm = new LicenseForm();
            if (frm.ShowDialog() == DialogResult.OK)
            {
                ProviderLicenseManager sHelper = new ProviderLicenseManager();
                // Warnings are shown whether or not the import succeeded; only a successful import
                // refreshes the grid and shows the follow-up message.
                bool bResult = sHelper.ImportLicenseCodes(_agent.GetConfiguration().Configurator, frm.CompanyName,frm.LicensCount, frm.Codes);
                sHelper.ShowLicenseWarnings(this);

                if (bResult)
                {
                    OnRefreshLicense();
                    MessageBox.Show(UiResources.GetText006(), UiResources.GetText084(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                
            }
        }
        /// <summary>
        /// Handler for delete license button clicked
        /// </summary>
        private void deleteButton_Click(object sender, EventArgs e)
        {
            DialogResult result = MessageBox.Show(UiResources.GetText085(), SecondaryResources.GetSecondaryText008(), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (result == DialogResult.Yes)
            {
                OnDeleteLicense();
            }
        }
        /// <summary>
        /// Deletes the selected licenses
        /// </summary>
        private void OnDeleteLicense()
        {
            // The loop stops at the first Evaluation or Freeware row with a message and returns,
            // so that deletion pass ends without a grid refresh.
            foreach (ListViewItem lvItem in licenseGrid.SelectedItems)
            {
                LicenseRecord data = lvItem.Tag as LicenseRecord;
                if (data.GetEdition() == LicenseEdition.Evaluation || (data.GetEdition() == LicenseEdition.Freeware))
                {
                    string str = String.Format(UiResources.GetText012(), EditionNames.GetEditionName(data.GetEdition()));
                    MessageBox.Show(str, SecondaryResources.GetSecondaryText008(), MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    return;
                }
                // Deletion goes through the LicenseHelper stored in the row's record, the same
                // object the row was built from.
                data.GetLicenseHelper().DeleteLicense();
            }

            OnRefreshLicense();
        }
        /// <summary>
        /// Link clicked handler
        /// </summary>
        private void helpLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Any failure to start the process is swallowed, so a click that cannot open
                // anything leaves the control unchanged.
                Process.Start(ResourceStrings.LookupString(2076755125));
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Grid selection changed handler
        /// </summary>
        private void licenseGrid_SelectedIndexChanged(object sender, EventArgs e)
        {
            selectedControl(licenseGrid.SelectedItems.Count > 0);
        }
        /// <summary>
        /// Enable/disable on selected control
        /// </summary>
        private void selectedControl(bool isEnabled)
        {
            // MultiSelect is off in the designer, so this enables delete for exactly one selected
            // row.
            deleteButton.Enabled = isEnabled;
        }
        
        private LicenseEdition TakeLicensingType(EllaVanLib.LicenseHelper licenseData, bool isFreeware)
        {
            // Check order decides the result: free-version constraints win, then enterprise, then
            // an expired license (also reported as Enterprise), then evaluation, then commercial;
            // an expired evaluation therefore shows as Enterprise.
            var disregardLicense = isFreeware;
            if (disregardLicense)
                return LicenseEdition.Freeware;

            if (licenseData.isEnterprise)
                return LicenseEdition.Enterprise;

            if (licenseData.IsLicenseExpired)
                return LicenseEdition.Enterprise;

            if (licenseData.IsEval())
                return LicenseEdition.Evaluation;

            if (licenseData.isCommercial)
                return LicenseEdition.Commercial;

            return LicenseEdition.Unlicensed;
        }
        /// <summary>
        /// Resize event handler
        /// </summary>
        private void LicensingUserControl_Resize(object sender, EventArgs e)
        {
        }
        #endregion
    }
}
