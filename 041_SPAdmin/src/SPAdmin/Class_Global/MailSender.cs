/*
 * Sends one HTML notification per configured recipient over SMTP, using the settings of a
 * MailNotifier. SendNotification builds each message and hands it to SendMessage, which configures
 * a fresh client, sets the sender and sends. When no body is given, SendNotification assembles one
 * from label pieces and MailNotifier.BodyPrefix.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Mail;
using System.Text;

internal static class MailSender
{
    public static void SendNotification(MailNotifier notifier, string body)
    {
        foreach (string recipient in notifier.Recipients)
        {
            // Each recipient gets its own message, so a bad address affects only its own send.
            MailMessage message = new MailMessage();
            message.Subject = BoolLabels.sw();
            
            message.IsBodyHtml = true;
            if (!string.IsNullOrEmpty(body))
            {
                message.Body = body;
            }
            else
            {
                message.Body = BoolLabels.tk();
                message.Body = message.Body + string.Format(BoolLabels.sr(), string.Empty, MailNotifier.BodyPrefix) + ResourceStrings.ur(2107458538) + BoolLabels.sq();
                message.Body += BoolLabels.tj();
            }
            message.To.Clear();

            try
            {
                message.To.Add(recipient);
                SendMessage(notifier, message);
            }
            catch (Exception ex)
            {
                // The inner exception message is appended directly after the outer one. The
                // failure goes to Trace and the event log, and the loop moves on to the next
                // recipient.
                string errorText = ex.Message + (ex.InnerException !=null ? ex.InnerException.Message : string.Empty);
                Trace.TraceInformation(string.Format(BoolLabels.tz(), recipient, errorText), ResourceStrings.ur(2107462514));
                EllaVanLib.CEventLog.GetInstance().LogEvent(ResourceStrings.ur(2107462514), string.Format(BoolLabels.tz(), recipient, errorText));
            }
        }
    }

    private static void SendMessage(MailNotifier notifier, MailMessage message)
    {
        // A new client is made for each message. The timeout set below is in milliseconds, so
        // 1000000 allows about 16.7 minutes.
        SmtpClient client = new SmtpClient();
        client.Host = notifier.SmtpHost;
        client.Port = notifier.SmtpPort;

        //Email timeout    
        client.Timeout = 1000000;

        // Credentials are an empty NetworkCredential with no user name or password.
        System.Net.NetworkCredential credential = new System.Net.NetworkCredential();
        client.Credentials = credential;

        message.SubjectEncoding = System.Text.Encoding.UTF8;
        message.BodyEncoding = System.Text.Encoding.UTF8;
        // Uses the separator the constructor puts in addresses. A sender already containing it is
        // used as is; otherwise the separator and Domain are appended to the bare name.
        if (notifier.SenderAddress.Contains(ResourceStrings.ur(2107458565)))
        {
            message.From = new MailAddress(notifier.SenderAddress);
        }
        else
        {
            message.From = new MailAddress(notifier.SenderAddress + ResourceStrings.ur(2107458565) + notifier.Domain);
        }

        client.Send(message);
        message.Dispose();
    }
}
