/*
 * Declares the contracts behind change reporting: backup loading and saving, provider license
 * details, sessions and the providers that list and delete them, report runners and their
 * progress, computer lists, console configuration setup and a shared modification record. A
 * session provider is initialized with a repository path, a managed object and a provider kind,
 * and it reports its state through Status. A report runner takes two sessions, a report path, a
 * time window and provider data, and is then run or stopped.
 */
using System;
using System.Collections.Generic;

namespace sessioninterfaces
{
    public interface IBackupManager
    {
        void Load();
        void Save();
    }

    public interface IBackupProvider
    {
        string Name();
        string[] AvailableBackups();
    }

    /// <summary>
    /// specifies change reporter provider License Info
    /// </summary>
    public interface IChangeReporterProviderLicInfo
    {
        string[] ProductCodes { get; }
        string ProductName { get; }
        int DB_productCode { get; }
        string ProductCode { get; }
        int DBversion { get; }

        // Notice, this external value may not contain "real" external value(i.e. utmAction for SRS).
        // If no external value exists, must be returned null
        object ExternalValue { get; } 
        string DBScriptName { get;}
    }

    public interface IChangeReporterSession
    {
        string Name { get;}
        eSessionProvider Provider { get;}
        string Description { get;}
        /// <summary>
        /// Status and ProviderInnerObject are the only writable members, so consumers can change a
        /// session's state or inner object in place.
        /// </summary>
        SessionStatus Status { get; set;}
        string ErrorText { get;}
        string ManagedObjectType { get; }
        DateTime DateTimeGenerated { get; }
        ProviderParameterStyle ParameterStyle { get; }
        object ProviderInnerObject { get; set;}
    }

    public interface IChangeReporterSessionProvider
    {
        void   Initialize(string strRepositaryPath, string strManagedObject, eSessionProvider pt);
        void   DeleteSession(string repositoryPath, string managedObject, IChangeReporterSession session);
        List<IChangeReporterSession> Sessions { get;}
        ProviderInitStatus Status { get;}
    }

    public interface IChangeReporterSessionReportRunner
    {
        /// <summary>
        /// providerInnerData is typed only as object, so its shape depends on the provider in use.
        /// </summary>
        void Initialize( IChangeReporterSession firstSession, IChangeReporterSession secondSession, string strReportFilePath, DateTime fromInterval, DateTime toInterval, object providerInnerData);
        void Run();
        void Stop();
        string errorText { get;}
        SessionReportRunnerStatus Status { get;}
    }

    public interface IChangeReporterSessionReportRunnerProgressStatus
    {
        SessionReportRunnerStatus RunningReportStatus { get;}
        int RunningReportPercentStatus { get;}
    }

    public interface IComputer
    {
        string Name { get;set;}
        string Description { get;set;}
        SessionStatus Status { get;set;}
        string ErrorText { get;set;}
        string PathDump { get; set; }
    }

    public interface IComputerList
    {
        List<IComputer> ComputerList {get;set;}
        string SelectServer { get;set;}
        string SelectDump { get;set;}
        string PathManagedObject { get;set;}
    }

    public interface IConsoleConfigurationSetup
    {
        void ProcessStoringConfiguration();
        /// <summary>
        /// The credentials are write-only, so callers can supply them but never read them back
        /// through this interface.
        /// </summary>
        string Account_Name {set;}
        string Account_Password {set;}
        void Remove();
    }

    /// <summary>
    /// Does not inherit IConsoleConfigurationSetup. It repeats the credential setters and Remove,
    /// and its storing call takes a long task name.
    /// </summary>
    public interface IConsoleConfigurationSetup2
    {
        void ProcessStoringConfiguration2(string LongTaskName);
        string Account_Name { set; }
        string Account_Password { set; }
        void Remove();
    }

    public interface IFSSharedObject
    {
        string Modification { get; set; }
        string FailedModification { get; set; }
    }

    public enum ELMSubProducts
    {
        spNLR = 71
    }
}
