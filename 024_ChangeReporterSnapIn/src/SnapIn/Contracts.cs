// The snap-in's own contracts between its nodes, views, controls and wizard pages, and its small shared values.
using System;
using System.Windows.Forms;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.SnapInLib;
using EllaVanLib.WizardFramework;

// Namespaces the snap-in's files import that hold nothing of this build.
namespace EllaVan.ChangeReporterSnapIn.Nodes { }
namespace EllaVan.ChangeReporterSnapIn.Properties { }
namespace EllaVan.ProviderInteropController.Interfaces { }
namespace EllaVan.CommonHelper.Highlighting { }
namespace EllaVanLib.UserLog { }
namespace EllaVanLib.GUIHelpers { }
namespace EllaVanLib.ChangeReporterResources { }
namespace EllaVanLib.Controls.DataGridViewControls { }
namespace EllaVanProviders { }
namespace SessionInterfaces { }

/// <summary>The node that holds the loaded configuration (the console's root).</summary>
public interface IConfigurationHost
{
    EllaVan.ChangeReporterConfigurator.ChangeReporterConfigurator Configurator { get; }
}

/// <summary>Shows dialogs, messages and wizards owned by the console.</summary>
internal interface IMessageDisplay
{
    DialogResult ShowDialog(Form form);

    DialogResult ShowMessage(string caption, string text, MessageBoxIcon icon);

    DialogResult ShowWizard(WizardSheet wizard);
}

/// <summary>A control that reloads what it shows.</summary>
internal interface IControlUpdater
{
    void UpdateControl();
}

internal interface IRefreshable
{
    void Refresh();
}

/// <summary>Takes the error that stopped the console from starting, or clears it and reports the lesser ones.</summary>
internal interface IErrorReporter
{
    void ClearError();

    void ReportError(Exception error);

    Exception GetError();
}

/// <summary>A view that shows an error.</summary>
internal interface IChangeReporterFormErrorProvider
{
    string ErrorTitle { get; }

    string ErrorText { get; }
}

/// <summary>A node that supplies the account the console's tasks run under.</summary>
internal interface ICredentialSource
{
}

public interface IAccountInformationSaver
{
    /// <summary>Saves the account; false when it could not be saved (the user has been told).</summary>
    bool Save(string accountName, string accountPassword);
}

/// <summary>A provider whose automatic audit (SACL) configuration the user can switch on or off.</summary>
public interface IAutoAuditProvider
{
    string Name { get; }

    string Description { get; }

    bool EnableAutoAudit { get; set; }

    bool AutoAuditPanelVisible { get; }
}

/// <summary>A wizard page that adds lines to the summary of the wizard.</summary>
public interface IDetailsProvider
{
    string Details { get; }
}

/// <summary>The node of a managed object, as its pane sees it.</summary>
internal interface INodeRefresher
{
    ManagedObject ManagedObject { get; }

    void RefreshNode(NotifyEventArgs args);
}

public delegate void ChangedStatusFunc(IProviderStateController controller, bool restart);

public delegate void ErrorFunc(IProviderStateController controller, Exception error);

/// <summary>The state of a provider of a managed object: its collection status, and starting or stopping it.</summary>
public interface IProviderStateController
{
    string Status { get; }

    string Description { get; }

    bool CanStart { get; }

    bool IsRunning { get; }

    string ProviderName { get; }

    string ProviderDisplayName { get; }

    void Start();

    void Stop();

    void StartPolling();

    void StopPolling();

    void Shutdown();

    void OnErrorHandler(IWin32Window owner, Exception error);

    event ChangedStatusFunc ChangedStatusEvent;

    event ErrorFunc ErrorEvent;
}

/// <summary>The settings nodes a view can ask the console to select.</summary>
public enum SelectNodeAction
{
    snLicensing,
    snRepository,
    snSMTP,
    snSQLReporting,
    snSchedule,
    snSyslogPlatform,
    snConsoleAudit
}

/// <summary>Notifications of the snap-in beyond the library's action types.</summary>
public enum SelectNodeActionType
{
    /// <summary>A view's command asks the console to select the settings node named by the tag.</summary>
    CommandAction = 1000
}

internal enum WorkOutcome
{
    Succeeded,
    Failed
}

/// <summary>True while a control fills itself with the stored values, so that its change handlers keep still.</summary>
internal sealed class InitialStateHolder
{
    private bool initialState = true;

    public bool InitialState
    {
        get { return initialState; }
        set { initialState = value; }
    }
}

internal static class DEF
{
    public static readonly string YES = "Yes";
    public static readonly string NO = "No";
}

internal static class SnapinConstants
{
    /// <summary>Shown as the default account before one is set.</summary>
    public static readonly string DefaultAccountName = "not specified";

    /// <summary>The place in the default account option's text that takes the account name.</summary>
    public static readonly string DefaultNameDesriptor = "{0}";
}

internal static class RepositorySettingsUserControlStrings
{
    public static readonly string ChooseDirectoryForStoringData = "Choose the folder where the audit data is stored.";
}

internal static class EllaVanGetText
{
    public static string GetString(string name)
    {
        switch (name)
        {
            case "NotConfigured":
                return "Not configured";
            default:
                return name;
        }
    }
}

internal static class Localization
{
    public static readonly string AccessToProviderAccountIsDeniedException_Text = "The account cannot be used to collect data: {0}";
}

namespace EllaVan.ChangeReporterSnapIn.WIZARD.MSTN_resources
{
    internal static class MSTN_Definitions
    {
        internal static class Def
        {
            /// <summary>The registry key of the per-product snapshot import settings (under the product key).</summary>
            public static readonly string PER_PRODUCT_T_REG_KEYNAME = "Snapshot Settings";
        }
    }
}
