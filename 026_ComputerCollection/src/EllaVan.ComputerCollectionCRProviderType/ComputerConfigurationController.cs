/*
 * Converts between the configuration strings stored on a ManagedObject and its provider
 * references, and one ComputerCollectionConfigurator. Load parses the object's
 * SharedProviderConfiguration and then merges in the shared objects from each reference's override
 * that are not already present. Save writes, for each installed reference, a copy filtered to the
 * sources that provider supports. It then replaces the object's own configuration with only the
 * local objects. Filtering always works on copies made by a save-and-parse round trip, so
 * Configurator keeps the full list. Save reads Configurator, so Load must have run first.
 */
using System;
using System.Collections.Generic;
using EllaVan.ChangeReporterProviderInterfaces;
using sessioninterfaces.ComputerCollectionTypes;
using EllaVan.ChangeReporterConfigurator;
using System.Diagnostics;

namespace EllaVan.ComputerCollectionCRProviderType
{
    /// <summary>
    /// This class serves the purpose of load/save of the configuration
    /// Important! It is not for detail configuration.
    /// </summary>
    public class ComputerConfigurationController
    {
        #region Properties

        /// <summary>
        /// Null until Load runs; each Load replaces it with a new instance.
        /// </summary>
        public ComputerCollectionConfigurator Configurator { get { return configurator; } }
        private ComputerCollectionConfigurator configurator;

        #endregion

        #region Methods

        /// <summary>
        /// Loads configuration from ManagedObject
        /// </summary>
        /// <param name="managedObject"></param>
        public void Load(ManagedObject managedObject)
        {
            // Builds a fresh configurator, so unsaved changes held by the previous one are
            // discarded.
            SetConfigurator(GetConfigFromMO(managedObject));

            // Runs after SetConfigurator because the overrides are merged into that configurator's
            // list.
            LoadSharedObjectOverrides(Configurator, managedObject);
        }

        /// <summary>
        /// Saves configuration to the ManagedObject
        /// </summary>
        /// <param name="managedObject"></param>
        public void Save(ManagedObject managedObject)
        {
            // The overrides are written first from the full list; after that,
            // SharedProviderConfiguration is overwritten with the local-only subset.
            SaveConfigToMO(Configurator, managedObject);
            SaveSharedObjectsOverrides(this.Configurator, managedObject);
        }

        #region Helpers

        private void SetConfigurator(ComputerCollectionConfigurator config)
        {
            configurator = config;
        }

        private ComputerCollectionConfigurator GetConfigFromMO(ManagedObject mruMO)
        {
            return GetConfigFromString(mruMO.SharedProviderConfiguration);
        }

        private ComputerCollectionConfigurator GetConfigFromString(string sharedConfig)
        {
            ComputerCollectionConfigurator configurator = new ComputerCollectionConfigurator();
            configurator.Load(sharedConfig);
            return configurator;
        }

        private void LoadSharedObjectOverrides(ComputerCollectionConfigurator generalConfigurator, ManagedObject managedObject)
        {
            // With no provider references, the configuration stays exactly as parsed.
            managedObject.ProviderReferences.ForEach(pr => LoadEachSharedObjectOverrides(generalConfigurator, pr));
        }

        private void LoadEachSharedObjectOverrides(ComputerCollectionConfigurator generalConfigurator, ProviderReference providerReference)
        {
            ComputerCollectionConfigurator selectedProviderConfigurator = GetConfigFromString(providerReference.SharedProviderConfigurationOverride);

            // Drops the objects already in the general list, so each appears once. For example, if
            // the general list holds A, override X holds A and B, and override Y holds B and C,
            // the result is A, B, C.
            selectedProviderConfigurator.Configuration.DiscoverySharedObjects.RemoveAll(dso => IsCredentialsContains(generalConfigurator, dso));

            generalConfigurator.Configuration.DiscoverySharedObjects.AddRange(selectedProviderConfigurator.Configuration.DiscoverySharedObjects);
        }

        private bool IsCredentialsContains(ComputerCollectionConfigurator generalConfigurator, DiscoverySharedObject dso)
        {
            // List.Contains uses the default equality of DiscoverySharedObject.
            return generalConfigurator.Configuration.DiscoverySharedObjects.Contains(dso);
        }

        /// <summary>
        /// Saves the local shared objects to the configuration of the ManagedObject
        /// </summary>
        /// <param name="managedObject"></param>
        private void SaveSharedObjectsOverrides(ComputerCollectionConfigurator generalConfigurator, ManagedObject managedObject)
        {
            // Filtering a copy keeps Configurator intact for the caller and for later saves.
            ComputerCollectionConfigurator configurator = Clone(generalConfigurator);
            // Keeps only the objects IsLocal accepts; every other object is left out of the
            // ManagedObject's own string.
            configurator.Configuration.DiscoverySharedObjects.RemoveAll(dso => !IsLocal(dso));
            Trace.TraceInformation("Computer Collection: Saving Non-Local Shared objects for register {0}", managedObject.Name);
            DumpObjects(configurator);
            managedObject.SharedProviderConfiguration = configurator.Save();
        }

        private bool IsLocal(DiscoverySharedObject dso)
        {
            // An object with no legacy form (ConvertToLegacy returns null) counts as not local.
            SharedObject legacy = ConfHelper.ConvertToLegacy(dso);
            return legacy != null && legacy.IsLocal();
        }

        private ComputerCollectionConfigurator Clone(ComputerCollectionConfigurator conf)
        {
            // A deep copy made by serialising and parsing again; SaveConfigToPR pays this cost
            // once per installed reference.
            return GetConfigFromString(conf.Save());
        }

        private void SaveConfigToMO(ComputerCollectionConfigurator configurator, ManagedObject managedObject)
        {
            managedObject.ProviderReferences.ForEach(pr => SaveConfigToPR(configurator, pr));
        }

        private void SaveConfigToPR(ComputerCollectionConfigurator configurator, ProviderReference providerReference)
        {
            // A reference whose provider is not installed keeps its previous override string
            // untouched.
            if (!ProviderChecker.IsInstalled(providerReference))
                return;

            ComputerCollectionConfigurator config = Clone(configurator);
                        
            // Each reference gets its own copy, so one provider's filtering does not affect the
            // next.
            config.Configuration.DiscoverySharedObjects.RemoveAll(dso => IsUnsupported(providerReference, dso));
            Trace.TraceInformation("Computer Collection: Saving Supported Shared objects for register {0}", providerReference.ProviderName);
            DumpObjects(config);
            providerReference.SharedProviderConfigurationOverride = config.Save();
         }    
       
        private bool IsUnsupported(ProviderReference providerReference, DiscoverySharedObject dso)
        {
            return !SourceSupported(providerReference,dso);
            
        }
       
        /// <summary>
        /// Checks whether Object Source is supported by the provider reference.
        /// If the provider reference doesn't report its supported sources, returns whether the object is local.
        /// </summary>
        /// <param name="providerReference"></param>
        /// <param name="dso"></param>
        /// <returns></returns>
        private bool SourceSupported(ProviderReference providerReference, DiscoverySharedObject dso)
        {
            // Throws ArgumentException, which aborts Save, if the reference's interfaces lack
            // IChangeReporterProviderInterfaces2. Returns null when the provider does not
            // implement ISupportedRenviDex.
            ISupportedRenviDex sources = GetSourceList(providerReference);
            if (sources == null)
                return IsLocal(dso);
            List<SharedObjectSourceType> supportedList = new List<SharedObjectSourceType>(sources.RenviDex());
            // Matches on the exact runtime type of the source, so a subclass of a listed type does
            // not match. For example, if the list holds only ComputerNameSource, a
            // SQLInstanceSource object is removed.
            return supportedList.Exists(src => src.Type == dso.Source.GetType());
        }

        private ISupportedRenviDex GetSourceList(ProviderReference providerReference)
        {
             IChangeReporterProviderInterfaces2 pif = providerReference.ProviderInterfaces as IChangeReporterProviderInterfaces2;
             if(pif == null)
                 throw new ArgumentException("Provider doesn't implement IChangeReporterProviderInterfaces2");
             return pif.Provider as ISupportedRenviDex;
        }
        
        #region Debug Dumps

        /// <summary>
        /// Writes one indented information line per shared object to Trace.
        /// </summary>
        private void DumpObjects(ComputerCollectionConfigurator configurator)
        {
            configurator.Configuration.DiscoverySharedObjects.ForEach(new Action<DiscoverySharedObject>
                (dso => Trace.TraceInformation("\t {0}", dso.ToString())));
        }


        #endregion

        #endregion

        #endregion

    }
}
