/// <summary>
/// Translates a SID or SID-history name into an NT4-style account name through the base class's
/// name-cracking call.
/// </summary>
public sealed class DirectoryNameTranslator : NameTranslatorBase
{
    public DirectoryNameTranslator(string server, bool useCache)
        : base(server, useCache)
    {
    }

    public override string Translate(string id)
    {
        return TranslateName(id, DsNameFormat.DS_SID_OR_SID_HISTORY_NAME, DsNameFormat.DS_NT4_ACCOUNT_NAME);
    }
}
