/// <summary>
/// Splits an account string into domain and user parts; both stay empty and the format is Unknown
/// when the input fits neither form.
/// </summary>
public sealed class AccountName
{
    private string domain;
    private string userName;
    private string accountInput;
    private AccountFormat format;

    public AccountName(string account)
    {
        string domainPart, userPart;
        SetFormat(Classify(account, out domainPart, out userPart));
        SetUserName(userPart);
        SetDomain(domainPart);
        SetAccountInput(account);
    }

    public string GetDomain()
    {
        return domain;
    }

    private void SetDomain(string value)
    {
        domain = value;
    }

    public string GetUserName()
    {
        return userName;
    }

    private void SetUserName(string value)
    {
        userName = value;
    }

    public string GetAccountInput()
    {
        return accountInput;
    }

    private void SetAccountInput(string value)
    {
        accountInput = value;
    }

    public AccountFormat GetFormat()
    {
        return format;
    }

    private void SetFormat(AccountFormat value)
    {
        format = value;
    }

    private static AccountFormat Classify(string account, out string domainPart, out string userPart)
    {
        AccountFormat result = AccountFormat.Unknown;
        domainPart = string.Empty;
        userPart = string.Empty;

        if (!string.IsNullOrEmpty(account))
        {
            string[] parts;
            if (account.Contains("\\"))
            {
                parts = account.Split(new char[] { '\\' });
                // Needs exactly one separator and two non-empty parts: "CORP\jo" gives domain
                // "CORP", user "jo"; "a\b\c" or "\jo" stays Unknown.
                if (IsValidPair(parts))
                {
                    domainPart = parts[0];
                    userPart = parts[1];
                    result = AccountFormat.DownLevelLogonName;
                }
            }
            else if (account.Contains("@"))
            {
                parts = account.Split(new char[] { '@' });
                if (IsValidPair(parts))
                {
                    domainPart = parts[1];
                    userPart = parts[0];
                    result = AccountFormat.UserPrincipalName;
                }
            }
        }
        return result;
    }

    public static AccountFormat Classify(string account)
    {
        string domainPart, userPart;
        return Classify(account, out domainPart, out userPart);
    }

    private static bool IsValidPair(string[] parts)
    {
        return parts != null
            && parts.Length == 2
            && !string.IsNullOrEmpty(parts[0])
            && !string.IsNullOrEmpty(parts[1]);
    }
}
