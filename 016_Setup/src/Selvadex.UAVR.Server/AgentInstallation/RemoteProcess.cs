/*
 * Starts a command on a remote host and uses WMI process stop events to wait for it to end,
 * authenticating with the given account. A ProcessStopEventTracker, which watches for stops of the
 * named process, is started before the launcher runs. The tracker hands each stop event to
 * ProcessStopped. ProcessStopped accepts an event only when its process id equals the one the
 * launcher returned, and it stores that event's exit status. StartAndWaitToComplete then turns the
 * outcome into a normal return or an exception.
 */
using System;
using System.Management;
using UAVR.Common;
using UAVR.Common.RemoteProcess;
using UAVR.Common.WMI;
using UavrServer.lib.Configuration;

namespace UAVR.AgentInstallation
{
    class RemoteProcess
    {
        private readonly SecuredAccount user;

        private readonly string serverName;
        private readonly string processName;
        private readonly string commandLine;

        private readonly RemoteProcessLauncher processLauncher;
        private readonly ProcessStopEventTracker processStopEventTracker;

        private readonly TimeSpan timeout;
        /// <summary>
        /// Written by StartAndWaitToComplete and read in ProcessStopped, which the tracker calls
        /// back; volatile makes the written id visible to that reader.
        /// </summary>
        private volatile uint remotePID;

        /// <summary>
        /// Stays null until a matching stop event arrives, and also stays null when that event
        /// carries no exit status.
        /// </summary>
        public uint? ExitCode;

        public RemoteProcess(string remoteMachineName, string processName, string commandLine, SecuredAccount user, TimeSpan timeout)
        {
            this.user = user;
            this.serverName = remoteMachineName;
            this.processName = processName;
            this.commandLine = commandLine;

            // Both helpers get the account name and plain password; the tracker filters stop
            // events by processName and reports each one to ProcessStopped.
            processLauncher = new RemoteProcessLauncher(remoteMachineName, commandLine, user.AccountName, user.CleanPassword);
            processStopEventTracker = new ProcessStopEventTracker(remoteMachineName, user.AccountName, user.CleanPassword,
                                                                  processName, ProcessStopped);
            this.timeout = timeout;
        }

        public void StartAndWaitToComplete()
        {
            TraceService.InstallationRemoteProcessLogger.Debug("Sending request to start install process on host {0}", serverName);
            // Monitoring starts before the launch, so the tracker is already listening from the
            // moment the new process can end.
            processStopEventTracker.StartMonitoring();
            remotePID = processLauncher.Start();
            TraceService.InstallationRemoteProcessLogger.Debug("Remote process installing agent on host {0} was started, PID: {1} ", serverName, remotePID);

            // WaitEvent returns false when no accepted event arrived within the timeout; that case
            // is reported as a TimeoutException carrying the WMI authentication message.
            bool result = processStopEventTracker.WaitEvent(timeout);
            if (!result)
                throw new TimeoutException(InstallationMessages.WMIAuthenticationError);

            // A stop without an exit status is only logged as a warning and counts as completion,
            // not failure.
            if (ExitCode == null)
            {
                TraceService.InstallationRemoteProcessLogger.Warning(@"We had receive notification that process on remote host {0} was stopped, but event object contained empty exit code. So, we can't determine whether the process finished successfully", serverName);
                return;
            }

            if (ExitCode == 0)
            {
                TraceService.InstallationRemoteProcessLogger.Info("Operation '{0}' successfully completed on host {1}", commandLine, serverName, ExitCode);
                return;
            }
            TraceService.InstallationRemoteProcessLogger.Error(string.Format("Process '{0}' on computer '{1}' finnished with error", commandLine, serverName, ExitCode));
            // Any other exit code, for example 5, becomes an exception whose localized message
            // includes the command line and the code.
            string message = string.Format(InstallationMessages.InstallationFailureLocalized, commandLine, ExitCode);
            throw new Exception(message);
        }

        /// <summary>
        /// Returns true only for the launched process. With remotePID 4120, an event carrying
        /// ProcessID 4120 and ExitStatus 0 sets ExitCode to 0 and returns true. Stops of other
        /// processes with the same name return false. The PID is copied once so the comparison uses
        /// a single read of the volatile field.
        /// </summary>
        private bool ProcessStopped(ManagementBaseObject MBObj)
        {
            ProcessStopEventInfo eventInfo = new ProcessStopEventInfo(MBObj.Properties);
            TraceService.InstallationRemoteProcessLogger.Debug("Receive event about stopping process {0}", eventInfo.ProcessName);
            uint? localPID = remotePID;
            if (eventInfo.ProcessPID == localPID)
            {
                ExitCode = eventInfo.ExitCode;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Collects three properties of a WMI process stop event, matching their names
        /// case-insensitively; a property the event lacks leaves its field null.
        /// </summary>
        private sealed class ProcessStopEventInfo
        {
            public string ProcessName;
            public uint? ProcessPID;
            public uint? ExitCode;

            public ProcessStopEventInfo(PropertyDataCollection properties)
            {
                foreach (PropertyData property in properties)
                {
                    if (StringComparer.InvariantCultureIgnoreCase.Compare(property.Name, "ProcessID") == 0)
                        ProcessPID = (uint)property.Value;
                    else if (StringComparer.InvariantCultureIgnoreCase.Compare(property.Name, "ExitStatus") == 0)
                        ExitCode = (uint)property.Value;
                    else if (StringComparer.InvariantCultureIgnoreCase.Compare(property.Name, "ProcessName") == 0)
                        ProcessName = (string)property.Value;
                }
            }
        }
    }
}
