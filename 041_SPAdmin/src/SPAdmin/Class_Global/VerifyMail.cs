using System;
using System.Collections;

/// <summary>Sends the configurator's test message with the settings on screen, through MailSender (which logs what fails).</summary>
internal static class VerifyMail
{
    public static void MailVerify(string recipients, string smtpServer, string port, string sender, string caption)
    {
        MailNotifier settings = new MailNotifier();
        settings.SmtpHost = smtpServer;
        settings.SmtpPort = int.Parse(port);
        settings.SenderAddress = sender;
        settings.Recipients = new ArrayList(recipients.Split((OptionCodec.ListSeparator + "\n\r ").ToCharArray(), StringSplitOptions.RemoveEmptyEntries));
        MailSender.SendNotification(settings, caption + ": test message");
    }
}
