/*
 * Builds one merged list of providers from the available-features configuration and filters it by
 * install state and by managed object type. The constructor loads the configuration first, then
 * flattens every managed object type's provider list into one entry per display name. Each entry
 * collects the GUIDs of all types that list it. The filter methods read the configurator's
 * MetaProviders to decide which providers count as installed.
 */
using System;
namespace EllaVan.ChangeReporterConfigurator
{
	public class AvailableProviders
	{
		private ChangeReporterConfigurator changeReporterConfigurator;
		private AvailableProvidersConfigurator availableProvidersConfigurator;

		private System.Collections.Generic.List<EllaVan.ChangeReporterConfigurator.AvailableProvider> availableProviders = new System.Collections.Generic.List<AvailableProvider>();

        public AvailableProviders(ChangeReporterConfigurator configurator)
		{
            // The configuration has to be loaded before LoadAvailableProviders runs, because that
            // method reads it through the AvailableProvidersConfiguration property.
            this.availableProvidersConfigurator = new AvailableProvidersConfigurator();
            this.availableProvidersConfigurator.Load();

			this.changeReporterConfigurator = configurator;
			this.LoadAvailableProviders();
		}

        private AvailableProvidersConfiguration AvailableProvidersConfiguration
        {
			get { return this.availableProvidersConfigurator.AvailableFeaturesConfiguration; }
		}


		public System.Collections.Generic.List<EllaVan.ChangeReporterConfigurator.AvailableProvider> Providers()
		{
			return this.availableProviders;
		}

		public System.Collections.Generic.List<EllaVan.ChangeReporterConfigurator.AvailableProvider> Providers(ProviderStatus status)
		{
            return this.availableProviders.FindAll(
				delegate(AvailableProvider provider)
				{
                    // The negated XOR is true when "is in MetaProviders" and "status is Installed"
                    // agree. For example, Installed keeps only names found in MetaProviders, and
                    // any other status keeps only names not found there.
                    return !(this.changeReporterConfigurator.MetaProviders.ContainsKey(provider.Name) ^ status == ProviderStatus.Installed);
				}
			);
		}

        /// <summary>
        /// Applies the install-status filter first, then keeps only the providers whose merged GUID
        /// list contains managedObjectGuid.
        /// </summary>
        public System.Collections.Generic.List<EllaVan.ChangeReporterConfigurator.AvailableProvider> Providers(ProviderStatus status, Guid managedObjectGuid)
		{
			System.Collections.Generic.List<EllaVan.ChangeReporterConfigurator.AvailableProvider> list1 = this.Providers(status);

			if (list1 != null)
			{
				return list1.FindAll(
					delegate(AvailableProvider provider)
					{
						return provider.SupportsManagedObjectType(managedObjectGuid);
					}
				);
			}

			return null;
		}

		private void LoadAvailableProviders()
		{
			// Clearing the list first lets a reload rebuild it without leaving duplicates from an
			// earlier load.
			this.availableProviders.Clear();

			foreach (ManagedObjectType managedObjectType in this.AvailableProvidersConfiguration.ManagedObjectTypes)
			{
				foreach (AvailableProvider provider in managedObjectType.AvailableProviders)
				{
					// Providers are merged by DisplayName, not Name. A provider listed under two
					// managed object types ends up as one entry whose ManagedObjectTypes holds
					// both type GUIDs.
					AvailableProvider existingProvider = this.availableProviders.Find(
						delegate(AvailableProvider availableProvider)
						{
                            return provider.DisplayName == availableProvider.DisplayName;
						}
					);

					if (existingProvider != null)
					{
						// new Guid throws on a malformed or null ManagedObjectTypeGuid string,
						// which aborts the whole load.
						existingProvider.ManagedObjectTypes.Add(new Guid(managedObjectType.ManagedObjectTypeGuid));
					}
					else
					{
						// Cloning means the type GUIDs are added to a separate object and list,
						// not to the deserialized configuration entry. The clone starts with
						// whatever GUIDs the source entry already held.
						AvailableProvider newAvailableProvider = (AvailableProvider)provider.Clone();
						newAvailableProvider.ManagedObjectTypes.Add(new Guid(managedObjectType.ManagedObjectTypeGuid));
						this.availableProviders.Add(newAvailableProvider);
					}
				}
			}
		}
    }
}
