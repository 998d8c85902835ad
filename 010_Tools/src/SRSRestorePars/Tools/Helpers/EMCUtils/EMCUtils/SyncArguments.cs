/*
 * Parses and checks the command line for the sync command and builds that command's usage text;
 * all four values that ReportSynchronizer needs must be present.
 */
using System;
using EllaVanLib.CommandLine;

/// <summary>
/// Summary description for SyncArguments
/// </summary>
internal sealed partial class SyncArguments : CommandLineArguments
{
    protected override void ParseCommandLineArguments(string[] args)
    {
        // Same command-word check as ConfigureArguments, with the same message; args[0] exists
        // because Program rejects an empty array first.
        if (args[0] != StringTable.GetString(-2060406993))
            throw new ArgumentException(StringTable.GetString(-2060407206));

        base.ParseCommandLineArguments(args);

        // All four keys are required, because Program reads each of them through the indexer
        // without a ContainsKey check.
        if (!arguments.ContainsKey(StringTable.GetString(-2060407328)) || !arguments.ContainsKey(StringTable.GetString(-2060407017)) || !arguments.ContainsKey(StringTable.GetString(-2060407035)) || !arguments.ContainsKey(StringTable.GetString(-2060406794)))
            throw new ArgumentException(StringTable.GetString(-2060407244));
    }

    private string[] names;

    protected override String[] Names
    {
        get 
        {
            return names;
        }
    }

    public string GetUsage()
    {
        // Fills the usage template with the command word and the four required keys.
        return String.Format(StringTable.GetString(-2060407268), StringTable.GetString(-2060406993), StringTable.GetString(-2060407328), StringTable.GetString(-2060407017), StringTable.GetString(-2060407035), StringTable.GetString(-2060406794));
    }
}
