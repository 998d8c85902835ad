using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using EllaVanLib;
using sessioninterfaces.ComputerCollectionTypes;

namespace ELMLib
{
    /// <summary>
    /// The settings of one ELM managed object (a profile), kept in [ELM folder]\Data\[profile]\settings.xml.
    /// </summary>
    [Serializable]
    public class TaskInfoState
    {
        public string CommonRepositoryPath = string.Empty;
        public string DailyReportTimeXml = TimeSpan.Zero.ToString();
        public bool Enable;
        public int LongArchivingPeriod;
        public List<DiscoverySharedObject> SharedObjectList = new List<DiscoverySharedObject>();
        public SmtpSettings SmtpSettings = new SmtpSettings();
        public bool UseAgents;
        public bool UseLongArchiving;
    }

    /// <summary>The mail settings of a profile: the alert and report recipients and the SMTP server.</summary>
    [Serializable]
    public class SmtpSettings
    {
        public List<string> Emails = new List<string>();
        public string From = string.Empty;
        public string Login = string.Empty;
        public string Password = string.Empty;
        public int Port = 25;
        public string Server = string.Empty;
        public bool UseAuthentication;
        public bool UseSSL;
        public bool UseSSLImplicit;
    }

    /// <summary>The settings file of ELM 6.6 (Data\[profile]\elm_params.xml), read once when upgrading.</summary>
    [Serializable]
    public class EML_Params
    {
        public string _strSavePath = string.Empty;
        public DateTime MergingTime;
        public int nMonths;
        public string admin_email_to = string.Empty;
        public string strSmtpUser = string.Empty;
        public string strUserName = string.Empty;
        public string strUserPassword = string.Empty;
        public int nSmtpPort = 25;
        public string strSmtpServer = string.Empty;
        public bool bUseAuth;
        public bool bUseSSL;
        public bool bUseSSLImplicit;
        public bool useagent;
        public bool bStore;
    }

    /// <summary>A profile's settings with the profile name they were loaded for.</summary>
    [Serializable]
    [XmlRoot("TaskInfoState")]
    public class TaskInfo : TaskInfoState
    {
        private const string SettingsFileName = "settings.xml";

        [XmlIgnore]
        public string Profile = string.Empty;

        /// <summary>The time of day of the daily report and merging.</summary>
        [XmlIgnore]
        public TimeSpan DailyReportTime
        {
            get { return TimeSpan.Parse(DailyReportTimeXml); }
            set { DailyReportTimeXml = value.ToString(); }
        }

        public static TaskInfo Default
        {
            get { return new TaskInfo(); }
        }

        /// <summary>The settings of a profile; the default ones when the profile has none yet.</summary>
        public static TaskInfo Load(string profile)
        {
            string path = Path.Combine(elm_lib.GetPathToDataFolder(profile), SettingsFileName);
            TaskInfo result = File.Exists(path) ? XmlUtility.XmlStr2Obj<TaskInfo>(XmlUtility.ReadFromFile(path)) : Default;
            result.Profile = profile;
            return result;
        }
    }

    /// <summary>What the ELM quiet-mode report runs with.</summary>
    public class ELM_Methods
    {
        [Serializable]
        public class QuietReporingFile
        {
        }
    }
}
