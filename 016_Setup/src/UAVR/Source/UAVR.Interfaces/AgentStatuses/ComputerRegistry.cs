/*
 * Defines the serializable record types used to persist shared computer registry entries, and a
 * generic provider that loads and saves a whole list of such records in one file.
 * SharedComputerRegistryRecord flattens a computer's owners, settings and AgentState into plain
 * OwnerRecord, AgentStateRecord and InstallInfoRecord objects. GetAgentState rebuilds an
 * AgentState from those records. DefaultPersistanceProvider reads the list through
 * SerializationHelper on Load and writes it back through SafeSaver on Save. Both methods catch
 * every exception and log it, so failures show only in the log.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UAVR.Common;
using UAVR.Common.Helpers;
using UAVR.ManagedObjectManagement.ComputerManagement.ComputerRegistry;
using UAVR.ManagedObjectManagement.ComputerManagement.ComputerRegistry.Ownership;
using UAVR.ManagedObjectManagement.ComputerManagement.Installation;
using UAVR.ServerLib.AgentStatuses;
using UavrServer.lib.Configuration;

namespace UavrServer.ManagedObjectManagement.ComputerManagement.ComputerRegistry
{
    [Serializable]
    public class AgentStateRecord
    {
        public DateTime? LastConnectionTime;
        public DateTime? LastConfigurationUpdateTime;

        public DateTime? LastSessionDownloadTime;
    }

    internal class DefaultPersistanceProvider<T> : IPersistenceProvider<T>
    {
        private readonly string path;
        private readonly ILogger logger;

        public DefaultPersistanceProvider(ILogger logger, string path)
        {
            this.path = path;
            this.logger = logger;
        }

        /// <summary>
        /// Returns a new list on each call. When the file is missing or reading fails, the list
        /// comes back empty, so callers can't tell a failure from an empty registry. A null
        /// deserialized list also makes AddRange throw into the catch, which gives the same empty
        /// result.
        /// </summary>
        public List<T> Load()
        {
            List<T> result = new List<T>();

            try
            {
                // Loading records loaded from file
                if (File.Exists(path))
                {
                    var temp = SerializationHelper.XmlFile2Obj<List<T>>(path);
                    result.AddRange(temp);
                    logger.Debug("Loaded {0} records from the monitored computers registry file", temp.Count);
                }
                else
                {
                    logger.Warning("Monitored computers registry file was not found");
                }
            }
            catch (Exception ex)
            {
                logger.Error("Unable to read monitored computers registry file", ex);
            }

            return result;
        }

        /// <summary>
        /// Serializes into the temporary file name that SafeSaver supplies and calls Commit only
        /// after that succeeds. An exception skips Commit and is logged, not rethrown, so the
        /// caller is not told that the save failed.
        /// </summary>
        public void Save(List<T> data)
        {
            try
            {
                using (SafeSaver ss = new SafeSaver(path))
                {
                    string tmpFile = ss.TmpFileName;
                    SerializationHelper.Obj2XmlFile(data, tmpFile);
                    ss.Commit();

                    logger.Debug("Monitored computers registry file updated");
                }
            }
            catch (Exception ex)
            {
                logger.Error("Unable to write monitored computers registry file", ex);
            }
        }
    }


    [Serializable]
    public class InstallInfoRecord
    {
        public string ComputerName;

        public SecuredAccount Account;

        public DateTime? CompleteTime { get; set; }
        public DateTime? StartTime { get; set; }
        public UAVR.AgentStatuses.InstallationOperationType Type { get; set; }
        public UAVR.AgentStatuses.InstallationStatus Status { get; set; }
    }

    [Serializable]
    public class OwnerRecord
    {
        public string Name;
        public SecuredAccount Account;
        public string ComputerName;
        public ComputerCollectionManagement.Interfaces.ComputerSourceType SourceType;
    }

    [Serializable]
    public class SharedComputerRegistryRecord
    {
        public string UniqID;
        public List<OwnerRecord> Owners;
        public AgentStateRecord AgentState;
        public InstallInfoRecord InstallInfoRecord;

        /// <summary>
        /// Leaves Owners, AgentState and InstallInfoRecord null, so GetAgentState on such a record
        /// throws until those fields are set.
        /// </summary>
        public SharedComputerRegistryRecord()
        {
        }

        /// <summary>
        /// Owners, settings, agentState and agentState.InstallationState must be non-null, or a
        /// NullReferenceException is thrown. InstallInfoRecord takes Account and ComputerName from
        /// settings, while each OwnerRecord takes them from its own owner's Data.
        /// </summary>
        public SharedComputerRegistryRecord(
           string uniqID, Owner<ComputerSettings>[] owners
            , ComputerSettings settings, AgentState agentState)
            
        {
            UniqID = uniqID;

            Owners = new List<OwnerRecord>();

            foreach (Owner<ComputerSettings> o in owners)
            {
                OwnerRecord r = new OwnerRecord();
                r.Name = o.OwnerName;
                r.Account = o.Data.Account;
                r.ComputerName = o.Data.ComputerName;
                r.SourceType = o.Data.SourceType;
                this.Owners.Add(r);
            }


            AgentState = new AgentStateRecord()
            {
                 LastConnectionTime =  agentState.LastConnectionTime,
                LastConfigurationUpdateTime = agentState.LastConfigurationUpdateTime,
                LastSessionDownloadTime = agentState.LastSessionDownloadTime
            };


            InstallInfoRecord = new InstallInfoRecord()
            {
               Account = settings.Account,
                ComputerName = settings.ComputerName,
                 StartTime = agentState.InstallationState.StartTime,
                CompleteTime = agentState.InstallationState.CompleteTime,
                Status = agentState.InstallationState.Status,
                 Type = agentState.InstallationState.Type,
            };
            
           
        }


        /// <summary>
        /// Reverses the mapping constructor, but only the three timestamps and the installation
        /// start, complete, status and type come back. Owners and the InstallInfoRecord account and
        /// computer name are not part of the result.
        /// </summary>
        public AgentState GetAgentState()
        {
            AgentState result;
            result = new AgentState()
            {
               LastConnectionTime = AgentState.LastConnectionTime,
                LastConfigurationUpdateTime = AgentState.LastConfigurationUpdateTime,
                LastSessionDownloadTime = AgentState.LastSessionDownloadTime
            };

            result.InstallationState= new InstallationState()
            {
                CompleteTime= this.InstallInfoRecord.CompleteTime,
                 StartTime =  this.InstallInfoRecord.StartTime,
                 Status =  this.InstallInfoRecord.Status,
                 Type =  this.InstallInfoRecord.Type
            };

            return result;
        }


    }
}
