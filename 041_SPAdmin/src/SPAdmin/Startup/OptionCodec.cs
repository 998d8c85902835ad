using System;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// The settings as the scheduled task's command line holds them: the collection's stub name, then name="value" pairs;
/// lists are joined by ListSeparator.
/// </summary>
internal static class OptionCodec
{
    public const string ListSeparator = ";";
    private const string CollectorName = "collect.exe";
    private static readonly Regex Pair = new Regex("(\\w+)=\"([^\"]*)\"");

    public static void ParseLine(string line, MailNotifier settings)
    {
        if (string.IsNullOrEmpty(line))
            return;
        foreach (Match m in Pair.Matches(line))
        {
            string value = m.Groups[2].Value;
            switch (m.Groups[1].Value)
            {
                case "Enabled": settings.Enabled = bool.Parse(value); break;
                case "SmtpHost": settings.SmtpHost = value; break;
                case "SmtpPort": settings.SmtpPort = int.Parse(value); break;
                case "Sender": settings.SenderAddress = value; break;
                case "Recipients": settings.Recipients = new ArrayList(Split(value)); break;
                case "Excluded": settings.ExtraAddresses.Clear(); settings.ExtraAddresses.AddRange(Split(value)); break;
                case "Folder": MailNotifier.SetBaseDirectory(value); break;
                case "UseLocalLog": settings.UseLocalLog = bool.Parse(value); break;
                case "RetentionHours": settings.RetentionHours = int.Parse(value); break;
            }
        }
    }

    public static string ToConfigString(MailNotifier settings)
    {
        StringBuilder line = new StringBuilder(CollectorName);
        Append(line, "Enabled", settings.Enabled.ToString());
        Append(line, "SmtpHost", settings.SmtpHost);
        Append(line, "SmtpPort", settings.SmtpPort.ToString());
        Append(line, "Sender", settings.SenderAddress);
        Append(line, "Recipients", string.Join(ListSeparator, (string[])settings.Recipients.ToArray(typeof(string))));
        Append(line, "Excluded", string.Join(ListSeparator, settings.ExtraAddresses.ToArray()));
        Append(line, "Folder", MailNotifier.GetBaseDirectory());
        Append(line, "UseLocalLog", settings.UseLocalLog.ToString());
        Append(line, "RetentionHours", settings.RetentionHours.ToString());
        return line.ToString();
    }

    private static void Append(StringBuilder line, string name, string value)
    {
        line.Append(' ').Append(name).Append("=\"").Append((value ?? string.Empty).Replace("\"", string.Empty)).Append('"');
    }

    private static string[] Split(string list)
    {
        return list.Split(new[] { ListSeparator }, StringSplitOptions.RemoveEmptyEntries);
    }
}
