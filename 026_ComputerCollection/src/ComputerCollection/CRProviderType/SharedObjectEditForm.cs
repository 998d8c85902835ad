/*
 * A dialog that edits one discovered shared object. Initialize picks an editor control by the
 * concrete type of the object's source, adds it to the form, and keeps the platform and the list
 * of objects that may not be added. Initialize must run before SharedObject is read or Save is
 * clicked. Save closes the dialog with OK only when the editor validates and the rebuilt object
 * passes NewComputerWizard.IsAllowedToAdd against that list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using EllaVan.ComputerCollectionCRProviderType.Wizard;
using sessioninterfaces.ComputerCollectionTypes;
using sessioninterfaces.DiscoveryControls;

namespace EllaVan.ComputerCollectionCRProviderType.Forms
{
	public partial class SharedObjectEditForm : Form
	{
		public SharedObjectEditForm()
		{
			InitializeComponent();
		}

		public void Initialize(DiscoverySharedObject sharedObject, List<DiscoverySharedObject> disallowedSharedObjects)
		{
			platform = sharedObject.Platform;
			this.disallowedSharedObjects = disallowedSharedObjects;
			Control userControl = null;

			// The NameSource branch also takes SQL-instance and file-share sources, which
			// InitializeNameSource tells apart only to set the title.
			if( sharedObject.Source is NameSource )
			{				
					InitializeNameSource((NameSource)sharedObject.Source, ref userControl);					
			}
			else if( sharedObject.Source is ADContainerSource)
			{
					InitializeActiveDirectory(sharedObject, ref userControl);
			}
			else if( sharedObject.Source is IPRangeSource )
			{
				var ipRangeUc = new IPRangeUserControl();
				ipRangeUc.Initialize((IPRangeSource)sharedObject.Source);
				lblNameSourceWarning.Visible = false;
				Text = SR.IPRangeName;
				userControl = ipRangeUc;
			}
			else if( sharedObject.Source is FilePathSource )
			{
				var fileUc = new FileUserControl();
				fileUc.Initialize((FilePathSource)sharedObject.Source);
				fileUc.IsEditMode = true;
				lblNameSourceWarning.Visible = false;
				Text = SR.FileName;
				userControl = fileUc;
			}
			else if( sharedObject.Source is WindowsFileServerSource )
			{
				var fileServUc = new FileServerUserControl();
				fileServUc.Initialize((WindowsFileServerSource)sharedObject.Source);
				lblNameSourceWarning.Visible = false;
				Text = SR.FileServerName;
				userControl = fileServUc;
			}

			// A source type that matches no branch leaves userControl null, so the method throws
			// and initialized stays false.
			if (userControl != null)
			{
				userControl.Location = new Point(12, 10);
				if (sharedObject.Source is IPRangeSource)
				{
					// The IP-range editor sits lower, at (10, 28), instead of the default (12,
					// 10).
					userControl.Location = new Point(10, 28);
				}
				Controls.Add(userControl);
				// Each editor control is expected to implement ISharedObjectSourceUserControl, or
				// this cast fails.
				sourceUserControl = (ISharedObjectSourceUserControl)userControl;
			}
			else
			{
				throw new ArgumentException();
			}
			initialized = true;
		}

		private void InitializeActiveDirectory(DiscoverySharedObject sharedObject, ref Control uc)
		{
			var adUc = new ADUserControl();
				adUc.Initialize((ADContainerSource)sharedObject.Source);
				lblNameSourceWarning.Visible = false;
				Text = string.Format(SR.AddNewSharedObjectFormat, ((ADContainerSource) sharedObject.Source).SourceTypeName);
				uc = adUc;
				// Fits the form to the AD control: with a control 200 high at Y 10 and a 23-high
				// button, the height becomes 200 + 10 + 23 + 50 = 283. Both buttons then move 2
				// pixels left.
				Height = uc.Height + uc.Location.Y + btnSave.Height + 50;
				btnSave.Location = new Point(btnSave.Location.X - 2, btnSave.Location.Y);
				btnCancel.Location = new Point(btnCancel.Location.X - 2, btnCancel.Location.Y);
		}

		private void InitializeNameSource(NameSource sharedObject, ref Control uc)
		{
			var nameUc = new NameUserControl();
			nameUc.Initialize((NameSource)sharedObject);
			lblNameSourceWarning.Visible = false;
			Text = SR.AddNewComputers;
			if (sharedObject is SQLInstanceSource)
			{
				Text = SR.SQLInstanceName;
			}
			else if( sharedObject is WindowsFileShareSource )
			{
                Text = SR.FileShareName;
			}
			uc = nameUc;
		}

		public DiscoverySharedObject SharedObject
		{
			get
			{
				// Each read builds a new object from the editor's current source, so it reflects
				// unsaved edits.
				if (!initialized) throw new Exception("Initialize first");
				return new DiscoverySharedObject(platform, sourceUserControl.Source);
			}
		}

		void BtnSaveClick(object sender, EventArgs e)
		{			
			// If validation or the allow check fails, the dialog stays open for correction.
			if (sourceUserControl.ValidateSource() && NewComputerWizard.IsAllowedToAdd(disallowedSharedObjects, SharedObject))
			{
				DialogResult = DialogResult.OK;
				Close();
			}
		}
	}
}
