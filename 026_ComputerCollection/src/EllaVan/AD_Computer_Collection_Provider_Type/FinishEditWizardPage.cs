/*
 * Final page of the edit wizard. On activation it writes a read-only summary of the owning
 * EditComputerWizard's platform and source. On Finish it leaves the wizard's SharedObjects holding
 * the result: in import mode the list filled earlier is kept, and otherwise it is replaced by one
 * object built from Platform and Source.
 */
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using EllaVanLib;
using EllaVanLib.WizardFramework;
using System.IO;
using sessioninterfaces.ComputerCollectionTypes;

namespace EllaVan.ComputerCollectionCRProviderType.Wizard
{
	public class FinishEditWizardPage : WizardPage
	{
	
		private IContainer components;
		private Label noteLabel;
		private TextBox summaryTextBox;
		private Label summaryHeaderLabel;
		private EditComputerWizard ownerWizard;
		
		public FinishEditWizardPage(EditComputerWizard wizard)
			: base(wizard)
		{
		
			ownerWizard = wizard;
			base.Headline = ResStrings.BO;
			InitializeComponent();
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
			noteLabel = new Label();
			summaryTextBox = new TextBox();
			summaryHeaderLabel = new Label();
			SuspendLayout();
			noteLabel.AutoSize = true;
			noteLabel.Location = new Point(-3, 353);
			noteLabel.Name = "MWA";
			noteLabel.Size = new Size(161, 13);
			noteLabel.TabIndex = 11;
			noteLabel.Text = ResStrings.HK;
			summaryTextBox.Location = new Point(0, 17);
			summaryTextBox.Multiline = true;
			summaryTextBox.Name = "QU";
			summaryTextBox.ReadOnly = true;
			summaryTextBox.Size = new Size(432, 325);
			summaryTextBox.TabIndex = 13;
			summaryTextBox.Text = "*FinishWizardText*";
			summaryHeaderLabel.AutoSize = true;
			summaryHeaderLabel.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, ((byte)204));
			summaryHeaderLabel.Location = new Point(0, 0);
			summaryHeaderLabel.Name = "QV";
			summaryHeaderLabel.Size = new Size(177, 13);
			summaryHeaderLabel.TabIndex = 12;
			summaryHeaderLabel.Text = ResStrings.DZ;
			AutoScaleDimensions = new SizeF(6f, 13f);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(noteLabel);
			Controls.Add(summaryTextBox);
			Controls.Add(summaryHeaderLabel);
			Name = "QW";
			Size = new Size(435, 372);
			ResumeLayout(false);
			PerformLayout();
		}
		
		public override void OnActivated()
		{
			StringBuilder buf = new StringBuilder();
			buf.AppendLine(ResStrings.CL);
			buf.Append("\t");
			buf.AppendLine(ownerWizard.Platform.Name);
			buf.AppendLine();
			buf.AppendLine(ownerWizard.ImportMode ? ResStrings.CD : ResStrings.CQ);
			if (ownerWizard.ImportMode)
			{
				// FileInfo.Length is in bytes, so an 800-byte file lists each SharedObjects entry,
				// while a 2000-byte or missing file shows only its path.
				if (File.Exists(ownerWizard.ImportFile) && (new FileInfo(ownerWizard.ImportFile)).Length < 1024)
				{
					foreach (DiscoverySharedObject dso in ownerWizard.SharedObjects)
					{
						buf.AppendLine("\t" + dso.Source.ToString());
					}
				}
				else
				{
					buf.AppendLine("\t" + ownerWizard.ImportFile);
				}
			}
			else
			{
				// NetApp sources add an extra line of detail after the general description.
				buf.AppendLine("\t" + ownerWizard.Source.ToStringEx());
				NetAppFileServerSource netapp = ownerWizard.Source as NetAppFileServerSource;
				if (netapp != null)
				{
					buf.AppendLine(netapp.NetAppInfoToString());
				}
			}
			buf.AppendLine();
			summaryTextBox.Text = buf.ToString();
			Wizard.FocusButton(NavButtonType.Finish);
			base.OnActivated();
		}
		
		public override bool OnFinish()
		{
			if (!ownerWizard.ImportMode)
			{
				// Clearing first makes the list hold exactly one object after Finish.
				ownerWizard.SharedObjects.Clear();
				ownerWizard.SharedObjects.Add(new DiscoverySharedObject(ownerWizard.Platform, ownerWizard.Source));
			}
			return base.OnFinish();
		}
	}
}
