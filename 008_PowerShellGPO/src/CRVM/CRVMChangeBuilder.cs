/*
 * Compares two snapshot files of configuration objects, one object per line, and turns their
 * differences into change elements with readable property names and values. Construction loads
 * rule files from the config folder: tracked patterns with friendly names and change names, strong
 * value templates, omitted properties and dependent-property rules. Compare reads both files in
 * step and matches objects by guid. When the guids diverge it searches ahead and rewinds with
 * stream seeks, then records added, deleted or changed objects. Afterwards it filters details
 * against the tracked and omitted patterns, rewrites names and values to friendly text, drops
 * dependent and duplicate details and counts what remains. The static before/after tables are read
 * by the friendly conversions and cleared when Compare ends, and BuildConfigurationInfo fills the
 * conf_info lookup that ConvertStrToFriendly falls back on.
 */
using System;
using System.Text;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using EllaVanLib;
using EllaVanLib.DataBase.CRVM;
using EllaVanLib.DataBase;

namespace CRVM
{
    public class CRVMChangeBuilder
    {
        /// <summary>
        /// Folder where LoadObjectsList looks for its four rule files; the black and white list
        /// files are instead resolved against the application base directory by ReadListFromFile.
        /// </summary>
        private readonly string m_configpath;
        /// <summary>
        /// Set of tracked object/property patterns (keys only, value 1); IsTrackedProperty matches
        /// paths against it, and Compare passes it to FillFields and CompareTo.
        /// </summary>
        private Hashtable m_ObjectsList;
        /// <summary>
        /// Rules meaning "when Property has Value on an object, changes to DependentProp on that
        /// object are dropped".
        /// </summary>
        private List<DependentProps> m_DependentPropsList;
        /// <summary>
        /// Maps an object guid to the list of dependent property names found by
        /// ConvertGroupsInProps; only LoadObjectsList recreates it, so entries persist across
        /// Compare calls on one builder.
        /// </summary>
        private Hashtable m_dependent_objs;
        /// <summary>
        /// Maps a tracked pattern to the change-name text written before the separator on its line;
        /// read by ConvertNameChangeToFriendly.
        /// </summary>
        private Hashtable m_ReplaceOldAndNew;
        /// <summary>
        /// Exact property names recorded by OmitElement when they matched an omit pattern.
        /// </summary>
        private Hashtable m_StrongOmitPropsList;
        /// <summary>
        /// Maps a pattern over "Type.Prop.Value" to a template with numbered placeholders, named
        /// placeholders and the change-value sign; used by ConvertStrToFriendly.
        /// </summary>
        private Hashtable m_StrongFriendlyReplace;
        /// <summary>
        /// Exact names whose friendly pattern matched with no wildcard captures, mapped to that
        /// friendly text by ChangeNameToFriendly.
        /// </summary>
        private Hashtable m_StrongFriendlyProps;
        private Hashtable m_StrongOmitObjects;
        /// <summary>
        /// Static, so every builder instance shares both tables; keyed by object guid and read to
        /// fill named placeholders with property values.
        /// </summary>
        public static Hashtable m_ObjectsWithDiff_Before = new Hashtable();
        public static Hashtable m_ObjectsWithDiff_After = new Hashtable();

        /// <summary>
        /// The caller owns the counter; the full collection and finalizer wait run once every 101
        /// calls, because the counter is reset to 0 when it passes 100.
        /// </summary>
        private static void CheckMemory(ref int index)
        {
            index++;
            if (index > 100)
            {
                index = 0;
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
        }

        /// <summary>
        /// Uses the folder of the running assembly as the config folder.
        /// </summary>
        public CRVMChangeBuilder()
        {
            m_configpath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            LoadObjectsList();
        }

        public CRVMChangeBuilder(string configpath)
        {
            m_configpath = configpath;
            LoadObjectsList();
        }

        public Hashtable FriendlyProps
        {
            get { return m_FriendlyProps; }
        }
        public Hashtable OmitProps
        {
            get { return m_OmitPropsList; }
        }
        public Hashtable StrongOmitProps
        {
            get { return m_StrongOmitPropsList; }
        }
        public Hashtable StrongFriendlyProps
        {
            get { return m_StrongFriendlyProps; }
        }

        public Hashtable StrongOmitObjects
        {
            get { return m_StrongOmitObjects; }
        }

        /// <summary>
        /// Rebuilds every rule table from the config folder; a file that does not exist leaves its
        /// table empty rather than failing.
        /// </summary>
        public void LoadObjectsList()
        {
            string filename; string s;
            StreamReader sr=null;
            m_ObjectsList = new Hashtable();
            m_FriendlyProps = new Hashtable();
            m_ReplaceOldAndNew = new Hashtable();
            m_StrongFriendlyProps = new Hashtable();
            m_StrongOmitObjects = new Hashtable();
            m_StrongOmitPropsList = new Hashtable();
            try
            {
                filename = Path.Combine(m_configpath, crvm.objects_list);
                if (File.Exists(filename))
                {
                    // Rule files use the system default encoding, unlike Compare, which detects
                    // each snapshot file's encoding.
                    sr = new StreamReader(filename, System.Text.Encoding.Default);
                    do
                    {
                        s = sr.ReadLine();
                        // Blank lines and lines starting with '#' are treated as comments.
                        if (!string.IsNullOrEmpty(s) && s[0] != '#')
                        {
                            int pos = s.IndexOf(crvm.replace);
                            int len = -1;
                            if (pos != -1)
                            {
                                // The separator is only searched before the replace marker, so a
                                // separator inside the friendly text is not taken as the split
                                // point.
                                len = s.IndexOf(crvm.separator, 0, pos);
                            }
                            if (pos != -1)
                            {
                                // For a line of the form A, separator, B, replace marker, C: B
                                // becomes the tracked key, C its friendly text and A its change
                                // name.
                                m_FriendlyProps[(s.Substring((len + 1), pos - len - 1)).Trim()] = s.Substring(pos + 1).Trim();
                                m_ObjectsList[(s.Substring((len + 1), pos - len - 1)).Trim()] = 1;
                                if (len != -1)
                                {
                                    m_ReplaceOldAndNew[(s.Substring((len + 1), pos - len - 1)).Trim()] = s.Substring(0, len).Trim();
                                }
                            }
                            else
                            {
                                // Without a replace marker len stays -1, so the whole trimmed line
                                // becomes the key and any separator in it is not split off.
                                m_ObjectsList[(s.Substring(len + 1)).Trim()] = 1;
                                if (len != -1)
                                {
                                    m_ReplaceOldAndNew[(s.Substring(len + 1).Trim())] = s.Substring(0, len).Trim();
                                }
                            }
                        }
                    }
                    while (!sr.EndOfStream);
                    sr.Close();
                }

                m_StrongFriendlyReplace = new Hashtable();
                filename = Path.Combine(m_configpath, crvm.StrongFriendly_list);
                if (File.Exists(filename))
                {
                    sr = new StreamReader(filename, System.Text.Encoding.Default);
                    do
                    {
                        s = sr.ReadLine();
                        if (!string.IsNullOrEmpty(s) && s[0] != '#')
                        {
                            // Each non-comment line must contain the replace marker; the text
                            // before it is the pattern and the text after it is the template.
                            m_StrongFriendlyReplace[s.Substring(0, s.IndexOf(crvm.replace)).Trim()] = s.Substring(s.IndexOf(crvm.replace) + 1).Trim();
                        }
                    }
                    while (!sr.EndOfStream);
                    sr.Close();
                }
                m_OmitPropsList = new Hashtable();
                filename = Path.Combine(m_configpath, crvm.omit_list);
                if (File.Exists(filename))
                {
                    sr = new StreamReader(filename, System.Text.Encoding.Default);
                    do
                    {
                        s = sr.ReadLine();
                        if (!string.IsNullOrEmpty(s) && s[0] != '#')
                        {
                            // The whole trimmed line is an omit pattern; Compare also checks
                            // object types against these entries by exact key.
                            m_OmitPropsList[s.Trim()] = 1;
                        }
                    }
                    while (!sr.EndOfStream);
                    sr.Close();
                }
                m_DependentPropsList = new List<DependentProps>();
                filename = Path.Combine(m_configpath, crvm.DependentProps_list);
                if (File.Exists(filename))
                {
                    sr = new StreamReader(filename, System.Text.Encoding.Default);
                    do
                    {
                        s = sr.ReadLine();
                        if (!string.IsNullOrEmpty(s) && s[0] != '#')
                        {
                            // Expected form is Property=Value:DependentProp with '*' trimmed from
                            // the ends; for "*Enabled=false*:*Members*" this gives Property
                            // Enabled, Value false and DependentProp Members.
                            string[] tp = s.Split(':');
                            DependentProps dp = new DependentProps();
                            dp.DependentProp = tp[1].Trim('*');
                            dp.Property = tp[0].Trim('*').Split('=')[0];
                            dp.Value = tp[0].Trim('*').Split('=')[1];
                            m_DependentPropsList.Add(dp);
                        }
                    }
                    while (!sr.EndOfStream);
                    sr.Close();
                }
                m_dependent_objs = new Hashtable();
            }
            catch
            {
            }
        }
        /// <summary>
        /// Returns the texts enclosed by the left and right placeholder markers, in order; for
        /// x&lt;left&gt;a&lt;right&gt;y&lt;left&gt;b&lt;right&gt; it yields a and b, and it stops
        /// at the first left marker that has no right marker after it.
        /// </summary>
        private List<string> GetStringsListFromStr(string str)
        {
            List<string> retval = new List<string>();
            if (string.IsNullOrEmpty(str)) return retval;
            int pos1, pos2;
            while (true)
            {
                pos1 = str.IndexOf(crvm.leftPlaceholder);
                if (pos1 == -1) break;
                pos2 = str.IndexOf(crvm.rightPlaceholder);
                if (pos2 != -1)
                {
                    retval.Add(str.Substring((pos1 + 1), (pos2 - pos1 - 1)));
                    // Cutting the string after each right marker makes the next IndexOf calls find
                    // the following pair.
                    str = str.Substring((pos2 + 1));
                }
                else
                {
                    break;
                }
            }
            return retval;
        }
        /// <summary>
        /// Turns a "Type.Prop" path into friendly text, or returns null when no friendly pattern
        /// matches and the path holds no placeholders; Hashtable enumeration order decides which
        /// pattern wins when several match, not file order.
        /// </summary>
        private string ConvertPropToFriendly(string str, string guid)
        {
            int index;
            string newval = null;
            foreach (DictionaryEntry pair in m_FriendlyProps)
            {
                List<string> placeHoldersList = new List<string>();
                if (EllaVanLib.AD_Utils.IsInWildcards2(str, pair.Key.ToString(), placeHoldersList, true))
                {
                    newval = pair.Value.ToString();
                    index = 0;
                    foreach (string placeholder in placeHoldersList)
                    {
                        // The first wildcard capture replaces numbered placeholder 0, the second
                        // replaces 1, and so on.
                        newval = newval.Replace(crvm.leftPlaceholder + index + crvm.rightPlaceholder, placeholder);
                        index++;
                    }
                    // The placeholders still left are named ones of the form Type.Prop and are
                    // filled from the object's snapshot values.
                    placeHoldersList = GetStringsListFromStr(newval);
                    foreach (string s in placeHoldersList)
                    {
                        // Drops the object-type prefix, so "user.mail" becomes "mail"; a name with
                        // no dot is kept whole because IndexOf gives -1.
                        string sValWithOutProps = s.Substring(s.IndexOf('.') + 1);
                        Hashtable changeTbl;
                        // Prefers the after-snapshot value when the object has that property
                        // there, otherwise uses the before snapshot.
                        if (m_ObjectsWithDiff_After.Contains(guid) && ((CRVMObject)m_ObjectsWithDiff_After[guid]).m_arrProps.ContainsKey(sValWithOutProps.ToUpper()))
                            changeTbl = m_ObjectsWithDiff_After;
                        else
                            changeTbl = m_ObjectsWithDiff_Before;

                        if (changeTbl.Contains(guid) && ((CRVMObject)changeTbl[guid]).m_arrProps.ContainsKey(sValWithOutProps))
                        {
                            newval = newval.Replace(crvm.leftPlaceholder + s + crvm.rightPlaceholder,
                                ((CRVMProp)((CRVMObject)changeTbl[guid]).m_arrProps[sValWithOutProps.ToUpper()]).m_value.ToString());
                        }
                    }
                    // The filled text is matched again so a friendly value that is itself a
                    // pattern gets converted further; a null or empty result keeps the current
                    // text.
                    string newV = ConvertPropToFriendly(newval, guid);
                    if (!string.IsNullOrEmpty(newV))
                    {
                        newval = newV;
                    }
                    // Only the first matching pattern is applied.
                    break;
                }
                // A non-matching pattern still lets placeholders already present in the path be
                // filled from the object's values, then the loop moves on to the next pattern.
                if (str.Contains(crvm.leftPlaceholder))
                {
                    newval = str;
                    placeHoldersList = GetStringsListFromStr(str);
                    foreach (string s in placeHoldersList)
                    {
                        string sValWithOutProps = s.Substring(s.IndexOf('.') + 1);
                        Hashtable changeTbl;
                        if (m_ObjectsWithDiff_After.Contains(guid) && ((CRVMObject)m_ObjectsWithDiff_After[guid]).m_arrProps.ContainsKey(sValWithOutProps.ToUpper()))
                            changeTbl = m_ObjectsWithDiff_After;
                        else
                            changeTbl = m_ObjectsWithDiff_Before;

                        if (changeTbl.Contains(guid) && ((CRVMObject)changeTbl[guid]).m_arrProps.ContainsKey(sValWithOutProps.ToUpper()))
                        {
                            newval = newval.Replace(crvm.leftPlaceholder + s + crvm.rightPlaceholder,
                                ((CRVMProp)((CRVMObject)changeTbl[guid]).m_arrProps[sValWithOutProps.ToUpper()]).m_value.ToString());
                        }
                    }
                }
            }
            return newval;
        }
        /// <summary>
        /// Starts from the default change name; every pattern is tested, so the last match in
        /// Hashtable enumeration order wins.
        /// </summary>
        private string ConvertNameChangeToFriendly(string name)
        {
            string retval = crvm.defaultChangeName;
            foreach (DictionaryEntry pair in m_ReplaceOldAndNew)
            {
                if (EllaVanLib.AD_Utils.IsInWildcards2(name, pair.Key.ToString(), null, true))
                {
                    retval = pair.Value.ToString();
                }
            }
            return retval;
        }
        /// <summary>
        /// Removes every placeholder together with its markers; for Alice&lt;left&gt;x&lt;right&gt;
        /// it returns Alice, dropping placeholders that no conversion resolved.
        /// </summary>
        private string ConvertStrToFriendly2(string str)
        {
            string result = str;
            List<string> placeHoldersList = GetStringsListFromStr(str);
            foreach (string s in placeHoldersList)
            {
                result = result.Replace(crvm.leftPlaceholder + s + crvm.rightPlaceholder, string.Empty);
            }
            return result;
        }
        /// <summary>
        /// Converts one side of a change, given as "Type.Prop.Value", through the first matching
        /// strong template, or returns null when none match; isNewVal picks the after or before
        /// snapshot for named placeholders.
        /// </summary>
        private string ConvertStrToFriendly(string str, string changeVal, string guid, bool isNewVal, CRVMChanges crvmchanges)
        {
            int index;
            string newval = null;
            foreach (DictionaryEntry pair in m_StrongFriendlyReplace)
            {
                List<string> placeHoldersList = new List<string>();
                if (!EllaVanLib.AD_Utils.IsInWildcards2(str, pair.Key.ToString(), placeHoldersList, true))
                    continue;

                newval = pair.Value.ToString();
                // The change-value sign in the template is replaced by the raw changed value
                // before any placeholder is filled.
                newval = newval.Replace(crvm.changeValSign, changeVal);
                index = 0;
                foreach (string placeholder in placeHoldersList)
                {
                    newval = newval.Replace(crvm.leftPlaceholder + index + crvm.rightPlaceholder, placeholder);
                    index++;
                }
                placeHoldersList = GetStringsListFromStr(newval);
                foreach (string s in placeHoldersList)
                {
                    string sValWithOutProps = s.Substring(s.IndexOf('.') + 1);
                    // New values are filled from the after snapshot and old values from the before
                    // snapshot, with no fallback between them.
                    Hashtable changeTbl = isNewVal ? m_ObjectsWithDiff_After : m_ObjectsWithDiff_Before;

                    if (changeTbl.Contains(guid) && ((CRVMObject)changeTbl[guid]).m_arrProps.ContainsKey(sValWithOutProps))
                    {
                        string propVal = ((CRVMProp)((CRVMObject)changeTbl[guid]).m_arrProps[sValWithOutProps]).m_value.ToString();
                        // Each looked-up value is passed through the strong templates again as
                        // "placeholder.value", so a nested value can also be made friendly.
                        string friendlyVal = ConvertStrToFriendly(s + "." + propVal, propVal, guid, isNewVal, crvmchanges);
                        propVal = friendlyVal != null ? friendlyVal : propVal;
                        newval = newval.Replace(crvm.leftPlaceholder + s + crvm.rightPlaceholder, propVal);
                    }
                    else
                    {
                        // Placeholders reaching this branch need a dot, since Substring with a
                        // length of -1 throws.
                        string objectType = s.Substring(0, s.IndexOf('.'));
                        foreach (object key in crvmchanges.conf_info.Keys)
                        {
                            if (key.ToString().ToUpper() == objectType.ToUpper())
                            {
                                // Falls back to the configuration loaded by
                                // BuildConfigurationInfo: the first object of that type, compared
                                // case-insensitively, that has the property supplies a value, and
                                // that value replaces the whole result rather than only the
                                // placeholder.
                                foreach (CRVMObject obj in ((Dictionary<string, CRVMObject>)crvmchanges.conf_info[key]).Values)
                                {
                                    if (obj.m_arrProps.ContainsKey(sValWithOutProps))
                                    {
                                        newval = ((CRVMProp)obj.m_arrProps[sValWithOutProps]).m_value;
                                        break;
                                    }
                                }
                                break;
                            }
                        }
                    }
                }
                // The result is converted once more, keeping the earlier text when the recursion
                // yields nothing.
                string newV = ConvertStrToFriendly(newval, changeVal, guid, isNewVal, crvmchanges);
                if (!string.IsNullOrEmpty(newV))
                {
                    newval = newV;
                }
                break;
            }
            return newval;
        }
        /// <summary>
        /// A path such as "user.mail" is tracked when it matches at least one tracked pattern and
        /// no omit pattern; bracket characters are ignored in both kinds of pattern.
        /// </summary>
        private bool IsTrackedProperty(string propPath)
        {
            bool tracked = false;
            foreach (DictionaryEntry pair in m_ObjectsList)
            {
                if (IsMatch(propPath, pair.Key.ToString(), true))
                {
                    tracked = true;
                    break;
                }
            }
            if (tracked)
            {
                foreach (DictionaryEntry pair in m_OmitPropsList)
                {
                    if (IsMatch(propPath, pair.Key.ToString(), true))
                    {
                        tracked = false;
                        break;
                    }
                }
            }
            return tracked;
        }
        /// <summary>
        /// Case-insensitive glob match where '*' spans any run and '?' any single character, with
        /// backtracking to the last star. For "ab" against "*b", the star first matches nothing;
        /// 'a' then fails against 'b', so the star absorbs 'a' and 'b' matches.
        /// </summary>
        public static bool IsMatch(string value, string pattern, bool omitbrackets)
        {
            value = value.ToLower();
            pattern = pattern.ToLower();
            if (omitbrackets)
            {
                pattern = pattern.Replace(crvm.leftBracket, string.Empty);
                pattern = pattern.Replace(crvm.rightBracket, string.Empty);
            }
            int valueIndex = 0;
            int patternIndex = 0;
            int nextValueIndex = 0;
            int starPatternIndex = -1;
            while (valueIndex < value.Length)
            {
                // A star at the end of the pattern matches the rest of the value at once.
                if (patternIndex < pattern.Length && pattern[patternIndex] == '*')
                {
                    patternIndex++;
                    if (patternIndex >= pattern.Length)
                    {
                        return true;
                    }
                    // Remembers the position after the star and where the star's match will next
                    // be extended, so a later mismatch can retry from there.
                    starPatternIndex = patternIndex;
                    nextValueIndex = valueIndex + 1;
                }
                else
                {
                    if (patternIndex < pattern.Length)
                    {
                        if (pattern[patternIndex] == value[valueIndex] || pattern[patternIndex] == '?')
                        {
                            patternIndex++;
                            valueIndex++;
                            continue;
                        }
                    }
                    if (starPatternIndex < 0)
                    {
                        return false;
                    }
                    // On a mismatch after a star, the star absorbs one more value character and
                    // matching restarts just after it.
                    patternIndex = starPatternIndex;
                    valueIndex = nextValueIndex++;
                }
            }
            // Trailing stars match an empty rest, so "ab" matches "ab**".
            while (patternIndex < pattern.Length && pattern[patternIndex] == '*')
            {
                patternIndex++;
            }
            return patternIndex >= pattern.Length;
        }
        /// <summary>
        /// Returns true when the element matches any pattern in omitObj, and records the element in
        /// the strong object or property table according to its type; other element types are only
        /// reported.
        /// </summary>
        public bool OmitElement(string object_el, Hashtable omitObj, OmitedElementType elType)
        {
            bool omitted = false;
            foreach (DictionaryEntry pair in omitObj)
            {
                if (EllaVanLib.AD_Utils.IsInWildcards(object_el, pair.Key.ToString()))
                {
                    if (elType == OmitedElementType.Object)
                    {
                        m_StrongOmitObjects[object_el] = 1;
                    }
                    else if (elType == OmitedElementType.Property)
                    {
                        m_StrongOmitPropsList[object_el] = 1;
                    }
                    omitted = true;
                    break;
                }
            }
            return omitted;
        }
        /// <summary>
        /// Like ConvertPropToFriendly, but named placeholders are filled from parsedProps, there is
        /// no recursion, and null is returned when no pattern matches.
        /// </summary>
        public string ChangeNameToFriendly(string name, Hashtable parsedProps)
        {
            string newval = null;
            int index;
            foreach (DictionaryEntry pair in m_FriendlyProps)
            {
                List<string> placeHoldersList = new List<string>();
                if (!EllaVanLib.AD_Utils.IsInWildcards2(name, pair.Key.ToString(), placeHoldersList, true))
                    continue;

                newval = pair.Value.ToString();
                if (placeHoldersList.Count == 0)
                {
                    // A pattern that matched with no wildcard captures maps this exact name to its
                    // friendly text.
                    m_StrongFriendlyProps[name] = newval;
                }
                index = 0;
                foreach (string placeholder in placeHoldersList)
                {
                    newval = newval.Replace(crvm.leftPlaceholder + index + crvm.rightPlaceholder, placeholder);
                    index++;
                }
                placeHoldersList = GetStringsListFromStr(newval);
                foreach (string s in placeHoldersList)
                {
                    // parsedProps keys are compared as exact strings with the upper-cased name, so
                    // only upper-case keys match.
                    string propName = s.Substring(s.IndexOf('.') + 1).ToUpper();
                    foreach (DictionaryEntry prop in parsedProps)
                    {
                        if (propName == prop.Key.ToString())
                        {
                            string propVal = ((CRVMProp)prop.Value).m_value;
                            newval = newval.Replace(crvm.leftPlaceholder + s + crvm.rightPlaceholder, propVal);
                            break;
                        }
                    }
                }
                // A result that still contains a marker is discarded, so callers get either fully
                // filled text or null.
                if (newval.Contains(crvm.leftPlaceholder) || newval.Contains(crvm.rightPlaceholder))
                {
                    newval = null;
                }
                break;
            }
            return newval;
        }

        private Hashtable m_FriendlyProps;
        private Hashtable m_OmitPropsList;
        /// <summary>
        /// Adds one key per list line of the form "prop;value;...". Lines with fewer than two
        /// fields, or whose prop is CN or assertion, are skipped, and a line that throws is skipped
        /// without stopping the others.
        /// </summary>
        public static void GetListOfKeys(List<string> descrLines, Hashtable tableToAdd)
        {
            for (int i = 0; i < descrLines.Count; i++)
            {
                try
                {
                    string s = descrLines[i];
                    string[] mas = s.Split(new char[] { ';' });
                    if (mas.Length < 2)
                    {
                        continue;
                    }
                    string propValue = mas[1];
                    string prop = mas[0];
                    if (propValue == null)
                    {
                        propValue = mas[2];
                    }
                    if (prop == "CN" || prop == "assertion")
                    {
                        continue;
                    }
                    // Rewrites the value into distinguished-name form: "Sales=Corp" becomes
                    // "Sales,DC=Corp", "a\b" becomes "a,DC=b", and one fixed suffix is removed.
                    propValue = propValue.Replace("=", ",DC=");
                    propValue = propValue.Replace(",DC=MACNETPRINTER", string.Empty);
                    propValue = propValue.Replace(@"\", ",DC=");


                    tableToAdd[propValue] = null;
                }
                catch
                {
                }
            }
        }
        
        /// <summary>
        /// Loads every object of a snapshot file into crvmchanges.conf_info, keyed by object type
        /// and then guid; a missing file returns with nothing added.
        /// </summary>
        public void BuildConfigurationInfo(string fname, CRVMChanges crvmchanges)
        {
            if (!System.IO.File.Exists(fname)) return;
            System.Diagnostics.Trace.TraceInformation("CRVMChangeBuilder.BuildConfigurationInfo()");
            Hashtable w_hash = null;
            long i_memory_diff = 0;
            try
            {
                object res = EllaVanLib.DB_Utils.GetRegistryDBSetting(null, "AuditVault5x", "CrvmdbMemoryReservationMB");
                if (res != null) long.TryParse(res.ToString(), out i_memory_diff);
                i_memory_diff = i_memory_diff * 1024;
                i_memory_diff = i_memory_diff * 1024;
            }
            catch { }
            // The parse key table is the tracked patterns plus the keys taken from the three list
            // files, and it is passed to FillFields for every line.
            w_hash = new Hashtable();
            foreach (DictionaryEntry pair in m_ObjectsList)
            {
                    w_hash.Add(pair.Key, null);
            }

            List<string> balcklist_types = new List<string>(ReadListFromFile(crvm.black_list_type));
            GetListOfKeys(balcklist_types, w_hash);

            List<string> blacklist = new List<string>(ReadListFromFile(crvm.black_list));
            GetListOfKeys(blacklist, w_hash);

            List<string> whitelist = new List<string>(ReadListFromFile(crvm.white_list));
            GetListOfKeys(whitelist, w_hash);

            // Add, unlike the indexer, throws if either marker is already a key.
            w_hash.Add(crvm.replace, 1);
            w_hash.Add(crvm.anySym, 1);
            StreamReader sr;
            sr = new StreamReader(fname, System.Text.Encoding.Default);
            string prevStr;
            Hashtable prevChanges = new Hashtable();
            try
            {
                System.Diagnostics.Trace.TraceInformation("CRVMChangeBuilder.BuildConfigurationInfo(): Load reading file {0} of the length = {1}", fname, sr.BaseStream.Length);
                int indx = 0; long startIndex = 0;
                while (true)
                {
                    CheckMemory(ref indx);
                    prevStr = sr.ReadLine();
                    if (prevStr == null) break;
                    CRVMObject p_1 = new CRVMObject(prevStr);
                    p_1.FillFields(w_hash, prevChanges);

                    // Per-type dictionaries are created on first use; a guid repeated within one
                    // type makes Add throw, and the reader is still disposed by the finally block.
                    if (!crvmchanges.conf_info.Contains(p_1.m_strObjectType))
                    {
                        Dictionary<string, CRVMObject> p_hash = new Dictionary<string, CRVMObject>(200);
                        crvmchanges.conf_info[p_1.m_strObjectType] = p_hash;
                    }
                    ((Dictionary<string, CRVMObject>)(crvmchanges.conf_info[p_1.m_strObjectType])).Add(p_1.m_guid, p_1);
                    startIndex++;
                }
                System.Diagnostics.Trace.TraceInformation("CRVMChangeBuilder.BuildConfigurationInfo: added {0} objects", startIndex);
            }
            finally
            {
                if (sr != null)
                    sr.Dispose();
            }
        }
        /// <summary>
        /// For each line containing ';', stores the last field that is not blank, untrimmed, as a
        /// key; "a;b;;" stores "b" and a line with no ';' is ignored.
        /// </summary>
        private static void AddToList(string fname, Hashtable list)
        {
            string[] stringSeparators = ReadListFromFile(fname);
            foreach (var item in stringSeparators)
            {
                string[] result = item.Split(new string[] { ";" }, StringSplitOptions.None);
                if (result.Length > 1)
                {
                    for (int i = result.Length - 1; i > -1; i--)
                    {
                        if (!string.IsNullOrEmpty(result[i].Trim()))
                        {
                            list[result[i]] = null;
                            break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Resolves the name against the application base directory, stripping leading backslashes
        /// so Path.Combine does not treat it as rooted; a missing file yields an empty array.
        /// </summary>
        private static string[] ReadListFromFile(string fname)
        {
            string strFullFileName = System.AppDomain.CurrentDomain.BaseDirectory;
            strFullFileName = Path.Combine(strFullFileName, fname.TrimStart('\\'));
            if (!System.IO.File.Exists(strFullFileName))
            {        
                return new string[0];
            }
            string[] retval = System.IO.File.ReadAllLines(strFullFileName);
            return retval;
        }
        /// <summary>
        /// Returns the input unchanged when either name is empty. Otherwise it walks both files
        /// line by line and expects objects present in both to appear in the same relative order,
        /// searching ahead only where the guids differ.
        /// </summary>
        public CRVMChanges Compare(string fname1, string fname2, CRVMChanges crvmchanges)
        {
            if (string.IsNullOrEmpty(fname1) || string.IsNullOrEmpty(fname2))
                return crvmchanges;

            // Bytes per character, used to turn line lengths into stream offsets for seeking.
            int _char_size_1 = 2; // unicode
            int _char_size_2 = 2; // unicode

            using (StreamReader r1 = new StreamReader(fname1, AD_Utils.DetectEncoding(fname1)))
            {
                StreamReader r2 = new StreamReader(fname2, AD_Utils.DetectEncoding(fname2));
                try
                {
                    System.Diagnostics.Trace.TraceInformation("CRVMChangeBuilder.Compare: Load reading files.len1=[{0}], len2=[{1}]",r1.BaseStream.Length, r2.BaseStream.Length);
                    long i_memory_diff = 0;
                    try
                    {
                        // The setting is read in megabytes and converted to bytes: 512 becomes
                        // 536,870,912.
                        object res = EllaVanLib.DB_Utils.GetRegistryDBSetting(null, "AuditVault5x", "CrvmdbMemoryReservationMB");
                        if (res != null) long.TryParse(res.ToString(), out i_memory_diff);
                        i_memory_diff = i_memory_diff * 1024;
                        i_memory_diff = i_memory_diff * 1024;
                    }
                    catch { }

                    // Offsets assume 2 bytes per character for UTF-16 and 1 byte for any other
                    // detected encoding.
                    if (r1.CurrentEncoding == Encoding.Unicode)
                    {
                        _char_size_1 = 2; // unicode
                    }
                    else
                    {
                        _char_size_1 = 1; // ascii
                    }

                    if (r2.CurrentEncoding == Encoding.Unicode)
                    {
                        _char_size_2 = 2; // unicode
                    }
                    else
                    {
                        _char_size_2 = 1; // ascii
                    }

                    // Offsets in UTF-16 files start after the 2-byte byte-order mark.
                    long startIndex1 = 0;
                    if (r1.CurrentEncoding == Encoding.Unicode)
                    {
                        startIndex1 = 2;
                    }
                    long startIndex2 = 0;
                    if (r2.CurrentEncoding == Encoding.Unicode)
                    {
                        startIndex2 = 2;
                    }

                    int indx = 0;
                    Hashtable w_hash = null;
                    Hashtable prevChanges = null;
                    FileInfo fi = new FileInfo(fname2);
                    // Only when a reservation is configured and the second file is larger than it
                    // are the key table and prevChanges built; otherwise FillFields receives null
                    // for both.
                    if (i_memory_diff > 0 && fi.Length > i_memory_diff)
                    {
                        // file size needs to be handled with memory map. prepare lists
                        w_hash = (Hashtable)m_ObjectsList.Clone();
                        w_hash.Add(crvm.replace, 1);
                        w_hash.Add(crvm.anySym, 1);
                        prevChanges = new Hashtable();
                        System.Diagnostics.Trace.TraceInformation("CRVMChangeBuilder.Compare: Initiation, starting.");
                    }


                    while (true)   // read next objects, parse, compare and fill result object. do for each objects present in both files
                    {
                        // Offsets of the lines about to be read, kept so the readers can be
                        // rewound to them later.
                        long startIndex1_tmp = startIndex1;
                        long startIndex2_tmp = startIndex2;
                        string prevStr = r1.ReadLine();
                        string currStr = r2.ReadLine();
                        // Both files are exhausted; two blank lines are skipped without advancing
                        // the offsets.
                        if (prevStr == null && currStr == null) break;
                        if (string.IsNullOrEmpty(prevStr) && string.IsNullOrEmpty(currStr)) continue;

                        CRVMObject compStr = null;
                        CRVMChangeElem crEl = new CRVMChangeElem();
                    
                        // Once one file is exhausted, every remaining line of the other is
                        // recorded as an addition or a deletion.
                        if (prevStr == null)
                        {
                            compStr = new CRVMObject(currStr);
                            crEl.ctChangeType = ChangeType.Added;
                        }
                        if (currStr == null)
                        {
                            compStr = new CRVMObject(prevStr);
                            crEl.ctChangeType = ChangeType.Deleted;
                        }
                        if (compStr != null)
                        {
                            compStr.FillFields(w_hash, prevChanges);
                            crEl.strObjectPath = compStr.m_strObjectPath;
                            crEl.strObjectType = compStr.m_strObjectType;
                            crEl.WhenChanged = compStr.GetWhenChanged();
                            crEl.strObjectGuid = compStr.m_guid;
                            crvmchanges.changes.Add(crEl);
                        }
                        else
                        {
                            // The +2 counts the CR LF line end; a 10-character line in a UTF-16
                            // file advances the offset by 24 bytes.
                            startIndex1 += (prevStr.Length + 2) * _char_size_1;
                            startIndex2 += (currStr.Length + 2) * _char_size_2;

                            long start_index_1_tmp = startIndex1;
                            long start_index_2_tmp = startIndex2;
                            CRVMObject p1 = new CRVMObject(prevStr);
                            CRVMObject p2 = new CRVMObject(currStr);
                            // Differing guids start a look-ahead in both files until one side
                            // reaches the other side's starting guid.
                            if (p1.m_guid.CompareTo(p2.m_guid) != 0)
                            {
                                PaginatedList list1 = new PaginatedList();
                                PaginatedList list2 = new PaginatedList();
                                list1.Add(p1);
                                list2.Add(p2);
                                while (true)
                                {
                                    long startIndex1_tmp2 = startIndex1;
                                    long startIndex2_tmp2 = startIndex2;
                                    prevStr = r1.ReadLine();
                                    currStr = r2.ReadLine();
                                    // If both files end without any match, only p1 is reported
                                    // deleted and p2 added, and both readers are rewound to just
                                    // after those lines so the main loop continues from there.
                                    if (prevStr == null && currStr == null)
                                    {
                                        if (list2.Count > 1)
                                            list2.RemoveRange(1, list2.Count - 1);
                                        if (list1.Count > 1)
                                            list1.RemoveRange(1, list1.Count - 1);
                                        r1.BaseStream.Seek(start_index_1_tmp, SeekOrigin.Begin);
                                        r1.DiscardBufferedData();
                                        startIndex1 = start_index_1_tmp;
                                        r2.BaseStream.Seek(start_index_2_tmp, SeekOrigin.Begin);
                                        r2.DiscardBufferedData();
                                        startIndex2 = start_index_2_tmp;
                                        break;
                                    }

                                    CRVMObject p11 = null;
                                    if (prevStr != null)
                                    {
                                        startIndex1 += (prevStr.Length + 2) *  _char_size_1;
                                        p11 = new CRVMObject(prevStr);
                                    }
                                    CRVMObject p22 = null;
                                    if (currStr != null)
                                    {
                                        startIndex2 += (currStr.Length + 2) *  _char_size_2;
                                        p22 = new CRVMObject(currStr);
                                    }
                                    // File one later holds p2's guid, so p1 and the lines before
                                    // are deletions; r2 is rewound to p2's line and r1 to the
                                    // matching line so the next pass pairs them.
                                    if (p11 != null && p11.m_guid.CompareTo(p2.m_guid) == 0)
                                    {
                                        list2.Clear();
                                        r2.BaseStream.Seek(startIndex2_tmp, SeekOrigin.Begin);
                                        r2.DiscardBufferedData();
                                        startIndex2 = startIndex2_tmp;
                                        r1.BaseStream.Seek(startIndex1_tmp2, SeekOrigin.Begin);
                                        r1.DiscardBufferedData();
                                        startIndex1 = startIndex1_tmp2;
                                        break;
                                    }
                                    else if (p22 != null && p22.m_guid.CompareTo(p1.m_guid) == 0)
                                    {
                                        list1.Clear();
                                        r1.BaseStream.Seek(startIndex1_tmp, SeekOrigin.Begin);
                                        r1.DiscardBufferedData();
                                        startIndex1 = startIndex1_tmp;
                                        r2.BaseStream.Seek(startIndex2_tmp2, SeekOrigin.Begin);
                                        r2.DiscardBufferedData();
                                        startIndex2 = startIndex2_tmp2;
                                        break;
                                    }
                                    else
                                    {
                                        // No match yet, so both new objects are queued and the
                                        // look-ahead continues.
                                        if (p11 != null)
                                            list1.Add(p11);
                                        if (p22 != null) list2.Add(p22);
                                    }
                                    CheckMemory(ref indx);
                                }
                                // Queued objects are parsed without the key table; additions also
                                // carry their property table.
                                foreach (CRVMObject o in list2)
                                {
                                    CRVMChangeElem crEl1 = new CRVMChangeElem();
                                    o.FillFields();
                                    crEl1.ctChangeType = ChangeType.Added;
                                    crEl1.strObjectPath = o.m_strObjectPath;
                                    crEl1.strObjectType = o.m_strObjectType;
                                    crEl1.WhenChanged = o.GetWhenChanged();
                                    crEl1.strObjectGuid = o.m_guid;
                                    crEl1.PropsTbl = o.m_arrProps;
                                    crvmchanges.changes.Add(crEl1);
                                }
                                foreach (CRVMObject p12 in list1)
                                {
                                    CRVMChangeElem crEl1 = new CRVMChangeElem();
                                    p12.FillFields();
                                    crEl1.ctChangeType = ChangeType.Deleted;
                                    crEl1.strObjectPath = p12.m_strObjectPath;
                                    crEl1.strObjectType = p12.m_strObjectType;
                                    crEl1.WhenChanged = p12.GetWhenChanged();
                                    crEl1.strObjectGuid = p12.m_guid;
                                    crvmchanges.changes.Add(crEl1);
                                }
                                list2.Clear();
                                list1.Clear();
                                list1 = null; list2 = null;
                            }
                            else 
                            {
                                // Both sides are parsed with the same key table before CompareTo
                                // records their property differences into crvmchanges.
                                p1.FillFields(w_hash, prevChanges);
                                p2.FillFields(w_hash, prevChanges);

                                // Records which dependent properties to drop for this guid, judged
                                // on the new snapshot's values.
                                ConvertGroupsInProps(p2);

                                p1.CompareTo(p2, crvmchanges, m_ObjectsList);
                            }
                            CheckMemory(ref indx);
                            p1 = null; p2 = null;
                        }
                    }
                    // Post-processing runs backwards so RemoveAt does not shift elements that are
                    // still to be visited.
                    for (int i = crvmchanges.changes.Count - 1; i >= 0; i--)
                    {
                        CRVMChangeElem chEl = (CRVMChangeElem)crvmchanges.changes[i];
                        // An element whose object type is itself a key in the omit list is dropped
                        // whole.
                        if (m_OmitPropsList.Contains(chEl.strObjectType))
                        {
                            crvmchanges.changes.RemoveAt(i);
                            continue;
                        }

                        for (int j = chEl.arrDetails.Count - 1; j >= 0; j--)
                        {
                            CRVMChangeDetails det = (CRVMChangeDetails)chEl.arrDetails[j];
                            if (!IsTrackedProperty(chEl.strObjectType + "." + det.strPropName))
                            {
                                chEl.arrDetails.RemoveAt(j);
                                continue;
                            }

                            // The empty-versus-zero test uses the raw values before they are made
                            // friendly.
                            string strOldVal = ConvertStrToFriendly((chEl.strObjectType + "." + det.strPropName + "." + det.strOldVal), det.strOldVal, chEl.strObjectGuid, false, crvmchanges);
                            bool omiteDetails = IsEqualEmptyAndMinus1(det.strOldVal, det.strNewVal);

                            det.strOldVal = ConvertStrToFriendly2(strOldVal == null ? det.strOldVal : strOldVal);
                            string strNewVal = ConvertStrToFriendly((chEl.strObjectType + "." + det.strPropName + "." + det.strNewVal), det.strNewVal, chEl.strObjectGuid, true, crvmchanges);
                            det.strNewVal = ConvertStrToFriendly2(strNewVal == null ? det.strNewVal : strNewVal);
                            // The raw property name is saved before renaming, because the
                            // user-version and dependent checks below match against it.
                            det.strPropNameVMWare = det.strPropName;
                            det.strPropType = ConvertNameChangeToFriendly(chEl.strObjectType + "." + det.strPropName);
                            string strPrName = ConvertPropToFriendly((chEl.strObjectType + "." + det.strPropName), chEl.strObjectGuid);
                            det.strPropName = strPrName == null ? det.strPropName : strPrName;
                            CleaningPropNames(det);

                            // Removed only after conversion, when one raw value is empty and the
                            // other parses as 0.
                            if (omiteDetails)
                                chEl.arrDetails.RemoveAt(j);


                        }

                        //multi group fix
                        if (chEl.strObjectType == "user" && chEl.arrDetails.Count > 0 && AD_Utils.IsInWildcards2(((CRVMChangeDetails)chEl.arrDetails[0]).strPropNameVMWare, "Version", null, true))
                        {
                            //check if all version been removed
                            bool allVersionRemoved = true;
                            // A user element whose first detail is Version is kept only if a later
                            // detail is memberOf; otherwise it is removed before it is counted.
                            for (int i2 = 1; i2 < chEl.arrDetails.Count; i2++)
                            {
                                if (AD_Utils.IsInWildcards2(((CRVMChangeDetails)chEl.arrDetails[i2]).strPropNameVMWare, "memberOf", null, true))
                                {
                                    allVersionRemoved = false;
                                    break;
                                }
                            }
                            if (allVersionRemoved)
                            {
                                crvmchanges.changes.RemoveAt(i);
                                continue;
                            }
                        }

                        // Details whose raw name contains, or is contained in, any dependent name
                        // recorded for this guid are dropped.
                        List<string> dependPropsList = (List<string>)m_dependent_objs[chEl.strObjectGuid];
                        if (dependPropsList != null)
                        {
                            for (int j = chEl.arrDetails.Count; j > 0; j--)
                            {
                                bool isDependent = false;
                                CRVMChangeDetails det = (CRVMChangeDetails)chEl.arrDetails[j - 1];
                                foreach (string s in dependPropsList)
                                {
                                    if (det.strPropNameVMWare.Contains(s) || s.Contains(det.strPropNameVMWare))
                                        isDependent = true;
                                }
                                if (isDependent)
                                    chEl.arrDetails.RemoveAt(j - 1);
                            }
                        }
                        // Changed elements with no details left are removed, while added and
                        // deleted elements are kept with zero details.
                        if (chEl.ctChangeType == ChangeType.Changed && chEl.arrDetails.Count == 0)
                        {
                            crvmchanges.changes.RemoveAt(i);
                            continue;
                        }
                        switch (chEl.ctChangeType)
                        {
                            case ChangeType.Changed:
                                crvmchanges.modified++;
                                break;
                            case ChangeType.Added:
                                crvmchanges.added++;
                                break;
                            case ChangeType.Deleted:
                                crvmchanges.removed++;
                                break;
                        }
                    }
                    // Second pass removes exact duplicate details, keeping the last copy of each.
                    for (int i = crvmchanges.changes.Count - 1; i >= 0; i--)
                    {
                        CRVMChangeElem chEl = (CRVMChangeElem)crvmchanges.changes[i];
                        for (int j = 0; j <= chEl.arrDetails.Count - 1; j++)
                        {
                            CRVMChangeDetails det = (CRVMChangeDetails)chEl.arrDetails[j];
                            // After a removal j is stepped back, so the detail that shifted into
                            // slot j is numbered j; details A, B, A' end as B numbered 0 and A'
                            // numbered 1.
                            det.num = j;
                            bool bl = IsInWildcardDepends(det, chEl.arrDetails, j);
                            if (bl)
                            {
                                chEl.arrDetails.RemoveAt(j);
                                j--;
                            }
                        }
                        if (chEl.ctChangeType == ChangeType.Changed && chEl.arrDetails.Count == 0)
                            crvmchanges.changes.RemoveAt(i);
                    }
                    // Clears the shared snapshot tables so the next comparison starts empty.
                    m_ObjectsWithDiff_After.Clear();
                    m_ObjectsWithDiff_Before.Clear();
                    System.Diagnostics.Trace.TraceInformation("CRVMChangeBuilder.Compare: Changes found " + crvmchanges.changes.Count);
                    return crvmchanges;
                }
                finally
                {
                    if (r2 != null)
                        r2.Dispose();
                }

            }
        }

        /// <summary>
        /// A friendly name of the form "Name;Token" is cut to Name, and the first occurrence of
        /// Token is removed from the old and new values; with "Status;%" the value "50%" becomes
        /// "50".
        /// </summary>
        private void CleaningPropNames(CRVMChangeDetails det)
        {
            char[] sep;
            string pattern = det.strPropName;
            sep = new char[1];
            sep[0] = ';';
            string[] tp = pattern.Split(sep);
            if (tp.Length < 2 || string.IsNullOrEmpty(tp[1]))
                return;
            det.strPropName = tp[0];
            pattern = tp[1];
            if (!string.IsNullOrEmpty(det.strOldVal))
            {
                int ind = det.strOldVal.IndexOf(pattern);
                if (ind >= 0)
                    det.strOldVal = det.strOldVal.Remove(ind, pattern.Length);
            }
            if (!string.IsNullOrEmpty(det.strNewVal))
            {
                int ind = det.strNewVal.IndexOf(pattern);
                if (ind >= 0)
                    det.strNewVal = det.strNewVal.Remove(ind, pattern.Length);
            }
        }

        /// <summary>
        /// Collects the distinct DependentProp of every rule whose Property contains, or is
        /// contained in, a property key and whose Value equals that property's value, ignoring
        /// case. The list is stored under the guid only when it is not empty, so an earlier entry
        /// stays otherwise.
        /// </summary>
        private void ConvertGroupsInProps(CRVMObject p1)
        {
            List<string> dependentProps = new List<string>();
            foreach (DictionaryEntry pair1 in p1.m_arrProps)
            {
                foreach (DependentProps dp in m_DependentPropsList)
                {
                    if (pair1.Key.ToString().Contains(dp.Property) || dp.Property.Contains(pair1.Key.ToString()))
                    {
                        string propValue = ((CRVMProp)pair1.Value).m_value;
                        if (propValue != null && propValue.ToLower() == dp.Value.ToLower() && !dependentProps.Contains(dp.DependentProp))
                        {
                            dependentProps.Add(dp.DependentProp);
                        }
                    }
                }
            }
            if (dependentProps.Count > 0)
            {
                m_dependent_objs[p1.m_guid] = dependentProps;
            }
        }

        /// <summary>
        /// True when a later detail has the same name, old value, new value and type, so only the
        /// last copy survives the duplicate pass.
        /// </summary>
        private bool IsInWildcardDepends(CRVMChangeDetails detail, ArrayList arrDetails,int index)
        {
            for (int i = index + 1; i <= arrDetails.Count - 1; i++)
            {
                CRVMChangeDetails innerDetails = (CRVMChangeDetails)arrDetails[i];
                if (detail.strPropName == innerDetails.strPropName &&
                    detail.strOldVal == innerDetails.strOldVal &&
                    detail.strNewVal == innerDetails.strNewVal &&
                    detail.strPropType == innerDetails.strPropType
                )
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// True only when the values differ and one is null or empty while the other parses as the
        /// integer 0; "" against "0" gives true, and "" against "-1" or "5" gives false.
        /// </summary>
        private bool IsEqualEmptyAndMinus1(string strOldVal, string strNewVal)
        {
            string s1 = strOldVal;
            {
                if (string.Compare(s1, strNewVal) != 0)
                {
                    int num;
                    if (string.IsNullOrEmpty(strOldVal) && int.TryParse(strNewVal, out num) && num == 0) return true;
                    if (string.IsNullOrEmpty(strNewVal) && int.TryParse(strOldVal, out num) && num == 0) return true;
                }
            }
            return false;
        }
    }
}
