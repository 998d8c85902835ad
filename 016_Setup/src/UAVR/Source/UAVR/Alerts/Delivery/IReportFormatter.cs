/*
 * Contracts for sending one e-mail to several recipients and for formatting mail report data as a
 * string.
 */
using System.Collections.Generic;

namespace UAVR.Tasks.Reporting
{
    public interface IEMailSender
    {
        void SendEMail(string subject, string body,
            IEnumerable<string> recipients);
    }

    public interface IReportFormatter
    {
        string FormatReport(MailReportData data);
    }
}
