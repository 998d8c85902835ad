// The constructors of the two verbs' arguments: with the command line, or none (for the usage text).
internal sealed partial class ConfigureArguments
{
    public ConfigureArguments()
    {
    }

    public ConfigureArguments(string[] args)
        : base(args)
    {
    }
}

internal sealed partial class SyncArguments
{
    public SyncArguments()
    {
    }

    public SyncArguments(string[] args)
        : base(args)
    {
    }
}
