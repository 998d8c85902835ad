/*
 * Entry point: sizes the thread pool, runs one DomainCollector for the domain given on the command
 * line, and in a finally block writes all gathered messages to an error log, so the write is
 * attempted even when collection throws. One argument key supplies both the domain and the
 * thread-limit lookup; another supplies both the collector's fourth value and the log location.
 */
using System;
using System.Diagnostics;
using ADCRLib;
using sessioninterfaces.ErrorProcessing;
using EllaVanLib;
using sessioninterfaces;
using ADCRLib.Configurations.DomainConfiguration;
using ADCRLib.ErrorLog;
using ADCRLib.EventCollectorEngine;
using sessioninterfaces.Common;

using ADCRLib.Configurations.DomainConfiguration.MethodsProviders;

public sealed class Program
{
    public static void Main(string[] args)
    {
        ErrorCollector errorManager = new ErrorCollector();
        LogCollectorArgs logCollectorArgs = new LogCollectorArgs(args);
        try
        {
            ThreadPoolSizer.ApplyThreadLimit(logCollectorArgs.Arguments[StringTable.cl(287031178)]);
            DomainCollector mgr = new DomainCollector(logCollectorArgs.Arguments[StringTable.cl(287031178)],
                                                      logCollectorArgs.Arguments[StringTable.cl(287031204)],
                                                      logCollectorArgs.Arguments[StringTable.cl(287031217)],
                                                      logCollectorArgs.Arguments[StringTable.cl(287031112)]);
            // Convert.ToBoolean accepts "true" or "false" in any case and gives false for null;
            // other text throws and ends up as a logged message.
            mgr.Run(Convert.ToBoolean(logCollectorArgs.Arguments[StringTable.cl(287031143)]), errorManager);
        }
        catch (Exception e)
        {
            Trace.TraceError(Resources2.GetErrorFormat(), e.ToString());
            errorManager.AddMessage(string.Format(Resources2.GetErrorFormat(), e.Message));
        }
        finally
        {
            ErrorLogWriter logWriter = new ErrorLogWriter();
            logWriter.WriteToErrorLog(logCollectorArgs.Arguments[StringTable.cl(287031112)], errorManager.GetMessages());
        }
    }
}
