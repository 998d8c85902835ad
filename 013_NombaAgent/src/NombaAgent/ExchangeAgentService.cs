using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.ServiceProcess;

/// <summary>
/// The NOMBA agent's Windows service. On start it configures the agent's event log and loads the exclusion settings
/// from the files beside the program; the feed of mailbox access records (Exchange) hands each record to
/// <see cref="Logger"/>'s WriteEntry.
/// </summary>
sealed class ExchangeAgentService : ServiceBase
{
    private static readonly TraceSwitch traceSwitch = new TraceSwitch("NombaAgent", "The NOMBA agent's trace level");

    public ExchangeAgentService()
    {
        ServiceName = "NombaAgent";
    }

    internal static AuditLogger Logger { get; private set; }

    /// <summary>The trace level (0 off to 4 verbose), from the "NombaAgent" switch of the program's configuration file.</summary>
    public static int GetTraceLevel()
    {
        return (int)traceSwitch.Level;
    }

    protected override void OnStart(string[] args)
    {
        AuditLogger logger = new AuditLogger();
        try
        {
            logger.ConfigureLogSize();
        }
        catch (Exception ex)
        {
            Trace.TraceWarning("Could not configure the event log: " + ex.Message);
        }

        string folder = Path.GetDirectoryName(typeof(ExchangeAgentService).Assembly.Location);
        logger.SetExclusionPolicy(new ExclusionList(Path.Combine(folder, ExclusionList.GetDefaultFileName())));
        logger.SetExclusionRules(new List<ExclusionRule>
        {
            new ExclusionRule(Path.Combine(folder, "LogonName.txt"), "LogonName"),
            new ExclusionRule(Path.Combine(folder, "MailboxOwner.txt"), "MailboxOwner")
        });
        Logger = logger;
        Trace.TraceInformation("The NOMBA agent started.");
    }

    protected override void OnStop()
    {
        Logger = null;
        Trace.TraceInformation("The NOMBA agent stopped.");
        Trace.Flush();
    }
}
