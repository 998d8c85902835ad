using System.Collections.Generic;
using EllaVan.ChangeReporterProviderInterfaces;

namespace EllaVan.Shared.ChangeReporterProvider
{
    public delegate TReturn GetPropValueFunc<TReturn>();

    public delegate void ExecuteCommandFunc<T>(T input) where T : ICommandInputParameter;

    /// <summary>
    /// Answers a provider's properties and runs its commands from the tables that the provider fills.
    /// </summary>
    public abstract class ProviderPropertiesImpl : IChangeReporterProviderProperties
    {
        protected abstract void GetSupportedProperties<TReturn>(Dictionary<SupportedPropertiesType, GetPropValueFunc<TReturn>> dict);

        protected abstract void GetSupportedCommands<TReturn>(Dictionary<SupportedCommandsType, ExecuteCommandFunc<TReturn>> dict) where TReturn : ICommandInputParameter;

        protected TReturn GetPropValue<TReturn, T>(T value)
        {
            return (TReturn)(object)value;
        }

        public bool TryGetPropertyValue<T>(SupportedPropertiesType property, out T value)
        {
            var dict = new Dictionary<SupportedPropertiesType, GetPropValueFunc<T>>();
            GetSupportedProperties(dict);
            GetPropValueFunc<T> func;
            if (!dict.TryGetValue(property, out func))
            {
                value = default(T);
                return false;
            }
            value = func();
            return true;
        }

        public bool TryExecuteCommand<T>(SupportedCommandsType type, T parameters) where T : ICommandInputParameter
        {
            var dict = new Dictionary<SupportedCommandsType, ExecuteCommandFunc<T>>();
            GetSupportedCommands(dict);
            ExecuteCommandFunc<T> func;
            if (!dict.TryGetValue(type, out func))
                return false;
            func(parameters);
            return true;
        }
    }

    /// <summary>The provider's version and the console version it was built for: the assembly's file version.</summary>
    public class ProductVersionImpl
    {
        private readonly System.Version _version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;

        public int MajorVersion { get { return _version.Major; } }

        public int MinorVersion { get { return _version.Minor; } }

        public int EMCMajorVersion { get { return _version.Major; } }

        public int EMCMinorVersion { get { return _version.Minor; } }
    }
}

namespace EllaVan.ProviderCommonHelper
{
    using Microsoft.Win32;

    /// <summary>
    /// The provider's console audit switch, kept in the registry under the provider's managed object key.
    /// </summary>
    public static class ProviderKeys
    {
        private const string ConsoleAuditValue = "EnableProviderConsoleAudit";

        private static string KeyPath(IChangeReporterProviderClientProxy proxy)
        {
            return string.Format(@"SOFTWARE\EllaVan\{0}\{1}", DisplayResources.DisplayText05(), proxy.ManagedObjectName);
        }

        /// <summary>The console's database is configured: the provider audits the console's own changes from now on.</summary>
        public static void OnDBConnectionConfigured(IChangeReporterProviderClientProxy proxy)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(KeyPath(proxy)))
                key.SetValue(ConsoleAuditValue, 1, RegistryValueKind.DWord);
        }

        public static bool EnableProviderConsoleAuditStatus(IChangeReporterProviderClientProxy proxy)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(KeyPath(proxy)))
                return key != null && System.Convert.ToInt32(key.GetValue(ConsoleAuditValue, 0)) != 0;
        }
    }
}
