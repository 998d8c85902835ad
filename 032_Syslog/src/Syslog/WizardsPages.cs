/*
 * Wizard page that hosts a RulesViewControl and writes its rule grid back into the shared wizard
 * data. Activation enables both navigation buttons, refills the grid and restores the junk-folder
 * checkbox from WriteUnknownMessages. Leaving in either direction rebuilds RulesInfo from the
 * rows' tags and sets AlreadyChangedRules.
 */
using EllaVan.ChangeReporterConfigurator;
using EllaVan.Syslog.SnapIn.Forms;
using EllaVanLib.WizardFramework;
using EllaVanLib;
using SyslogLib;
using SyslogLib.Rules;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EllaVan.ChangeReporterSnapIn
{
	public class ChooseRulesWizardPage : WizardPage
	{
		private IContainer components;

		private RulesViewControl rulesViewControl;

		private SyslogLib.WizardSharedData sharedData;

		private Options options;

		public ChooseRulesWizardPage(WizardSheet wizard, Options options, SyslogLib.WizardSharedData sharedData)
			: base(wizard)
		{
			base.Headline = StringResolver.Lookup(-1384264247);
			this.sharedData = sharedData;
			this.options = options;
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
			rulesViewControl = new RulesViewControl(options, sharedData);
			base.SuspendLayout();
			rulesViewControl.Location = new Point(0, 0);
			rulesViewControl.Name = StringResolver.Lookup(-1384264195);
			rulesViewControl.Size = new Size(520, 354);
			rulesViewControl.TabIndex = 0;
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.Controls.Add(rulesViewControl);
			base.Name = StringResolver.Lookup(-1384264235);
			base.Size = new Size(520, 354);
			base.ResumeLayout(performLayout: false);
		}

		public override bool OnNext()
		{
			SaveRules();
			return true;
		}

		public override bool OnPrevious()
		{
			SaveRules();
			return true;
		}

		public override void OnActivated()
		{
			base.Wizard.EnableButton(NavButtonType.Next, enable: true);
			base.Wizard.EnableButton(NavButtonType.Previous, enable: true);
			rulesViewControl.FillGridView();
			rulesViewControl.cbJunkFolder.Checked = sharedData.WriteUnknownMessages;
		}

		private void SaveRules()
		{
			// Clearing first keeps RulesInfo in grid row order without copies left from earlier
			// visits.
			sharedData.RulesInfo.Clear();
			foreach (DataGridViewRow row in rulesViewControl.dataGridView.Rows)
			{
				sharedData.RulesInfo.Add((RuleInfo)row.Tag);
			}
			sharedData.AlreadyChangedRules = true;
		}
	}
}
