/*
 * Removes an agent service and its share folder from remote servers, then appends a timestamped
 * per-server report to a log beside the assembly. PerformAction is the entry point: it loads the
 * task settings for a managed object, expands its shared objects into host names or addresses,
 * runs RemoveAgent over them and writes the report. Every step records messages through
 * AddOperationStatus into serverStatus, which keeps only the first message per server. The order
 * of steps in RemoveAgentFromServer therefore decides what the report shows. Failures are traced
 * and swallowed at each level, so one bad server does not stop the rest.
 */
using System;
using System.IO;
using EllaVanLib;
using System.Collections.Generic;
using System.Diagnostics;
using sessioninterfaces;
using System.Xml.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using System.Reflection;
using EllaVanLib.AgentsHelper;

namespace ELMLib
{
    public class AgentRemover
    {
        #region Fields

        private readonly string serviceName = "nwagentsvc";

        private readonly string folderName = "NWAgentShare";

        private string domainName = string.Empty;

        private string serverName = string.Empty;

        private string filename = string.Empty;

        /// <summary>
        /// Holds the first status message recorded for each server, keyed by the server string as
        /// given; later messages for the same server are dropped.
        /// </summary>
        private Dictionary<string, string> serverStatus = new Dictionary<string, string>();

        #endregion


        #region Public methods

        public void RemoveAgent(List<string> servers)
        {
            foreach (var server in servers)
            {
                RemoveAgentFromServer(server);
            }
        }

        /// <summary>
        /// Uninstalls the service, then deletes the share folder, then records success. Because
        /// only the first status sticks, success appears only when neither earlier step recorded a
        /// message. If the service is absent, the report shows Service is not installed. even when
        /// the folder delete works. The outer catch traces but records nothing.
        /// </summary>
        public void RemoveAgentFromServer(string server)
        {
            try
            {
                UninstallService(server);
                DeleteFiles(server);

                Trace.TraceInformation("Operation finished for server {0}!", server);
                AddOperationStatus(server, "Agent successfully uninstalled.");
            }
            catch (Exception ex)
            {
                Trace.TraceWarning("Couldn't remove agent from server: {0}. The error is: {1}", server, ex.ToString());
            }
        }
        #endregion


        #region Private members
        /// <summary>
        /// Uninstalls only when the helper reports the service as present. An absent service or any
        /// exception becomes the message recorded for the server; an empty message records nothing.
        /// </summary>
        private void UninstallService(string server)
        {
            string message = string.Empty;
            try
            {
                InstallAgentHelper manager = new InstallAgentHelper(server, serviceName, null, null, null);
                if (manager.IsServiceInstalled())
                    manager.Uninstall();
                else
                    message = "Service is not installed.";
            }
            catch (Exception ex)
            {
                Trace.TraceWarning("Error while removing service {0} from server {1} : {2}", serviceName, server, ex.ToString());
                message = ex.Message;
            }
            if (!string.IsNullOrEmpty(message))
                AddOperationStatus(server, message);
        }

        /// <summary>
        /// Deletes the folder and everything under it through the administrative share; for
        /// example, server srv01 gives \\srv01\ADMIN$\ followed by the folder name. A missing
        /// folder is not an error, and a failed delete records the exception message.
        /// </summary>
        private void DeleteFiles(string serverName)
        {
            string folderPath = @"\\" + serverName + @"\ADMIN$\" + folderName;
            try
            {
                if (Directory.Exists(folderPath))
                    Directory.Delete(folderPath, true);
            }
            catch (Exception ex)
            {
                Trace.TraceWarning("Error while deleting " + folderPath + " : " + ex.ToString());
                AddOperationStatus(serverName, ex.Message);
            }
        }
        #endregion

        public void PerformAction(string moName)
        {
            try
            {
                // Only the encoded profile name carries over from the default settings;
                // TaskInfo.Load returns the object used for the rest of the run.
                TaskInfo settings = TaskInfo.Default;
                settings.Profile = Shared_Methods.ConvertNormalToEncodedManObjName(moName);
                settings = TaskInfo.Load(settings.Profile);

                var computers = GetComputers(settings.SharedObjectList);
                this.RemoveAgent(computers);

                var results = GetOperationResults();
                SaveResultsToFile(results);
            }
            catch(Exception ex)
            {
                Trace.TraceError("Error while removing agents: {0}", ex.ToString());
            }
        }

        /// <summary>
        /// Turns shared objects into a flat list of server names or addresses. It considers only
        /// objects whose platform ID is 4 and skips source kinds it does not recognise. An IP range
        /// contributes every address it spans, a name source its one name, and an AD source the
        /// computers it returns. Errors from AD or from the file are traced, and that source is
        /// skipped.
        /// </summary>
        private List<string> GetComputers(IEnumerable<sessioninterfaces.ComputerCollectionTypes.DiscoverySharedObject> objects)
        {
            List<string> computers = new List<string>();

            foreach (sessioninterfaces.ComputerCollectionTypes.DiscoverySharedObject obj in objects)
            {
                if (obj.Platform.ID == 4)
                {
                    //Process set by IP range
                    if (obj.Source is sessioninterfaces.ComputerCollectionTypes.IPRangeSource)
                    {
                        sessioninterfaces.ComputerCollectionTypes.IPRangeSource source = ((sessioninterfaces.ComputerCollectionTypes.IPRangeSource)obj.Source);
                        foreach (sessioninterfaces.ComputerCollectionTypes.IP ip in sessioninterfaces.ComputerCollectionTypes.IPRangeSource.GetAllAddresses(source))
                        {
                            computers.Add(ip.ToString());
                        }
                    }
                    //Process set by one computer
                    else if (obj.Source is sessioninterfaces.ComputerCollectionTypes.ComputerNameSource)
                    {
                        sessioninterfaces.ComputerCollectionTypes.ComputerNameSource source = ((sessioninterfaces.ComputerCollectionTypes.ComputerNameSource)obj.Source);
                        computers.Add(source.Name);
                    }
                    //Process set by AD
                    else if (obj.Source is sessioninterfaces.ComputerCollectionTypes.ADSource)
                    {
                        try
                        {
                            sessioninterfaces.ComputerCollectionTypes.ADSource adSource = (sessioninterfaces.ComputerCollectionTypes.ADSource)obj.Source;
                            List<string> compsFromAD = adSource.GetComputers();
                            computers.AddRange(compsFromAD);
                        }
                        catch (Exception ex)
                        {
                            Trace.TraceError("An exception occured durring get computers from ADSourse: {0}", ex.ToString());
                        }
                    }
                    else if (obj.Source is sessioninterfaces.ComputerCollectionTypes.FilePathSource)
                    {
                        sessioninterfaces.ComputerCollectionTypes.FilePathSource pathSource = (sessioninterfaces.ComputerCollectionTypes.FilePathSource)obj.Source;
                        if (File.Exists(pathSource.Path))
                        {
                            try
                            {
                                using (FileStream fs = File.Open(pathSource.Path, FileMode.Open))
                                { 
                                }

                                // Each line is trimmed, and blank or whitespace-only lines are
                                // skipped, as are names already in the list from any earlier
                                // source, compared case-sensitively. Lines " srv1 ", "srv1" and ""
                                // give one entry, srv1. Other sources add entries without this
                                // duplicate check.
                                string[] comps = File.ReadAllLines(pathSource.Path);
                                foreach (string str in comps)
                                {
                                    if (!string.IsNullOrEmpty(str) && !Regex.IsMatch(str, @"^\s*$") && !computers.Contains(str.Trim()))
                                    {
                                        computers.Add(str.Trim());
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Trace.TraceError("An exception occured durring get computers from file: {0}", ex.ToString());
                            }
                        }
                    }
                }
            }

            return computers;
        }

        private void AddOperationStatus(string server, string status)
        {
            if (!this.serverStatus.ContainsKey(server))
                this.serverStatus.Add(server, status);
        }

        /// <summary>
        /// Builds the report: a header with the current local time, then one "server: message" line
        /// per recorded server in dictionary enumeration order. With nothing recorded, for example
        /// when no servers were found, a single line says there are no agents to delete.
        /// </summary>
        private string GetOperationResults()
        {
            StringBuilder results = new StringBuilder();

            results.AppendLine(string.Format("[Time: {0}] Operation finished. Results are listed below:", DateTime.Now.ToLocalTime()));
            
            if (serverStatus.Count != 0)
            {
                foreach (string server in serverStatus.Keys)
                {
                    results.AppendLine(string.Format("{0}: {1}", server, serverStatus[server]));
                }
            }

            else
            {
                results.AppendLine("There are no agents to delete.");
            }

            return results.ToString();
        }

        /// <summary>
        /// Appends to Tracing\AgentRemover.log in the executing assembly's folder, creating the
        /// folder if needed, so reports from successive runs accumulate in one file.
        /// </summary>
        private void SaveResultsToFile(string results)
        {
            var location = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            location = Path.Combine(location, "Tracing");

            if (!Directory.Exists(location)) Directory.CreateDirectory(location);

            location = Path.Combine(location, "AgentRemover.log");

            using (StreamWriter sw = new StreamWriter(File.Open(location, FileMode.Append, FileAccess.Write)))
            {
                sw.Write(results);
            }
        }

    }
}
