/// <summary>The form an account name is written in (<see cref="AccountName"/>).</summary>
public enum AccountFormat
{
    Unknown,
    DownLevelLogonName,
    UserPrincipalName
}
