/// <summary>
/// A translator bound to one domain whose Translate converts a SID or SID-history name into an NT4
/// account name through NameTranslatorBase.TranslateName.
/// </summary>
public sealed class SimpleNameTranslator : NameTranslatorBase
{
    public SimpleNameTranslator(string domainName, bool flag)
        : base(domainName, flag)
    {
    }

    public override string Translate(string value)
    {
        return TranslateName(value, NtdsNameTranslator.DsNameFormat.DS_SID_OR_SID_HISTORY_NAME, NtdsNameTranslator.DsNameFormat.DS_NT4_ACCOUNT_NAME);
    }
}
