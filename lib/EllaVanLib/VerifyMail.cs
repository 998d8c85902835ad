using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Windows.Forms;

namespace EllaVanLib
{
    /// <summary>
    /// Checks the mail settings of a product: sends a test message about an event to the recipients listed in a CSV file
    /// (an address in the first column of each line) through the SMTP server, and tells the user how it went.
    /// </summary>
    public static class VerifyMail
    {
        public static bool MailVerify(string csvPath, string smtpServer, string eventId, string recipientsPath, string caption)
        {
            return MailVerify(csvPath, smtpServer, eventId, recipientsPath, caption, null, null, false, false);
        }

        public static bool MailVerify(string csvPath, string smtpServer, string eventId, string recipientsPath, string caption, bool authentication)
        {
            return MailVerify(csvPath, smtpServer, eventId, recipientsPath, caption, null, null, authentication, false);
        }

        public static bool MailVerify(string csvPath, string smtpServer, string eventId, string recipientsPath, string caption, bool authentication, bool ssl)
        {
            return MailVerify(csvPath, smtpServer, eventId, recipientsPath, caption, null, null, authentication, ssl);
        }

        public static bool MailVerify(string csvPath, string smtpServer, string eventId, string recipientsPath, string caption, string userName, string password)
        {
            return MailVerify(csvPath, smtpServer, eventId, recipientsPath, caption, userName, password, true, false);
        }

        public static bool MailVerify(string csvPath, string smtpServer, string eventId, string recipientsPath, string caption, string userName, string password, bool authentication)
        {
            return MailVerify(csvPath, smtpServer, eventId, recipientsPath, caption, userName, password, authentication, false);
        }

        public static bool MailVerify(string csvPath, string smtpServer, string eventId, string recipientsPath, string caption, string userName, string password, bool authentication, bool ssl)
        {
            try
            {
                string[] recipients = File.ReadAllLines(recipientsPath).Select(line => line.Split(',', ';')[0].Trim()).Where(address => address.Contains("@")).ToArray();
                using (SmtpClient client = new SmtpClient(smtpServer))
                {
                    client.EnableSsl = ssl;
                    if (authentication)
                        client.Credentials = string.IsNullOrEmpty(userName) ? CredentialCache.DefaultNetworkCredentials : new NetworkCredential(userName, password);
                    foreach (string recipient in recipients)
                        client.Send(recipient, recipient, caption + ": test message", "This is a test message for event " + eventId + " sent to check the mail settings.");
                }
                MessageBox.Show(string.Format("A test message was sent to {0} recipient(s).", recipients.Length), caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("The test message could not be sent: " + ex.Message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }
    }
}
