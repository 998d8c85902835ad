/*
 * Restores a provider's report server structure and creates its summary table, showing credential
 * dialogs owned by a Settings window handle. RestoreSRSStructureFromProvider checks the provider
 * reference and then connects through ConnectSRS. ConnectSRS first tries without explicit
 * credentials and asks the user for them on each HTTP 401 until it connects or the user cancels.
 * The credentials that worked are then passed to ReportStructureValidator.
 * AddNewReportSummaryInfoTable works apart from this path and goes straight to the SQL Server
 * database.
 */
using System;
using EllaVan.SQLReportViewer;
using System.Net;
using System.Windows.Forms;
using EllaVanLib;
using EllaVan.ChangeReporterConfigurator;
using SCMLib;

/// <summary>
/// Restores the report server structure for a provider.
/// </summary>
internal sealed class DatabaseLoader
{
    /// <summary>
    /// Reporting services connection.
    /// </summary>
    private EllaVan.SQLReportViewer.SRS srs;
    /// <summary>
    /// Owner window for dialogs.
    /// </summary>
    private readonly Settings displayControl;
    /// <summary>
    /// Initializes a new instance of the <see cref="DatabaseLoader"/> class.
    /// </summary>
    /// <param name="controlToDisplay">The owner window for dialogs.</param>
    public DatabaseLoader(Settings controlToDisplay)
    {
        this.displayControl = controlToDisplay;
    }
    /// <summary>
    /// Restore SRS structure.
    /// </summary>
    /// <param name="reference">The provider reference .</param>
    public void RestoreSRSStructureFromProvider(ProviderReference reference)
    {
        // A missing reference or an empty database name is only traced and the method returns, so
        // callers get no exception and no signal.
        if (reference == null)
        {
            Tracer.TraceFormatInfo("Can't configure SIRESRS because selected reference is <nul>");
            return;
        }
        if (string.IsNullOrEmpty(reference.SQLReportingSettings.DataBase))
        {
            Tracer.TraceFormatInfo("Can't configure SIRESRS because database name is empty");
            return;
        }
        Credentials cr = new Credentials();
        // Starting with true makes the first connection attempt skip explicit credentials;
        // ConnectSRS sets it to false once the user has entered some.
        bool skipCreds = true;
        if (!ConnectSRS(cr, reference, ref skipCreds))
        {
            Tracer.TraceFormatInfo("Can't establish connection to SRS for '{0}' database", reference.SQLReportingSettings.DataBase);
            return;
        }
        // cr is filled only on a successful connect; if the first attempt worked, it holds empty
        // strings and skipCreds is still true.
        ReportStructureValidator rs = new ReportStructureValidator(reference, cr.UserName, cr.Password, skipCreds);
        rs.RestoreStructure(reference.SQLReportingSettings.OverwriteDataSource);
    }

    /// <summary>
    /// Returns true once ConnectSRSInternal succeeds, or false if the user cancels a credential
    /// dialog. For example, a first attempt answered with 401, then valid input, connects on the
    /// second pass with skipCreds false.
    /// </summary>
    private bool ConnectSRS(Credentials cr, ProviderReference reference, ref bool skipCreds)
    {
        bool connected = false;
        string userName = string.Empty;
        string password = string.Empty;
        DialogResult res = DialogResult.OK;
        do
        {
            try
            {
                ConnectSRSInternal(reference.SQLReportingSettings.SRSReportServer, userName, password, skipCreds);
                cr.UserName = userName;
                cr.Password = password;
                connected = true;

            }
            catch (WebException ex)
            {
                HttpWebResponse response = ex.Response as HttpWebResponse;
                // Only a 401 response leads to a credential prompt; a missing response or any
                // other status rethrows to the caller.
                if (response == null || response.StatusCode != HttpStatusCode.Unauthorized)
                {
                    throw;
                }
                CredentialFormOnePass frm = new CredentialFormOnePass(string.Format(StringResources.GetWarningText(), reference.SQLReportingSettings.SRSReportServer), string.Empty);
                frm.Text = StringResources.GetMessageText();
                frm.BtmLabel = false;
                frm.WarnAboutWrongCreds = false;
                res = frm.ShowDialog(this.displayControl);
                if (res == DialogResult.Cancel)
                {
                    break;
                }
                // The user name is trimmed but the password is kept exactly as typed.
                userName = frm.ctrlUserName.Text.Trim();
                password = frm.ctrlPasswd.Text;
                skipCreds = false;
            }

        } while (!connected && res != DialogResult.Cancel);
        return connected;
    }

    /// <summary>
    /// Creates the empty ReportSummaryInfo table, where the reports keep their summaries, in the provider's reporting
    /// database (on its SQL Server, with its account), unless the table is there.
    /// </summary>
    public void AddNewReportSummaryInfoTable(ProviderReference reference)
    {
        SQLReportingSettings settings = reference.SQLReportingSettings;
        System.Data.SqlClient.SqlConnectionStringBuilder connection = new System.Data.SqlClient.SqlConnectionStringBuilder();
        connection.DataSource = settings.SQLServer;
        connection.InitialCatalog = settings.DataBase;
        // With integrated security the Windows account is used and the stored user and password
        // are ignored.
        connection.IntegratedSecurity = settings.IsIntegratedSecurityEnabled;
        if (!settings.IsIntegratedSecurityEnabled)
        {
            connection.UserID = settings.User;
            connection.Password = settings.Password;
        }
        using (System.Data.SqlClient.SqlConnection db = new System.Data.SqlClient.SqlConnection(connection.ConnectionString))
        {
            db.Open();
            // The OBJECT_ID check makes repeated calls harmless, but an existing table is left as
            // it is even if its columns differ.
            new System.Data.SqlClient.SqlCommand("IF OBJECT_ID('ReportSummaryInfo') IS NULL CREATE TABLE ReportSummaryInfo (Id INT IDENTITY PRIMARY KEY, ManagedObject NVARCHAR(256) NOT NULL, ReportName NVARCHAR(256) NOT NULL, LastRun DATETIME NULL, Summary NVARCHAR(MAX) NULL)", db).ExecuteNonQuery();
        }
    }

    private void ConnectSRSInternal(string report_server, string userName, string password, bool skipCreds)
    {
        // One SRS instance is created on first use and reused for every retry and later call.
        if (srs == null)
        {
            srs = new EllaVan.SQLReportViewer.SRS();
        }
        srs.Connect(report_server, userName, password, skipCreds);
        // A WebException from Connect or from ValidateReportServer reaches the 401 handling in
        // ConnectSRS.
        srs.ValidateReportServer();
    }
}
/// <summary>
/// Window handle wrapper used as a dialog owner.
/// </summary>
public sealed class Settings : IWin32Window
{
    /// <summary>
    /// Dispaly handle to display messages.
    /// </summary>
    private IntPtr ctrlHandle;

    /// <summary>
    /// Returns whatever SetControlHandle last stored, which dialogs use as their owner.
    /// </summary>
    public IntPtr Handle => ctrlHandle;


    public void SetControlHandle (IntPtr value)
    {
        ctrlHandle = value;
    }
}
