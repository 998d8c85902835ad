/*
 * A wizard page that shows the configured SQL Server, SRS report server and report manager, and on
 * Next either checks and applies SQL reporting for the managed object's provider references or
 * turns reporting off for all of them. OnNext routes the save through a run-once invocation
 * object, and _SaveSQLSettings branches on the checkbox. The checkbox and the SQLSettingsCorrect
 * flag, which the save updates, then decide through WizardFlow whether an additional settings page
 * is added.
 */
using System;
using EllaVan.ChangeReporterConfigurator;
using EllaVanLib.WizardFramework;
using sessioninterfaces;
using System.IO;
using System.Collections.Generic;
using EllaVan.CommonHelper;
using EllaVan.ProviderInteropController;
using System.Windows.Forms;

namespace EllaVan.ChangeReporterSnapIn
{
	/// <summary>
	/// Summary description for ConfiguredSQLSettings.
	/// </summary>
	public class ConfiguredSQLSettingsWizardPage : WizardPage
	{
		private System.ComponentModel.IContainer components = null; // required by designer
		private WizardSharedData _WizardSharedData;
		private ChangeReporterConfigurator.ChangeReporterConfigurator _ChangeReporterConfigurator;
		/// <summary>
		/// Seeded with the checkbox state at the start of each save and lowered when a connection
		/// or save fails; with the checkbox, it decides whether the additional settings page is
		/// shown.
		/// </summary>
		private bool SQLSettingsCorrect=false;
		private System.Windows.Forms.CheckBox checkboxEnableSqlReporting;
		private System.Windows.Forms.Panel panelSQLReportingSettings;
		private System.Windows.Forms.Label labelRS;
		private System.Windows.Forms.Label labelSQLServer;
		private System.Windows.Forms.Label labelRM;
		private System.Windows.Forms.Label labelSQL;
		private System.Windows.Forms.Label labelRS1;
		private System.Windows.Forms.Label labelRSQLServer1;
		private System.Windows.Forms.Label labelSRSReportManager1;
		private FuncRunOnceInvocation _FuncSaveSQLSettingsInvocation = new FuncRunOnceInvocation();

		public ConfiguredSQLSettingsWizardPage(WizardSheet wizard, ChangeReporterConfigurator.ChangeReporterConfigurator changeReporterConfigurator, WizardSharedData wizardSharedData)
			: base(wizard)
		{
			this._WizardSharedData = wizardSharedData;
			this._ChangeReporterConfigurator = changeReporterConfigurator;
			base.Headline = UiResources.GetText157();
			InitializeComponent();
		}


		#region IWizardPage Members

		/// <summary>
		/// Settings are re-read on every activation, so the labels follow whatever the configurator
		/// holds at that moment.
		/// </summary>
		public override void OnActivated()
		{
			SQLReportingSettings sqlReportingSettings = GetSQLReportingSettings();
			labelRS1.Text = sqlReportingSettings.SQLServer;
			labelRSQLServer1.Text = sqlReportingSettings.SRSReportServer;
			labelSRSReportManager1.Text = sqlReportingSettings.SRSReportManager;
		}

		private SQLReportingSettings GetSQLReportingSettings()
		{
			return _ChangeReporterConfigurator.Configuration.Settings.SQLReportingSettings;
		}

		public override bool OnNext()
		{
			bool bSQLSettingsSaved = false;
			// bSQLSettingsSaved stays false, and is returned as false, if the invocation object
			// does not run the lambda.
			_FuncSaveSQLSettingsInvocation.Run(() => bSQLSettingsSaved = _SaveSQLSettings());

			return bSQLSettingsSaved;
		}

		private bool _SaveSQLSettings()
		{
			bool success = true;
			SQLSettingsCorrect = checkboxEnableSqlReporting.Checked;

			if (this.checkboxEnableSqlReporting.Checked == true)
			{
				success = this.SaveSQLSettings();
			}
			else
			{
				
				// With reporting unchecked, every provider reference is disabled and its stored
				// settings are deleted under the key "ProviderName-ManagedObjectName", for example
				// "Prov-Obj".
				foreach (ProviderReference providerReference in _WizardSharedData.ManagedObject.ProviderReferences)
				{
					providerReference.SQLReportingSettings.SQLReportingEnabled = false;
					EllaVanLib.DB_Utils.DeleteSQLSettings("Settings",providerReference.ProviderName + "-" + providerReference.ManagedObjectName);

				}
			}

			// Only true when the box is checked and SaveSQLSettings left SQLSettingsCorrect true.
			// The page flow is updated even when the save reported failure.
			bool showWizardPage = (checkboxEnableSqlReporting.Checked && SQLSettingsCorrect);
			ShowAdditionalWizardPage(showWizardPage);
			return success;
		}

		private void ShowAdditionalWizardPage(bool showWizardPage)
		{
			WizardFlow.AddAdditionalSettingsPage(Wizard, _ChangeReporterConfigurator, _WizardSharedData, showWizardPage);
		}

		/// <summary>
		/// Public entry that connects, checks provider databases and applies default settings. A
		/// false result means the user declined or an error occurred.
		/// </summary>
		public bool SaveSQLSettings()
		{
			EllaVan.ChangeReporterConfigurator.SQLReportingSettings sqlReportingSettings = default(EllaVan.ChangeReporterConfigurator.SQLReportingSettings);

			if(checkboxEnableSqlReporting.Checked == false)
				return true;

			bool resultOk = true;
			try
			{
				sqlReportingSettings = GetSQLReportingSettings();
				// A failure connecting to SQL Server falls to the outer catch. A failure reaching
				// the report server is handled just below.
				SQLServerConnector.AsyncConnectSQLServer(sqlReportingSettings, this);
				try
				{
					SRSReportServerConnector.AsyncConnectSRSReportServer(sqlReportingSettings, this);
				}
				catch (Exception ex)
				{
					SQLSettingsCorrect = false;
					string msg = String.Format(UiResources.GetText159() ,ex.Message);
					System.Windows.Forms.DialogResult result = MessageBox.Show(this,msg,UiResources.GetText084(),System.Windows.Forms.MessageBoxButtons.OKCancel,MessageBoxIcon.Exclamation);
					// Choosing OK returns true but skips the database check and provider updates,
					// and SQLSettingsCorrect stays false, so the additional page is hidden.
					return result == System.Windows.Forms.DialogResult.OK;

				}
				// Candidates are providers that the filter includes and whose settings the user
				// has not filled in. Only these receive default settings later.
				List<ProviderReference> listwithoutProviderDBName = new List<ProviderReference>();
				foreach (ProviderReference providerReference in _WizardSharedData.ManagedObject.ProviderReferences)
				{
					if (ProviderFilter.IncludesInDBName(providerReference) && !providerReference.IsFilledByUser)
						listwithoutProviderDBName.Add(providerReference);
				}

				bool resultDB = true;
				if (listwithoutProviderDBName.Count > 0)
				{
					string msg=String.Empty;
					string title = String.Empty;
					foreach (ProviderReference reference in listwithoutProviderDBName)
					{
						string dbName = ProviderDatabaseController.GetDefaultDatabaseName(reference.ProviderLicInfo.ProductCode);
						// Checks for the product's default database on the configured server,
						// using integrated security or the stored user and password.
						if (!ProviderDatabaseController.DatabaseExists(sqlReportingSettings.SQLServer, dbName, sqlReportingSettings.IsIntegratedSecurityEnabled, sqlReportingSettings.User, sqlReportingSettings.Password))
						{
							// The branch depends on the number of candidates, not on how many
							// databases are missing. With 3 candidates and 2 missing databases,
							// two formatted lines are appended under the plural title. With a
							// single candidate, its display name alone fills the singular title.
							if (listwithoutProviderDBName.Count > 1)
							{
								title = UiResources.GetText101();
								msg += String.Format(ResourceStrings.LookupString(2076751894), reference.ProviderDisplayName, Environment.NewLine);
							}
							else
							{
								msg = listwithoutProviderDBName[0].ProviderDisplayName;
								title = UiResources.GetText100();
							}
						}
						
					}
					if (!String.IsNullOrEmpty(msg))
					{ 
						// The title acts as a format string that wraps msg. No aborts the save
						// before any provider is changed.
						resultDB = MessageBox.Show(String.Format(title, msg), UiResources.GetText084(),MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes;
					}

				    if (!resultDB)
				    {
				        return false;
				    }
				}


				foreach (ProviderReference providerReference in listwithoutProviderDBName)
				{
					SetProviderReferenceSQLSettings(providerReference);
				}
			}
			catch(Exception ex)
			{
				resultOk = false;
				System.Windows.Forms.MessageBox.Show(ex.Message, UiResources.GetText084(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
			}
			SQLSettingsCorrect = resultOk;
			return resultOk;
		}

		private void SetProviderReferenceSQLSettings(ProviderReference providerReference)
		{
			try
			{
				providerReference.UseDefaultSQLReportingSettings = true;
				// Path.Combine builds the key from product code and managed object name, for
				// example "P1" and "Obj" give "P1\Obj" on Windows.
				string dbName = Path.Combine(providerReference.ProviderLicInfo.ProductCode, _WizardSharedData.ManagedObject.Name);
				EllaVanLib.DB_Utils.SetShowDBConfigureDialog("Settings", dbName, 0);
				providerReference.UpdateSQLReportingSettings();
				// Only reached when the box is checked, so this enables reporting. An exception
				// here is shown for this provider only, and the caller's loop continues.
				providerReference.SQLReportingSettings.SQLReportingEnabled = checkboxEnableSqlReporting.Checked;
			}
			catch (Exception e)
			{
				MessageDisplay.ShowExceptionOnControl(UiResources.GetText027(), e, this);
			}
		}

	
		#endregion IWizardPage Members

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

		#region Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.checkboxEnableSqlReporting = new System.Windows.Forms.CheckBox();
			this.panelSQLReportingSettings = new System.Windows.Forms.Panel();
			this.labelSRSReportManager1 = new System.Windows.Forms.Label();
			this.labelRSQLServer1 = new System.Windows.Forms.Label();
			this.labelRS1 = new System.Windows.Forms.Label();
			this.labelSQLServer = new System.Windows.Forms.Label();
			this.labelRM = new System.Windows.Forms.Label();
			this.labelSQL = new System.Windows.Forms.Label();
			this.labelRS = new System.Windows.Forms.Label();
			this.panelSQLReportingSettings.SuspendLayout();
			this.SuspendLayout();
			// 
			// checkboxEnableSqlReporting
			// 
			this.checkboxEnableSqlReporting.AutoSize = true;
			this.checkboxEnableSqlReporting.Checked = true;
			this.checkboxEnableSqlReporting.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkboxEnableSqlReporting.Location = new System.Drawing.Point(24, 18);
			this.checkboxEnableSqlReporting.Name = "checkboxEnableSqlReporting";
			this.checkboxEnableSqlReporting.Size = new System.Drawing.Size(99, 17);
			this.checkboxEnableSqlReporting.TabIndex = 0;
			this.checkboxEnableSqlReporting.Text = "Enable reporting";
			this.checkboxEnableSqlReporting.UseVisualStyleBackColor = true;
			// 
			// panelSQLReportingSettings
			// 
			this.panelSQLReportingSettings.Controls.Add(this.labelSRSReportManager1);
			this.panelSQLReportingSettings.Controls.Add(this.labelRSQLServer1);
			this.panelSQLReportingSettings.Controls.Add(this.labelRS1);
			this.panelSQLReportingSettings.Controls.Add(this.labelSQLServer);
			this.panelSQLReportingSettings.Controls.Add(this.labelRM);
			this.panelSQLReportingSettings.Controls.Add(this.labelSQL);
			this.panelSQLReportingSettings.Controls.Add(this.labelRS);
			this.panelSQLReportingSettings.Location = new System.Drawing.Point(21, 54);
			this.panelSQLReportingSettings.Name = "panelSQLReportingSettings";
			this.panelSQLReportingSettings.Size = new System.Drawing.Size(433, 142);
			this.panelSQLReportingSettings.TabIndex = 1;
			// 
			// labelSRSReportManager1
			// 
			this.labelSRSReportManager1.AutoSize = true;
			this.labelSRSReportManager1.Location = new System.Drawing.Point(181, 79);
			this.labelSRSReportManager1.Name = "labelSRSReportManager1";
			this.labelSRSReportManager1.Size = new System.Drawing.Size(33, 13);
			this.labelSRSReportManager1.TabIndex = 5;
			this.labelSRSReportManager1.Text = "label1";
			// 
			// labelRSQLServer1
			// 
			this.labelRSQLServer1.AutoSize = true;
			this.labelRSQLServer1.Location = new System.Drawing.Point(181, 54);
			this.labelRSQLServer1.Name = "labelRSQLServer1";
			this.labelRSQLServer1.Size = new System.Drawing.Size(33, 13);
			this.labelRSQLServer1.TabIndex = 4;
			this.labelRSQLServer1.Text = "label1";
			// 
			// labelRS1
			// 
			this.labelRS1.AutoSize = true;
			this.labelRS1.Location = new System.Drawing.Point(181, 27);
			this.labelRS1.Name = "labelRS1";
			this.labelRS1.Size = new System.Drawing.Size(33, 13);
			this.labelRS1.TabIndex = 3;
			this.labelRS1.Text = "label1";
			// 
			// labelSQLServer
			// 
			this.labelSQLServer.AutoSize = true;
			this.labelSQLServer.Location = new System.Drawing.Point(16, 79);
			this.labelSQLServer.Name = "labelSQLServer";
			this.labelSQLServer.Size = new System.Drawing.Size(112, 13);
			this.labelSQLServer.TabIndex = 2;
			this.labelSQLServer.Text = "SRS Report Manager:";
			// 
			// labelRM
			// 
			this.labelRM.AutoSize = true;
			this.labelRM.Location = new System.Drawing.Point(16, 54);
			this.labelRM.Name = "labelRM";
			this.labelRM.Size = new System.Drawing.Size(101, 13);
			this.labelRM.TabIndex = 1;
			this.labelRM.Text = "SRS Report Server:";
			// 
			// labelSQL
			// 
			this.labelSQL.AutoSize = true;
			this.labelSQL.Location = new System.Drawing.Point(16, 27);
			this.labelSQL.Name = "labelSQL";
			this.labelSQL.Size = new System.Drawing.Size(65, 13);
			this.labelSQL.TabIndex = 0;
			this.labelSQL.Text = "SQL Server:";
			// 
			// labelRS
			// 
			this.labelRS.AutoSize = true;
			this.labelRS.Location = new System.Drawing.Point(-3, 0);
			this.labelRS.Name = "labelRS";
			this.labelRS.Size = new System.Drawing.Size(297, 13);
			this.labelRS.TabIndex = 6;
			this.labelRS.Text = "Specify SQL Server name where data will be stored:";
			// 
			// ConfiguredSQLSettingsWizardPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panelSQLReportingSettings);
			this.Controls.Add(this.checkboxEnableSqlReporting);
			this.Name = "ConfiguredSQLSettingsWizardPage";
			this.Size = new System.Drawing.Size(500, 362);
			this.panelSQLReportingSettings.ResumeLayout(false);
			this.panelSQLReportingSettings.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
