/*
 * Defines how a mail report body is produced from the data of one mailing. MailReportData carries
 * the license, the managed object configuration, the video base path and the sessions to list.
 */
using System.Collections.Generic;
using UAVR.Common;
using UAVR.Licensing;
using UavrServer.lib.Configuration;

namespace UAVR.Tasks.Reporting
{
    public interface IReportFormatter
    {
        string FormatReport(MailReportData data);
    }

    public class MailReportData
    {
        public readonly LicenseInfo LicenseInfo;
        public readonly string VideoFilesBasePath;
        public readonly ManagedObjectDefinition ManagedObjectConfiguration;
        public readonly IEnumerable<SessionInfo> Sessions;

        public MailReportData(LicenseInfo licenseInfo, ManagedObjectDefinition moConfig, string videoPath, List<SessionInfo> sessions)
        {
            this.LicenseInfo = licenseInfo;
            this.ManagedObjectConfiguration = moConfig;
            this.Sessions = sessions;
            this.VideoFilesBasePath = videoPath;
        }
    }
}
