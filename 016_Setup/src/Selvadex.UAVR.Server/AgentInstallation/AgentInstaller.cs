/*
 * Runs agent installs and uninstalls on remote computers. Install copies the installer file into a
 * per-host folder under C:\Windows\Temp. That file is install.xpl, or webinstall.xpl when the web
 * flag is set. Install then builds a quoted command line for rworkers.exe and hands it to
 * RemoteProcess, which starts it on the named host and blocks for up to five minutes. Uninstall
 * builds a similar command from the agent id and copies nothing. Install parameters are appended
 * as p_ pairs, with each value escaped for Windows argument parsing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UavrServer.lib.Configuration;

namespace UAVR.AgentInstallation
{
    class AgentInstaller : IAgentInstaller
    {
        /// <summary>
        /// Service is downloaded from web
        /// </summary>
        private readonly bool isServiceDownloadedFromWeb;

        /// <summary>
        /// Holds the productFilesPath given to the constructor; MainService passes the directory of
        /// the running executable here.
        /// </summary>
        private readonly string serverExePath;

        /// <summary>
        /// Constructs the instance
        /// </summary>
        /// <param name="productFilesPath">Specifies path to the folder with the product installation files. Typically it's the folder in which the server is installed</param>
        /// <param name="isServiceDownloadedFromWeb">Specifies whether the service is downloaded from web</param>
        public AgentInstaller(string productFilesPath, bool isServiceDownloadedFromWeb)
        {
            this.isServiceDownloadedFromWeb = isServiceDownloadedFromWeb;
            
            serverExePath = productFilesPath;
        }

        private string getProductFolder()
        {
            // Despite the method's name, this returns a file path: with serverExePath C:\Srv and
            // the flag false it gives C:\Srv\install.xpl, the file getLibLocalPath copies.
            return Path.Combine(serverExePath, isServiceDownloadedFromWeb ? "webinstall.xpl" : "install.xpl");
        }

        public void Install(SecuredAccount user, string serverName, Dictionary<string, string> parameters)
        {
            string libLocalPath = getLibLocalPath(getProductFolder(), serverName);

            // The copied file path, the work folder and the literal install-options are each
            // wrapped in double quotes; for host PC1 the work folder is C:\Windows\Temp\RME_PC1\.
            string command = string.Format("\"{0}\" install \"{1}\" rs \"{2}\"", libLocalPath, getTargetWorkFolder(serverName), "install-options");

            // Null parameters add nothing; each entry is appended as p_ plus its key and the
            // escaped value in quotes, so key Mode with value a b adds p_Mode "a b".
            if (parameters != null)
                foreach (var item in parameters)
                    command += string.Format(" p_{0} \"{1}\"", item.Key, escapeArgument(item.Value));
                
            // Blocks until the remote process reports its stop or the five-minute timeout passes;
            // a timeout or a non-zero exit code reaches the caller as an exception from
            // RemoteProcess.
            RemoteProcess process = new RemoteProcess(serverName, "rworkers.exe", command, user, new TimeSpan(0, InstallationTimeoutInMinutes, 0));
            process.StartAndWaitToComplete();
        }

        public void Uninstall(SecuredAccount user, string serverName, string id)
        {
            // The id goes in the first quoted token, the slot where Install puts the copied
            // installer path.
            string command = string.Format("\"{0}\" uninstall \"{1}\" xml \"{2}\"", id, getTargetWorkFolder(serverName), "uninstall-options");
            RemoteProcess process = new RemoteProcess(serverName, "rworkers.exe", command, user, new TimeSpan(0, InstallationTimeoutInMinutes, 0));
            process.StartAndWaitToComplete();
        }

        private static string escapeArgument(string value)
        {
            // Null or empty values are returned unchanged; string.Format then writes a null value
            // as an empty quoted argument.
            if (string.IsNullOrEmpty(value))
                return value;

            // A run of backslashes before a double quote is doubled and the quote gets its own
            // backslash, so a\"b becomes a\\\"b, which Windows argument parsing reads back as
            // a\"b.
            string escaped = Regex.Replace(value, @"(\\*)""", @"$1$1\""");
            // Trailing backslashes are doubled because Install places a closing quote right after
            // the value; C:\dir\ becomes C:\dir\\ so that quote still ends the argument.
            return Regex.Replace(escaped, @"(\\+)$", @"$1$1");
        }

        #region Compute Paths

        private static string getLibLocalPath(string installationFolder, string serverName)
        {
            string result = null;

            string localFolderToCopyInstaller = getTargetWorkFolder(serverName);

            try
            {
                if (!Directory.Exists(localFolderToCopyInstaller))
                    Directory.CreateDirectory(localFolderToCopyInstaller);

                // The work folder ends with a backslash, so plain concatenation gives for example
                // C:\Windows\Temp\RME_PC1\install.xpl; the copy overwrites a file left by an
                // earlier run.
                result = localFolderToCopyInstaller + Path.GetFileName(installationFolder);
                File.Copy(installationFolder, result, true); 
            }
            catch (Exception ex)
            {
                // Any failure while creating the folder or copying is rethrown with the work
                // folder in the message and the original exception kept as the inner exception.
                throw new Exception(String.Format(InstallationMessages.CopyingFilesError, localFolderToCopyInstaller), ex);
            }

            return result;
        }

        private static string getTargetWorkFolder(string serverName)
        {
            return string.Format(@"C:\Windows\Temp\RME_{0}\", serverName);
        }

        #endregion

        #region Const

        /// <summary>
        /// Five minutes, used as the wait limit for both install and uninstall.
        /// </summary>
        private const int InstallationTimeoutInMinutes = 5;

        #endregion
    }
}
