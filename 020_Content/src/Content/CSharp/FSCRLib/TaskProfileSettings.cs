/*
 * Converts CTaskInfo to and from text. The text is either a line of -key=value parameters or a
 * reference to a named XML profile stored under the install path. SerializeTask writes a profile
 * when profileName is set, and falls back to the parameter text if saving throws. ParseSettings
 * either loads the referenced profile or splits the line and applies each pair through
 * ApplySetting. The key names are decoded into static fields when the class is initialized, and
 * the same fields are used for reading and writing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using FSCRLib;

internal sealed class TaskProfileSettings {
    /// <summary>
    /// Joins list values when writing. ApplySetting always splits lists on ';', so values read back
    /// only split correctly when this separator is ';'.
    /// </summary>
    public static string ListSeparator = StringDecoder.DecodeString(1412861666);
    protected static string ServerListKey = StringDecoder.DecodeString(1412858909);
    protected static string UseAdminSharesKey = StringDecoder.DecodeString(1412858896);
    protected static string UseAgentKey = StringDecoder.DecodeString(1412858981);
    protected static string AdminAddrsAccessKey = StringDecoder.DecodeString(1412858996);
    protected static string SmtpServerKey = StringDecoder.DecodeString(1412858953);
    protected static string SmtpPortKey = StringDecoder.DecodeString(1412858975);
    protected static string SmtpFromAddressKey = StringDecoder.DecodeString(1412858963);
    protected static string SmtpPassKey = StringDecoder.DecodeString(1412858790);
    protected static string ProfileNameKey = StringDecoder.DecodeString(1412858810);
    protected static string AdminAddrsKey = StringDecoder.DecodeString(1412858767);
    protected static string PolicyAdminAddrsKey = StringDecoder.DecodeString(1412858754);
    protected static string LocalSavePathKey = StringDecoder.DecodeString(1412858772);
    protected static string SaveHistoryKey = StringDecoder.DecodeString(1412858854);
    protected static string ServerSharesKey = StringDecoder.DecodeString(1412858872);
    protected static string MonthsToSaveKey = StringDecoder.DecodeString(1412858829);
    protected static string SaveToDbKey = StringDecoder.DecodeString(1412858843);
    protected static string UseShadowCopyKey = StringDecoder.DecodeString(1412858666);

    public static string SerializeTask(CTaskInfo t) {
        string s = string.Empty;

        // A null or empty profileName selects the inline parameter text. Otherwise the task is
        // saved to its profile file, and the returned text refers to that file.
        if (string.IsNullOrEmpty(t.profileName))
            s = BuildSettingsText(t);
        else
            s = SaveProfile(t);

        return s;
    }
    public static bool ParseSettings(string line, ref CTaskInfo t) {
        line = line.Trim();
        // A line with this prefix names a profile. Any other line is split into parameters on each
        // character of a decoded separator string.
        if (line.StartsWith(StringDecoder.DecodeString(1412859206)))
            return LoadProfile(line, ref t);

        string[] lines = line.Split(StringDecoder.DecodeString(1412861167).ToCharArray());
        return ParseSettings(lines, t);
    }
    public static bool LoadProfile(string configPath, ref CTaskInfo t) {
        try {
            // The profile name is the text between the first and second '='. A line without '='
            // throws at this point, and LoadProfile returns false.
            configPath = configPath.Split('=')[1];
            string fileName = Globals.GetRegInstallPath() + configPath + StringDecoder.DecodeString(1412859225);
            string xml = EllaVanLib.XmlUtility.ReadFromFile(fileName);

            CTaskInfo ti = EllaVanLib.XmlUtility.XmlStr2Obj<CTaskInfo>(xml);
            // A null deserialization result leaves t unchanged but still returns true; only an
            // exception leads to false.
            if (ti != null) {
                t = ti;
                t.profileName = configPath;

                // A profile without a sender address uses the SMTP user name as the sender.
                if (t.strSmtpFromAddress == null)
                    t.strSmtpFromAddress = t.strSmtpUser;
            }
            return true;
        }
        catch (Exception) {
            return false;
        }
    }
    public static bool ParseSettings(string[] parameters, CTaskInfo t) {
        bool success = true;
        foreach (string line in parameters) {
            // Every parameter must start with '-'. An empty entry, such as one from two adjacent
            // separators, passes this check but fails the '=' test below, which fails the whole
            // parse.
            if (line.Length > 0 && line[0] != '-') {
                success = false;
                break;
            }

            int i = line.IndexOf('=');
            if ((i == -1) || (i == 0)) {
                success = false;
                break;
            }

            // The key is the text between '-' and the first '=', and the value is everything after
            // that '='. For example, "-a=b=c" gives key "a" and value "b=c", and a trailing '='
            // gives an empty value.
            string parameterKey = line.Substring(1, i - 1);
            string parameterValue = string.Empty;

            int length = line.Length - i - 1;
            if (length > 0)
                parameterValue = line.Substring(i + 1, line.Length - i - 1);

            // Parsing stops at the first unknown key, and settings applied before it stay on t.
            // Malformed booleans or numbers throw from ApplySetting instead of returning false.
            success = ApplySetting(parameterKey, parameterValue, t);
            if (!success)
                break;
        }

        return success;
    }
    /// <summary>
    /// Keys are matched by exact, case-sensitive string equality against the decoded key fields.
    /// ProfileNameKey and ServerSharesKey are never matched here.
    /// </summary>
    public static bool ApplySetting(string key, string value, CTaskInfo t) {
        bool res = true;
        if (ServerListKey == key) {
            // Lists are always split on ';', whatever ListSeparator holds.
            t.ServerList = CTaskInfo.ListServersFromString(new List<string>(value.Split(';')));
        } else if (UseAdminSharesKey == key) {
            t.useAdminShares = Convert.ToBoolean(value);
        } else if (UseAgentKey == key) {
            t.m_bUseAgent = Convert.ToBoolean(value);
        } else if (SmtpServerKey == key) {
            t.strSmtpServer = value;
        } else if (SmtpPortKey == key) {
            t.nSmtpPort = int.Parse(value);
        } else if (SmtpFromAddressKey == key) {
            t.strSmtpFromAddress = value;
        } else if (SmtpPassKey == key) {
            t.strSmtpPass = value;
        } else if (AdminAddrsKey == key) {
            t.lstAdminAddrs = new ArrayList(value.Split(';'));
        } else if (AdminAddrsAccessKey == key) {
            t.lstAdminAddrsAccess = new ArrayList(value.Split(';'));
        } else if (PolicyAdminAddrsKey == key) {
            t.lstPolicyAdminAddrs = new ArrayList(value.Split(';'));
        } else if (LocalSavePathKey == key) {
            // The save path is URL-decoded here and URL-encoded on writing, so separator
            // characters inside the path survive the round trip.
            t.strLocalSavePath = HttpUtility.UrlDecode(value);
        } else if (SaveHistoryKey == key) {
            // These four settings take effect only when Globals.m_bFullVersion is set. Otherwise
            // the value is ignored but still counts as success.
            if (Globals.m_bFullVersion)
                t.bSaveHistory = Convert.ToBoolean(value);
        } else if (MonthsToSaveKey == key) {
            if (Globals.m_bFullVersion)
                t.iMonthsToSave = Convert.ToInt32(value);
        } else if (SaveToDbKey == key) {
            if (Globals.m_bFullVersion)
                t.bSaveToDB = Convert.ToBoolean(value);
        } else if (UseShadowCopyKey == key) {
            if (Globals.m_bFullVersion)
                t.bUseShadowCopy = Convert.ToBoolean(value);
        } else {
            res = false;
        }

        return res;
    }
    public static string BuildSettingsText(CTaskInfo t) {
        // Passes fifteen key-and-value pairs, thirty arguments in all, to a decoded format string.
        // Booleans use their default ToString form, which Convert.ToBoolean accepts when the text
        // is read back.
        string result = string.Format(StringDecoder.DecodeString(1412859052),
          ServerListKey, string.Join(ListSeparator, t.ServerShareToString()),
          UseAdminSharesKey, t.useAdminShares,
          SmtpServerKey, t.strSmtpServer,
          SmtpPortKey, t.nSmtpPort,
          SmtpFromAddressKey, t.strSmtpFromAddress,
          SmtpPassKey, t.strSmtpPass,
          AdminAddrsKey, string.Join(ListSeparator, (string[])t.lstAdminAddrs.ToArray(typeof(string))),
          PolicyAdminAddrsKey, string.Join(ListSeparator, (string[])t.lstPolicyAdminAddrs.ToArray(typeof(string))),
          LocalSavePathKey, HttpUtility.UrlEncode(t.strLocalSavePath),
          SaveHistoryKey, t.bSaveHistory,
          MonthsToSaveKey, t.iMonthsToSave,
          SaveToDbKey, t.bSaveToDB,
          UseAgentKey, t.m_bUseAgent,
          AdminAddrsAccessKey, string.Join(ListSeparator, (string[])t.lstAdminAddrsAccess.ToArray(typeof(string))),
          UseShadowCopyKey, t.bUseShadowCopy);

        return result;
    }
    public static string SaveProfile(CTaskInfo t) {
        string res = string.Empty;
        try {
            // The file path is the install path, then the profile name, then a decoded suffix;
            // LoadProfile builds it the same way.
            string fileName = Globals.GetRegInstallPath() + t.profileName + StringDecoder.DecodeString(1412859225);
            string xml = EllaVanLib.XmlUtility.Obj2XmlStr(t);
            EllaVanLib.XmlUtility.WriteToFile(xml, fileName);
            // On success the returned text is a decoded prefix followed by the profile name. Any
            // exception instead returns the full inline settings text.
            res = StringDecoder.DecodeString(1412858893) + t.profileName;
        }
        catch (Exception) {
            res = BuildSettingsText(t);
        }
        return res;
    }
}
