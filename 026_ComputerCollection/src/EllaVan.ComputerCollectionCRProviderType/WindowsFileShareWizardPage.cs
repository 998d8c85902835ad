/*
 * A wizard page that asks for a UNC share path and stores it as the wizard's source. The name
 * control is bound to a WindowsFileShareSource at construction.
 */
using System.ComponentModel;
using System.Drawing;
using EllaVan.ChangeReporterConfigurator;
using EllaVanLib.WizardFramework;
using sessioninterfaces.ComputerCollectionTypes;
using sessioninterfaces.DiscoveryControls;

namespace EllaVan.ComputerCollectionCRProviderType.Wizard
{
	public class WindowsFileShareWizardPage : WizardPage
	{
		private NewComputerWizard wizard;
		private IContainer components;
		private NameUserControl shareDescription;
		private System.Windows.Forms.Label label2;

		public WindowsFileShareWizardPage(NewComputerWizard wizard) : base(wizard)
		{
			this.wizard = wizard;
			InitializeComponent();
			shareDescription.Initialize(new WindowsFileShareSource());
		}

		public override bool OnNext()
		{
			// Short-circuiting means the disallowed-list check only runs on a source the control
			// has already validated. Either failure returns false and keeps the page open.
			if (shareDescription.ValidateSource() &&
                NewComputerWizard.IsAllowedToAdd(wizard.DisallowedSharedObjects, new DiscoverySharedObject(wizard.Platform, shareDescription.Source)))
			{
				wizard.Source = shareDescription.Source;
				return true;
			}
			return false;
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
			this.shareDescription = new sessioninterfaces.DiscoveryControls.NameUserControl();
			this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            
			this.shareDescription.Anchor = (System.Windows.Forms.AnchorStyles)
				((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.shareDescription.ErrorMessageCaption = "EllaVan Change Reporter Can not add data collection!";
			this.shareDescription.Location = new System.Drawing.Point(6, 23);
			this.shareDescription.Name = "lblSharePath";
			this.shareDescription.Size = new System.Drawing.Size(414, 46);
			this.shareDescription.TabIndex = 58;
			this.label2.AutoSize = true;
			this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold))), System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.label2.Location = new System.Drawing.Point(3, 0);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(197, 13);
			this.label2.TabIndex = 59;
			this.label2.Text = "Specify the UNC path to the share:";
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.label2);
			this.Controls.Add(this.shareDescription);
			this.Name = "WindowsFileShareWizardPage";
			this.Size = new System.Drawing.Size(428, 300);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
