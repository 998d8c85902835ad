/*
 * Lists the kinds of problem an account warning can report. Values run from 0 in declaration
 * order.
 */
namespace EllaVan.SnapInLib
{
    public enum AccountWarningReason
    {
        DomainConnectionIssue,
        AccountGeneralIssue,
        LogonAsBatchJobIssue,
        LocalAdminIssue,
        NoSMTPSettings,
        NoSQLSettings
    }
}
