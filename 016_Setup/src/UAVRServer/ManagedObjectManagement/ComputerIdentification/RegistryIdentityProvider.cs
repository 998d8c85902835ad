/*
 * Gives a remote computer a persistent unique id stored in its registry. It opens HKLM on the
 * remote machine and reads the agent id value under the console key. When the value is missing or
 * empty, it reuses the id already known to the global computer registry, which it gets from
 * IServiceFactory. If the registry does not know the computer, it creates a new GUID, and the id
 * is then written back. Any failure is logged to the trace and the event log and yields an empty
 * id.
 */
using System;
using System.Security;
using Microsoft.Win32;
using Ellavan.UAVR.Common.EventLog;
using UAVR;
using UAVRServer.ManagedObjectManagement.ComputerManagement.ComputerRegistry;
using ILogger = UAVR.Common.ILogger;
using Ellavan.UAVR.Common;

namespace UAVRServer.ManagedObjectManagement.ComputerIdentification
{
    public class RegistryIdentityProvider : IComputerIdentityProvider
    {
        private readonly ILogWriter eventLogWriter;

        public RegistryIdentityProvider(ILogWriter logWriter)
        {
            this.eventLogWriter = logWriter;
        }

        private static string GetServiceKeyPath(bool isAgent)
        {
            if (isAgent)
            {
                // for agent
                return GlobalConstants.UavrRegistryKey;
            }
            else
            {
                // for console type application
                return GlobalConstants.UavrConsoleRegistryKey;
            }
        }

        /// <summary>
        /// The identity is built from the address and the id, so a failed lookup returns an
        /// identity whose UniqId is empty and whose IsValid is false.
        /// </summary>
        public ComputerIdentity Identify(string managedObject, string itemValue, string computerAddress)
        {
            string result = this.GetOrCreateComputerUniqId(managedObject, itemValue, computerAddress);

            return new ComputerIdentity(computerAddress, result);
        }

        private string GetOrCreateComputerUniqId(string name, string value, string computerName)
        {
            string result = string.Empty;

            try
            {
                // CreateSubKey opens the key if it exists or creates it, so the later SetValue has
                // a writable key in both cases.
                using (RegistryKey managedOjectRegistryKey = OpenRemoteMachine(computerName))
                using (RegistryKey subKey = managedOjectRegistryKey.CreateSubKey(GetServiceKeyPath(false)))
                {
                    // A value that is absent is read as null and falls through to id assignment,
                    // just as an empty string does.
                    result = (string)subKey.GetValue(GlobalConstants.AgentIdRegistryValueName);

                    if (result != null && !string.IsNullOrEmpty(result))
                    {
                        return result;
                    }

                    // Relies on MainService having registered the GlobalComputerRegistry as
                    // IComputerRegistry before identification runs.
                    Ellavan.UAVR.Common.Helpers.IServiceFactory.Instance.GetService(out IComputerRegistry registry);

                    UAVRServer.ManagedObjectManagement.ComputerManagement.Interfaces.IComputer computer = registry.GetComputerByName(computerName);

                    if (computer == null)
                    {
                        result = Guid.NewGuid().ToString();
                    }
                    else
                    {
                        result = computer.ComputerUniqId;
                    }

                    // The chosen id is stored on the remote machine, so later calls for this
                    // computer read it back instead of creating a new one.
                    subKey.SetValue(GlobalConstants.AgentIdRegistryValueName, result);
                }
            }
            catch (SecurityException securityEx)
            {
                this.LogUnauthorizedComputerException(name, value, computerName, securityEx);
            }
            catch (UnauthorizedAccessException unAuthEx)
            {
                this.LogUnauthorizedComputerException(name, value, computerName, unAuthEx);
            }
            catch (Exception ex)
            {
                this.LogUnhanledComputerException(name, value, computerName, ex);
            }

            return result;
        }

        private void LogUnhanledComputerException(string managedObject, string itemValue, string computerAddress, Exception ex)
        {
            TraceService.ConfigurationLogger.Error(string.Format(StringResources.ErrorWhileIdentifingComputer, computerAddress), ex);
            this.eventLogWriter.AppendRecord(EventsHelper.GetCommonErrorEvent(managedObject, itemValue, computerAddress, StringResources.ComputerCannotBeIdentify));
        }

        private void LogUnauthorizedComputerException(string managedObject, string itemValue, string computerAddress, Exception ex)
        {
            TraceService.ConfigurationLogger.Error(string.Format(StringResources.ErrorWhileIdentifingComputer, computerAddress), ex);
            this.eventLogWriter.AppendRecord(EventsHelper.GetCommonErrorEvent(managedObject, itemValue, computerAddress, StringResources.ComputerCannotBeIdentifyNoPermissions));
        }

        private static RegistryKey OpenRemoteMachine(string computer)
        {
            return OpenRemoteMachine1(computer);
        }

        /// <summary>
        /// Connection failures are traced with the computer name and then rethrown to the caller's
        /// handlers.
        /// </summary>
        private static RegistryKey OpenRemoteMachine1(string computer)
        {
            try
            {
                return RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, computer);
            }
            catch (Exception ex)
            {
                TraceService.ConfigurationLogger.Error(string.Format(StringResources.CannotConnectToRemoteRegistry, computer), ex);
                throw;
            }
        }
    }
}
