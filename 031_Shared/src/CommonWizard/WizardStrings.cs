using System.Drawing;
using Strings = EllaVan.SqlWizard.CommonWizard.Resources.Resources;

namespace EllaVan.SqlWizard.CommonWizard
{
    /// <summary>Messages of the configuration page and of <see cref="SqlCommon"/>.</summary>
    internal static class WizardStrings
    {
        internal static string msgError { get { return Strings.Error; } }
        internal static string msgWarning { get { return Strings.Warning; } }
        internal static string msgEmptySQLServerValue { get { return Strings.NoSQLName; } }
        internal static string msgEmptyDBValue { get { return Strings.NoDBName; } }
        internal static string msgEmptyReportServer { get { return Strings.NoReportingServiceName; } }
        internal static string msgEmptySQLUserValue { get { return Strings.NoUserName; } }
        internal static string msgEmptyPasswordValue { get { return Strings.NoPassword; } }
        internal static string msgIncorrectRecordsStoringPeriod { get { return Strings.SpecifyRetention; } }
        internal static string msgZeroRecordsStoringPeriod { get { return Strings.InvalidRetention; } }
        internal static string msgSQLServerIsNotAvailable { get { return Strings.ServerWasNotFound; } }
        internal static string msgDefineCorrectPath { get { return Strings.NoFileSelected; } }
        internal const string msgFileNotFound = "The file you specified is not the {0} installer.";
        internal const string msgURLServiceForge = "Data Source={0};Initial Catalog={1}";
        internal const string msgReportDataConnectionDescription = "EllaVanDataSource";
        internal const string msgNotValidFolderForReports = "The folder of the reports was not found; no report has been uploaded to Reporting Services.";
        internal const string msgIncorrectSplitterInReport = "The Reporting Services URLs separate the instance name with '{0}', which this SQL Server version does not use. Do you want to correct the URLs?";
        internal const string DatabaseNotExistText = "The database '{0}' does not exist on the SQL Server '{1}'. Do you want to create it?";
        internal const string DBInstanceErrorText = "Cannot create the database on the SQL Server '{0}':\r\n{1}";
        internal const string UserResultMessage = "SQL Server: {0}\r\nDatabase: {1}\r\nUser name: {2}\r\nPassword: {3}\r\nReport Server URL: {4}\r\nReport Manager URL: {5}";
        internal const string UserResultMessageWithout = "SQL Server: {0}\r\nUser name: {1}\r\nPassword: {2}\r\nReport Server URL: {3}\r\nReport Manager URL: {4}";
        internal const string IntegratedResultMessage = "SQL Server: {0}\r\nDatabase: {1}\r\nWindows authentication\r\nReport Server URL: {2}\r\nReport Manager URL: {3}";
        internal const string IntegratedResultMessageWithout = "SQL Server: {0}\r\nWindows authentication\r\nReport Server URL: {1}\r\nReport Manager URL: {2}";

        internal static string GetTitle()
        {
            return Strings.CommonSqlWizard_SetupUI_Reporting_Configuration_Wizard;
        }
    }

    /// <summary>Messages of the installation pages.</summary>
    internal static class Loc
    {
        internal const string Cancel_button_was_pushed = "The wizard was closed by the user.";
        internal const string Process_has_finished_with_error_tcl_Error_number_d = "The SQL Server setup has finished with error {0}.";
        internal const string SQLServerIsNotInstalled = "Microsoft SQL Server has not been installed.";
        internal static string Instance_installed { get { return Strings.SQLAlreadyInstalled; } }
        internal static string Error5your_account_has_no_admin_rights { get { return Strings.AccessIsDenied; } }
        internal static string downloadingPage_downloading_unexpected_error { get { return Strings.ErrorLaunchInstallator; } }
    }

    /// <summary>Messages and addresses of the download and error pages.</summary>
    internal static class GenericResource
    {
        internal const string Caption_name_Installation_Wizard = "EllaVan InstallDB Wizard";
        internal const string Confirm_use_already_downloaded_file = "The SQL Server installer has been downloaded already. Do you want to install it?";
        internal const string Error_no_space_available_on_disk = "There is not enough free space on the disk of the temporary folder: {0} bytes free, {1} bytes needed.";
        internal const string Incorrect_Account = "The SQL Server installer cannot be downloaded: the connection or the proxy settings were refused.";
        internal const string Message_proxy = "The download server cannot be reached.\r\nPlease enter the proxy settings.";
        internal const string Link_to_install_SQL_server_2005 = "http://download.microsoft.com/";
        internal const string Statement_about_unavilable_http = "(407)";
        internal const string Statement_about_unavailable_host = "Unable to connect to the remote server";
        internal const string Statement_about_host_name_could_not_resolve = "The remote name could not be resolved";
        internal const string Message_unhandled_exception_error_occurred = "An unexpected error occurred.";
        internal const string Error_total_size_of_file_is_incorrect = "The downloaded installer is incomplete. Please download it again.";
        internal const string Error_invalid_security_token = "Windows refused the security token of the setup. Please log on again and restart the wizard.";
        internal const string Error_no_write_access_to_temporary_folder = "The temporary folder cannot be written. Please check its permissions.";
        internal static string Confirm_interrupt_during_install_process { get { return Strings.DownloadingPage_OnPrevious_Do_you_really_want_back_to_the_previous_page__it_will_be_abort_download_; } }
        internal static string Confirm_interrupt_instalation { get { return Strings.CancelDownloadingRequest; } }
        internal static string Message_info_about_current_operation { get { return Strings.DownloadingPage_PreparePage_Connecting___; } }
        internal static string Message_downloading_please_wait { get { return Strings.DownloadingPage_SqlBackgroundEstablishingConnectionRunWorkerCompleted_Downloading_SQL_Server_Express___; } }
        internal static string Error_wizard_no_rights_to_complete_install { get { return Strings.AccessIsDenied; } }
    }
}

namespace EllaVan.SqlWizard.CommonWizard.Res
{
    internal static class Constant
    {
        /// <summary>Registry value (HKLM\Software\EllaVan) of the proxy dialog's "Don't show this message".</summary>
        internal const string Parameter_name_ignored_notifacation_agree_for_proxy = "ProxyNeverRemind";
    }

    internal static class Warning
    {
        internal static string Warning_unable_connect_to_server { get { return Strings.CannotConnectServer; } }
    }
}

namespace EllaVan.SqlWizard.CommonWizard.Common
{
    /// <summary>The images of the result pages, from the wizard resources.</summary>
    internal static class Resources
    {
        internal static Bitmap Ok { get { return Strings.ok; } }
        internal static Bitmap Error { get { return Strings.err; } }
        internal static Bitmap SideBanner { get { return Strings.sqlLogo; } }
    }
}
