using System;
using System.Net;
using System.Net.Mail;
using System.Windows.Forms;

namespace EllaVan.ChangeReporterRealTime.Forms
{
    /// <summary>
    /// Checks a recipient address of an alert: sends it a test message through the console's SMTP server (from the
    /// console's sender address, with its account and SSL when set) and tells the user how it went.
    /// </summary>
    internal static class VerifyMail
    {
        public static bool MailVerify(string address, string server, string port, string from, string caption)
        {
            return MailVerify(address, server, port, from, caption, null, null, false);
        }

        public static bool MailVerify(string address, string server, string port, string from, string caption, string userName, string password, bool ssl)
        {
            try
            {
                using (SmtpClient client = new SmtpClient(server, int.Parse(port)))
                {
                    client.EnableSsl = ssl;
                    if (!string.IsNullOrEmpty(userName))
                        client.Credentials = new NetworkCredential(userName, password);
                    client.Send(from, address, caption, "This test message checks that alerts reach " + address + ".");
                }
                MessageBox.Show("A test message was sent to " + address + ".", caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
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
