/*
 * Turns a task's collected server sessions into change records saved through DBSaver, holds report
 * options, and mails report files. SessionReportSaver sorts the sessions and walks them in
 * adjacent pairs. In Brief mode it builds a change report between the snapshots of each pair. In
 * any other mode it loads DMLAudit data for the later session of each pair. A cancel request from
 * the shared progress bar is raised as an ApplicationException carrying a fixed message, which the
 * outer catch recognises and only logs. ReportMailer sends one message per recipient with every
 * stored attachment.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Mail;
using System.Windows.Forms;
using EllaVanLib;
using EllaVanLib.DataBase.SQLCR;
using sessioninterfaces;
using SQLCRLib;
using SQLCRLib.DMLAudit;
using SQLCRLib.ServerSessions;
using SQLCRLib.ServerSessions.Version1;

internal sealed class SessionReportSaver
{
    // Fields
    private readonly string emptyChangesException = LocalizedStrings.LocalizedText26();
    /// <summary>
    /// Set by CheckForCancel and cleared only through SetAborted(false). Once it is true, every
    /// later cancel check throws while a progress bar is attached, even if doCancel has been reset.
    /// </summary>
    private bool m_isCanceled = false;
    public ProgressBarF ProgressBar;
    public int ProgressEnd = 0;
    public int ProgressStart;

    // Methods
    internal void SaveSessionReports(List<ServerSession> _sessions, CTaskInfo task_info, string task_id, ReportContentType _reportContentType)
    {
        string tempDir;
        DBSaver dBSaver;
        int workingIndex;
        List<ServerSession> sessionsBorder2;
        List<string> snapshotsBoundList;
        bool flag;
        try
        {

            // Snapshot file names and DMLAudit data are resolved relative to this directory, so
            // both branches below read from it.
            tempDir = ServerSessionFunctions.GetServerSessionDir(task_info.LocalSavePath, task_info.strManagmentObjectName, task_id, Globals.Edition);

            // Pairs are built from neighbouring list entries, so they only span consecutive
            // sessions after this sort, using ServerSession's own ordering.
            _sessions.Sort();

            dBSaver = new DBSaver();

            if (this.ProgressBar != null)
            {
                dBSaver.pbar = this.ProgressBar;
            }

            // Starting at 1 makes session 0 serve only as the lower border. With 3 sessions the
            // pairs are (0,1) and (1,2). With 0 or 1 session nothing is saved, and in the
            // non-brief branch session 0's own audit data is never loaded.
            for (workingIndex = 1; workingIndex < _sessions.Count; workingIndex++)
            {

                if (_reportContentType == ReportContentType.Brief)
                {
                    sessionsBorder2 = new List<ServerSession>();

                    sessionsBorder2.Add(_sessions[workingIndex - 1]);
                    sessionsBorder2.Add(_sessions[workingIndex]);

                    snapshotsBoundList = ServerSessionFunctions.GetSnapshotsBySessions(sessionsBorder2);

                    // If the pair yields fewer than two snapshots there is no range to compare, so
                    // the pair is skipped without any message.
                    flag = (snapshotsBoundList.Count >= 2);

                    if (flag)
                    {
                        for (int i = 0; i < snapshotsBoundList.Count; i++)
                        {
                            // Rewrites the list in place so the builder receives full paths rather
                            // than bare names.
                            snapshotsBoundList[i] = Path.Combine(tempDir, snapshotsBoundList[i]);
                        }

                        // Only the first and last snapshot bound the comparison; any snapshots in
                        // between are not passed to the builder.
                        ChangeReportBuilder reportWriter = new ChangeReportBuilder(snapshotsBoundList[0], snapshotsBoundList[snapshotsBoundList.Count - 1]);
                        if (ProgressBar != null)
                        {
                            reportWriter.ProgressBar = ProgressBar;
                            reportWriter.ProgressBar.title = Messages.he();
                        }
                        reportWriter.SetServerName(task_id);
                        reportWriter.BuildReport(sessionsBorder2);

                        // Checked between the slow build and the save, so a cancel prevents this
                        // pair's changes from being written.
                        CheckForCancel();

                        // Brief records are stamped with the later session's StartTime and tagged
                        // with the server name held by the builder.
                        dBSaver.SaveToDB(reportWriter.GetCurrentChanges(), _sessions[workingIndex].StartTime, Launcher.SessionRetryLimit,
                                         Launcher.ProductName + StringTable.LookupString(484538820) +
                                         Launcher.GetManagementObjectName(),
                                         reportWriter.GetServerName());

                        CheckForCancel();
                    }
                }
                else
                {
                    SQLChanges sqlChanges = new SQLChanges();

                    sqlChanges.changes.AddRange(DMLAuditManager.LoadCollectedInfo(_sessions[workingIndex], tempDir));

                    // Detailed records are stamped one second after the session's StartTime and
                    // tagged with task_id directly.
                    dBSaver.SaveToDB(sqlChanges, _sessions[workingIndex].StartTime.AddSeconds(1.0), Launcher.SessionRetryLimit,
                                     Launcher.ProductName + StringTable.LookupString(484538820) +
                                     Launcher.GetManagementObjectName(),
                                     task_id);

                    CheckForCancel();
                }
            }
        }
        catch (ApplicationException exc)
        {
            // A message equal to the cancel sentinel means the user stopped the run, so it is
            // traced without a message box. Any exception ends the whole loop, so later pairs are
            // not saved.
            if (exc.Message == emptyChangesException)
            {
                Trace.TraceInformation(StringTable.LookupString(484534451) + exc.Message);
            }
            else
            {
                string str = Messages.em() + exc.Message;

                Trace.TraceInformation(str);
                Trace.TraceInformation(StringTable.LookupString(484537862) + exc.StackTrace);
                MessageBox.Show(str, AppInfo.nd(), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
        catch (Exception exc1)
        {
            string str1 = Messages.em() + exc1.Message;

            Trace.TraceInformation(str1);
            Trace.TraceInformation(StringTable.LookupString(484537862) + exc1.StackTrace);
            MessageBox.Show(str1, AppInfo.nd(), MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }
    }

    /// <summary>
    /// Does nothing without a progress bar. Otherwise it turns a pending cancel into an exception
    /// that unwinds straight out of SaveSessionReports.
    /// </summary>
    private void CheckForCancel()
    {
        if (ProgressBar != null)
        {
            if (IsAborted() || this.ProgressBar.doCancel)
            {
                SetAborted(true);
                Trace.TraceInformation(StringTable.LookupString(484534465));
                throw new ApplicationException(emptyChangesException);
            }
        }
    }

    public bool IsAborted()
    {
        return m_isCanceled;
    }

    public void SetAborted(bool _isCanceled)
    {
        m_isCanceled = _isCanceled;
    }
}

internal sealed class ReportSettings
{
    // Fields
    private DateTime startTime;
    private DateTime endTime;
    private OutputFormat target = default(OutputFormat);
    private string serverName = string.Empty;
    private string domainName = string.Empty;
    private string reportName = string.Empty;
    private EditionType m_Edition = default(EditionType);
    /// <summary>
    /// MinValue and MaxValue mark an unbounded range; HasDateRange depends on these exact defaults.
    /// </summary>
    private DateTime rangeStart = DateTime.MinValue;
    private DateTime rangeEnd = DateTime.MaxValue;
    private ReportContentType reportContentType = ReportContentType.Brief;
    private ReportResultType reportResultType = default(ReportResultType);

    // Methods
    public OutputFormat GetTarget() => target;

    public void SetTarget(OutputFormat value) => target = value;

    public string GetServerName() => serverName;

    public void SetServerName(string value) => serverName = value;

    public string GetDomainName() => domainName;

    public void SetDomainName(string value) => domainName = value;

    public string GetReportName() => reportName;

    public void SetReportName(string value) => reportName = value;

    public EditionType GetEdition() => m_Edition;

    public void SetEdition(EditionType value) => m_Edition = value;

    public DateTime GetRangeStart() => rangeStart;

    public void SetRangeStart(DateTime value) => rangeStart = value;

    public DateTime GetRangeEnd() => rangeEnd;

    public void SetRangeEnd(DateTime value) => rangeEnd = value;

    public DateTime GetStartTime() => startTime;

    public void SetStartTime(DateTime value) => startTime = value;

    public DateTime GetEndTime() => endTime;

    public void SetEndTime(DateTime value) => endTime = value;

    public ReportContentType GetContentType() => reportContentType;

    public void SetContentType(ReportContentType value) => reportContentType = value;

    public ReportResultType GetResultType() => reportResultType;

    public void SetResultType(ReportResultType value) => reportResultType = value;

    /// <summary>
    /// True only when both bounds have been changed. For example, setting only the start leaves the
    /// end at MaxValue, so the result is false.
    /// </summary>
    public bool HasDateRange() => GetRangeStart() != DateTime.MinValue && GetRangeEnd() != DateTime.MaxValue;
}

/// <summary>
/// Отправщик отчета
/// </summary>
public sealed class ReportMailer
{
    /// <summary>
    /// Хранилище файлов отчетов
    /// </summary>
    private List<string> reportAttachments = new List<string>();

    /// <summary>
    /// Параметры доступа к почтовому серверу
    /// </summary>
    private ISMTPSettings SmtpParameters;

    /// <summary>
    /// Ошибка отправки отчета
    /// </summary>
    public string ErrorMessage = string.Empty;

    /// <summary>
    /// Текст письма
    /// </summary>
    private string subject;

    /// <summary>
    /// Конструктор
    /// </summary>
    public ReportMailer(ISMTPSettings sp, string subject)
    {
        // The settings are copied so that decoding the password below does not change the caller's
        // settings object.
        this.SmtpParameters = HelpFuncs.DeepCopy(sp);
        this.SmtpParameters.SmtpPass = AD_Utils.DecodeString(this.SmtpParameters.SmtpPass);

        this.subject = subject;
        // This stores the management object name as TaskName, which feeds the subject line. The
        // subject argument is kept separately and used as the message body.
        this.SetSubject(Shared_Methods.ConvertEncodedManObjNameToNormal(Launcher.GetManagementObjectName()));
    }

    /// <summary>
    /// Хранилище файлов отчетов
    /// </summary>
    public List<string> GetAttachments() => reportAttachments;
    /// <summary>
    /// Stores the caller's list reference itself, so later changes to that list change what is
    /// attached.
    /// </summary>
    public void SetAttachments(List<string> value) => reportAttachments = value;

    /// <summary>
    /// Имя задачи, от которой отправляется отчет
    /// </summary>
    private string TaskName = string.Empty;
    public string GetSubject() => TaskName;
    public void SetSubject(string value) => TaskName = value;

    /// <summary>
    /// Returns false if any recipient fails. ErrorMessage is reset before each send, so afterwards
    /// it holds only the text of the last recipient's failure and is empty if the last send
    /// succeeded.
    /// </summary>
    public bool SendMails(IList _rcpts, ReportContentType contentType)
    {
        bool noerror = true;

        foreach (string mailTo in _rcpts)
        {
            MailMessage mailMessage = new MailMessage();

            // Non-full versions always get a fixed subject. Full versions pick the brief or
            // detailed template and insert TaskName.
            mailMessage.Subject = Globals.m_bFullVersion
                                      ? (contentType == ReportContentType.Brief
                                             ? string.Format(Messages.gp(), GetSubject())
                                             : string.Format(Messages.gq(),
                                                             GetSubject()))
                                      : Messages.gr();

            mailMessage.IsBodyHtml = true;

            // An empty body text triggers a composed default body built from the error text and
            // the generating server string.
            if (this.subject.Length > 0)
            {
                mailMessage.Body = this.subject;
            }
            else
            {
                mailMessage.Body = Messages.hj();
                mailMessage.Body = mailMessage.Body +
                                   string.Format(Messages.gb(),
                                                 string.Empty,
                                                 CTaskInfo.strError)
                                   + StringTable.LookupString(484538725)
                                       +
                                                 string.Format(Messages.fv(),
                                                               AD_Utils.GetServerWhereGeneratedString());
                mailMessage.Body += Messages.hi();
            }

            // New Attachment objects are created for every recipient because each message is
            // disposed after its send.
            foreach (string filePath in GetAttachments())
            {
                mailMessage.Attachments.Add(new Attachment(filePath));
            }

            this.ErrorMessage = string.Empty;

            // Each message carries exactly one recipient, so a failure for one address does not
            // stop delivery to the others.
            mailMessage.To.Clear();

            try
            {
                mailMessage.To.Add(mailTo);
                SendMail(this.SmtpParameters, mailMessage);
            }
            catch (System.Runtime.InteropServices.COMException exc)
            {
                noerror = false;
                // The inner exception's message is appended directly, without a separator.
                this.ErrorMessage = exc.Message + (exc.InnerException != null ? exc.InnerException.Message : string.Empty);
                CEventLog.GetInstance().LogEvent(StringTable.LookupString(484531438), string.Format(Messages.hx(), mailTo, this.ErrorMessage));
                Trace.TraceInformation(string.Format(Messages.hx(), mailTo, this.ErrorMessage), StringTable.LookupString(484531438));
            }
            catch (Exception exc)

            {
                noerror = false;
                this.ErrorMessage = exc.Message + (exc.InnerException != null ? exc.InnerException.Message : string.Empty);
                CEventLog.GetInstance().LogEvent(StringTable.LookupString(484531438), string.Format(Messages.hx(), mailTo, this.ErrorMessage));
                Trace.TraceInformation(string.Format(Messages.hx(), mailTo, this.ErrorMessage), StringTable.LookupString(484531438));
            }
        }

        return noerror;
    }



    /// <summary>
    /// Отправка письма
    /// </summary>
    private void SendMail(ISMTPSettings sp, MailMessage mail)
    {
        MailSender sender = new MailSender(sp, mail);
        try
        {
            sender.SmartSendMail();
        }
        catch (Exception exc)
        {
            Trace.TraceError(StringTable.LookupString(484531428) + exc.Message);
            // Rethrown so SendMails can record the failure for this recipient.
            throw;
        }
        finally
        {
            // Runs on success and failure alike, releasing the message and the files opened for
            // its attachments.
            mail.Dispose();
        }
    }
}
