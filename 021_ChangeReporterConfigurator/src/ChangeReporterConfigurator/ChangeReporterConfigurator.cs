using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using EllaVan.ChangeReporterProviderInterfaces;
using EllaVan.CommonHelper;

namespace EllaVan.ChangeReporterConfigurator
{
    /// <summary>
    /// The configuration store of the console: loads the providers named by the provider meta files, loads and saves
    /// the configuration file (the tree of folders and managed objects with their provider references, and the
    /// common settings) and hands out the providers' interfaces.
    /// </summary>
    public class ChangeReporterConfigurator : IChangeReporterConfigurator
    {
        private ChangeReporterConfiguration _Configuration;
        private readonly Dictionary<string, Provider> _MetaProviders = new Dictionary<string, Provider>();
        private readonly Dictionary<string, IChangeReporterProviderInterfaces> _ChangeReporterProviders = new Dictionary<string, IChangeReporterProviderInterfaces>();
        private readonly List<NoCriticalError> _NoCriticalErrors = new List<NoCriticalError>();
        private readonly ProvidersCommonSettingsController _ProvidersCommonSettingsController = new ProvidersCommonSettingsController();

        public ChangeReporterConfigurator()
        {
        }

        public ChangeReporterConfiguration Configuration
        {
            get { return _Configuration; }
        }

        /// <summary>The meta information of the installed providers, by provider name.</summary>
        public Dictionary<string, Provider> MetaProviders
        {
            get { return _MetaProviders; }
        }

        IDictionary<string, object> IChangeReporterConfigurator.MetaProviders
        {
            get { return _MetaProviders.ToDictionary(item => item.Key, item => (object)item.Value); }
        }

        /// <summary>The providers loaded from their assemblies, by provider name.</summary>
        public Dictionary<string, IChangeReporterProviderInterfaces> ChangeReporterProviders
        {
            get { return _ChangeReporterProviders; }
        }

        /// <summary>What went wrong in the last Load without stopping it (a provider that did not load, the report delivery task).</summary>
        public List<NoCriticalError> NoCriticalErrors
        {
            get { return _NoCriticalErrors; }
        }

        internal ProvidersCommonSettingsController ProvidersCommonSettingsController
        {
            get { return _ProvidersCommonSettingsController; }
        }

        public void Load()
        {
            Trace.TraceInformation("Load the configuration {0}.", ConfigurationSettings.EllaVanChangeReporterConfigFilePath);
            SharedData.Initialize(this);
            _NoCriticalErrors.Clear();

            LoadProviders();
            LoadConfiguration();

            DefaultSettingsCreator defaultSettingsCreator = new DefaultSettingsCreator();
            defaultSettingsCreator.Create(_Configuration, null);
            _NoCriticalErrors.AddRange(defaultSettingsCreator.NoCriticalErrors());

            new PasswordSynchronizer().Initialize(this);
            _ProvidersCommonSettingsController.Initialize(this);
        }

        public void Save()
        {
            Trace.TraceInformation("Save the configuration {0}.", ConfigurationSettings.EllaVanChangeReporterConfigFilePath);
            using (new MutexLocker(ConfigSafeAccessConstants.MutexName, ConfigSafeAccessConstants.Timeout))
            using (StreamWriter writer = new StreamWriter(ConfigurationSettings.EllaVanChangeReporterConfigFilePath, false, Encoding.UTF8))
            {
                XmlSerializeController<ChangeReporterConfiguration>.Save(writer, _Configuration);
            }
        }

        /// <summary>The interfaces of a loaded provider; null when the provider is not loaded.</summary>
        public IChangeReporterProviderInterfaces ProviderInterfaces(string providerName)
        {
            IChangeReporterProviderInterfaces providerInterfaces;
            _ChangeReporterProviders.TryGetValue(providerName, out providerInterfaces);
            return providerInterfaces;
        }

        /// <summary>The provider as the interface T; null when it does not implement T or is not loaded.</summary>
        public T ProviderInterfaces<T>(string providerName) where T : class
        {
            return ProviderInterfaces(providerName) as T;
        }

        public IChangeReporterProvider Provider(string providerName)
        {
            return ProviderInterfaces(providerName).Provider;
        }

        public IChangeReporterProviderType ProviderType(string providerName)
        {
            return ProviderInterfaces(providerName).ProviderType;
        }

        private void LoadProviders()
        {
            _MetaProviders.Clear();
            _ChangeReporterProviders.Clear();

            foreach (Provider provider in new ProviderConfigurator().Load())
            {
                _MetaProviders[provider.ProviderName] = provider;
                try
                {
                    _ChangeReporterProviders[provider.ProviderName] = LoadProvider(provider);
                }
                catch (Exception ex)
                {
                    Trace.TraceError("Cannot load the provider {0}: {1}", provider.ProviderName, ex);
                    _NoCriticalErrors.Add(new NoCriticalError(new ProviderErrorException(ex, provider.ProviderName)));
                }
            }
        }

        /// <summary>
        /// Creates the provider's object (its ProviderType) from its assembly (AssemblyPath in its install folder).
        /// </summary>
        private IChangeReporterProviderInterfaces LoadProvider(Provider provider)
        {
            string assemblyPath = Path.Combine(ProviderInstallPathAccessor.InstallPath(provider.ProviderName, this), provider.AssemblyPath);
            Trace.TraceInformation("Load the provider {0} from {1}.", provider.ProviderName, assemblyPath);
            Assembly assembly = Assembly.LoadFrom(assemblyPath);
            Type providerType = assembly.GetType(provider.ProviderType, true);
            return (IChangeReporterProviderInterfaces)Activator.CreateInstance(providerType);
        }

        private void LoadConfiguration()
        {
            if (_Configuration != null)
            {
                _Configuration.ConfigurationRoot.Dispose();
            }

            using (new MutexLocker(ConfigSafeAccessConstants.MutexName, ConfigSafeAccessConstants.Timeout))
            using (FileStream stream = new FileStream(ConfigurationSettings.EllaVanChangeReporterConfigFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                _Configuration = stream.Length > 0
                    ? XmlSerializeController<ChangeReporterConfiguration>.Load(stream)
                    : new ChangeReporterConfiguration();
            }

            ConfigurationEnumerator.Enumerate(_Configuration, (ManagedObject managedObject) =>
                managedObject.ProviderReferences.ForEach(providerReference => providerReference.ManagedObject = managedObject));
        }
    }
}
