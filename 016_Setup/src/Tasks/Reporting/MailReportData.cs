/*
 * Read-only bundle of license, managed-object configuration, video base path and sessions that
 * ReportMailTask hands to MailSender; for the license-expired report the path and sessions are
 * null.
 */
using System.Collections.Generic;
using Ellavan.UAVR.Common;
using UAVR.Licensing;
using UAVR.Common;
using Ellavan.UAVR.ServerLib.Configuration;

namespace UAVRServer.Tasks.Reporting
{
    public class MailReportData
    {
        public readonly LicenseInfo LicenseInfo;             
        public readonly string VideoFilesBasePath;
        public readonly ManagedObjectDefinition ManagedObjectConfiguration;
        public readonly IEnumerable<SessionInfo> Sessions;

        public MailReportData(LicenseInfo licenseInfo, ManagedObjectDefinition moConfig, string videoPath, IEnumerable<SessionInfo> sessions)
        {
            LicenseInfo = licenseInfo;
            
            ManagedObjectConfiguration = moConfig;
            Sessions = sessions;
            VideoFilesBasePath = videoPath; 
        }
    }
}
