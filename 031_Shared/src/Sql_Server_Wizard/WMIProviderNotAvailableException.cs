using System;
using EllaVan.SqlWizard.SharedData.Database.SqlServerManagement;

namespace EllaVan.SqlServerManagement
{
    public partial class WMIProviderNotAvailableException : Exception
    {
        /// <summary>
        /// Compared exactly with the Source of a caught exception.
        /// </summary>
        private static readonly string _providerName = @"System.Management, Version=3.0.0.0, C";//should be the same for all versions

        /// <summary>
        /// Matches only when the exception's runtime type is exactly FileNotFoundException (not a
        /// subclass) and its Source equals _providerName.
        /// </summary>
        public static bool CheckProviderNotAvailable(Exception exc)
        {
            if (typeof(System.IO.FileNotFoundException) == exc.GetType() &&
                _providerName == exc.Source)
                return true;
            return false;
        }

        /// <summary>
        /// Wraps the original exception as the inner exception, with a resource message.
        /// </summary>
        public static void ThrowExceptionProviderNotAvailable(Exception exc)
        {
            throw new WMIProviderNotAvailableException(SqlServerManagementResources.WMIProviderNotAvailableException, exc);
        }
    }

}
