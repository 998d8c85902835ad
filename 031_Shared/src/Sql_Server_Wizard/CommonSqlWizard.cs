/*
 * Sets up a wizard form for SQL Server configuration. The constructor first creates the result
 * object and picks a logic worker that matches the allowed SQL Server version. It then builds the
 * form and adds a single instance-selection page. That page receives the wizard itself, through
 * which it can reach the config, the result and the worker.
 */
using EllaVan.SqlWizard.WizardFramework;
using EllaVanLib.WizardFramework;
using EllaVan.SqlWizard.WizardFramework.Interfaces;
using EllaVan.SqlWizard.SharedData.Database.SqlServerManagement;
using EllaVan.SqlWizard.SharedData.Common;
using EllaVan.SqlWizard.CommonWizard.Pages;
using EllaVan.SqlWizard.SharedData.Database;
using System.ComponentModel;

namespace EllaVan.SqlWizard.CommonWizard
{
	public class CommonSqlWizard : WizardSheet
	{

		private IContainer components = null;
		SqlWizardResult _wizardResult;
		ISqlWizardControlLogic _logicWorker;
		SqlWizardConfig _wizardConfig = null;


		public CommonSqlWizard(System.Windows.Forms.IWin32Window owner, string registryPath)
		{
			// IsCommonWizard is set to true, and RegistryPathToWrite is stored for later readers
			// of WizardConfig.
			_wizardConfig = new SqlWizardConfig { RegistryPathToWrite = registryPath, IsCommonWizard = true };

			CreateWorkerByVersion();

			InitializeWizard(owner);
		}

		/// <summary>
		/// The allowed SQL Server version and the Windows version are both written into the result.
		/// The worker is created only for SqlServer2012 or SqlServer2008R2; for any other version
		/// LogicWorker stays null. Each worker is told whether the operating system is 64-bit.
		/// </summary>
		private void CreateWorkerByVersion()
		{
			_wizardResult = new SqlWizardResult();

			_wizardResult.SqlServerVersion = RequirementsChecker.GetAllowedSqlServerVersion(out _wizardResult.WindowsVersion);

			// ConfiguringPage.ClearPage is called before a worker is chosen.
			ConfiguringPage.ClearPage();

			switch (_wizardResult.SqlServerVersion)
			{
				case SqlVersion.SqlServer2012:
					Sql2012 worker2012 = new Sql2012();
					worker2012.Is64 = OSBits.Is64BitOperatingSystem();
					_logicWorker = worker2012;
					break;
				case SqlVersion.SqlServer2008R2:
					Sql2008R2 worker2008R2 = new Sql2008R2();
					worker2008R2.Is64 = OSBits.Is64BitOperatingSystem();
					_logicWorker = worker2008R2;
					break;
			}
		}

		private void InitializeWizard(System.Windows.Forms.IWin32Window owner)
		{
			InitializeComponent();

			AddPages();

			HeaderBanner = false;
			PagePadding = new System.Windows.Forms.Padding(0, 0, 0, 0);
			this.Size = new System.Drawing.Size(505, 450);
			FitToPages = false;
			Title = WizardStrings.GetTitle();

			// If the owner is a Form, it becomes this wizard's Owner. Any other window handle, or
			// null, makes the wizard open centered on the screen.
			System.Windows.Forms.Form ownerForm = owner as System.Windows.Forms.Form;
			if (ownerForm != null)
				this.Owner = ownerForm;
			else
				StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
		}

		private void AddPages()
		{
			AddPage(new SelectSQLServerInstancePage(this));
		}


		public SqlWizardConfig WizardConfig
		{
			get { return _wizardConfig; }
		}

		public SqlWizardResult WizardResult
		{
			get { return _wizardResult; }
		}

		public ISqlWizardControlLogic LogicWorker
		{
			get { return _logicWorker; }
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Text = "Form1";
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
