/*
 * Keeps an in-memory list of rules that mirrors one XML file per rule in a folder, with an
 * IRuleNameProcessor deciding file names and search patterns. Loading reads each top-level file
 * whose name the processor accepts, deserializes it and points the rule back at this collection;
 * files that fail to read or deserialize are traced and skipped. Add and Remove write through to
 * disk: Add keeps a rule only if its file was saved, and Remove deletes the file. Since file names
 * carry the rule name and enabled flag, Save clears stale files for the same name, while a rename
 * needs Remove before the name changes. RuleCollectionChecker reads enabled state from file names
 * alone.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using System.Collections;
using EllaVan.ChangeReporterConfigurator;
using EllaVan.ChangeReporterRealTime.SnapInNodes;
using System.Diagnostics;

namespace EllaVan.ChangeReporterRealTime
{
    /// <summary>
    /// realtime rule collection
    /// </summary>
    [Serializable()]
    public class RuleCollection<FilterType, AlertTemplateType> : ICollection<Rule<FilterType, AlertTemplateType>>
        where FilterType : IFilter
        where AlertTemplateType : ICustomAlertTemplate
    {
        /// <summary>
        /// Supplies every file name, search pattern and name check used below.
        /// </summary>
        private IRuleNameProcessor<FilterType, AlertTemplateType> _ruleNameProcessor;

        /// <summary>
        /// Leaves the folder empty and loads nothing; Save then returns false, so Add keeps no rule
        /// until FolderPath is set.
        /// </summary>
        public RuleCollection(IRuleNameProcessor<FilterType, AlertTemplateType> ruleNameProcessor)
        {
            _ruleNameProcessor = ruleNameProcessor;
        }

        /// <summary>
        /// Loads from the folder at once; a missing folder only traces a warning and leaves the
        /// list empty.
        /// </summary>
        public RuleCollection(string folderPath, IRuleNameProcessor<FilterType, AlertTemplateType> ruleNameProcessor)
        {
            _ruleNameProcessor = ruleNameProcessor;
            // load
            Load(folderPath);
        }


        private List<Rule<FilterType, AlertTemplateType>> _rules = new List<Rule<FilterType, AlertTemplateType>>();
        private string _folderPath = String.Empty;


        #region Public members
        /// <summary>
        /// Excluded from XML serialization.
        /// </summary>
        [XmlIgnore()]
        public string FolderPath
        {
            get { return _folderPath; }
            set { _folderPath = value; }
        }

        /// <summary>
        /// True as soon as one rule is enabled; an empty collection counts as disabled.
        /// RulesRootNode picks its icon from this.
        /// </summary>
        public bool Enabled
        {
            get
            {
                foreach (Rule<FilterType, AlertTemplateType> rule in _rules)
                {
                    if (rule.Enabled)
                    {
                        return true;
                    }
                }
                return false;
            }
        }


        #endregion

        /// <summary>
        /// Get rule
        /// </summary>
        /// <param name="i">indexer</param>
        /// <returns></returns>
        public Rule<FilterType, AlertTemplateType> this[int i]
        {
            // Out-of-range indexes throw, as List does.
            get { return _rules[i]; }
        }


        #region ICollection<Rule<FilterType>> Members

        /// <summary>
        /// Load rules for collection
        /// </summary>
        /// <param name="folderPath"></param>
        /// <param name="files"></param>
        public void Load(string folderPath, string[] files)
        {
            // Uses the given file list instead of searching, but each name is still validated.
            // Like every Load overload, it appends to the current list without clearing it, so
            // loading twice lists rules twice.
            _folderPath = folderPath;
            InnerLoad(files);
        }

        /// <summary>
        /// Re-reads the current folder.
        /// </summary>
        public void Load()
        {
            InnerLoad();
        }

        public void Load(string folderPath)
        {
            _folderPath = folderPath;
            InnerLoad();
        }

        private void InnerLoad()
        {
            // load from file
            if (Directory.Exists(_folderPath))
            {
                // Subfolders are not searched.
                string[] files = Directory.GetFiles(_folderPath, _ruleNameProcessor.GetAllRuleFilesSearchPattern(), SearchOption.TopDirectoryOnly);
                InnerLoad(files);
            }
            else
            {
                Trace.TraceWarning(Resources2.GetText46() + _folderPath);
            }
        }

        private void InnerLoad(string[] files)
        {
            // A null or empty file list only traces a warning.
            if (files != null && files.Length > 0)
            {
                foreach (string filePath in files)
                {
                    // parameters
                    if (_ruleNameProcessor.ValidateFileName(Path.GetFileName(filePath)))
                    {
                        try
                        {
                            string xmlStr = File.ReadAllText(filePath);
                            Rule<FilterType, AlertTemplateType> newRule = EllaVanLib.XmlUtility.XmlStr2Obj<Rule<FilterType, AlertTemplateType>>(xmlStr);
                            // Set after deserializing so that RuleNode can reach this collection
                            // through the rule for delete and rename.
                            newRule.RuleCollection = this;
                            _rules.Add(newRule);
                        }
                        catch
                        {
                            Trace.TraceWarning(String.Format(Resources2.GetText19(), filePath));
                        }
                    }
                }
            }
            else
            {
                Trace.TraceWarning(Resources2.GetText45());
            }
        }

        /// <summary>
        /// result starts true and the first successful Save turns it false, so the method returns
        /// true when at least one rule saved. For saves that fail, succeed, fail it returns true;
        /// for all failures or an empty list it returns false.
        /// </summary>
        public bool SaveAll()
        {
            bool result = true;
            foreach (Rule<FilterType, AlertTemplateType> rule in _rules)
            {
                if (Save(rule))
                {
                    if (result)
                    {
                        result = false;
                    }
                }
            }
            return !result;
        }

        /// <summary>
        /// Returns false without a folder or a rule; otherwise clears other files for the same rule
        /// name, writes the XML and returns whether writing succeeded.
        /// </summary>
        public bool Save(Rule<FilterType, AlertTemplateType> item)
        {
            if (String.IsNullOrEmpty(_folderPath) || item == null)
            {
                return false;
            }
            // 
            string newFilePath = _ruleNameProcessor.GetRuleFileName(item);

            // validate same filters - files
            // remove old file, if exists
            string[] files = new string[0];
            if (Directory.Exists(_folderPath))
            {
                try
                {
                    // The pattern matches this rule's name with any status, so both the enabled
                    // and disabled file are found; an error while listing leaves the list empty.
                    files = Directory.GetFiles(_folderPath, _ruleNameProcessor.GetRuleFileSearchPattern(item), SearchOption.TopDirectoryOnly);
                }
                catch
                {
                }
            }
            // With several matches every file after the first is deleted; with one match it is
            // deleted only when its path differs from newFilePath.
            if (files.Length > 1)
            {
                // delete files
                for (int i = 1; i < files.Length; i++)
                {
                    File.Delete(files[i]);
                }
            }
            else if (files.Length == 1)
            {
                if (files[0] != newFilePath)
                {
                    File.Delete(files[0]);
                }
            }

            // create directory if not exists
            if (!Directory.Exists(_folderPath))
            {
                // Created here so the first save into a new folder succeeds.
                Directory.CreateDirectory(_folderPath);
            }

            string xml = EllaVanLib.XmlUtility.Obj2XmlStr<Rule<FilterType, AlertTemplateType>>(item);
            string filePath = Path.Combine(_folderPath, _ruleNameProcessor.GetRuleFileName(item));
            if (!EllaVanLib.XmlUtility.WriteToFile(xml, filePath))
            {
                Trace.TraceError(String.Format(Resources2.GetText44(), item.Name));
                return false;
            }

            return true;
        }

        /// <summary>
        /// The path is built from the rule's current name and enabled flag, so it finds the file
        /// only if both are unchanged since the last save. A missing file counts as success; a
        /// failed delete returns false.
        /// </summary>
        private bool Delete(Rule<FilterType, AlertTemplateType> item)
        {
            if (item == null)
            {
                return false;
            }
            string xmlfilter = sessioninterfaces.Shared_Methods.ConvertNormalToEncodedManObjName(item.Name);
            string filePath = Path.Combine(_folderPath, _ruleNameProcessor.GetRuleFileName(item));
            if (File.Exists(filePath))
            {
                try
                {
                    File.Delete(filePath);
                }
                catch
                {
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// Add new rule 
        /// </summary>
        /// <param name="item"></param>
        public void Add(Rule<FilterType, AlertTemplateType> item)
        {
            // The rule joins the list only after its file is written. Adding the same rule twice
            // lists it twice.
            if (Save(item))
            {
                item.RuleCollection = this;
                _rules.Add(item);
            }
        }

        public void Clear()
        {
            // Each rule loses its back-reference and its file; delete failures are ignored and the
            // list is emptied anyway.
            foreach (Rule<FilterType, AlertTemplateType> item in _rules)
            {
                item.RuleCollection = null;
                Delete(item);
            }

            _rules.Clear();
        }

        public bool Contains(Rule<FilterType, AlertTemplateType> item)
        {
            // A rule in the list whose back-reference points elsewhere counts as absent.
            return _rules.Contains(item) && item.RuleCollection == this;
        }

        public void CopyTo(Rule<FilterType, AlertTemplateType>[] array, int arrayIndex)
        {
            throw new Exception("not supported");
        }

        public int Count
        {
            get { return _rules.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// A null item throws on the first line. The result is Delete's, so it reports whether the
        /// file is gone, not whether the rule was in the list.
        /// </summary>
        public bool Remove(Rule<FilterType, AlertTemplateType> item)
        {
            item.RuleCollection = null;
            _rules.Remove(item);
            return Delete(item);
        }

        #endregion

        #region IEnumerable<Rule<FilterType>> Members

        /// <summary>
        /// Enumerates the live list, so adding or removing rules inside a foreach makes the
        /// enumerator throw.
        /// </summary>
        public IEnumerator<Rule<FilterType, AlertTemplateType>> GetEnumerator()
        {
            return _rules.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _rules.GetEnumerator();
        }

        #endregion
    }

    /// <summary>
    /// Reports enabled rules from file names alone, without deserializing any file.
    /// </summary>
    public class RuleCollectionChecker<FilterType, AlertTemplateType>
        where FilterType : IFilter
        where AlertTemplateType : ICustomAlertTemplate
    {
        public static string[] GetEnabledRules(string sFolderPath)
        {
            ArrayList enabledFilters = new ArrayList();

            if (System.IO.Directory.Exists(sFolderPath))
            {
                RulesNamesProcessor<FilterType, AlertTemplateType> ruleNameProcessor = new RulesNamesProcessor<FilterType, AlertTemplateType>();
                string[] filesContainingFilters = Directory.GetFiles(sFolderPath, ruleNameProcessor.GetAllRuleFilesSearchPattern(), SearchOption.TopDirectoryOnly);
                foreach (string filePath in filesContainingFilters)
                {
                    Dictionary<string, object> param = ruleNameProcessor.GetParameters(filePath);
                    if (param != null && param.Count > 0)
                    {
                        // The "status" key exists here because GetParameters adds it only for a
                        // valid "0" or "1".
                        bool? status = ruleNameProcessor.StringToBool(param["status"].ToString());
                        if ((status.HasValue) && (status.Value == true))
                        {
                            enabledFilters.Add(filePath);
                        }
                    }
                }
            }

            return ((string[])enabledFilters.ToArray(typeof(string)));
        }

        /// <summary>
        /// True when at least one file in the folder is marked enabled.
        /// </summary>
        public static bool IsAnyRuleEnabled(string sFolderPath)
        {
            if (RuleCollectionChecker<FilterType, AlertTemplateType>.GetEnabledRules(sFolderPath).Length > 0)
            {
                return true;
            }
            return false;
        }
    }
}
