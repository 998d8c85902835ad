using System.Collections.Generic;
using System.IO;

/// <summary>
/// The strings of the log collector: its command-line keys, file, registry and resource names, mode words, formats
/// and trace messages, looked up by the ids the code was compiled with.
/// </summary>
internal static class StringTable
{
    private static readonly Dictionary<int, string> strings = new Dictionary<int, string>
    {
        // command line
        { 287031178, "domain" },
        { 287031204, "domainname" },
        { 287031217, "collectorpath" },
        { 287031112, "backuppath" },
        { 287031143, "readonly" },
        // resources
        { 287031166, "ADCRLogCollector.Resources" },
        { 287031074, "DefaultConfig" },
        { 287030469, "DumpFailedMessage" },
        { 287030488, "ErrorFooter" },
        { 287030518, "ErrorDetailFormat" },
        { 287030415, "ErrorFormat" },
        { 287030439, "UserErrorFormat" },
        { 287030461, "WarningFormat" },
        { 287030338, "StartMessage" },
        { 287030369, "DoneMessage" },
        { 287030393, "DomainErrorFormat" },
        // the per-DC mode file
        { 287031035, Path.DirectorySeparatorChar.ToString() },
        { 287030915, "ADCRLogCollector.cfg" },
        { 287030872, "remote" },
        { 287030895, "agent" },
        { 287030899, "skip" },
        { 287030788, "skipsilent" },
        { 287030807, "suppress" },
        { 287030977, "Loading the collection settings of " },
        { 287031015, ", read-only mode: " },
        { 287030931, "Reading the collection settings file" },
        { 287030952, "Collection settings line" },
        { 287030852, "The line names this domain controller" },
        { 287030828, "Written the default collection settings to " },
        { 287031240, "Domain controller {0}: mode {1}, errors suppressed: {2}" },
        // the domain run
        { 287029696, "Collecting the logs of domain {0}" },
        { 287029739, "All collection jobs are done" },
        { 287029649, "Saving the collection progress" },
        { 287029674, "Progress errors: " },
        { 287029599, "Domain {0} is being collected by another collector" },
        { 287029567, "Collection finished" },
        { 287029146, "Locking the domain" },
        { 287029060, "ADCRLogCollector_" },
        { 287029097, "Unlocking the domain" },
        { 287029013, "Domain unlocked" },
        { 287029043, "Cannot unlock domain {0}: {1}" },
        { 287029258, "SuppressCollectorErrors" },
        { 287029300, "0" },
        { 287029304, "1" },
        { 287028951, "Starting the collection jobs" },
        { 287028981, "Domain controller " },
        { 287028877, "Skipped" },
        { 287028915, ", " },
        { 287028923, "Skipped silently" },
        { 287028739, "Starting its collection job" },
        { 287028783, "Waiting for the collection jobs" },
        { 287029199, "Waiting for the job of " },
        { 287029218, "The logs of these domain controllers were not collected, as the collection settings say: " },
        { 287029123, ". " },
        // the thread limit
        { 287029481, "Cannot set the thread limit: {0}" },
        { 287029394, "Thread limit: {0}" },
        { 287029322, "Cannot read the thread limit: {0}" },
        // one DC's job
        { 287029901, "Collection job started for " },
        { 287029934, "Temporary file: " },
        { 287029946, "Source DC: " },
        { 287029850, "" },
        { 287029858, "Saving the events" },
        { 287029883, "Retrieving the AD time stamps" },
        { 287029794, "Reading the time stamps" },
        { 287030714, "Reading the time stamps file " },
        { 287030630, "Progress locked" },
        { 287030654, "Opening the compressed file" },
        { 287030551, "Reading its lines" },
        { 287030733, "=" },
        { 287030741, "yyyyMMddHHmmss" },
        { 287030566, "Time stamps read" },
        { 287030585, "Cannot read the time stamps: " },
        { 287029976, "Progress unlocked" },
        { 287030214, "HResult" },
        { 287030228, "RPC server is unavailable" },
        { 287030257, " Check that the domain controller is on line and that its firewall lets RPC through." },
        { 287030114, "Collection job failed: " },
        { 287030139, "Deleting the temporary file" },
        { 287030040, "Cannot delete the temporary file: " },
        { 287030072, "Collection job finished" },
        { 287029458, "Cannot split the dumper's errors: " },
    };

    internal static string cl(int id)
    {
        return strings[id];
    }
}
