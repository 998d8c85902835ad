/*
 * Builds the mail report body by writing an XML document and passing it through an XSLT
 * stylesheet. The XML root "report" holds a licensing section, a report information section and
 * one element for each session. The stylesheet is compiled once in the constructor and reused for
 * every report.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Xsl;
using System.Xml.XPath;

using UAVR.Common;
using UAVR.Licensing;
using UavrServer.lib.Configuration;

namespace UAVR.Tasks.Reporting
{
    public class MailReportFormatter : IReportFormatter
    {
        private readonly XslCompiledTransform xsltransform;

        public MailReportFormatter(string xsltFilePath)
        {
            XslCompiledTransform xslTransform = new XslCompiledTransform();
            // The stylesheet is loaded and compiled here, so a missing or invalid file makes the
            // constructor throw.
            xslTransform.Load(xsltFilePath);

            this.xsltransform = xslTransform;
        }
        public string FormatReport(MailReportData data)
        {
            XmlDocument doc = new XmlDocument();

            // The XML is built in memory through the navigator's writer. It must be closed before
            // the transform below reads the document.
            using (XmlWriter rootWriter = doc.CreateNavigator().AppendChild())
            {
                rootWriter.WriteStartDocument();
                rootWriter.WriteStartElement("report");

                // The order fixes the element order the stylesheet sees: licensing, then report
                // information, then sessions.
                WriteGeneralInformation(rootWriter, data.LicenseInfo);
                WriteReportInformation(rootWriter, data);
                WriteSessions(data, rootWriter);

                rootWriter.WriteEndElement();
                rootWriter.WriteEndDocument();
            }

            using (StringWriter sw = new StringWriter())
            {
                using (XmlWriter writer = new XmlTextWriter(sw))
                {
                    xsltransform.Transform(doc.CreateNavigator(), null, writer);
                    return sw.ToString();
                }
            }
        }

        private void WriteReportInformation(XmlWriter writer, MailReportData data)
        {
            writer.WriteStartElement("CustomerReportInfo");
            writer.WriteElementString("ReportServerMachineName", Environment.MachineName);
            writer.WriteElementString("MOName", data.ManagedObjectConfiguration.DisplayName);
            writer.WriteElementString("MailReportPeriod", data.ManagedObjectConfiguration.ServerConfiguration.mailCfg.ReportPeriod.ToString());

            // The report server URL element is left out when it is null or empty.
            if (!String.IsNullOrEmpty(data.ManagedObjectConfiguration.SRSReportURL))
                writer.WriteElementString("ReportServerURL", data.ManagedObjectConfiguration.SRSReportURL);

            writer.WriteEndElement();
        }

        private static void WriteSessions(MailReportData data, XmlWriter writer)
        {
            writer.WriteStartElement("sessions");
            foreach (var session in data.Sessions)
            {
                WriteSession(data, writer, session);
            }
            writer.WriteEndElement();
        }

        private static void WriteSession(MailReportData data, XmlWriter writer, UAVR.Common.SessionInfo session)
        {
            writer.WriteStartElement("session");

            // Times are converted to local time and formatted with the current culture's short
            // date and time patterns.
            writer.WriteElementString("date", session.startTime.ToLocalTime().ToShortDateString());
            writer.WriteElementString("time_start", session.startTime.ToLocalTime().ToShortTimeString());
            writer.WriteElementString("time_end", session.EndTime.ToLocalTime().ToShortTimeString());
            // The length is divided by 1000 and read as seconds. For example, 65000 gives
            // 00:01:05.
            writer.WriteElementString("length", System.TimeSpan.FromSeconds(session.length / 1000).ToString());
            writer.WriteElementString("userAccount", session.FullUserName);
            writer.WriteElementString("computerName", session.server);
            writer.WriteElementString("video", session.GetServerFilePath(data.VideoFilesBasePath, ServerConstants.VideoCaptureExtension));

            writer.WriteEndElement();
        }

        private void WriteGeneralInformation(XmlWriter writer, LicenseInfo licenseInfo)
        {
            writer.WriteStartElement("LicensingInformation");
            try
            {
                // A violation is written only for a full, non-evaluation license that exceeds its
                // computer count.
                if (licenseInfo.IsFull && !licenseInfo.IsEval && licenseInfo.IsComputerLicenseExceeded)
                    writer.WriteElementString("LicensingViolation", licenseInfo.ComputerLicenseViolationMessage);

                writer.WriteElementString("EvaluationLic", licenseInfo.IsEval.ToString());
                writer.WriteElementString("LicenseDaysLeft", licenseInfo.LicenseDaysLeft.ToString());
                writer.WriteElementString("SupportDaysLeft", licenseInfo.SupportDaysLeft.ToString());
                writer.WriteElementString("LicenseExpirationMessage", licenseInfo.ExpirationMessage);
            }
            catch (Exception ex)
            {
                // Any exception while reading license values becomes a LicenseIntegrityCheck
                // element. Elements already written stay in place, and the report still completes.
                writer.WriteElementString("LicenseIntegrityCheck", ex.Message);
            }
            writer.WriteEndElement();
        }
    }
}
