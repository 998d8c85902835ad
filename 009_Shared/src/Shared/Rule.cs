/*
 * Keeps rules in memory and mirrors each one as an XML file in a folder, named from the rule's
 * encoded name plus .xml. Adding saves the file first and keeps the rule only when that succeeds,
 * while removing and clearing delete the files. Load reads every top-level XML file in the folder.
 * Each held rule points back to the collection through RuleCollection, and Contains requires that
 * link as well as list membership.
 */
using System;
using System.Collections.Generic;
using EllaVanLib;
using System.IO;
using System.Xml.Serialization;
using sessioninterfaces;
using System.Diagnostics;
using System.Collections;

namespace ELMLib
{
    public class RuleCollection : ICollection<Rule>, ICloneable
    {
        private string _folderPath = "";
        private List<Rule> _rules = new List<Rule>();

        [XmlIgnore]
        public string FolderPath
        {
            get { return _folderPath; }
            set { _folderPath = value; }
        }

        public Rule this[int i]
        {
            get { return _rules[i]; }
        }

        /// <summary>
        /// True when at least one enabled rule is of type RealTimeAlerts; an empty collection gives
        /// false.
        /// </summary>
        public bool Enabled
        {
            get
            {
                foreach (Rule r in _rules)
                {
                    if (r.Enabled && r.Type == RuleType.RealTimeAlerts)
                        return true;
                }

                return false;
            }
        }

        public RuleCollection()
        {
        }

        public RuleCollection(string folderPath)
        {
            Load(folderPath);
        }
        
        #region ICloneable Members

        /// <summary>
        /// Copies the folder path and clones each rule into a new list; nothing on disk is touched.
        /// </summary>
        public object Clone()
        {
            RuleCollection clone = new RuleCollection();
            clone._folderPath = this._folderPath;
            clone._rules = new List<Rule>(this._rules.Count);

            foreach (Rule rule in this._rules)
            {
                clone._rules.Add((Rule)rule.Clone());
            }

            return clone;
        }
        
        #endregion

        #region ICollection<Rule> Members

        /// <summary>
        /// With no folder path, a null item or a failed write, the rule is silently not added.
        /// Rules whose names encode the same share one file, so the later save replaces the earlier
        /// one on disk.
        /// </summary>
        public void Add(Rule item)
        {
            if (Save(item))
            {
                item.RuleCollection = this;
                _rules.Add(item);
            }
        }

        public void Clear()
        {
            foreach (Rule rule in _rules)
            {
                rule.RuleCollection = null;
                Delete(rule);
            }
            _rules.Clear();
        }

        public bool Contains(Rule item)
        {
            return _rules.Contains(item) && item.RuleCollection == this;
        }

        public void CopyTo(Rule[] array, int arrayIndex)
        {
            throw new Exception("The method or operation is not implemented.");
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
        /// Detaches the rule and drops it from the list, then returns the result of deleting its
        /// file. The result is therefore true even for a rule that was not held, when its file is
        /// absent or deleted.
        /// </summary>
        public bool Remove(Rule item)
        {
            item.RuleCollection = null;
            _rules.Remove(item);
            return Delete(item);
        }

        #endregion

        #region IEnumerable<Rule> Members

        public IEnumerator<Rule> GetEnumerator()
        {
            return _rules.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _rules.GetEnumerator();
        }

        #endregion

        public void Load(string folderPath)
        {
            _folderPath = folderPath;
            Load();
        }

        /// <summary>
        /// Appends to the rules already held rather than replacing them, so loading twice holds
        /// each rule twice. Files that fail to read or parse are traced and skipped. The
        /// empty-folder and missing-folder warnings appear only when the registry trace setting
        /// allows.
        /// </summary>
        private void Load()
        {
            if (Directory.Exists(_folderPath))
            {
                string[] files = Directory.GetFiles(_folderPath, "*.xml", SearchOption.TopDirectoryOnly);
                if (files != null && files.Length > 0)
                {
                    foreach (string filePath in files)
                    {
                        try
                        {
                            string xmlStr = File.ReadAllText(filePath);
                            Rule rule = XmlUtility.XmlStr2Obj<Rule>(xmlStr);
                            rule.RuleCollection = this;
                            _rules.Add(rule);
                        }
                        catch
                        {
                            Trace.TraceWarning("File " + filePath + " is not a valid Rule");
                        }
                    }
                }
                else
                    if (Shared_Methods.GetTraceLevelFromReg(eSessionProvider.ELMVista))
                        Trace.TraceWarning("Rules folder is empty.");
            }
            else
                if (Shared_Methods.GetTraceLevelFromReg(eSessionProvider.ELMVista))
                    Trace.TraceWarning("Rules Load(): folder path not found -  " + _folderPath);
        }

        /// <summary>
        /// Saves every rule and returns true when at least one save succeeded: three rules with one
        /// successful save give true, and an empty collection gives false.
        /// </summary>
        public bool SaveAll()
        {
            bool result = true;
            foreach (Rule rule in _rules)
            {
                if (Save(rule))
                {
                    if (result)
                        result = false;
                }
            }
            return !result;
        }

        /// <summary>
        /// Creates the folder if it is missing, then writes the rule's XML to its name-derived
        /// file. Returns false for an empty folder path, a null item or a failed write, and a
        /// failed write is also traced.
        /// </summary>
        public bool Save(Rule item)
        {

            if (string.IsNullOrEmpty(_folderPath) || item == null)
                return false;

            if (!Directory.Exists(_folderPath))
                Directory.CreateDirectory(_folderPath);

            string s = XmlUtility.Obj2XmlStr<Rule>(item);
            string objectName = Shared_Methods.ConvertNormalToEncodedManObjName(item.Name);
            string PathToOptions = Path.Combine(_folderPath, objectName + ".xml");

            if (!XmlUtility.WriteToFile(s, PathToOptions))
            {
                Trace.TraceError(item.Name + " rule save failed.");
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// A missing file counts as success; only a delete that throws gives false.
        /// </summary>
        private bool Delete(Rule item)
        {
            if (item == null)
                return false;

            string objectName = Shared_Methods.ConvertNormalToEncodedManObjName(item.Name);
            string PathToOptions = Path.Combine(_folderPath, objectName + ".xml");
            if (File.Exists(PathToOptions))
            {
                try
                {
                    File.Delete(PathToOptions);
                }
                catch
                {
                    return false;
                }
            }

            return true;
        }
        
    }
}
