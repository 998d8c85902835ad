/*
 * Runs ExchangeAgentService as the process's only Windows service; ServiceBase.Run blocks until
 * the service stops, and any exception escaping it is traced with message and stack before Main
 * returns.
 */
using System;
using System.Diagnostics;
using System.ServiceProcess;

static class Program
{
    static void Main()
    {
        try
        {
            ServiceBase[] ServicesToRun;
            ServicesToRun = new ServiceBase[]
            { 
            new ExchangeAgentService()
            };
            ServiceBase.Run(ServicesToRun);
        }
        catch (Exception ex)
        {
          Trace.TraceInformation("Getting Program Abortion Exception:" + ex.Message +"\r\n"+ ex.StackTrace + "\r\n");
        }
    }
}
