/*
 * A wizard page hosting a file server control, usable from either the new or the edit computer
 * wizard. For a new entry, the constructor picks the source type from the wizard's current
 * platform ID. For an edit, it reuses the wizard's existing source. On Next, the validated source
 * is written back to whichever wizard built the page.
 */
using System.ComponentModel;
using System.Drawing;
using EllaVan.ChangeReporterConfigurator;
using EllaVanLib.WizardFramework;
using sessioninterfaces.ComputerCollectionTypes;
using sessioninterfaces.DiscoveryControls;

namespace EllaVan.ComputerCollectionCRProviderType.Wizard
{
	public class WindowsFileServerWizardPage : WizardPage
	{
		private IContainer components;
		private FileServerUserControl netAppFilerList;
		private NewComputerWizard wizard;
		/// <summary>
		/// Only one of wizard and wizard2 is non-null, depending on which constructor ran.
		/// </summary>
		private EditComputerWizard wizard2;

		public WindowsFileServerWizardPage(NewComputerWizard wizard) : base(wizard)
		{
			this.wizard = wizard;
			InitializeComponent();
			WindowsFileServerSource source;
			// A null platform falls back to the Windows source. ID 7 uses NetApp, ID 8 uses
			// Celerra, and every other ID (including 10) uses Windows.
			if (wizard.Platform == null)
			{
				source = new WindowsFileServerSource();
			}
			else
			{
				switch (wizard.Platform.ID)
				{
					case 7:
						source = new NetAppFileServerSource();
						break;
					case 8:
						source = new CelerraFileServerSource();
						break;
					default:
						source = new WindowsFileServerSource();
						break;
				}
			}
			netAppFilerList.Initialize(source);
		}

		public WindowsFileServerWizardPage(EditComputerWizard wizard) : base(wizard)
		{
			this.wizard2 = wizard;
			InitializeComponent();
			// The edit wizard's Source must be a WindowsFileServerSource or a subtype, otherwise
			// this cast throws.
			netAppFilerList.Initialize((WindowsFileServerSource)wizard.Source);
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
			this.netAppFilerList = new sessioninterfaces.DiscoveryControls.FileServerUserControl();
			this.SuspendLayout();
			// 
			// netAppFilerList
			// 
			this.netAppFilerList.BackColor = System.Drawing.SystemColors.Control;
			this.netAppFilerList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.netAppFilerList.ErrorMessageCaption = "EllaVan Change Reporter Can not add data collection!";
			this.netAppFilerList.Location = new System.Drawing.Point(0, 0);
			this.netAppFilerList.Name = "netAppFilerList";
			this.netAppFilerList.Size = new System.Drawing.Size(432, 298);
			this.netAppFilerList.TabIndex = 58;
			// 
			// WindowsFileServerWizardPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.netAppFilerList);
			this.Name = "WindowsFileServerWizardPage";
			this.Size = new System.Drawing.Size(432, 298);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Validation runs first. The allowed-to-add check then uses the disallowed list and
		/// platform of whichever wizard is set, and a false result keeps the user on this page.
		/// </summary>
		public override bool OnNext()
		{
			if (netAppFilerList.ValidateSource())
			{
				if (wizard != null && 
                    NewComputerWizard.IsAllowedToAdd(wizard.DisallowedSharedObjects, new DiscoverySharedObject(wizard.Platform, netAppFilerList.Source)))
				{
					wizard.Source = netAppFilerList.Source;
					return true;
				}
				if (wizard2 != null &&
                     NewComputerWizard.IsAllowedToAdd(wizard2.DisallowedSharedObjects, new DiscoverySharedObject(wizard2.Platform, netAppFilerList.Source)))
				{
					wizard2.Source = netAppFilerList.Source;
					return true;
				}
				return false;
			}
			else
				return false;
		}
	}
}
