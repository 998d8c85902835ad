/*
 * Looks up user-facing provider text and sort priority in the name mapper by provider name. When
 * the mapper has no entry, it returns defaults that the caller supplies. The interface overloads
 * read the name and defaults from the provider's ProviderType and pass them to the string
 * overloads. Every string overload goes through TryGetProviderNames and treats a null result as an
 * unmapped provider.
 */
using EllaVan.ChangeReporterProviderInterfaces;
using EllaVan.ProviderNamesMapper;

namespace EllaVan.ProviderInteropController
{
    public static class ProviderDisplayNameAccessor
    {
        /// <summary>
        /// Priority returned for any provider name that the mapper has no entry for.
        /// </summary>
        private const int DefaultPriority = 98;

        public static string DisplayName(IChangeReporterProviderInterfaces providerInterfaces)
        {
            return DisplayName(providerInterfaces.ProviderType.ProviderName, providerInterfaces.ProviderType.ProviderDisplayName);
        }

        /// <summary>
        /// The mapped DisplayName wins over defaultName whenever a mapping exists, even if that
        /// mapped value is empty.
        /// </summary>
        public static string DisplayName(string providerName, string defaultName)
        {
            ProviderNames providerNames = TryGetProviderNames(providerName);
            if (providerNames == null)
            {
                return defaultName;
            }
            return providerNames.DisplayName;
        }

        public static string Description(IChangeReporterProviderInterfaces providerInterfaces)
        {
             return Description(providerInterfaces.ProviderType.ProviderName, providerInterfaces.ProviderType.ProviderDescription);
        }

        public static string Description(string providerName, string defaultDescription)
        {
               ProviderNames providerNames = TryGetProviderNames(providerName);
               if (providerNames == null)
               {
                   return defaultDescription;
               }
               return providerNames.Description;
        }

        public static string NameOnWelcomePage(IChangeReporterProviderInterfaces providerInterfaces)
        {
            return NameOnWelcomePage(providerInterfaces.ProviderType.ProviderName, providerInterfaces.ProviderType.ProviderDisplayName);
        }

        /// <summary>
        /// Falls back in two steps. If there is no mapping, it returns defaultName. If a mapping
        /// exists but NameOnWelcomePage is null or empty, it returns DisplayName(providerName,
        /// defaultName), which here yields the mapped DisplayName.
        /// </summary>
        public static string NameOnWelcomePage(string providerName, string defaultName)
        {
            ProviderNames providerNames = TryGetProviderNames(providerName);
            if (providerNames == null)
            {
                return defaultName;
            }
            if (string.IsNullOrEmpty(providerNames.NameOnWelcomePage))
            {
                return DisplayName(providerName, defaultName);
            }
            return providerNames.NameOnWelcomePage;
        }

        public static int Priority(IChangeReporterProviderInterfaces providerInterfaces)
        {
            return Priority(providerInterfaces.ProviderType.ProviderName);
        }

        public static int Priority(string providerName)
        {
            ProviderNames providerNames = TryGetProviderNames(providerName);
            if (providerNames == null)
            {
                return DefaultPriority;
            }
            return providerNames.Priority;
        }

        /// <summary>
        /// A null return means the name is unmapped, and every public method checks for it before
        /// reading members.
        /// </summary>
        private static ProviderNames TryGetProviderNames(string providerName)
        {
            return ProviderNameMapper.ProviderNames(providerName);
        }
    }
}
