/*
 * Derives a provider's mutex name as the decimal text of the task name's string hash code.
 */
using EllaVan.ChangeReporterProviderInterfaces;

namespace EllaVan.ChangeReporterConfigurator
{
    public static class ProviderMutexNameController
    {
       public static string ProviderMutexName(string providerTaskName)
        {
            return providerTaskName.GetHashCode().ToString();
        }
    }
}
