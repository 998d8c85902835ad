/*
 * Holds the state that the edit wizard's pages share: platform, source, import mode and file, and
 * lists of shared objects, disallowed objects and provider references. The constructor seeds
 * Platform and Source from the DiscoverySharedObject being edited, so pages start from its current
 * values. Pages read and write this state through the public properties.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EllaVanLib;
using EllaVanLib.WizardFramework;
using EllaVan.ChangeReporterConfigurator;
using sessioninterfaces.DiscoveryControls;
using sessioninterfaces;
using sessioninterfaces.ComputerCollectionTypes;

namespace EllaVan.ComputerCollectionCRProviderType.Wizard
{
	public class EditComputerWizard : WizardSheet
	{
	
		private bool importMode = false;
		private string importFile = null;
		private Platform platform;
		private SharedObjectSource source;
		/// <summary>
		/// Starts empty; the finish page replaces its contents with one object unless import mode
		/// is on.
		/// </summary>
		private List<DiscoverySharedObject> sharedObjects = new List<DiscoverySharedObject>();
		/// <summary>
		/// Starts empty, so nothing is excluded until a caller fills or assigns it.
		/// </summary>
		private List<DiscoverySharedObject> disallowedSharedObjects = new List<DiscoverySharedObject>();
		private List<ProviderReference> providerReferences = new List<ProviderReference>();
		private IContainer components;
		
		public EditComputerWizard(DiscoverySharedObject dso)
		{
		
			InitializeComponent();
			base.Title = ResStrings.BI;
			// dso is dereferenced here, so a null argument throws NullReferenceException.
			platform = dso.Platform;
			source = dso.Source;
		}
		
		public bool ImportMode
		{
			get
			{
				return importMode;
			}
			set
			{
				importMode = value;
			}
		}
		
		public string ImportFile
		{
			get
			{
				return importFile;
			}
			set
			{
				importFile = value;
			}
		}
		
		public Platform Platform
		{
			get
			{
				return platform;
			}
			set
			{
				platform = value;
			}
		}
		
		public SharedObjectSource Source
		{
			get
			{
				return source;
			}
			set
			{
				source = value;
			}
		}
		
		public List<DiscoverySharedObject> SharedObjects
		{
			get
			{
				return sharedObjects;
			}
			// Setters replace the list itself; pages read it through the property each time, so
			// they see the new list.
			set
			{
				sharedObjects = value;
			}
		}
		
		public List<ProviderReference> ProviderReferences
		{
			get
			{
				return providerReferences;
			}
			set
			{
				providerReferences = value;
			}
		}
		
		public List<DiscoverySharedObject> DisallowedSharedObjects
		{
			get
			{
				return disallowedSharedObjects;
			}
			set
			{
				disallowedSharedObjects = value;
			}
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
			SuspendLayout();
			ClientSize = new Size(464, 501);
			Name = "QB";
			ResumeLayout(false);
		}
	}
}
