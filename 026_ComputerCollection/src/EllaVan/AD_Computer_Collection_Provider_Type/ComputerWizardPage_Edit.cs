/*
 * Lets the user name computers in one of four ways: a single name, an Active Directory container,
 * an IP range or a comma-delimited file. On Next it validates the chosen input and writes the
 * result into the owning NewComputerWizard. OnSourceTypeChanged enables only the input control
 * that matches the checked radio button. OnNext either sets the wizard's Source and ImportMode, or
 * in file import mode adds one DiscoverySharedObject per file item to SharedObjects for the finish
 * page to read.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EllaVanLib;
using EllaVanLib.WizardFramework;
using EllaVan.ChangeReporterConfigurator;
using System.IO;
using sessioninterfaces.DiscoveryControls;
using sessioninterfaces;
using sessioninterfaces.ComputerCollectionTypes;

namespace EllaVan.ComputerCollectionCRProviderType.Wizard
{
	public class ComputerWizardPage : WizardPage
	{
	
		/// <summary>
		/// OnNext writes Source, ImportMode, ImportFile and SharedObjects on this wizard, and reads
		/// Platform and DisallowedSharedObjects from it.
		/// </summary>
		private NewComputerWizard ownerWizard;
		private IContainer components;
		private RadioButton computerNameRadioButton;
		private RadioButton ipRangeRadioButton;
		private RadioButton adContainerRadioButton;
		private RadioButton fileRadioButton;
		private FileUserControl fileControl;
		private IPRangeUserControl ipRangeControl;
		private ADUserControl adContainerControl;
		private CustomNameUserControl computerNameControl;
		
		public ComputerWizardPage(NewComputerWizard wizard)
			: base(wizard)
		{
			ownerWizard = wizard;
			InitializeComponent();
			// Each control needs Initialize before its Source is read; CustomNameUserControl's
			// Source throws without it.
			computerNameControl.Initialize(new ComputerNameSource());
			adContainerControl.Initialize(new ADContainerSource());
			ipRangeControl.Initialize(new IPRangeSource());
			fileControl.Initialize(new FilePathSource());
			// The computer-name radio is checked in InitializeComponent before its handler is
			// attached, so this call is what disables the other three controls at start.
			OnSourceTypeChanged(null, null);
		}
		
		/// <summary>
		/// One CheckedChanged handler serves all four radios; it ignores its arguments, so it may
		/// be called with nulls.
		/// </summary>
		private void OnSourceTypeChanged(object sender, EventArgs args)
		{
			computerNameControl.Enabled = computerNameRadioButton.Checked;
			ipRangeControl.Enabled = ipRangeRadioButton.Checked;
			fileControl.Enabled = fileRadioButton.Checked;
			adContainerControl.Enabled = adContainerRadioButton.Checked;
		}
		
		public override bool OnNext()
		{
			// Stays false unless the checked branch fully succeeds.
			bool result = false;
			if (computerNameRadioButton.Checked)
			{
				if (computerNameControl.ValidateSource() && NewComputerWizard.IsAllowedToAdd(ownerWizard.DisallowedSharedObjects, new DiscoverySharedObject(ownerWizard.Platform, computerNameControl.Source)))
				{
					ownerWizard.Source = computerNameControl.Source;
					ownerWizard.ImportMode = false;
					result = true;
				}
				else
				{
					// On a failed check, focus returns to the control and the wizard state is left
					// unchanged.
					computerNameControl.Focus();
				}
			}
			if (ipRangeRadioButton.Checked)
			{
				// Checks stop at the first failure, in this order: input format, then range size
				// against the fixed limit, then the disallowed list.
				if (ipRangeControl.ValidateSource() && ipRangeControl.ValidateRangeSize(65792u) && NewComputerWizard.IsAllowedToAdd(ownerWizard.DisallowedSharedObjects, new DiscoverySharedObject(ownerWizard.Platform, ipRangeControl.Source)))
				{
					ownerWizard.Source = ipRangeControl.Source;
					ownerWizard.ImportMode = false;
					result = true;
				}
				else
				{
					ipRangeControl.Focus();
				}
			}
			if (adContainerRadioButton.Checked)
			{
				// Split into steps so that failing either step reaches the single Focus call
				// below.
				bool valid = adContainerControl.ValidateSource();
				if (valid)
				{
					SharedObjectSource source = adContainerControl.Source;
					valid = NewComputerWizard.IsAllowedToAdd(ownerWizard.DisallowedSharedObjects, new DiscoverySharedObject(ownerWizard.Platform, source));
					if (valid)
					{
						ownerWizard.Source = adContainerControl.Source;
						ownerWizard.ImportMode = false;
						result = true;
					}
				}
				if (!valid)
				{
					adContainerControl.Focus();
				}
			}
			if (fileRadioButton.Checked)
			{
				if (fileControl.ValidateSource())
				{
					// These are set before the import is tried, so a failed import still leaves
					// them set.
					ownerWizard.ImportMode = fileControl.ImportChecked;
					ownerWizard.ImportFile = fileControl.FileName;
					if (fileControl.ImportChecked)
					{
						try
						{
							// Each item read from the file becomes a computer name; the enumerator
							// is walked by hand so the finally block can dispose it.
							IEnumerator ticks = new FilePathSource(fileControl.FileName).GetItems(false,false).GetEnumerator();
							try
							{
								while (ticks.MoveNext())
								{
									string line = (string)ticks.Current;
									DiscoverySharedObject item = new DiscoverySharedObject(ownerWizard.Platform, new ComputerNameSource(line));
									// Items equal to a disallowed or already-listed object are
									// skipped, so a name repeated in the file adds one entry;
									// items added before an exception stay in the list.
									if (!ownerWizard.DisallowedSharedObjects.Contains(item) && !ownerWizard.SharedObjects.Contains(item))
									{
										ownerWizard.SharedObjects.Add(item);
									}
								}
							}
							finally
							{
								IDisposable idisp = ticks as IDisposable;
								if (idisp != null)
								{
									idisp.Dispose();
								}
							}
							result = true;
						}
						catch (Exception exception)
						{
							// A read or conversion failure is shown to the user and leaves result
							// false, so the page does not advance.
							string message = string.Format(ResStrings.CC, exception.Message);
							MessageBox.Show(message, ResStrings.CH, MessageBoxButtons.OK, MessageBoxIcon.Hand);
						}
					}
					else if (NewComputerWizard.IsAllowedToAdd(ownerWizard.DisallowedSharedObjects, new DiscoverySharedObject(ownerWizard.Platform, fileControl.Source)))
					{
						ownerWizard.Source = new FilePathSource(fileControl.FileName);
						result = true;
					}
				}
				else
				{
					fileControl.Focus();
				}
			}
			// base.OnNext runs only after a successful branch, because && short-circuits.
			return result && base.OnNext();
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
			computerNameRadioButton = new RadioButton();
			ipRangeRadioButton = new RadioButton();
			adContainerRadioButton = new RadioButton();
			fileRadioButton = new RadioButton();
			adContainerControl = new ADUserControl();
			ipRangeControl = new IPRangeUserControl();
			fileControl = new FileUserControl();
			computerNameControl = new CustomNameUserControl();
			base.SuspendLayout();
			computerNameRadioButton.AutoSize = true;
			computerNameRadioButton.Checked = true;
			computerNameRadioButton.Location = new Point(6, -1);
			computerNameRadioButton.Name = "SW";
			computerNameRadioButton.Size = new Size(102, 17);
			computerNameRadioButton.TabIndex = 0;
			computerNameRadioButton.TabStop = true;
			computerNameRadioButton.Text = ResStrings.BK;
			computerNameRadioButton.UseVisualStyleBackColor = true;
			computerNameRadioButton.CheckedChanged += OnSourceTypeChanged;
			ipRangeRadioButton.AutoSize = true;
			ipRangeRadioButton.Location = new Point(6, 222);
			ipRangeRadioButton.Name = "SY";
			ipRangeRadioButton.Size = new Size(108, 17);
			ipRangeRadioButton.TabIndex = 4;
			ipRangeRadioButton.TabStop = true;
			ipRangeRadioButton.Text = "IP Range";
			ipRangeRadioButton.UseVisualStyleBackColor = true;
			ipRangeRadioButton.CheckedChanged += OnSourceTypeChanged;
			adContainerRadioButton.AutoSize = true;
			adContainerRadioButton.Location = new Point(6, 61);
			adContainerRadioButton.Name = "SZ";
			adContainerRadioButton.Size = new Size(150, 17);
			adContainerRadioButton.TabIndex = 2;
			adContainerRadioButton.TabStop = true;
			adContainerRadioButton.Text = "Active Directory Container";
			adContainerRadioButton.UseVisualStyleBackColor = true;
			adContainerRadioButton.CheckedChanged += OnSourceTypeChanged;
			fileRadioButton.AutoSize = true;
			fileRadioButton.Location = new Point(6, 271);
			fileRadioButton.Name = "TA";
			fileRadioButton.Size = new Size(186, 17);
			fileRadioButton.TabIndex = 6;
			fileRadioButton.TabStop = true;
			fileRadioButton.Text = "Computers from comma-delimited file";
			fileRadioButton.UseVisualStyleBackColor = true;
			fileRadioButton.CheckedChanged += OnSourceTypeChanged;
			adContainerControl.ContainerPath = String.Empty;
			adContainerControl.ErrorMessageCaption = "Validation Error";
			adContainerControl.Location = new Point(22, 76);
			adContainerControl.Name = "SA";
			adContainerControl.Size = new Size(398, 145);
			adContainerControl.TabIndex = 3;
			ipRangeControl.ErrorMessageCaption = "Validation Error";
			ipRangeControl.Location = new Point(23, 237);
			ipRangeControl.Name = "SB";
			ipRangeControl.Size = new Size(406, 29);
			ipRangeControl.TabIndex = 5;
			fileControl.ErrorMessageCaption = "Validation Error";
			fileControl.IsEditMode = false;
			fileControl.Location = new Point(23, 286);
			fileControl.Name = "SC";
			fileControl.Size = new Size(402, 75);
			fileControl.TabIndex = 7;
			computerNameControl.ErrorMessageCaption = "Validation Error";
			computerNameControl.Location = new Point(22, 14);
			computerNameControl.Name = "SX";
			computerNameControl.Size = new Size(398, 46);
			computerNameControl.TabIndex = 1;
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			BackColor = SystemColors.Control;
			base.Controls.Add(computerNameControl);
			base.Controls.Add(adContainerControl);
			base.Controls.Add(ipRangeControl);
			base.Controls.Add(fileControl);
			base.Controls.Add(fileRadioButton);
			base.Controls.Add(adContainerRadioButton);
			base.Controls.Add(ipRangeRadioButton);
			base.Controls.Add(computerNameRadioButton);
			base.Name = "SD";
			base.Size = new Size(428, 357);
			Load += ((object sender, EventArgs args) =>
			{
				if (computerNameControl.Enabled)
				{
					base.ActiveControl = computerNameControl;
					computerNameControl.Focus();
				}
			});
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}
