using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using EllaVanLib.DataBase;

namespace EllaVanLib.DataBase.CRVM
{
    /// <summary>
    /// One object of a snapshot, from its line "guid;path;name=value;...;objectType=Type;" as the exporter writes it: the
    /// guid (the managed object ids from the root) and the path (the names from the root) by position, then the
    /// properties, whose values are escaped (AD_Utils.EscapeString). FillFields reads the properties into m_arrProps,
    /// keyed by their names in capitals.
    /// </summary>
    public class CRVMObject
    {
        private const string ObjectTypeProperty = "objectType";
        private const string ModifiedProperty = "CONFIG.MODIFIED";

        private readonly string m_line;
        public string m_guid;
        public string m_strObjectPath;
        public string m_strObjectType = string.Empty;
        public Hashtable m_arrProps = new Hashtable();

        public CRVMObject(string line)
        {
            m_line = line;
            string[] fields = line.Split(new char[] { ';' }, 3);
            m_guid = fields[0];
            m_strObjectPath = fields.Length > 1 ? fields[1] : string.Empty;
        }

        public void FillFields()
        {
            FillFields(null, null);
        }

        /// <summary>
        /// Reads the properties. w_hash names the properties to keep ("Type.property" patterns; "*" keeps all, as does
        /// null); prevChanges, when given, is the pool of values already read, so equal values are kept once.
        /// </summary>
        public void FillFields(Hashtable w_hash, Hashtable prevChanges)
        {
            m_arrProps.Clear();
            List<KeyValuePair<string, string>> props = new List<KeyValuePair<string, string>>();
            string[] fields = m_line.Split(';');
            for (int i = 2; i < fields.Length; i++)
            {
                if (fields[i].Length == 0)
                    continue;
                int pos = fields[i].IndexOf('=');
                string name = pos < 0 ? fields[i] : fields[i].Substring(0, pos);
                string value = pos < 0 ? string.Empty : fields[i].Substring(pos + 1);
                if (name == ObjectTypeProperty)
                    m_strObjectType = value;
                else
                    props.Add(new KeyValuePair<string, string>(name.ToUpper(), value));
            }

            bool keepAll = w_hash == null || w_hash.Contains("*");
            foreach (KeyValuePair<string, string> prop in props)
            {
                if (!keepAll && !IsListed(w_hash, m_strObjectType + "." + prop.Key))
                    continue;
                string value = prop.Value;
                if (prevChanges != null)
                {
                    string shared = (string)prevChanges[value];
                    if (shared == null)
                        prevChanges[value] = value;
                    else
                        value = shared;
                }
                m_arrProps[prop.Key] = new CRVMProp(value);
            }
        }

        /// <summary>When the object's configuration was last modified (a virtual machine's config.modified); MinValue if unknown.</summary>
        public DateTime GetWhenChanged()
        {
            CRVMProp modified = (CRVMProp)m_arrProps[ModifiedProperty];
            DateTime when;
            if (modified != null && DateTime.TryParse(AD_Utils.UnescapeString(modified.m_value), CultureInfo.CurrentCulture, DateTimeStyles.AdjustToUniversal, out when))
                return when;
            return DateTime.MinValue;
        }

        /// <summary>
        /// Compares this object (of the older snapshot) with the same object of the newer one; when tracked properties
        /// (objectsList: "Type.property" patterns, null for all) differ, adds the change to crvmchanges and keeps both
        /// objects for the friendly names of the change.
        /// </summary>
        public void CompareTo(CRVMObject newObject, CRVMChanges crvmchanges, Hashtable objectsList)
        {
            CRVMChangeElem elem = new CRVMChangeElem();
            foreach (DictionaryEntry pair in m_arrProps)
            {
                CRVMProp oldProp = (CRVMProp)pair.Value;
                CRVMProp newProp = (CRVMProp)newObject.m_arrProps[pair.Key];
                if (newProp == null || newProp.m_value != oldProp.m_value)
                    AddDetails(elem, (string)pair.Key, oldProp.m_value, newProp == null ? null : newProp.m_value, objectsList);
            }
            foreach (DictionaryEntry pair in newObject.m_arrProps)
            {
                CRVMProp newProp = (CRVMProp)pair.Value;
                if (!m_arrProps.ContainsKey(pair.Key))
                    AddDetails(elem, (string)pair.Key, null, newProp.m_value, objectsList);
            }
            if (elem.arrDetails.Count == 0)
                return;

            elem.ctChangeType = ChangeType.Changed;
            elem.strObjectGuid = newObject.m_guid;
            elem.strObjectPath = newObject.m_strObjectPath;
            elem.strObjectType = newObject.m_strObjectType;
            elem.WhenChanged = newObject.GetWhenChanged();
            elem.PropsTbl = newObject.m_arrProps;
            crvmchanges.changes.Add(elem);
            global::CRVM.CRVMChangeBuilder.m_ObjectsWithDiff_Before[m_guid] = this;
            global::CRVM.CRVMChangeBuilder.m_ObjectsWithDiff_After[newObject.m_guid] = newObject;
        }

        private void AddDetails(CRVMChangeElem elem, string name, string oldValue, string newValue, Hashtable objectsList)
        {
            if (objectsList != null && !IsListed(objectsList, m_strObjectType + "." + name))
                return;
            CRVMChangeDetails details = new CRVMChangeDetails();
            details.strPropName = name;
            details.strOldVal = oldValue;
            details.strNewVal = newValue;
            elem.arrDetails.Add(details);
        }

        private static bool IsListed(Hashtable patterns, string propPath)
        {
            foreach (DictionaryEntry pair in patterns)
            {
                if (global::CRVM.CRVMChangeBuilder.IsMatch(propPath, pair.Key.ToString(), true))
                    return true;
            }
            return false;
        }
    }
}
