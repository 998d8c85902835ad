using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace SCMLib.TaskInfo.Version2
{
    /// <summary>What a profile collects: its servers, and the object classes left out of the analysis.</summary>
    public class Configuration
    {
        public List<string> Servers = new List<string>();
        public List<string> IgnoredClasses = new List<string>();
    }

    /// <summary>The settings of a profile (a task): its repository, history, mail and what it collects.</summary>
    public class CTaskInfo
    {
        public string profileName = string.Empty;
        public string strLocalSavePath = string.Empty;
        public bool bUseAgents;
        public bool bTaskScheduled;
        public bool bSaveHistory;
        public int iMonthsToSave;
        public string SmtpUserFrom = string.Empty;
        public string SmtpServer = string.Empty;
        public int SmtpPort = 25;
        public bool SmtpUseSSL;
        public bool UseSSLImplicit;
        public string SmtpUserName = string.Empty;
        public string SmtpPass = string.Empty;
        public bool SmtpAuth;
        public Configuration Configuration = new Configuration();

        public static string UnenscapeProfileName(string name)
        {
            return sessioninterfaces.Shared_Methods.ConvertEncodedManObjNameToNormal(name);
        }

        /// <summary>The repository of a new profile: the Repository folder beside the task settings.</summary>
        public static string GetDefaultRepositoryPath(EditionType edition)
        {
            return Path.Combine(Path.GetDirectoryName(Funcs.GetXmlPath(edition).TrimEnd(Path.DirectorySeparatorChar)), "Repository");
        }
    }
}

namespace SCMLib.TaskInfo
{
    using SCMLib.TaskInfo.Version2;

    /// <summary>Reads and writes the profiles' task settings, one [encoded profile name].xml each in the settings folder.</summary>
    public static class TaskInfoLoader
    {
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(CTaskInfo));

        /// <summary>The settings of a profile (its encoded name), or null when it has none.</summary>
        public static CTaskInfo Load(string taskName)
        {
            string file = Path.Combine(Funcs.GetXmlPath(Globals.Edition), taskName + ".xml");
            if (!File.Exists(file))
            {
                Tracer.TraceFormatInfo("No task settings {0}", file);
                return null;
            }
            return LoadFromFile(file);
        }

        public static CTaskInfo LoadFromFile(string file)
        {
            using (StreamReader reader = new StreamReader(file))
                return (CTaskInfo)serializer.Deserialize(reader);
        }

        /// <summary>Saves the settings of the managed object's profile under its encoded name.</summary>
        public static void SaveFromManagedObject(CTaskInfo taskInfo, string managedObjectName)
        {
            string dir = Funcs.GetXmlPath(Globals.Edition);
            Directory.CreateDirectory(dir);
            using (StreamWriter writer = new StreamWriter(Path.Combine(dir, sessioninterfaces.Shared_Methods.ConvertNormalToEncodedManObjName(managedObjectName) + ".xml")))
                serializer.Serialize(writer, taskInfo);
        }
    }
}
