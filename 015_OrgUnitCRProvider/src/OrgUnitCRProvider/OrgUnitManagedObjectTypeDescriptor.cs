/*
 * Describes the organizational-unit object type to the change reporter configurator. The base
 * constructor receives a provider class ID parsed from a fixed GUID string, a name, description
 * and icon read from the assembly resources, and a number. When asked for the page that specifies
 * an object, it casts the untyped arguments to the concrete configurator and ManagedObject types,
 * so other types throw InvalidCastException.
 */
using System;
using System.Drawing;
using EllaVanLib;
using EllaVan.ChangeReporterProviderInterfaces;
using EllaVan.ChangeReporterConfigurator;

namespace EllaVan.OrgUnitCRProviderType
{
	public class OrgUnitManagedObjectTypeDescriptor : IManagedObjectTypeDescriptor
	{
		public OrgUnitManagedObjectTypeDescriptor()
			: base( providerCLSID, managedObjectDescriptorName, managedObjectIcon, managedObjectDescriptorType, managedObjectNumber )
		{
		}

		public override EllaVanLib.WizardFramework.WizardPage SpecifyObjectWizardPage( EllaVanLib.WizardFramework.WizardSheet wizard, IChangeReporterConfigurator changeReporterConfigurator, object ManagedObject)
		{
			EllaVan.ChangeReporterConfigurator.ManagedObject mo = ( EllaVan.ChangeReporterConfigurator.ManagedObject )ManagedObject;
			return new SpecifyObjectWizardPage( wizard, ( EllaVan.ChangeReporterConfigurator.ChangeReporterConfigurator )changeReporterConfigurator, mo );
		}

		static string managedObjectProviderClassID = "{ADDD592A-7F1F-4ef6-A950-17B370E71B74}";
		/// <summary>
		/// Static initializers run in textual order, so the ID string must stay declared above this
		/// line.
		/// </summary>
		static Guid providerCLSID = new Guid( managedObjectProviderClassID );
		static string managedObjectDescriptorName = ResourceStrings.GetTypeName();
		static string managedObjectDescriptorType = ResourceStrings.GetTypeDescription();
		static Icon managedObjectIcon = ResourceStrings.GetIcon();
		static int managedObjectNumber = 20;
	}
}
