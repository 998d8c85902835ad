/*
 * Starts the process as a Windows service that hosts one WindowsService, and installs a
 * process-wide handler that writes any unhandled exception, its sender and whether the runtime is
 * terminating to the trace listeners.
 */
#define TRACE
using System;
using System.Diagnostics;
using System.ServiceProcess;


#nullable disable
internal static class Program
{
    private static void Main(string[] args)
    {
      // The handler is attached before ServiceBase.Run, so exceptions thrown later on the
      // service's own threads are traced too.
      AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(Program.OnUnhandledException);
      ServiceBase[] services = new ServiceBase[1]
      {
        new WindowsService()
      };
      ServiceBase.Run(services);
    }

    private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
    {
      bool flag;
      Trace.TraceInformation(ResourceDecoder.GetString(280906167) + sender.ToString() + Environment.NewLine + e.ExceptionObject.ToString());
      string str = ResourceDecoder.GetString(280906134);
      flag = e.IsTerminating;
      Trace.TraceInformation(str + flag.ToString());
    }
}
