/*
 * Parses and checks the command line for the configure command on top of the CommandLineArguments
 * base parser, and builds that command's usage text.
 */
using System;
using EllaVanLib.CommandLine;

/// <summary>
/// Summary description for ConfigureArguments
/// </summary>
internal sealed partial class ConfigureArguments : CommandLineArguments
{
    protected override void ParseCommandLineArguments(string[] args)
    {
        // Program creates this only after checking that args is not empty, so args[0] exists here.
        if (args[0] != StringTable.GetString(-2060406984))
            throw new ArgumentException(StringTable.GetString(-2060407206));

        
        base.ParseCommandLineArguments(args);

        // The object key must be present after base parsing, because ConfigurationApplier.Apply
        // indexes it without checking.
        if (!arguments.ContainsKey(StringTable.GetString(-2060407471)))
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
        // The placeholders are filled with the command word, the object key and the provider key,
        // in that order.
        return String.Format(StringTable.GetString(-2060407098), StringTable.GetString(-2060406984), StringTable.GetString(-2060407471), StringTable.GetString(-2060407328));
    }
}
