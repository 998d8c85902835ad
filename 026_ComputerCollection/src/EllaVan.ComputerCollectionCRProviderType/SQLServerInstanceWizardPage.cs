/*
 * A wizard page that lets the user give one SQL Server instance by name, or a file of instances,
 * and writes the choice into the shared NewComputerWizard state. Two radio buttons decide which of
 * the two input controls is enabled. On Next, the single-instance branch stores the validated
 * source. The file branch either stores the file itself as the source or, when import is checked,
 * turns each file entry into a DiscoverySharedObject added straight to the wizard's list.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ComputerCollectionCRProviderType.Properties;
using EllaVanLib.WizardFramework;
using sessioninterfaces.ComputerCollectionTypes;
using sessioninterfaces.DiscoveryControls;

namespace EllaVan.ComputerCollectionCRProviderType.Wizard
{
	public class SQLServerInstanceWizardPage : WizardPage
	{
		private IContainer components;
		private FileUserControl importFileView;
		private RadioButton rbImport;
		private RadioButton rbSelected;
		private Label lblStepDescription;
		private NameUserControl instanceList;
		private NewComputerWizard wizard;

		public SQLServerInstanceWizardPage(NewComputerWizard wizard) : base(wizard)
		{
			this.wizard = wizard;
			InitializeComponent();
			instanceList.Initialize(new SQLInstanceSource());
			importFileView.Initialize(new FilePathSource());
			// Run once with null arguments so the enabled state of both controls matches
			// rbSelected, which is checked by default.
			OnLocalEnvironmenSourceTypeSwitched(null, null);
		}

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

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SQLServerInstanceWizardPage));
			this.importFileView = new sessioninterfaces.DiscoveryControls.FileUserControl();
			this.rbImport = new System.Windows.Forms.RadioButton();
			this.rbSelected = new System.Windows.Forms.RadioButton();
			this.lblStepDescription = new System.Windows.Forms.Label();
			this.instanceList = new sessioninterfaces.DiscoveryControls.NameUserControl();
			this.SuspendLayout();
			// 
			// instanceList
			// 
			this.instanceList.Location = new System.Drawing.Point(35, 83);
			this.instanceList.Name = "instanceList";
			this.instanceList.Size = new System.Drawing.Size(397, 46);
			this.instanceList.TabIndex = 53;
			// 
			// importFileView
			// 
			this.importFileView.IsEditMode = false;
			this.importFileView.Location = new System.Drawing.Point(33, 162);
			this.importFileView.Name = "importFileView";
			this.importFileView.Size = new System.Drawing.Size(400, 75);
			this.importFileView.TabIndex = 2;
			// 
			// rbImport
			// 
			this.rbImport.AutoSize = true;
			this.rbImport.Location = new System.Drawing.Point(4, 141);
			this.rbImport.Name = "rbImport";
			this.rbImport.Size = new System.Drawing.Size(212, 17);
			this.rbImport.TabIndex = 1;
			this.rbImport.TabStop = true;
			this.rbImport.Text = "Define SQL Server instances from file";
			this.rbImport.UseVisualStyleBackColor = true;
			this.rbImport.CheckedChanged += new System.EventHandler(this.OnLocalEnvironmenSourceTypeSwitched);
			// 
			// rbSelected
			// 
			this.rbSelected.AutoSize = true;
			this.rbSelected.Checked = true;
			this.rbSelected.Location = new System.Drawing.Point(4, 60);
			this.rbSelected.Name = "rbSelected";
			this.rbSelected.Size = new System.Drawing.Size(149, 17);
			this.rbSelected.TabIndex = 0;
			this.rbSelected.TabStop = true;
			this.rbSelected.Text = "Define SQL Server instance";
			this.rbSelected.UseVisualStyleBackColor = true;
			this.rbSelected.CheckedChanged += new System.EventHandler(this.OnLocalEnvironmenSourceTypeSwitched);
			// 
			// lblStepDescription
			// 
			this.lblStepDescription.Location = new System.Drawing.Point(1, 5);
			this.lblStepDescription.Name = "lblStepDescription";
			this.lblStepDescription.Size = new System.Drawing.Size(432, 53);
			this.lblStepDescription.TabIndex = 52;
			this.lblStepDescription.Text = resources.GetString("lblStepDescription.Text");
			// 
			// SQLServerInstanceWizardPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.instanceList);
			this.Controls.Add(this.lblStepDescription);
			this.Controls.Add(this.importFileView);
			this.Controls.Add(this.rbImport);
			this.Controls.Add(this.rbSelected);
			this.Name = "SQLServerInstanceWizardPage";
			this.Size = new System.Drawing.Size(435, 372);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		private void OnLocalEnvironmenSourceTypeSwitched(object sender, EventArgs e)
		{
			instanceList.Enabled = rbSelected.Checked;
			importFileView.Enabled = rbImport.Checked;
		}

		/// <summary>
		/// The two branches are tested separately, but radio buttons in one container exclude each
		/// other, so only one runs. A failed check refocuses the offending control and leaves
		/// result false, and the short-circuit then skips base.OnNext.
		/// </summary>
		public override bool OnNext()
		{
			bool result = false;
			if (rbSelected.Checked)
			{
				if (instanceList.ValidateSource() &&
				   NewComputerWizard.IsAllowedToAdd(wizard.DisallowedSharedObjects, new DiscoverySharedObject(wizard.Platform, instanceList.Source)))
				{
					wizard.Source = instanceList.Source;
					wizard.ImportMode = false;
					result = true;
				}
				else
				{
					instanceList.Focus();
				}
			}

			if (rbImport.Checked)
			{
				if(importFileView.ValidateSource())
				{
					wizard.ImportMode = importFileView.ImportChecked;
					wizard.ImportFile = importFileView.FileName;
					if (importFileView.ImportChecked)
					{
						try
						{
							FilePathSource instances = new FilePathSource(importFileView.FileName);
							foreach (string instance in instances.GetItems(false, false))
							{
								var obj = new DiscoverySharedObject(wizard.Platform, new SQLInstanceSource(instance));
								// An object equal to one already disallowed or already listed is
								// skipped, so an entry repeated in the file is added once.
								if (!wizard.DisallowedSharedObjects.Contains(obj) && !wizard.SharedObjects.Contains(obj))
								{
									wizard.SharedObjects.Add(obj);
								}
							}
							result = true;
						}
						catch (Exception ex)
						{
							var errorMessage = string.Format(Resources.str01328, ex.Message);
							MessageBox.Show(errorMessage, Resources.str01329, MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
					}
					else if (NewComputerWizard.IsAllowedToAdd(wizard.DisallowedSharedObjects, new DiscoverySharedObject(wizard.Platform, importFileView.Source)))
					{
						wizard.Source = new FilePathSource(importFileView.FileName);
						result = true;
					}
				}
				else
				{
					importFileView.Focus();
				}
			}
			return result && base.OnNext();
		}
	}
}
