/*
 * Restarts a Windows service, possibly on another machine. It stores a ServiceController, stops
 * the service if it is running, starts it if it is stopped or stop-pending, and then closes the
 * controller. Restart must run these steps in this order because every helper reads the same
 * stored service field.
 */
using System;
using System.ServiceProcess;

namespace EllaVan.Services
{
    public class ServiceRestarter
    {
        private static readonly int _SLEEP_TIMES = 10;
        private ServiceController service;
        /// <summary>
        /// A TimeSpan tick is 100 ns, so 10 × 600,000,000 ticks is 600 seconds. Each WaitForStatus
        /// call allows up to ten minutes.
        /// </summary>
        private TimeSpan timeOut = new TimeSpan(_SLEEP_TIMES * 600000000L);

        public void Restart(string serviceName, string machineName)
        {
            Stop(new ServiceController(serviceName, machineName));
            WaitInStopState(GetService());
            WaitInRunState(GetService());
            ServiceClose(GetService());
        }

        private void WaitInStopState(ServiceController service)
        {
            if (service.Status == ServiceControllerStatus.Running)
            {
                service.Stop();
                service.WaitForStatus(ServiceControllerStatus.Stopped, timeOut);
                service.Refresh();
            }
        }

        private void WaitInRunState(ServiceController service)
        {
            if (service.Status == ServiceControllerStatus.Stopped || service.Status == ServiceControllerStatus.StopPending)
            {
                service.Start();
                service.WaitForStatus(ServiceControllerStatus.Running, timeOut);
                service.Refresh();
            }
        }

        private void ServiceClose(ServiceController service)
        {
            service.Close();
        }

        /// <summary>
        /// Only stores the controller for the later helpers; it sends no stop request itself.
        /// </summary>
        private void Stop(ServiceController service)
        {
            this.service = service;
        }

        private ServiceController GetService()
        {
            return service;
        }
    }
}
