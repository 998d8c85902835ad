/*
 * Wizard page where the user names the organizational unit to watch and the account used to reach
 * it. The constructor builds the designer controls, adds a credentials control below them and
 * disables Next. OnActivated fills in a default account, icon, headline and placeholder text,
 * while text edits keep Next enabled only for non-blank input. OnNext requires every
 * slash-separated segment to be non-empty and rejects a name already used anywhere in the
 * configuration tree. It then stores the encoded name and, for a custom account, validates it
 * before copying the credentials onto the managed object.
 */
using System;
using System.Windows.Forms;
using EllaVanLib;
using EllaVanLib.WizardFramework;

namespace EllaVan.OrgUnitCRProviderType
{
	public class SpecifyObjectWizardPage : WizardPage
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.PictureBox managedObjectIcon;
		private System.Windows.Forms.TextBox managedObjectName;
		private System.Windows.Forms.Label managedObjectNameLabel;
		private Button btnBrowse;

		private EllaVan.ChangeReporterConfigurator.ChangeReporterConfigurator changeReporterConfigurator;
		private EllaVan.ChangeReporterConfigurator.ManagedObject managedObject;
		private sessioninterfaces.SpecifyCredentialsWizardUserControl specifyCredentialsUserControl;
		private Label txtManDisplayValue;


		public SpecifyObjectWizardPage( WizardSheet wizard, EllaVan.ChangeReporterConfigurator.ChangeReporterConfigurator changeReporterConfigurator,
			EllaVan.ChangeReporterConfigurator.ManagedObject ManagedObject ) : base( wizard )
		{
			this.changeReporterConfigurator = changeReporterConfigurator;
			this.managedObject = ManagedObject;
			InitializeComponent();

			specifyCredentialsUserControl = new sessioninterfaces.SpecifyCredentialsWizardUserControl();
			specifyCredentialsUserControl.Left = 0;
			// A top of 70 places the credentials control below the name box and the display label
			// at y 46.
			specifyCredentialsUserControl.Top = 70;
			this.Controls.Add( specifyCredentialsUserControl );

			// Next stays disabled until OnActivated or a text change re-evaluates the name box.
			this.Wizard.EnableButton( EllaVanLib.WizardFramework.NavButtonType.Next, false );
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if ( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Designer generated code

		private void InitializeComponent()
		{
			this.managedObjectIcon = new System.Windows.Forms.PictureBox();
			this.managedObjectName = new System.Windows.Forms.TextBox();
			this.managedObjectNameLabel = new System.Windows.Forms.Label();
			this.btnBrowse = new System.Windows.Forms.Button();
			this.txtManDisplayValue = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.managedObjectIcon)).BeginInit();
			this.SuspendLayout(
				);
			// 
			// managedObjectIcon
			// 
			this.managedObjectIcon.Location = new System.Drawing.Point(3, 15);
			this.managedObjectIcon.Name = "managedObjectIcon";
			this.managedObjectIcon.Size = new System.Drawing.Size(32, 32);
			this.managedObjectIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.managedObjectIcon.TabIndex = 12;
			this.managedObjectIcon.TabStop = false;
			this.managedObjectName.Location = new System.Drawing.Point(48, 19);
			this.managedObjectName.Name = "managedObjectName";
			this.managedObjectName.Size = new System.Drawing.Size(364, 20);
			this.managedObjectName.TabIndex = 10;
			this.managedObjectName.TextChanged += new System.EventHandler(this.managedObjectName_TextChanged);
			// 
			// managedObjectNameLabel
			// 
			this.managedObjectNameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.managedObjectNameLabel.Location = new System.Drawing.Point(3, 0);
			this.managedObjectNameLabel.Name = "managedObjectNameLabel";
			this.managedObjectNameLabel.Size = new System.Drawing.Size(494, 16);
			this.managedObjectNameLabel.TabIndex = 11;
			this.managedObjectNameLabel.Text = "Organizational Object";
			this.btnBrowse.Location = new System.Drawing.Point(418, 18);
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.Size = new System.Drawing.Size(75, 23);
			this.btnBrowse.TabIndex = 13;
			this.btnBrowse.Text = "Browse...";
			this.btnBrowse.UseVisualStyleBackColor = true;
			this.btnBrowse.Click += new System.EventHandler(
				(object sender, EventArgs e) =>
				{
					string ouPath = CommonFuncs.SelectOU(this);
					if (!string.IsNullOrEmpty(ouPath))
					{
						managedObjectName.Text = ouPath;
					}
				});
			this.txtManDisplayValue.AutoSize = true;
			this.txtManDisplayValue.Location = new System.Drawing.Point(48, 46);
			this.txtManDisplayValue.Name = "txtManDisplayValue";
			this.txtManDisplayValue.Size = new System.Drawing.Size(134, 13);
			this.txtManDisplayValue.TabIndex = 14;
			this.txtManDisplayValue.Text = "Label2 ";
			// 
			// SpecifyObjectWizardPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Controls.Add(this.txtManDisplayValue);
			this.Controls.Add(this.btnBrowse);
			this.Controls.Add(this.managedObjectIcon);
			this.Controls.Add(this.managedObjectName);
			this.Controls.Add(this.managedObjectNameLabel);
			this.Name = "SpecifyObjectWizardPage";
			((System.ComponentModel.ISupportInitialize)(this.managedObjectIcon)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		public override void OnActivated()
		{
			try
			{
				// Set the default account
				string defaultAccountName = changeReporterConfigurator.Configuration.Settings.ScheduleSettings.AccountName;
				// An empty scheduled-task account in the configuration falls back to the local
				// Administrator.
				if (string.IsNullOrEmpty(defaultAccountName))
					defaultAccountName = ".\\Administrator";

				specifyCredentialsUserControl.DefaultAccountName = defaultAccountName;

				this.Wizard.EnableButton(EllaVanLib.WizardFramework.NavButtonType.Next, !IsTextEmpty());
				UpdateManagedObjectPage();
				UpdateHeadline();

				this.managedObjectName.Focus();
			}
			catch ( Exception exc )
			{
				MessageBox.Show( this, exc.Message, ResourceStrings.GetCaption(), MessageBoxButtons.OK, MessageBoxIcon.Error );
			}
		}

		public override bool OnNext()
		{
			// For example, "dom/OU" splits into two non-empty parts and passes, while "dom/"
			// leaves an empty trailing part and fails, so the domain prefix that UpdateHeadline
			// pre-fills must be extended first.
			string[] parameters = managedObjectName.Text.Split(new char[] { '/' });

			bool valid = true;
			string moDN = managedObjectName.Text;
			foreach (var parameter in parameters)
			{
				valid &= (!string.IsNullOrEmpty(parameter));
			}

			if (!valid)
			{
				MessageBox.Show(ResourceStrings.GetEmptyFieldsMessage(), ResourceStrings.GetCaption(), MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}

			// Compares the raw text with the decoded names of existing objects using exact string
			// equality, so a difference only in case counts as a new name.
			bool duplicateFound = CheckNameDuplicates(moDN, changeReporterConfigurator.Configuration.ConfigurationRoot);
			if (!duplicateFound)
			{
				UpdateObjectName();
			}
			else
			{
				MessageBox.Show(ResourceStrings.GetDuplicateNameMessage(), ResourceStrings.GetCaption(), MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}

			UpdateObjectName();

			bool validatePassed = true;
			if (!specifyCredentialsUserControl.UseDefaultAccount)
			{
				// ValidateCredentials returns true when the entry should be rejected, hence the
				// negation.
				validatePassed = !ValidateCredentials(specifyCredentialsUserControl.UserName, specifyCredentialsUserControl.Password);
			}

			if (validatePassed)
			{
				managedObject.UseDefaultAccount = specifyCredentialsUserControl.UseDefaultAccount;
				if (!managedObject.UseDefaultAccount)
				{
					managedObject.AccountName = specifyCredentialsUserControl.UserName;
					managedObject.AccountPassword = specifyCredentialsUserControl.Password;
				}
			}
			return validatePassed;
		}

		private bool ValidateCredentials(string userName, string userPass)
		{
			userPass = userPass.Trim();
			string[] domAndName = userName.Split(new char[] { '\\' });

			if (domAndName.Length > 2)
			{
				MessageBox.Show(ResourceStrings.GetInvalidAccountMessage(), ResourceStrings.GetCaption(), MessageBoxButtons.OK, MessageBoxIcon.Error);
				return true;
			}

			string errMessage = String.Empty;
			bool credentialsValid;

			if (domAndName.Length == 2)
			{
				credentialsValid = EllaVanLib.Win32SDK.CheckSchedTaskAccount(domAndName[0], domAndName[1], userPass, ref errMessage);
			}
			else
			{
				credentialsValid = EllaVanLib.Win32SDK.CheckSchedTaskAccount(String.Empty, domAndName[0], userPass, ref errMessage);
			}

			if (!credentialsValid)
			{
				// Choosing Yes accepts an account that failed the check, and validation continues.
				DialogResult res = MessageBox.Show(errMessage + " Continue anyway?" + ResourceStrings.GetConfirmSuffix(), ResourceStrings.GetCaption(), MessageBoxButtons.YesNo, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
				if (res == System.Windows.Forms.DialogResult.No)
				{
					return true;
				}
			}

			// An empty user name is refused even if the user chose to continue.
			if (userName.Length == 0)
				return true;
			return false;
		}

		private void UpdateObjectName()
		{
			this.managedObject.Name = sessioninterfaces.Shared_Methods.ConvertNormalToEncodedManObjName(this.managedObjectName.Text);
		}

		private void UpdateHeadline()
		{
			this.Headline = ResourceStrings.GetHeadline();
			string domainName = String.Empty;
			string schemaPath = String.Empty;
			try
			{
				// If the current user's domain cannot be resolved, domainName stays empty and the
				// placeholder is used instead.
				EllaVanLib.AD_Utils.GetDomainParameters(Environment.UserDomainName, ref domainName, ref schemaPath);
			}
			catch
			{
				domainName = String.Empty;
			}

			// Text is filled in only when the box is blank, so input from an earlier visit
			// survives reactivation.
			if (String.IsNullOrEmpty(this.managedObjectName.Text.Trim()) && (!String.IsNullOrEmpty(domainName)))
			{
				this.managedObjectName.Text = domainName + "/";
			}
			else
			{
				if (String.IsNullOrEmpty(this.managedObjectName.Text.Trim()))
				{
					this.managedObjectName.Text = "<domain DN>";
				
				}
			}
		}

		private void UpdateManagedObjectPage()
		{
			// The configured icon is converted to a bitmap because the PictureBox takes an Image.
			managedObjectIcon.Image = (System.Drawing.Image)this.managedObject.ManagedObjectIcon.ToBitmap();
		}

		private bool IsTextEmpty()
		{
			string text = managedObjectName.Text;
			text = text.Trim();
			return text.Length == 0;
		}

		/// <summary>
		/// Searches depth-first, checking a folder's own objects before recursing into its
		/// subfolders, and stops at the first match.
		/// </summary>
		private static bool CheckNameDuplicates(string moName, EllaVan.ChangeReporterConfigurator.Folder curFolder)
		{
			bool searchResult = false;
			foreach (EllaVan.ChangeReporterConfigurator.ManagedObject mo in curFolder.ManagedObjects)
			{
				if (sessioninterfaces.Shared_Methods.ConvertEncodedManObjNameToNormal(mo.Name) == moName)
				{
					searchResult = true;
					break;
				}
			}
			if (searchResult) return searchResult;

			foreach (EllaVan.ChangeReporterConfigurator.Folder curFold in curFolder.Folders)
			{
				searchResult = CheckNameDuplicates(moName, curFold);
				if (searchResult)
					return true;
			}
			return searchResult;
		}

		private void managedObjectName_TextChanged(object sender, EventArgs e)
		{
			this.Wizard.EnableButton(EllaVanLib.WizardFramework.NavButtonType.Next, !IsTextEmpty());
		}
	}
}
