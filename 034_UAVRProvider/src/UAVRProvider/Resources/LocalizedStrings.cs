/// <summary>
/// The provider's messages, titles and help links.
/// </summary>
internal static class LocalizedStrings
{
    internal static string LocalizedString01() { return "The start of the report period is later than its end."; }
    internal static string LocalizedString03() { return "Add Application Filter"; }
    internal static string LocalizedString04() { return "The UAVR server cannot be reached."; }
    internal static string LocalizedString05() { return "The UAVR server is running."; }
    internal static string LocalizedString06() { return "{0} of {1} agents are running."; }
    internal static string LocalizedString07() { return "http://www.ellavan.com/help/uavr/application-filters.html"; }
    internal static string LocalizedString08() { return "This application filter is already in the list."; }
    internal static string LocalizedString09() { return "Edit Application Filter"; }
    internal static string LocalizedString10() { return "Integration"; }
    internal static string LocalizedString11() { return "No other product of this managed object keeps its data in a SQL Server reporting database: there is nothing to integrate the user activity records with."; }
    internal static string LocalizedString12() { return "User Activity Video Reporter"; }
    internal static string LocalizedString14() { return "Enter the privacy message that users see at logon, or turn the message off."; }
    internal static string LocalizedString15() { return "E-mail reports are turned off."; }
    internal static string LocalizedString16() { return "User activity e-mail reports:"; }
    internal static string LocalizedString17() { return "Notification"; }
    internal static string LocalizedString18() { return "Monitored Users"; }
    internal static string LocalizedString19() { return "{0} frames per second"; }
    internal static string LocalizedString21() { return "Applications"; }
    internal static string LocalizedString22() { return "Servers"; }
    internal static string LocalizedString23() { return "Users"; }
    internal static string LocalizedString24() { return "The agents' state is unknown."; }
    internal static string LocalizedString25() { return "Continuing"; }
    internal static string LocalizedString26() { return "The UAVR service is not running: user sessions are not recorded."; }
    internal static string LocalizedString27() { return "Pausing"; }
    internal static string LocalizedString28() { return "The UAVR service is running and records user sessions."; }
    internal static string LocalizedString29() { return "Starting"; }
    internal static string LocalizedString30() { return "Stopping"; }
    internal static string LocalizedString31() { return "http://www.ellavan.com/help/uavr/video-retention.html"; }
    internal static string LocalizedString32() { return "Select at least one user or group for each filter that is turned on."; }
    internal static string LocalizedString34() { return "http://www.ellavan.com/help/uavr/application-filter-samples.html"; }
}
