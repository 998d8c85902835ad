/*
 * Console entry point that dispatches on its first argument to one of two commands. Tracing is set
 * up first, then a handler for unhandled exceptions is attached. With no arguments it prints usage
 * and returns 2. The configure command builds ConfigureArguments and runs
 * ConfigurationApplier.Apply; the sync command builds SyncArguments and a ReportSynchronizer, then
 * scans for changes. Any exception from parsing or running is traced, its message and the usage
 * are printed, and 1 is returned. Otherwise the result is 0, including for an unknown command,
 * which only prints usage.
 */
#region Using

using System;
using System.Linq;
using System.Text;
using System.Diagnostics;

using EllaVan.ChangeReporterConfigurator;
using EllaVanLib;

#endregion

internal sealed class Program
{
    
    private static int Main(string[] args)
    {
        int result = 0;

        SetupTracer();

        // The first argument, or an empty string, is logged with the argument count before any
        // validation.
        Trace.TraceInformation(StringTable.GetString(-2060406930), args.Length > 0 ? args[0] : string.Empty, args.Length.ToString());

        AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(sessioninterfaces.Shared_Methods.HandleUnhandledException);

        if (args.Length == 0)
        {
            Console.WriteLine(GetUsageString());

            return 2;
        }

        try
        {
            string command = args[0];

            if (command == StringTable.GetString(-2060406984))
            {
                ConfigureArguments arguments = new ConfigureArguments(args);
                ConfigurationApplier crc = new ConfigurationApplier(arguments);
                crc.Apply();
            }
            else if (command == StringTable.GetString(-2060406993))
            {
                SyncArguments syncArguments = new SyncArguments(args);

                // SyncArguments guarantees all four keys exist. int.Parse throws FormatException
                // on a non-numeric value, and the catch below turns that into exit code 1.
                ReportSynchronizer synchronizer = new ReportSynchronizer(syncArguments.Arguments[StringTable.GetString(-2060407017)], syncArguments.Arguments[StringTable.GetString(-2060407328)], syncArguments.Arguments[StringTable.GetString(-2060407035)], int.Parse(syncArguments.Arguments[StringTable.GetString(-2060406794)]));
                synchronizer.ScanForChanges();
            }
            else
            {
                Console.WriteLine(GetUsageString());
            }
        }
        catch (Exception e)
        {
            Trace.TraceError(StringTable.GetString(-2060406818) + e.ToString());

            Console.WriteLine(e.Message);

            Console.WriteLine(GetUsageString());

            result = 1;
        }

        return result;
    }



    private static string GetUsageString()
    {
        StringBuilder result = new StringBuilder();
        
        result.Append(StringTable.GetString(-2060406835) + Environment.NewLine);
        result.Append(StringTable.GetString(-2060406856) + Environment.NewLine);

        // Instances created without arguments supply the usage line for each command.
        result.Append(new ConfigureArguments().GetUsage() + Environment.NewLine);
        result.Append(StringTable.GetString(-2060406890) + Environment.NewLine);
        result.Append(new SyncArguments().GetUsage() + Environment.NewLine);


        return result.ToString();
    }


    private static void SetupTracer()
    {
        TraceHelper.InitTracing();
    }
}
