using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace SyslogLib.Rules
{
    /// <summary>
    /// The syslog rules of each platform. The options file keeps, per platform id, the rules' places
    /// (RuleInfo: guid, order, enabled); each rule itself is a file &lt;guid&gt;.xml in the rules folder.
    /// </summary>
    public class RuleManager
    {
        public class PlatformInfo
        {
            public List<RuleInfo> RulesInfo = new List<RuleInfo>();

            public bool WriteUnknownMessages;
        }

        private SerializableDictionary<int, PlatformInfo> rules = new SerializableDictionary<int, PlatformInfo>();
        private string dir;

        public SerializableDictionary<int, PlatformInfo> Rules
        {
            get { return rules; }
            set { rules = value ?? new SerializableDictionary<int, PlatformInfo>(); }
        }

        public int Count
        {
            get
            {
                int count = 0;
                foreach (PlatformInfo info in rules.Values)
                    count += info.RulesInfo.Count;
                return count;
            }
        }

        public void Load(string dir)
        {
            LoadFrom(dir);
        }

        /// <summary>Reads the rule file of each rule the platforms list; a rule whose file is missing is dropped.</summary>
        public void LoadFrom(string dir)
        {
            this.dir = dir;
            foreach (PlatformInfo info in rules.Values)
            {
                info.RulesInfo.RemoveAll(delegate(RuleInfo ri)
                {
                    string file = RuleFile(ri.RuleGuid);
                    try
                    {
                        ri.ORule = Serializator<Rule>.LoadFrom(file);
                        ri.ORule.File = file;
                        return false;
                    }
                    catch (Exception ex)
                    {
                        Trace.TraceWarning("Syslog rule {0} was not loaded: {1}", file, ex.Message);
                        return true;
                    }
                });
                info.RulesInfo.Sort();
            }
        }

        public void Add(RuleInfo rule)
        {
            PlatformInfo info;
            if (!rules.TryGetValue(rule.ORule.PlatformID, out info))
            {
                info = new PlatformInfo();
                rules.Add(rule.ORule.PlatformID, info);
            }
            info.RulesInfo.Add(rule);
        }

        public void Remove(RuleInfo rule)
        {
            PlatformInfo info;
            if (rules.TryGetValue(rule.ORule.PlatformID, out info))
                info.RulesInfo.Remove(rule);
        }

        /// <summary>Writes every rule to its file and deletes the files of rules no platform holds.</summary>
        public void Commit()
        {
            if (string.IsNullOrEmpty(dir)) return;
            Directory.CreateDirectory(dir);
            List<string> kept = new List<string>();
            foreach (PlatformInfo info in rules.Values)
            {
                foreach (RuleInfo ri in info.RulesInfo)
                {
                    ri.ORule.File = RuleFile(ri.RuleGuid);
                    Serializator<Rule>.SaveTo(ri.ORule.File, ri.ORule);
                    kept.Add(Path.GetFullPath(ri.ORule.File));
                }
            }
            foreach (string file in Directory.GetFiles(dir, "*.xml"))
                if (!kept.Contains(Path.GetFullPath(file)))
                    File.Delete(file);
        }

        private string RuleFile(Guid guid)
        {
            return Path.Combine(dir, guid + ".xml");
        }
    }
}
