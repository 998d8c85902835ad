/*
 * Upgrade and install steps for one managed object, called through the upgrade-action interfaces.
 * Init records the object name and the previous install folder and resolves the previous
 * repository path from the old settings.xml or, failing that, the older elm_params.xml.
 * PerformCopyDumpsAndExtensions moves the old rules folder, then takes one of three routes: copy
 * settings.xml, convert elm_params.xml into a new settings.xml and rewrite the old rules, or, with
 * no old profile, add defaults to the existing rules. The rule rewrite first reads event IDs from
 * the raw rule XML into a shared dictionary. Default filters are matched by name through a field
 * that FindFilter reads.
 */
using System;
using System.Collections.Generic;
using System.Text;
using sessioninterfaces;
using System.Diagnostics;
using EllaVanLib;
using System.IO;
using System.Xml;
using ELMLib;
using RepositoryLib;
using ComputerCollectionTypes = sessioninterfaces.ComputerCollectionTypes;

namespace NCM_Setup_Actions
{
    /// <summary>
    /// State is per instance and set by Init; the other members build their paths from it and
    /// assume Init ran first.
    /// </summary>
    public class NCM_Setup_Actions_Class : INCMProductUpgrageActions2, INCMProductUpgrageActions
    {
        private string Old_path = "";
        private string man_obj_name = "";
        private string old_application_path = "";
        /// <summary>
        /// FindFilter compares against this name; it is set just before each List.Find call, so the
        /// two must stay paired.
        /// </summary>
        string searchFilterName = "";

        /// <summary>
        /// The key is rule name + filter name + section name ("IncludingFilters" or
        /// "ExcludingFilters") joined with no separator, and the value is one event ID. LoadEventID
        /// fills it and UpdateOldRules reads it.
        /// </summary>
        Dictionary<string, int> eventIDs = new Dictionary<string, int>();

        #region INCMProductUpgrageActions Members

        /// <summary>
        /// Must run before the other members. Old_path is still empty at this point, so reading
        /// OldRepositaryPath computes the value that is then stored.
        /// </summary>
        public void Init(string mo_name, string old_app_path)
        {
            old_application_path = old_app_path;
            man_obj_name = mo_name;
            // If no old settings file is found, Old_path stays empty and later reads retry the
            // files.
            Old_path = OldRepositaryPath;
        }

        public string OldRepositaryPath
        {
            get
            {
                if (Old_path == "")
                {
                    string old_conf_path = Path.Combine(old_application_path, "Data");
                    old_conf_path = Path.Combine(old_conf_path, man_obj_name);

                    string oldTaskPath = Path.Combine(old_conf_path, "settings.xml");
                    string oldParamsPath = Path.Combine(old_conf_path, "elm_params.xml");

                    // settings.xml wins over elm_params.xml when both exist.
                    if (File.Exists(oldTaskPath))
                    {
                        string str = File.ReadAllText(oldTaskPath);
                        TaskInfoState oldTaskInfo = EllaVanLib.XmlUtility.XmlStr2Obj<TaskInfoState>(str);
                        return oldTaskInfo.CommonRepositoryPath;
                    }
                    if (File.Exists(oldParamsPath))
                    {
                        string str = File.ReadAllText(oldParamsPath);
                        EML_Params oldTaskInfo = EllaVanLib.XmlUtility.XmlStr2Obj<EML_Params>(str);
                        return oldTaskInfo._strSavePath;
                    }
                    return string.Empty;
                }
                else
                {
                    return Old_path;
                }
            }
        }

        /// <summary>
        /// True only when an old repository path was found and differs from the configured store
        /// path. The comparison is exact string equality, so a trailing separator or a difference
        /// in letter case counts as different.
        /// </summary>
        public bool NeedToAskUserAboutDumpCopying
        {
            get
            {
                EllaVan.ChangeReporterConfigurator.GetEMCConfigurationProperties settings = new EllaVan.ChangeReporterConfigurator.GetEMCConfigurationProperties();
                string new_rep = settings.Configuration_Settings_RepositorySettings_StoreDataPath;

                if ((Old_path != new_rep) && (Old_path != string.Empty))
                {
                    return true;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// from_ is a semicolon-separated computer list; when empty it is rebuilt from the old
        /// archiving rule file. The three branches below exclude each other: copy an old
        /// settings.xml that sits at a different path, else convert an old elm_params.xml, else
        /// treat the install as new.
        /// </summary>
        public void PerformCopyDumpsAndExtensions(string from_, string to_)
        {
            string newIntallPath = Shared_Methods.GetProviderIntallPath(eSessionProvider.ELM);
            string new_data_path = Path.Combine(newIntallPath, "Data");
            string new_conf_path = Path.Combine(new_data_path, man_obj_name);

            string newConfFile = Path.Combine(new_conf_path, "settings.xml");

            string new_rule_path = Path.Combine(newIntallPath, "Rules");
            string new_arch_rule_path = Path.Combine(new_rule_path, man_obj_name);

            string old_conf_path = Path.Combine(old_application_path, "Data");
            old_conf_path = Path.Combine(old_conf_path, man_obj_name);

            string oldConfFile = Path.Combine(old_conf_path, "settings.xml");

            string oldConfFile_6_6 = Path.Combine(old_conf_path, "elm_params.xml");

            string old_rule_path = Path.Combine(old_application_path, "Rules");
            string old_arch_rule_path = Path.Combine(old_rule_path, man_obj_name);

            string oldArchiveSettingsPath = Path.Combine(old_arch_rule_path, "ELM_archiving.xml");
            if (string.IsNullOrEmpty(from_) && File.Exists(oldArchiveSettingsPath))
            {
                from_ = GetComputersFromOldFormat(oldArchiveSettingsPath);
            }
            
            //"from" - collection of servers written on first ELM initialization when TaskInfoState was not loaded. It could be empty
            Trace.TraceInformation("Computers to import: " + from_);

            // Creates the new Data, Data\<name> and Rules folders; the per-object rules folder is
            // not created here and only appears through the move below.
            if (!Directory.Exists(new_data_path))
            {
                Directory.CreateDirectory(new_data_path);
            }

            if (!Directory.Exists(new_conf_path))
            {
                Directory.CreateDirectory(new_conf_path);
            }

            if (!Directory.Exists(new_rule_path))
            {
                Directory.CreateDirectory(new_rule_path);
            }

            // The rules folder is moved, not copied, and only when the new location doesn't exist
            // yet, so a rerun leaves an existing new folder untouched; a failed move is only
            // traced.
            if (Directory.Exists(old_arch_rule_path) && !Directory.Exists(new_arch_rule_path))
            {
                try
                {
                    Directory.Move(old_arch_rule_path, new_arch_rule_path);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("ErrorArchivesUpdate: ", ex.Message);
                }
            }

            // File.Copy without overwrite throws when the new settings.xml already exists; the
            // failure is traced, and this branch leaves the moved rules as they are.
            if (File.Exists(oldConfFile) && oldConfFile != newConfFile)
            {
                try
                {
                    File.Copy(oldConfFile, newConfFile);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("ErrorSettingsUpdate: ", ex.Message);
                }
            }
            else if (File.Exists(oldConfFile_6_6)) //update from 6.6
            {
                // Converts the old parameters into a TaskInfoState field by field and writes it as
                // the new settings.xml.
                string str = File.ReadAllText(oldConfFile_6_6);
                EML_Params ep = EllaVanLib.XmlUtility.XmlStr2Obj<EML_Params>(str);

                TaskInfoState newTi = new TaskInfoState();

                newTi.CommonRepositoryPath = ep._strSavePath;
                // Keeps only the time of day of MergingTime; 02:30:00 becomes the string
                // "02:30:00".
                newTi.DailyReportTimeXml = new TimeSpan(ep.MergingTime.Hour, ep.MergingTime.Minute, ep.MergingTime.Second).ToString();
                newTi.Enable = true;
                newTi.LongArchivingPeriod = Convert.ToInt32(ep.nMonths);
                newTi.SharedObjectList = new List<ComputerCollectionTypes.DiscoverySharedObject>();

                // Empty entries are dropped, so "a;;b;" yields two computers, each paired with the
                // same entry from the default platform collection.
                string[] computers = from_.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < computers.Length; i++)
                {
                    newTi.SharedObjectList.Add(new ComputerCollectionTypes.DiscoverySharedObject(ComputerCollectionTypes.PlatformCollection.DefaulCollection[4],
                        new ComputerCollectionTypes.ComputerNameSource(computers[i])));
                }
                
                newTi.SmtpSettings = new SmtpSettings();
                newTi.SmtpSettings.Emails = new List<string>();
                // Either ';' or ',' separates the old e-mail addresses.
                newTi.SmtpSettings.Emails.AddRange(ep.admin_email_to.Split(";,".ToCharArray()));

                newTi.SmtpSettings.From = ep.strSmtpUser;
                newTi.SmtpSettings.Login = ep.strUserName;
                newTi.SmtpSettings.Password = AD_Utils.DecodeString(ep.strUserPassword);
                newTi.SmtpSettings.Port = Convert.ToInt32(ep.nSmtpPort);
                newTi.SmtpSettings.Server = ep.strSmtpServer;
                newTi.SmtpSettings.UseAuthentication = Convert.ToBoolean(ep.bUseAuth);
                newTi.SmtpSettings.UseSSL = Convert.ToBoolean(ep.bUseSSL);
                newTi.SmtpSettings.UseSSLImplicit = Convert.ToBoolean(ep.bUseSSLImplicit);

                newTi.UseAgents = Convert.ToBoolean(ep.useagent);
                newTi.UseLongArchiving = Convert.ToBoolean(ep.bStore);

                StreamWriter sw = new StreamWriter(newConfFile);
                sw.Write(EllaVanLib.XmlUtility.Obj2XmlStr<TaskInfoState>(newTi));
                sw.Close();
                // The rules are rewritten only after the new settings file is written. The old
                // parameter file is deleted last, and a failed delete is only traced.
                UpdateOldRules(new_arch_rule_path);
                try
                {
                    File.Delete(oldConfFile_6_6);
                }
                catch (Exception)
                { Trace.TraceError("An exception occured durring deleting elm_params.xml"); }
            }
            else if (!File.Exists(oldConfFile_6_6))
            {
                //it's new installation, because there is no old profile
                UpdateNewRules(new_arch_rule_path);
            }
        }

        /// <summary>
        /// Maps each filter's old EventType flags onto FullEventType, Keywords and Level, changing
        /// the filters in place, and clears SaveToDataBase outside the full edition. Bits are only
        /// ORed in, so existing FullEventType and Keywords bits stay, while Level is replaced.
        /// Example: a filter with information and error types gets Level "4,5,2,1".
        /// </summary>
        private void UpdateOldFilters(List<Filter> filters)
        {
            foreach (Filter f in filters)
            {
                if (elm_lib.IsELMFull() == false) 
                {
                    f.SaveToDataBase = false;
                }
                
                List<string> level = new List<string>();
                if ((f.EventType & EventType.EVENTLOG_INFORMATION_TYPE) == EventType.EVENTLOG_INFORMATION_TYPE)
                {
                    f.FullEventType |= RepositoryLib.NewEventLogRecord.EventTypeList.EVENTLOG_INFORMATION_TYPE;
                    f.FullEventType |= RepositoryLib.NewEventLogRecord.EventTypeList.EVENTLOG_SUCCESS;
                    level.Add("4");
                    level.Add("5"); 
                }
                if ((f.EventType & EventType.EVENTLOG_WARNING_TYPE) == EventType.EVENTLOG_WARNING_TYPE)
                {
                    f.FullEventType |= RepositoryLib.NewEventLogRecord.EventTypeList.EVENTLOG_WARNING_TYPE;
                    level.Add("3");
                }

                if ((f.EventType & EventType.EVENTLOG_ERROR_TYPE) == EventType.EVENTLOG_ERROR_TYPE)
                {
                    f.FullEventType |= RepositoryLib.NewEventLogRecord.EventTypeList.EVENTLOG_ERROR_TYPE;
                    f.FullEventType |= RepositoryLib.NewEventLogRecord.EventTypeList.EVENTLOG_FAILED_AUDIT;
                    level.Add("2");
                    level.Add("1");
                }
                if ((f.EventType & EventType.EVENTLOG_AUDIT_SUCCESS) == EventType.EVENTLOG_AUDIT_SUCCESS)
                {
                    // Each audit flag adds its own keyword bit; the two bits differ, so a filter
                    // with both audit types carries both.
                    f.Keywords |= 0x0020000000000000;
                    f.FullEventType |= RepositoryLib.NewEventLogRecord.EventTypeList.EVENTLOG_SUCCESS_AUDIT;
                }
                if ((f.EventType & EventType.EVENTLOG_AUDIT_FAILURE) == EventType.EVENTLOG_AUDIT_FAILURE)
                {
                    f.Keywords |= 0x0010000000000000;
                    f.FullEventType |= RepositoryLib.NewEventLogRecord.EventTypeList.EVENTLOG_AUDIT_FAILURE;
                }
                // A filter with only audit types gets an empty Level.
                f.Level = string.Join(",", level.ToArray());
            }
        }

        /// <summary>
        /// Event IDs are first read from every top-level rule XML file in path. Then each rule in
        /// the collection has its filters converted and the parsed IDs added, missing default
        /// archiving filters are inserted disabled, and the rule is saved. If no non-archiving rule
        /// exists, the default alert rules are saved as well.
        /// </summary>
        private void UpdateOldRules(string path)
        {
            Trace.TraceInformation("Updating old rules");
            RuleCollection rc = new RuleCollection(path);
            Rule archiveRule = Rule.GetDefaultArchivingRule();


            int alertCount = 0;
            string[] filesArr = Directory.GetFiles(path, "*.xml", SearchOption.TopDirectoryOnly); 
            foreach(string file in filesArr)
                LoadEventID(file);
            foreach (Rule r in rc)
            {
                UpdateOldFilters(r.IncludingFilters);
                UpdateOldFilters(r.ExcludingFilters);

                try
                {
                    // Every filter named in the raw file has a key, holding 0 unless a
                    // single-valued EventID was parsed, so each matching filter gets that value, 0
                    // included, appended to EventID.
                    foreach (Filter f in r.IncludingFilters)
                        if (eventIDs.ContainsKey(r.Name + f.Name + "IncludingFilters"))
                            f.EventID.Add(eventIDs[r.Name + f.Name + "IncludingFilters"]);
                    foreach (Filter f in r.ExcludingFilters)
                        if (eventIDs.ContainsKey(r.Name + f.Name + "ExcludingFilters"))
                            f.EventID.Add(eventIDs[r.Name + f.Name + "ExcludingFilters"]);
                }
                catch(Exception ex)
                {
                    Trace.TraceError("Update old rule {0} failed: {1}", r.Name, ex.ToString());
                }

                // For archiving rules, each default archiving filter whose name is absent is added
                // disabled; filters with EventLog "*" go to the front, others to the end.
                if (r.Type == RuleType.Archiving)
                {
                    foreach (Filter f in archiveRule.IncludingFilters)
                    {
                        searchFilterName = f.Name;
                        Filter existingFilter = r.IncludingFilters.Find(new Predicate<Filter>(FindFilter));
                        if (existingFilter == null)
                        {
                            f.Enabled = false;
                            if (elm_lib.IsELMFull() == false) 
                            {
                                f.SaveToDataBase = false;
                            }

                            if (f.EventLog == "*")//filter from custom computer
                            {
                                r.IncludingFilters.Insert(0, f);
                            }
                            else
                            {
                                r.IncludingFilters.Add(f);
                            }
                        }
                    }
                }
                else
                {
                    // Counts the non-archiving rules; when there are none, the default alert rules
                    // are added below.
                    ++alertCount;
                }

                // A rule that lists its own recipients stops using the default admin.
                if (r.AdminEmails.Count > 0)
                {
                    r.UseDefaultAdmin = false;
                }
                
                rc.Save(r);
            }
            if (alertCount == 0)
            {
                List<Rule> alertRules = Rule.GetDefaultAlertRules();
                foreach (Rule r in alertRules)
                {
                    rc.Save(r);
                }
            }
        }

        /// <summary>
        /// Runs the same default-filter and alert-rule pass as UpdateOldRules, without filter
        /// conversion, event ID loading or the admin-email change.
        /// </summary>
        private void UpdateNewRules(string path)
        {
            Trace.TraceInformation("Updating old rules");
            RuleCollection rc = new RuleCollection(path);
            Rule archiveRule = Rule.GetDefaultArchivingRule();
            int alertCount = 0;
            foreach (Rule r in rc)
            {
                if (r.Type == RuleType.Archiving)
                {
                    foreach (Filter f in archiveRule.IncludingFilters)
                    {
                        searchFilterName = f.Name;
                        Filter existingFilter = r.IncludingFilters.Find(new Predicate<Filter>(FindFilter));
                        if (existingFilter == null)
                        {
                            f.Enabled = false;
                            if (elm_lib.IsELMFull() == false)
                            {
                                f.SaveToDataBase = false;
                            }

                            if (f.EventLog == "*")//filter from custom computer
                            {
                                r.IncludingFilters.Insert(0, f);
                            }
                            else
                            {
                                r.IncludingFilters.Add(f);
                            }
                        }
                    }
                }
                else
                {
                    ++alertCount;
                }
                rc.Save(r);
            }
            if (alertCount == 0)
            {
                List<Rule> alertRules = Rule.GetDefaultAlertRules();
                foreach (Rule r in alertRules)
                {
                    rc.Save(r);
                }
            }
        }

        /// <summary>
        /// Walks the root's Name and IncludingFilters/ExcludingFilters children, then each Filter's
        /// Name and EventID, recording one ID per filter. A Name must come before the section or
        /// EventID it labels for the key to include it. Any exception, such as the duplicate-key
        /// throw of Dictionary.Add or malformed XML, is traced and stops parsing that file, keeping
        /// entries already added.
        /// </summary>
        private void LoadEventID(string path)
        {
            try
            {
                string ruleName = string.Empty;
                string filterName = string.Empty;
                using (TextReader rd = new StreamReader(path))
                {
                    string str = rd.ReadToEnd();
                    XmlDocument xd = new XmlDocument();
                    // With no resolver, external DTDs and entities referenced by the file are not
                    // fetched.
                    xd.XmlResolver = null;
                    xd.LoadXml(str);

                    for (int r = 0; r < xd.DocumentElement.ChildNodes.Count; r++)
                    {
                        XmlNode rn = xd.DocumentElement.ChildNodes[r];
                        if (rn.Name == "Name")
                            ruleName = rn.InnerText;
                        if (rn.Name == "IncludingFilters" || rn.Name == "ExcludingFilters")
                        {
                            for (int i = 0; i < rn.ChildNodes.Count; i++)
                            {
                                XmlNode fn = rn.ChildNodes[i];
                                if (fn.Name == "Filter")
                                {
                                    for (int j = 0; j < fn.ChildNodes.Count; j++)
                                    {
                                        XmlNode n = fn.ChildNodes[j];
                                        if (n.Name == "Name")
                                        {
                                            filterName = n.InnerText;
                                            eventIDs.Add(ruleName + filterName + rn.Name, 0);
                                        }
                                        if (n.Name == "EventID")
                                        {
                                            int eventId = 0;
                                            // An EventID with more than one child node is skipped
                                            // and the key keeps 0; a single node is parsed, and
                                            // non-numeric text gives 0.
                                            if (n.ChildNodes.Count <= 1)
                                            {
                                                int.TryParse(n.InnerText, out eventId);
                                                eventIDs[ruleName + filterName + rn.Name] = eventId;
                                            }
                                        }
                                   }
                                }
                            }
                        }
                        
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError("An error occured durring loading EventID from xml: {0}", ex.ToString());
            }
        }

        /// <summary>
        /// Moves the old repository folder and then points CommonRepositoryPath in the old
        /// settings.xml at the new place. Directory.Move throws when the destination already
        /// exists. Exceptions reach the caller, and the settings are edited only after the move
        /// succeeded.
        /// </summary>
        public void StoreNewRepositoryPathAndMoveProfile(string new_repos)
        {
            if (new_repos != Old_path)
            {
                Directory.Move(Old_path, new_repos);
                
                string old_conf_path = Path.Combine(old_application_path, "Data");
                old_conf_path = Path.Combine(old_conf_path, man_obj_name);
                old_conf_path = Path.Combine(old_conf_path, "settings.xml");
                string str = File.ReadAllText(old_conf_path);
                TaskInfoState oldTaskInfo = EllaVanLib.XmlUtility.XmlStr2Obj<TaskInfoState>(str);
                oldTaskInfo.CommonRepositoryPath = new_repos;
                File.WriteAllText(old_conf_path, EllaVanLib.XmlUtility.Obj2XmlStr<TaskInfoState>(oldTaskInfo));
            }
        }

        /// <summary>
        /// Reads the file line by line into one string with line breaks dropped. The text of each
        /// child of the root's first Computers element is then joined with ';', so children A and B
        /// give "A;B", and no Computers element gives an empty string.
        /// </summary>
        private string GetComputersFromOldFormat(string path)
        {
            StringBuilder result = new StringBuilder();

            StringBuilder sb = new StringBuilder();
            if (File.Exists(path))
            {
                StreamReader sr = null;
                try
                {
                    sr = new StreamReader(path);
                    string tmp_st;
                    while ((tmp_st = sr.ReadLine()) != null)
                        sb.Append(tmp_st);
                }
                finally
                {
                    if (sr != null)
                    {
                        sr.Close();
                    }
                }
            }

            XmlDocument xdoc = new XmlDocument();
            xdoc.XmlResolver = null;
            // Loading throws on an empty string, so the caller checks that the file exists first.
            xdoc.LoadXml(sb.ToString());

            XmlNodeList nodeList = xdoc.DocumentElement.ChildNodes;

            foreach (XmlNode childNode in nodeList)
            {
                if (childNode.Name == "Computers")
                {
                    XmlNodeList compNodeList = childNode.ChildNodes;
                    foreach (XmlElement compNode in compNodeList)
                    {
                        if (result.Length == 0)
                        {
                            result.Append(compNode.InnerText);
                        }
                        else
                        {
                            result.Append(";" + compNode.InnerText);
                        }
                    }
                    // Only the first Computers element is used.
                    break;
                }
            }


            return result.ToString();
        }

        /// <summary>
        /// A predicate for List.Find that matches by name alone, against whatever searchFilterName
        /// holds at call time.
        /// </summary>
        private bool FindFilter(Filter filter)
        {
            return (filter.Name == searchFilterName);
        }

        /// <summary>
        /// Writes the syslog component's default registry keys; a failure is traced and not passed
        /// to the caller.
        /// </summary>
        public void PerformInstallAction()
        {
            try
            {
                SyslogLib.RegistryKeys.WriteDefaultKeys("elm", false);
            }
            catch (Exception _ex)
            {
                Trace.TraceError("Error occurred during syslog keys were written. \n{0}", _ex.ToString());
            }
        }

        #endregion
    }
}
