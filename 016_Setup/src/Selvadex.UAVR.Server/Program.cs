using System.ServiceProcess;
using Server;

namespace Server
{
    internal static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        private static void Main()
        {
            // Hands control to the service control manager and blocks while the service runs.
            ServiceBase.Run(new ServiceBase[]
                {
                    new MainService()
                });
        }
    }
}
