/*
 * Sends HTML report mail over SMTP, using the server, port, sender, credentials and SSL options
 * from an SMTPSettings object. SendEMail builds a UTF-8 message from the subject, body and
 * recipients and hands it to SendMessage. SendMessage picks one of two transports: a
 * System.Net.Mail SmtpClient for plain or STARTTLS connections, or the System.Web.Mail path with
 * CDO configuration fields when the settings ask for implicit SSL. Both transports attach
 * credentials only when authentication is enabled and both the user name and the password are
 * present.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Mail;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using MailClient = System.Web.Mail;
using EllaVan.ChangeReporterConfigurator;
using UAVR.Common;
using UAVR.Tasks.Reporting;

namespace UAVR.Reporting
{
    public class SmtpMailer : IEMailSender
    {
        /// <summary>
        /// Public and settable; when it is null, SendEMail logs a warning and sends nothing.
        /// </summary>
        public SMTPSettings SmtpSettings;
        private SslPolicyErrors _policyErrors;
        private ILogger _logger;

        public SmtpMailer(ILogger logger, SMTPSettings smtpSettings)
        {
            _logger = logger;
            SmtpSettings = smtpSettings;
        }

        private SmtpClient CreateSmtpClient()
        {
            SmtpClient smtpMailClient = new SmtpClient();
            smtpMailClient.Host = SmtpSettings.ServerName;
            smtpMailClient.Port = SmtpSettings.Port;
            if (SmtpSettings.UseSmtpAuthChecked && SmtpSettings.UserName != null && SmtpSettings.FIPSUnencryptedUserPassword != null)
            {
                NetworkCredential networkCredential = new NetworkCredential();
                string[] userNameParts = SmtpSettings.UserName.Split('\\');
                if (userNameParts.Length == 2)
                {
                    networkCredential.Domain = userNameParts[0];
                    networkCredential.UserName = userNameParts[1];
                }
                else
                {
                    networkCredential.UserName = userNameParts[0];
                }
                networkCredential.Password = SmtpSettings.FIPSUnencryptedUserPassword;
                smtpMailClient.Credentials = networkCredential;
            }
            if (SmtpSettings.UseSSL)
            {
                smtpMailClient.EnableSsl = true;
                // The callback is assigned to the static ServicePointManager, so it governs
                // certificate checks for later SSL connections across the process, not only for
                // this client.
                ServicePointManager.ServerCertificateValidationCallback = CertificateValidationCallback;
            }
            // SmtpClient.Timeout is in milliseconds, so this allows 1,000 seconds per send.
            smtpMailClient.Timeout = 1000000;
            return smtpMailClient;
        }

        /// <summary>
        /// Accepts the server certificate only when the SSL handshake reported no policy errors,
        /// and keeps the last reported errors in _policyErrors.
        /// </summary>
        private bool CertificateValidationCallback(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            _policyErrors = sslPolicyErrors;
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        private void SendMessage(MailMessage message)
        {
            message.From = new MailAddress(SmtpSettings.FromAddress);
            message.BodyEncoding = Encoding.UTF8;
            message.SubjectEncoding = Encoding.UTF8;
            // SmtpClient cannot open an implicitly encrypted connection, so the SSL-implied
            // setting routes the message through System.Web.Mail instead; this applies only when
            // UseSSL is also set.
            if (SmtpSettings.UseSSL && SmtpSettings.UseSSLImpliced)
                SendUsingSslImplied(message);
            else
            {
                SmtpClient smtpClient = CreateSmtpClient();
                smtpClient.Send(message);
            }
        }

        public void SendEMail(string subject, string body, IEnumerable<string> recipients)
        {
            if (SmtpSettings == null)
            {
                _logger.Warning("SmtpSettings is not set. No report will be send");
                return;
            }
            using (MailMessage mailMessage = new MailMessage())
            {
                // MailAddressCollection.Add parses each string and throws on a malformed address,
                // which aborts the whole send.
                foreach (string recipient in recipients)
                {
                    mailMessage.To.Add(recipient);
                }
                // An empty recipient sequence ends the call with a warning before any connection
                // is attempted.
                if (mailMessage.To.Count == 0)
                {
                    _logger.Warning("NO RECIEVER SPECIFIED");
                    return;
                }
                string bodyHtml = body;
                mailMessage.Subject = subject;
                mailMessage.Body = bodyHtml;
                mailMessage.IsBodyHtml = true;
                SendMessage(mailMessage);
            }
        }

        /// <summary>
        /// Rebuilds the prepared message as a System.Web.Mail message, carrying over recipients,
        /// sender, subject, body, body encoding and the HTML flag. It then sets the server, port,
        /// SSL, timeout and authentication through CDO configuration fields.
        /// </summary>
        private void SendUsingSslImplied(MailMessage msg)
        {
            MailClient.MailMessage emsg = new MailClient.MailMessage();
            // Recipients are joined into one semicolon-separated string with a trailing separator;
            // for example, two recipients A and B give "A;B;".
            foreach (var i in msg.To)
                emsg.To = emsg.To + i.Address + ";";
            emsg.From = msg.From.Address;
            emsg.Subject = msg.Subject;
            emsg.Body = msg.Body;
            emsg.BodyEncoding = msg.BodyEncoding;
            emsg.BodyFormat = msg.IsBodyHtml ? MailClient.MailFormat.Html : MailClient.MailFormat.Text;
            const int Connect_TLS = 2;
            emsg.Fields.Add("http://schemas.microsoft.com/cdo/configuration/smtpserver", SmtpSettings.ServerName);
            emsg.Fields.Add("http://schemas.microsoft.com/cdo/configuration/smtpserverport", SmtpSettings.Port);
            emsg.Fields.Add("http://schemas.microsoft.com/cdo/configuration/smtpusessl", SmtpSettings.UseSSL);
            emsg.Fields.Add("http://schemas.microsoft.com/cdo/configuration/smtpconnectiontimeout", Connect_TLS);
            // Authentication defaults to 0 and is replaced by 1 below, together with the user name
            // and password, under the same condition the SmtpClient path uses. Here the user name
            // is passed whole, without splitting off a domain.
            emsg.Fields.Add("http://schemas.microsoft.com/cdo/configuration/smtpauthenticate", 0);
            if (SmtpSettings.UseSmtpAuthChecked && SmtpSettings.UserName != null && SmtpSettings.FIPSUnencryptedUserPassword != null)
            {
                emsg.Fields["http://schemas.microsoft.com/cdo/configuration/smtpauthenticate"] = 1;
                emsg.Fields.Add("http://schemas.microsoft.com/cdo/configuration/sendusername", SmtpSettings.UserName);
                emsg.Fields.Add("http://schemas.microsoft.com/cdo/configuration/sendpassword", SmtpSettings.FIPSUnencryptedUserPassword);
            }
            MailClient.SmtpMail.Send(emsg);
        }
    }
}
