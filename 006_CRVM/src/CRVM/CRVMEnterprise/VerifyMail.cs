using System;
using System.Diagnostics;
using System.Net.Mail;
using System.Windows.Forms;

/// <summary>Checks the mail settings of the VMware change reporter: sends a test message through the SMTP server and tells the result.</summary>
internal static class VerifyMail
{
    public static void MailVerify(string recipients, string smtpServer, string port, string sender, string subject)
    {
        try
        {
            using (MailMessage message = new MailMessage())
            using (SmtpClient client = new SmtpClient(smtpServer, int.Parse(port)))
            {
                message.From = new MailAddress(sender);
                foreach (string address in recipients.Split(new char[] { ';', ',', ' ' }, StringSplitOptions.RemoveEmptyEntries))
                    message.To.Add(address);
                message.Subject = subject;
                message.Body = subject;
                client.Send(message);
            }
            MessageBox.Show("The test message was sent to " + recipients + ".", subject, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        catch (Exception ex)
        {
            Trace.TraceError("The test message through {0}:{1} was not sent: {2}", smtpServer, port, ex);
            MessageBox.Show("The test message was not sent: " + ex.Message, subject, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
