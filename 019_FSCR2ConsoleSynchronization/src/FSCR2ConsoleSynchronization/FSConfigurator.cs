using System.Collections.Generic;
using System.Windows.Forms;
using EllaVan.ChangeReporterProviderInterfaces;
using EllaVanLib;
using FSCRLib;

namespace EllaVan.FSChangeReporterProvider
{
    /// <summary>
    /// The configuration of the file server change reporter provider for one managed object, as the console keeps it
    /// (XML in the provider reference): the task's switches, who gets the reports, and which reports the shares ask for.
    /// </summary>
    public class FSConfiguration
    {
        public bool EnableProvider = true;
        public bool UseAgent = true;
        public EmailReportDisposition ReportDisposition = EmailReportDisposition.CSVAttachment;
        public List<MailAddress> MailAddresses = new List<MailAddress>();
        public List<MailAddress> MailReadsAddresses = new List<MailAddress>();
        public bool UseShadowCopy;
        public CTaskInfo.ProcessingMode ProcMode = CTaskInfo.ProcessingMode.Snapshots;
        // the reports of the shares: checked when every share asks for one, gray when only some do
        public CheckState ChangesReport = CheckState.Checked;
        public CheckState ChangesFailureReport = CheckState.Unchecked;
        public CheckState AccessReport = CheckState.Unchecked;
        public CheckState FailureAccessReport = CheckState.Unchecked;
    }

    /// <summary>Reads and writes the XML of an <see cref="FSConfiguration"/>.</summary>
    public class FSConfigurator
    {
        private FSConfiguration configuration = new FSConfiguration();

        public FSConfiguration Configuration
        {
            get { return configuration; }
        }

        /// <summary>The configuration of a new managed object.</summary>
        public string DefaultConfiguration
        {
            get { return XmlUtility.Obj2XmlStr(new FSConfiguration()); }
        }

        /// <summary>Reads a configuration; none (empty) leaves the default one.</summary>
        public void Load(string xml)
        {
            configuration = string.IsNullOrEmpty(xml) ? new FSConfiguration() : XmlUtility.XmlStr2Obj<FSConfiguration>(xml);
        }

        public string Save()
        {
            return XmlUtility.Obj2XmlStr(configuration);
        }
    }

    /// <summary>The provider's side of the console: the name under which the console knows it.</summary>
    public static class CBridgeFClass
    {
        public static string GetProviderName()
        {
            return "File Server Change Reporter";
        }
    }

    /// <summary>The provider's task options as the console's settings page shows them.</summary>
    public static class ScheduleTaskCommandLineCreator
    {
        /// <summary>
        /// Sets each report option of the configuration from the shares: checked when all of them ask for the report,
        /// unchecked when none does, gray (indeterminate) when only some do.
        /// </summary>
        public static void SyncGrayOptions(FSConfiguration configuration, List<CTaskInfo.ServerShare> shares)
        {
            configuration.ChangesReport = State(shares, delegate(CTaskInfo.ServerShare s) { return s.changesReport; });
            configuration.ChangesFailureReport = State(shares, delegate(CTaskInfo.ServerShare s) { return s.changesFailureReport; });
            configuration.AccessReport = State(shares, delegate(CTaskInfo.ServerShare s) { return s.accessReport; });
            configuration.FailureAccessReport = State(shares, delegate(CTaskInfo.ServerShare s) { return s.failtureAccessReport; });
        }

        private static CheckState State(List<CTaskInfo.ServerShare> shares, System.Predicate<CTaskInfo.ServerShare> report)
        {
            int count = shares.FindAll(report).Count;
            if (count == 0)
                return CheckState.Unchecked;
            return count == shares.Count ? CheckState.Checked : CheckState.Indeterminate;
        }
    }
}

namespace EllaVan.FSChangeReporterProvider.Properties
{
    /// <summary>The trace messages of the console synchronization of the file server change reporter.</summary>
    internal static class strings
    {
        public static readonly string MsgNcmTaskDoubling = "More than one scheduled task was found for ";
        public static readonly string MsgNcmChangedDeliveryTask = "The account of the console's report delivery task was set.";
        public static readonly string MsgNcmMOCreated = "The managed object was added to the console configuration.";
        public static readonly string MsgNcmProviderCreated = "The File Server Change Reporter provider was added to the managed object.";
        public static readonly string MsgNcmSynchDone = "The settings of the File Server Change Reporter were copied into the console configuration.";
        public static readonly string MsgNcmRunningConsoleRemoved = "The File Server Change Reporter was removed from the console configuration.";
    }
}
