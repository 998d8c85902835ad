using System.ServiceProcess;

namespace UAVRServer
{
    static class Program
    {
        /// <summary>The named event that forces the e-mail reports to be sent now.</summary>
        public const string ForceMailWaitHandleName = @"Global\UAVRServerForceMail";

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main()
        {
            // AutoLog = false stops ServiceBase from writing start, stop, pause and continue
            // entries to the event log.
            ServiceBase.Run(new ServiceBase[] { new MainService { AutoLog = false } });
        }
    }
}
