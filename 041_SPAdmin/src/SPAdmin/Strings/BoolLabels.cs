using System.Drawing;

/// <summary>The labels and messages of the SPAdmin screens and reports (obfuscated names kept).</summary>
internal static class BoolLabels
{
    public static string oldSnapshot { get { return "Old snapshot:"; } }
    public static string newSnapshot { get { return "New snapshot:"; } }
    public static string okB { get { return "Compare"; } }
    public static string cancelB { get { return "Close"; } }
    public static string serverC { get { return "Server:"; } }
    public static string goToForum { get { return "http://forum.example/forumdisplay.php?f=6"; } }
    public static string defaultFileName { get { return "SharePointChanges"; } }
    public static string FailedCheckRoot { get { return "Cannot check the root object: {0}"; } }
    public static string selectSnapshotsForComparisonMessage { get { return "Select the server and the two snapshots to compare."; } }
    public static string viewComparisonReport { get { return "Sample report"; } }
    public static string checkForUpdatesLabel { get { return ""; } }
    public static string downloadFromProductPageLink { get { return "Download the latest version"; } }
    public static string showPublicObjects { get { return "Show all public objects"; } }
    public static string includeHealthAnalyzerR { get { return "Keep loaded snapshots"; } }
    public static string optionsFormName { get { return "SharePoint snapshot compare"; } }

    public static string sh() { return "Examplesoft Security in SharePoint"; }
    public static string sz() { return "Start SPAdmin through one of its programs: setupcfg.exe, viewer.exe, debugcollect.exe, buildschema.exe, dbimport.exe or setup.exe."; }
    public static string uf() { return "SPAdmin was started under an unknown name."; }
    public static string ru() { return "The database import is available in the full version only."; }
    public static string so() { return "The licence of Examplesoft Security in SharePoint is missing or has expired: no changes were collected."; }
    public static string sq() { return "No changes were found."; }
    public static string tj() { return "</body></html>"; }
    public static string tk() { return "<html><body>"; }
    public static string sr() { return "<p>{0}{1}</p>"; }
    public static string ss() { return "<h3>Snapshots</h3>"; }
    public static string sw() { return "SharePoint farm configuration changes"; }
    public static string tb() { return "New: "; }
    public static string tc() { return "Changed: "; }
    public static string tz() { return "Cannot send the report to {0}: {1}"; }
    public static string Title() { return "Examplesoft Security in SharePoint"; }
    public static string TaskEnabled() { return "The collection task is saved and enabled."; }
    public static string TaskDisabled() { return "The collection task is saved and disabled."; }
    public static string TaskErrorFormat() { return "Cannot save the scheduled task: {0}"; }
    public static string TaskWarningFormat() { return "The scheduled task is saved: {0}"; }
    public static string WarningCaption() { return "Warning"; }
    public static string ErrorCaption() { return "Error"; }
    public static string NoExcludedUserList() { return "The list of excluded users is empty."; }
    public static string MustSpecifySearchDate() { return "Specify the SMTP server and port."; }
    public static string NoFileNameSpecified() { return "Specify the report folder."; }
    public static string MissingCheckPeriod() { return "Specify the retention period."; }
    public static string NoScheduledTask() { return "The collection task is not scheduled yet: save it with OK first."; }
    public static string SmallBusinessInstalled() { return "This feature is available in the full version only."; }
    public static string ImportExclusion() { return "Import the excluded users"; }
    public static string ExportExclusion() { return "Export the excluded users"; }
    public static string allFieldsShouldBeSelectedMessage() { return "Select the server and both snapshots."; }
    public static string warningMessageBoxTitle() { return "Warning"; }
    public static string oldChangeAtLaterTimeMessage() { return "The old snapshot must be earlier than the new one."; }
    public static string saveReportDialogTitle() { return "Save the comparison report"; }
    public static string noLinkInfoInInitionFileMessage() { return "No download link is configured."; }
    public static string errorMessageBoxTitle() { return "Error"; }
    public static string availableInFullVersionMessage() { return "This is available in the full version only."; }
    public static string noSnapshotsFoundWarningMessage() { return "No server has two snapshots to compare yet."; }
    public static string exceptionMessageFormat() { return "Error: "; }

    /// <summary>The program icon (no product art here: the system's application icon).</summary>
    public static Icon rb() { return SystemIcons.Application; }
    public static Icon GetAppIcon() { return SystemIcons.Application; }
    public static Icon FormIcon() { return SystemIcons.Application; }
}
