/*
 * Gives each computer a lasting identifier kept in that computer's own registry. Identify opens
 * the remote machine's local-machine hive and opens or creates the agent subkey. It then reads the
 * Identifier value, writing a fresh GUID there when none is present. The result is paired with the
 * address in a ComputerIdentity. A failure anywhere on that path is logged and becomes an empty
 * identifier rather than an exception.
 */
using System;
using Microsoft.Win32;

namespace UAVR.ManagedObjectManagement.ComputerIdentification
{
    /// <summary>
    /// Identity provider that searches given computers' registries for unique Identifier that
    /// is meant to be assigned to that computer via any agents install process.
    /// </summary>
    public class RegistryIdentityProvider : IComputerIdentityProvider
    {
        /// <summary>
        /// Held across both the read and the write. Within this instance, two concurrent calls for
        /// the same computer therefore cannot both find no identifier and each store a different
        /// GUID.
        /// </summary>
        private readonly object m_Lock = new object();
        /// <summary>
        /// Returns the Wow6432Node path for true and the plain path for false; identification here
        /// only ever passes false.
        /// </summary>
        public static string GetAgentKey(bool is64BitProcess)
        {
            return is64BitProcess ? "SOFTWARE\\Wow6432Node\\Ellavan\\UAVR Agent" : "SOFTWARE\\Ellavan\\UAVR Agent";
        }

        #region IComputerIdentityProvider Members

        public ComputerIdentity Identify(string computerAddress)
        {
            string id = InternalIdentification(computerAddress);
            return new ComputerIdentity(computerAddress, id);
        }

	    private string InternalIdentification(string pComputerAddress)
	    {
	        try
	        {
                lock (m_Lock)
                {
                    using (var key = BaseKey(pComputerAddress))
                    {
                        // CreateSubKey opens the key if it exists and creates it otherwise, in
                        // both cases writable, so Identification can store a new value.
                        using (var agentKey = key.CreateSubKey(GetAgentKey(false)))
                        {
                            return Identification(agentKey);
                        }
                    }
                }
	        }
            catch (Exception e)
            {
                TraceService.ConfigurationLogger.Error(string.Format("Couldn't identify computer at {0} due to exceptions", pComputerAddress), e);
                return string.Empty;
            }
	    }

        private static RegistryKey BaseKey(string pComputerAddress)
	    {
            return RemoteRegistryKey(pComputerAddress);
	    }

        private static RegistryKey RemoteRegistryKey(string pComputerAddress)
        {
            try
            {
                return RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, pComputerAddress);
            }
            catch (Exception e)
            {
                TraceService.ConfigurationLogger.Error(String.Format("Failed to retrieve work registry of computer {0}", pComputerAddress), e);
                throw;
            }
        }

        private static string Identification(RegistryKey pRegistryKey)
        {
            var prev = pRegistryKey.GetValue("Identifier");
            // A missing value and an empty string both count as no identifier, so a new GUID
            // replaces either one.
            if (prev != null && !string.IsNullOrEmpty((string) prev))
            {
                return (string) prev;
            }
            string sid = Guid.NewGuid().ToString();
            pRegistryKey.SetValue("Identifier", sid);
            return sid;
        }

	    #endregion
	}
}
