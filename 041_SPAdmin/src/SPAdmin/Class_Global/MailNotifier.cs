/*
 * Holds mail notification settings built from the executable's location, the environment and fixed
 * resource strings, plus process-wide static paths and a domain read from the registry. The
 * constructor places the log and report paths beside the executable and takes the SMTP host and
 * sender from a domain held in an environment variable. It also seeds the recipient list with that
 * sender. The static base directory is computed once when the type is initialized and can be
 * replaced later. The registry domain is read lazily and cached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Data;
using System.Windows.Forms;
using Microsoft.Win32;

public sealed class MailNotifier
{
    public List<string> ExtraAddresses = new List<string>();
    public bool Enabled;
    public string Domain;
    public string LogPath;
    public string ReportPath;
    public string SmtpHost;
    public int SmtpPort;
    public string SenderAddress;
    public string Signature;
    /// <summary>
    /// Untyped list that the sender walks as strings, so every entry must be a string or the cast
    /// in that loop throws.
    /// </summary>
    public ArrayList Recipients;
    public bool UseLocalLog;
    public int RetentionHours;
    public bool TraceEnabled;

    public MailNotifier()
    {
        LogPath = Application.ExecutablePath;
        // Cuts the executable path at the last occurrence of a resource string. When that string
        // is absent, LastIndexOf returns -1 and Remove throws, so the path must contain it.
        LogPath = LogPath.Remove(LogPath.LastIndexOf(ResourceStrings.ur(2107458713)));
        LogPath += ResourceStrings.ur(2107458737);
        ReportPath = Application.ExecutablePath;
        ReportPath = ReportPath.Remove(ReportPath.LastIndexOf(ResourceStrings.ur(2107458713)));
        ReportPath += ResourceStrings.ur(2107458774);

        Enabled = true;

        Recipients = new ArrayList();

        SmtpPort = 25;
        UseLocalLog = false;

        RetentionHours = 24;

        // Domain is null when the environment variable is unset, and SmtpHost below then becomes
        // null as well.
        Domain = Environment.GetEnvironmentVariable(ResourceStrings.ur(2107458793));
        if (!String.IsNullOrEmpty(Domain))
        {
            Domain = Domain.ToLower();
        }

        SmtpHost = Domain;
        if (!String.IsNullOrEmpty(Domain))
        {
            // The sender becomes the user name, a resource separator and the lowercased domain.
            // Without a domain, a fixed resource address is used instead.
            SenderAddress = Environment.UserName + ResourceStrings.ur(2107458565) + Domain;
        }
        else
        {
            SenderAddress = ResourceStrings.ur(2107458573);
        }

        // The sender is always the first recipient, so a new notifier mails its own sender unless
        // the list is changed.
        Recipients.Add(SenderAddress);
    }

    public static string BodyPrefix = String.Empty;

    private static string computedDirectory;
    /// <summary>
    /// Runs during type initialization, after computedDirectory is declared, and this value stays
    /// until SetBaseDirectory replaces it.
    /// </summary>
    private static string baseDirectory = ComputeBaseDirectory();

    private static string registryDomain = null;

    public bool ReadRegistryFlag()
    {
        try
        {
            // A missing value yields null, which Convert.ToBoolean turns into false. Any
            // exception, such as lacking access, also gives false.
            return Convert.ToBoolean(Registry.GetValue(ResourceStrings.ur(2107460368), ResourceStrings.ur(2107460446), null));
        }
        catch
        {
            return false;
        }
    }

    public void WriteRegistryFlag(bool value)
    {
        try
        {
            // Writes the value name that ReadRegistryFlag reads, under a LocalMachine subkey taken
            // from its own resource string. Any failure, such as lacking rights to that hive, is
            // swallowed.
            RegistryKey mykey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(ResourceStrings.ur(2107460462));
            if (mykey != null)
                mykey.SetValue(ResourceStrings.ur(2107460446), value);
        }
        catch
        {

        }
    }

    public static string GetBaseDirectory()
    {
        return baseDirectory;
    }

    public static void SetBaseDirectory(string value)
    {
        // Null or empty input is ignored, so the current directory survives.
        if (String.IsNullOrEmpty(value))
        {
            return;
        }

        baseDirectory = value;
    }

    public static string ComputeBaseDirectory()
    {
            // Each call also overwrites the shared static computedDirectory field.
            computedDirectory = Application.ExecutablePath;
            computedDirectory = computedDirectory.Remove(computedDirectory.LastIndexOf(ResourceStrings.ur(2107458713)));
            computedDirectory += ResourceStrings.ur(2107458721);

        return computedDirectory;        
    }

    public static string GetRegistryDomain()
    {
        // Null means the value has not been read yet. After the first call the field is never
        // null, so the registry is read at most once per process.
        if (registryDomain == null)
        {
            if (Program.IsFullVersion)
            {
                object registryValue = Microsoft.Win32.Registry.GetValue(ResourceStrings.ur(2107458597), ResourceStrings.ur(2107458684), null);
                // A missing key or value is cached as an empty string.
                if (registryValue == null)
                {
                    registryValue = String.Empty;
                }

                registryDomain = registryValue.ToString();
            }
            else
            {
                registryDomain = String.Empty;
            }
        }
        return registryDomain;
    }
}
