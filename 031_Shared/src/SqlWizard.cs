using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Resources;
using System.ComponentModel;
using System.Drawing.Printing;
using Microsoft.Win32;
using System.ServiceProcess;
using System.Diagnostics;
using System.Globalization;
using System.Security.Principal;
using System.Text;
using System.Xml.XPath;
using EllaVanLib.WizardFramework;

namespace EllaVan.SqlWizard.WizardFramework.Pages {
#region internal class NavigationBar

	internal class NavigationBar : FlowLayoutPanel {
		private Button _btnCancel;
		private Button _btnFinish;
		private Button _btnNext;
		private Button _btnPrevious;
		#region Control Constructors

		public NavigationBar() {
			InitializeComponent();
		}
		#endregion

		#region Public & Protected Methods

		protected override void Dispose(bool disposing) {
			base.Dispose(disposing);
		}

		public void EnableButton(NavButtonType buttonType, bool enable) {
			switch(buttonType) {
				case NavButtonType.Previous: _btnPrevious.Enabled = enable; break;
				case NavButtonType.Next: _btnNext.Enabled = enable; break;
				case NavButtonType.Finish: _btnFinish.Enabled = enable; break;
				case NavButtonType.Cancel: _btnCancel.Enabled = enable; break;
			}
		}

		public void VisibleButton(NavButtonType buttonType, bool enable) {
			switch(buttonType) {
				case NavButtonType.Previous: _btnPrevious.Visible = enable; break;
				case NavButtonType.Next: _btnNext.Visible = enable; break;
				case NavButtonType.Finish: _btnFinish.Visible = enable; break;
				case NavButtonType.Cancel: _btnCancel.Visible = enable; break;
			}
		}


		public void SetFocusButton(NavButtonType buttonType) {
			switch(buttonType) {
				case NavButtonType.Previous: _btnPrevious.Focus(); break;
				case NavButtonType.Next: _btnNext.Focus(); break;
				case NavButtonType.Finish: _btnFinish.Focus(); break;
				case NavButtonType.Cancel: _btnCancel.Focus(); break;
			}
		}
		#endregion
		
		#region Designer Generated Code
		private WizardSheet Wizard { get { return ((WizardSheet)FindForm()); } }

		public Button NavButton(NavButtonType buttonType) {
			switch(buttonType) {
				case NavButtonType.Previous: return _btnPrevious;
				case NavButtonType.Next: return _btnNext;
				case NavButtonType.Finish: return _btnFinish;
				case NavButtonType.Cancel: return _btnCancel;
				default: return _btnNext;
			}
		}

		private void InitializeComponent() {
			this._btnPrevious = new System.Windows.Forms.Button();
			this._btnNext = new System.Windows.Forms.Button();
			this._btnFinish = new System.Windows.Forms.Button();
			this._btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// _btnPrevious
			// 
			this._btnPrevious.AutoSize = true;
			this._btnPrevious.Dock = System.Windows.Forms.DockStyle.Right;
			this._btnPrevious.Location = new System.Drawing.Point(35, 35);
			this._btnPrevious.Margin = new System.Windows.Forms.Padding(0);
			this._btnPrevious.Name = "_btnPrevious";
			this._btnPrevious.Size = new System.Drawing.Size(75, 23);
			this._btnPrevious.TabIndex = 0;
			this._btnPrevious.Text = Resources.Resources.ButtonPreviousText;
			this._btnPrevious.Click += new System.EventHandler(this.OnPrevious);
			// 
			// _btnNext
			// 
			this._btnNext.AutoSize = true;
			this._btnNext.Dock = System.Windows.Forms.DockStyle.Right;
			this._btnNext.Location = new System.Drawing.Point(113, 35);
			this._btnNext.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
			this._btnNext.Name = "_btnNext";
			this._btnNext.Size = new System.Drawing.Size(75, 23);
			this._btnNext.TabIndex = 1;
			this._btnNext.Text = EllaVan.SqlWizard.WizardFramework.Resources.Resources.ButtonNextText;
			this._btnNext.Click += new System.EventHandler(this.OnNext);
			// 
			// _btnFinish
			// 
			this._btnFinish.AutoSize = true;
			this._btnFinish.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._btnFinish.Dock = System.Windows.Forms.DockStyle.Right;
			this._btnFinish.Location = new System.Drawing.Point(31, 12);
			this._btnFinish.Margin = new System.Windows.Forms.Padding(7, 0, 0, 0);
			this._btnFinish.Name = "_btnFinish";
			this._btnFinish.Size = new System.Drawing.Size(75, 23);
			this._btnFinish.TabIndex = 2;
			this._btnFinish.Text = EllaVan.SqlWizard.WizardFramework.Resources.Resources.ButtonFinishText;
			this._btnFinish.Click += new System.EventHandler(this.OnFinish);
			// 
			// _btnCancel
			// 
			this._btnCancel.AutoSize = true;
			this._btnCancel.Dock = System.Windows.Forms.DockStyle.Right;
			this._btnCancel.Location = new System.Drawing.Point(113, 12);
			this._btnCancel.Margin = new System.Windows.Forms.Padding(7, 0, 0, 0);
			this._btnCancel.Name = "_btnCancel";
			this._btnCancel.Size = new System.Drawing.Size(75, 23);
			this._btnCancel.TabIndex = 3;
			this._btnCancel.Text = EllaVan.SqlWizard.WizardFramework.Resources.Resources.ButtonCancelText;
			this._btnCancel.Click += new System.EventHandler(this.OnCancel);
			// 
			// NavigationBar
			// 
			this.AutoSize = true;
			this.Controls.Add(this._btnCancel);
			this.Controls.Add(this._btnFinish);
			this.Controls.Add(this._btnNext);
			this.Controls.Add(this._btnPrevious);
			this.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
			this.Margin = new System.Windows.Forms.Padding(0);
			this.Padding = new System.Windows.Forms.Padding(0, 12, 12, 9);
			this.Size = new System.Drawing.Size(200, 47);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		#region Event Handlers

		private void OnCancel(object sender, EventArgs e) {
			Wizard.OnCancelClicked(sender, e);
		}

		private void OnFinish(object sender, EventArgs e) {
			Wizard.OnFinishClicked(sender, e);
		}

		private void OnNext(object sender, EventArgs e) {
			Wizard.OnNextClicked(sender, e);
		}

		private void OnPrevious(object sender, EventArgs e) {
			Wizard.OnPreviousClicked(sender, e);
		}

		protected override void OnSystemColorsChanged(EventArgs e) {
			WizardCommonSettings.InitFontRegular(_btnPrevious);
			WizardCommonSettings.InitFontRegular(_btnNext);
			WizardCommonSettings.InitFontRegular(_btnFinish);
			WizardCommonSettings.InitFontRegular(_btnCancel);

			base.OnSystemColorsChanged(e);
		}
		#endregion

		public void SetButtonText(NavButtonType buttonType, string buttonText) {
			switch(buttonType) {
				case NavButtonType.Previous: _btnPrevious.Text = buttonText; break;
				case NavButtonType.Next: _btnNext.Text = buttonText; break;
				case NavButtonType.Finish: _btnFinish.Text = buttonText; break;
				case NavButtonType.Cancel: _btnCancel.Text = buttonText; break;
			}
		}
	}
	#endregion
}

namespace EllaVan.SqlWizard.AbsoleteResources {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // This class was auto-generated by the StronglyTypedResourceBuilder
    // class via a tool like ResGen or Visual Studio.
    // To add or remove a member, edit your .ResX file then rerun ResGen
    // with the /str option, or rebuild your VS project.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("EllaVan.SqlWizard.AbsoleteResources.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }


        internal static string AdvancedReportingConfigurationWizard {
            get {
                return ResourceManager.GetString("AdvancedReportingConfigurationWizard", resourceCulture);
            }
        }
        
        internal static string ClickNextToContinue {
            get {
                return ResourceManager.GetString("ClickNextToContinue", resourceCulture);
            }
        }
        
        internal static string ConfigureReportingSettings {
            get {
                return ResourceManager.GetString("ConfigureReportingSettings", resourceCulture);
            }
        }
        
        internal static string InvalidNumberOfDaysTheValueMustNotBeLessThan1 {
            get {
                return ResourceManager.GetString("InvalidNumberOfDaysTheValueMustNotBeLessThan1", resourceCulture);
            }
        }
        
        internal static string PleaseClickBackToReturnToThePreviousPageOrCancelToCloseTheWizard {
            get {
                return ResourceManager.GetString("PleaseClickBackToReturnToThePreviousPageOrCancelToCloseTheWizard", resourceCulture);
            }
        }
        
        internal static string ReportConfigurationWizardTitle {
            get {
                return ResourceManager.GetString("ReportConfigurationWizardTitle", resourceCulture);
            }
        }
        
        internal static string STR_CAN_NOT_READ_TABLE_FROM_DB {
            get {
                return ResourceManager.GetString("STR_CAN_NOT_READ_TABLE_FROM_DB", resourceCulture);
            }
        }
        
        internal static string STR_CANT_CONNECT {
            get {
                return ResourceManager.GetString("STR_CANT_CONNECT", resourceCulture);
            }
        }
        
        internal static string STR_CANT_CREATEDB {
            get {
                return ResourceManager.GetString("STR_CANT_CREATEDB", resourceCulture);
            }
        }
        
        internal static string STR_CANT_CREATETABLES {
            get {
                return ResourceManager.GetString("STR_CANT_CREATETABLES", resourceCulture);
            }
        }
        
        internal static string STR_CANT_DELETEDB {
            get {
                return ResourceManager.GetString("STR_CANT_DELETEDB", resourceCulture);
            }
        }
        
        internal static string STR_CANT_FIND_DB {
            get {
                return ResourceManager.GetString("STR_CANT_FIND_DB", resourceCulture);
            }
        }
        
        internal static string STR_CHECK_ASPNET_ACCOUNT_FALSE {
            get {
                return ResourceManager.GetString("STR_CHECK_ASPNET_ACCOUNT_FALSE", resourceCulture);
            }
        }
        
        internal static string STR_CHECK_ASPNET_ACCOUNT_FALSE_MESSAGE_BOX {
            get {
                return ResourceManager.GetString("STR_CHECK_ASPNET_ACCOUNT_FALSE_MESSAGE_BOX", resourceCulture);
            }
        }
        
        internal static string STR_CHECK_IIS_FALSE {
            get {
                return ResourceManager.GetString("STR_CHECK_IIS_FALSE", resourceCulture);
            }
        }
        
        internal static string STR_CHECK_IIS_FALSE_MESSAGE_BOX {
            get {
                return ResourceManager.GetString("STR_CHECK_IIS_FALSE_MESSAGE_BOX", resourceCulture);
            }
        }
        
        internal static string STR_CHECK_IIS_FALSE_W2K8 {
            get {
                return ResourceManager.GetString("STR_CHECK_IIS_FALSE_W2K8", resourceCulture);
            }
        }
        
        internal static string STR_CHECK_IIS_FALSE_W2K8_MESSAGE_BOX {
            get {
                return ResourceManager.GetString("STR_CHECK_IIS_FALSE_W2K8_MESSAGE_BOX", resourceCulture);
            }
        }
        
        internal static string STR_CHECK_INSTALL_SQL_SNC_TRUE {
            get {
                return ResourceManager.GetString("STR_CHECK_INSTALL_SQL_SNC_TRUE", resourceCulture);
            }
        }
        
        internal static string STR_CHECK_INSTALL_SQL_SNC_TRUE_MESSAGE_BOX {
            get {
                return ResourceManager.GetString("STR_CHECK_INSTALL_SQL_SNC_TRUE_MESSAGE_BOX", resourceCulture);
            }
        }
        
        internal static string STR_CHECK_INSTALL_SQL_SNCSF_TRUE {
            get {
                return ResourceManager.GetString("STR_CHECK_INSTALL_SQL_SNCSF_TRUE", resourceCulture);
            }
        }
        
        internal static string STR_CHECK_INSTALL_SQL_SNCSF_TRUE_MESSAGE_BOX {
            get {
                return ResourceManager.GetString("STR_CHECK_INSTALL_SQL_SNCSF_TRUE_MESSAGE_BOX", resourceCulture);
            }
        }
        
        internal static string STR_CHECK_INSTALL_SQL_TRUE {
            get {
                return ResourceManager.GetString("STR_CHECK_INSTALL_SQL_TRUE", resourceCulture);
            }
        }
        
        internal static string STR_CHECK_INSTALL_SQL_TRUE_RETRY {
            get {
                return ResourceManager.GetString("STR_CHECK_INSTALL_SQL_TRUE_RETRY", resourceCulture);
            }
        }
        
        internal static string STR_CHECK_SQL_SERVER_ABOVE_2005 {
            get {
                return ResourceManager.GetString("STR_CHECK_SQL_SERVER_ABOVE_2005", resourceCulture);
            }
        }
        
        internal static string STR_DB_CONFIGURATION_WIZARD_FAILURE {
            get {
                return ResourceManager.GetString("STR_DB_CONFIGURATION_WIZARD_FAILURE", resourceCulture);
            }
        }
        
        internal static string STR_DB_CONFIGURATION_WIZARD_SUCCESS {
            get {
                return ResourceManager.GetString("STR_DB_CONFIGURATION_WIZARD_SUCCESS", resourceCulture);
            }
        }
        
        internal static string STR_DB_CONFIGURE_ALL_STEP_SUCCESSFULL {
            get {
                return ResourceManager.GetString("STR_DB_CONFIGURE_ALL_STEP_SUCCESSFULL", resourceCulture);
            }
        }
        
        internal static string STR_DB_CONFIGURE_WIZARD_BACK_CLICK {
            get {
                return ResourceManager.GetString("STR_DB_CONFIGURE_WIZARD_BACK_CLICK", resourceCulture);
            }
        }
        
        internal static string STR_DB_CONTAINS_ALIENS_DATA {
            get {
                return ResourceManager.GetString("STR_DB_CONTAINS_ALIENS_DATA", resourceCulture);
            }
        }
        
        internal static string STR_DB_ERR_SETUP_SQL {
            get {
                return ResourceManager.GetString("STR_DB_ERR_SETUP_SQL", resourceCulture);
            }
        }
        
        internal static string STR_DB_INCORRECT_CONFIGURATION {
            get {
                return ResourceManager.GetString("STR_DB_INCORRECT_CONFIGURATION", resourceCulture);
            }
        }
        
        internal static string STR_DB_STEP_1_DOWNLOAD_PROCESS {
            get {
                return ResourceManager.GetString("STR_DB_STEP_1_DOWNLOAD_PROCESS", resourceCulture);
            }
        }
        
        internal static string STR_DB_STEP_2_SETUP_PROCESS {
            get {
                return ResourceManager.GetString("STR_DB_STEP_2_SETUP_PROCESS", resourceCulture);
            }
        }
        
        internal static string STR_DB_STEP_3_DOWNLOAD_SETUP_SUCCESS {
            get {
                return ResourceManager.GetString("STR_DB_STEP_3_DOWNLOAD_SETUP_SUCCESS", resourceCulture);
            }
        }
        
        internal static string STR_DB_USE_ANOTHER_PRODUCT {
            get {
                return ResourceManager.GetString("STR_DB_USE_ANOTHER_PRODUCT", resourceCulture);
            }
        }
        
        internal static string STR_DBVERSION_WRONG {
            get {
                return ResourceManager.GetString("STR_DBVERSION_WRONG", resourceCulture);
            }
        }
        
        internal static string STR_ERROR_WORD {
            get {
                return ResourceManager.GetString("STR_ERROR_WORD", resourceCulture);
            }
        }
        
        internal static string STR_FINISH_EXIST_TEXT {
            get {
                return ResourceManager.GetString("STR_FINISH_EXIST_TEXT", resourceCulture);
            }
        }
        
        internal static string STR_FINISH_EXIST_TEXT_FULL {
            get {
                return ResourceManager.GetString("STR_FINISH_EXIST_TEXT_FULL", resourceCulture);
            }
        }
        
        internal static string STR_FINISH_EXIST_TEXT_FULL_WITHOUT_DATABASE {
            get {
                return ResourceManager.GetString("STR_FINISH_EXIST_TEXT_FULL_WITHOUT_DATABASE", resourceCulture);
            }
        }
        
        internal static string STR_FINISH_EXIST_TEXT_WITHOUT_DATABASE {
            get {
                return ResourceManager.GetString("STR_FINISH_EXIST_TEXT_WITHOUT_DATABASE", resourceCulture);
            }
        }
        
        internal static string STR_FREE_VER_MORE_REPORTS {
            get {
                return ResourceManager.GetString("STR_FREE_VER_MORE_REPORTS", resourceCulture);
            }
        }
        
        internal static string STR_FULL_VER_MORE_REPORTS {
            get {
                return ResourceManager.GetString("STR_FULL_VER_MORE_REPORTS", resourceCulture);
            }
        }
        
        internal static string STR_FULL_VER_NEED_MORE_REPORTS {
            get {
                return ResourceManager.GetString("STR_FULL_VER_NEED_MORE_REPORTS", resourceCulture);
            }
        }
        
        internal static string STR_IIS_RESTART_ON_X32_MESSAGE {
            get {
                return ResourceManager.GetString("STR_IIS_RESTART_ON_X32_MESSAGE", resourceCulture);
            }
        }
        
        internal static string STR_LABEL_IIS_ASPNET_NOT_FOUND {
            get {
                return ResourceManager.GetString("STR_LABEL_IIS_ASPNET_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string STR_LABEL_IIS_INSTALL_W2K8 {
            get {
                return ResourceManager.GetString("STR_LABEL_IIS_INSTALL_W2K8", resourceCulture);
            }
        }
        
        internal static string STR_LABEL_IIS_NOT_FOUND_IIS {
            get {
                return ResourceManager.GetString("STR_LABEL_IIS_NOT_FOUND_IIS", resourceCulture);
            }
        }
        
        internal static string STR_LABEL_IIS_SQL_ALLREADY_INSTALL {
            get {
                return ResourceManager.GetString("STR_LABEL_IIS_SQL_ALLREADY_INSTALL", resourceCulture);
            }
        }
        
        internal static string STR_LABEL_SQL_SNC_INSTALL {
            get {
                return ResourceManager.GetString("STR_LABEL_SQL_SNC_INSTALL", resourceCulture);
            }
        }
        
        internal static string STR_LABEL_SQL_SNCSF_INSTALL {
            get {
                return ResourceManager.GetString("STR_LABEL_SQL_SNCSF_INSTALL", resourceCulture);
            }
        }
        
        internal static string STR_LINK_LABEL_SERVER_2008 {
            get {
                return ResourceManager.GetString("STR_LINK_LABEL_SERVER_2008", resourceCulture);
            }
        }
        
        internal static string STR_LINK_LABEL_VISTA {
            get {
                return ResourceManager.GetString("STR_LINK_LABEL_VISTA", resourceCulture);
            }
        }
        
        internal static string STR_LOAD_SQL_LINK_ACTION {
            get {
                return ResourceManager.GetString("STR_LOAD_SQL_LINK_ACTION", resourceCulture);
            }
        }
        
        internal static string STR_NOTSPEC_DB {
            get {
                return ResourceManager.GetString("STR_NOTSPEC_DB", resourceCulture);
            }
        }
        
        internal static string STR_NOTSPEC_PWD {
            get {
                return ResourceManager.GetString("STR_NOTSPEC_PWD", resourceCulture);
            }
        }
        
        internal static string STR_NOTSPEC_SERVER {
            get {
                return ResourceManager.GetString("STR_NOTSPEC_SERVER", resourceCulture);
            }
        }
        
        internal static string STR_NOTSPEC_USER {
            get {
                return ResourceManager.GetString("STR_NOTSPEC_USER", resourceCulture);
            }
        }
        
        internal static string STR_PROGRAM_SETUP_YET {
            get {
                return ResourceManager.GetString("STR_PROGRAM_SETUP_YET", resourceCulture);
            }
        }
        
        internal static string STR_PROXY_CREDENTIALS_MESSAGE_FOR_DB_WIZARD {
            get {
                return ResourceManager.GetString("STR_PROXY_CREDENTIALS_MESSAGE_FOR_DB_WIZARD", resourceCulture);
            }
        }
        
        internal static string STR_SQL_CANNOT_CREATE_TEMP_DIRECTORY {
            get {
                return ResourceManager.GetString("STR_SQL_CANNOT_CREATE_TEMP_DIRECTORY", resourceCulture);
            }
        }
        
        internal static string STR_SQL_COMMAND_PARAMS_SETUP {
            get {
                return ResourceManager.GetString("STR_SQL_COMMAND_PARAMS_SETUP", resourceCulture);
            }
        }
        
        internal static string STR_SQL_FALSE_DOWNLOAD_CONNECTION {
            get {
                return ResourceManager.GetString("STR_SQL_FALSE_DOWNLOAD_CONNECTION", resourceCulture);
            }
        }
        
        internal static string STR_SQL_USER_FILE_SETUP_MESSAGE {
            get {
                return ResourceManager.GetString("STR_SQL_USER_FILE_SETUP_MESSAGE", resourceCulture);
            }
        }
        
        internal static string STR_STEP_END_INSTALL_IIS_COMPONENTS_W2K8 {
            get {
                return ResourceManager.GetString("STR_STEP_END_INSTALL_IIS_COMPONENTS_W2K8", resourceCulture);
            }
        }
        
        internal static string STR_STEP_INSTALL_IIS_COMPONENTS {
            get {
                return ResourceManager.GetString("STR_STEP_INSTALL_IIS_COMPONENTS", resourceCulture);
            }
        }
        
        internal static string STR_STEP_LABEL_TEXT {
            get {
                return ResourceManager.GetString("STR_STEP_LABEL_TEXT", resourceCulture);
            }
        }
        
        internal static string STR_WARNING_WORD {
            get {
                return ResourceManager.GetString("STR_WARNING_WORD", resourceCulture);
            }
        }
        
        internal static string STR_WRN_CANNOT_FIND_REPORTS_FOLDER {
            get {
                return ResourceManager.GetString("STR_WRN_CANNOT_FIND_REPORTS_FOLDER", resourceCulture);
            }
        }
        
        internal static string STR_WRN_NOT_DAYS_TO_STORE_IN_DATABASE {
            get {
                return ResourceManager.GetString("STR_WRN_NOT_DAYS_TO_STORE_IN_DATABASE", resourceCulture);
            }
        }
        
        internal static string STR_WRN_NOT_DAYS_TO_STORE_IN_DATABASE_INCORRECT {
            get {
                return ResourceManager.GetString("STR_WRN_NOT_DAYS_TO_STORE_IN_DATABASE_INCORRECT", resourceCulture);
            }
        }
        
        internal static string test {
            get {
                return ResourceManager.GetString("test", resourceCulture);
            }
        }
        
        internal static string ViewInstructions {
            get {
                return ResourceManager.GetString("ViewInstructions", resourceCulture);
            }
        }
    }
}
