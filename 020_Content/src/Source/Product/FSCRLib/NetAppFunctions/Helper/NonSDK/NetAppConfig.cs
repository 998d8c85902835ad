/*
 * Reads CIFS audit and HTTP admin options of a storage system through a NetAppHelper built from
 * this object's connection settings. Each Check or Get method first points the helper at this
 * connector and then asks it for one named option as a bool, int, long or string. The log-name
 * methods take the cifs.audit.saveas value, keep only its file-name part and derive a backup
 * pattern or regular expressions from it. Those expressions select autosaved log files by their
 * timestamp or counter suffix.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using FSCRLib;

namespace FSCRLib.NetAppFunctions.Helper.NonSDK
{
    public class NetAppConfig : NetAppConnector
    {
        public NetAppConfig()
        {
        }

        /// <summary>
        /// Copies the connection fields through the NaConnector setter, which also creates the
        /// helper.
        /// </summary>
        public NetAppConfig(NetAppConfig config)
        {
            this.NaConnector = config;
        }

        /// <summary>
        /// Overridden so that copying connection settings into this object also passes them to the
        /// helper.
        /// </summary>
        public override NetAppConnector NaConnector
        {
            get
            {
                return base.NaConnector;
            }
            set
            {
                // The base setter runs first, so the fields are in place before the helper is
                // updated.
                base.NaConnector = value;
                naHelper_NaConnectorCreate(value);
            }
        }

        /// <summary>
        /// Null until the first option read or NaConnector assignment; it is created once and then
        /// reused.
        /// </summary>
        private NetAppHelper naHelper;

        /// <summary>
        /// Creates the helper on first use, or points it at this object's current settings; every
        /// option read calls this first, so credentials changed later through the property setters
        /// are still used.
        /// </summary>
        private void naHelper_NaConnectorCreate()
        {
            if(naHelper == null)
                naHelper = new NetAppHelper(this);
            else
                naHelper.NaConnector = this;
        }

        private void naHelper_NaConnectorCreate(NetAppConnector newValue)
        {
            if (naHelper == null)
                naHelper = new NetAppHelper(newValue);
            else
                naHelper.NaConnector = newValue;
        }

        public bool CheckCifsAudit()
        {
            naHelper_NaConnectorCreate();
            // Each option read goes through the helper for the filer option named in the string.
            return naHelper.GetBoolOption("cifs.audit.enable");
        }

        public bool CheckCifsAuditFae()
        {
            naHelper_NaConnectorCreate();
            return naHelper.GetBoolOption("cifs.audit.file_access_events.enable");
        }

        public bool CheckAutoSaveOnSize()
        {
            naHelper_NaConnectorCreate();
            return naHelper.GetBoolOption("cifs.audit.autosave.onsize.enable");
        }

        public string CheckAutoSaveFileExtension()
        {
            naHelper_NaConnectorCreate();
            return naHelper.GetStringOption("cifs.audit.autosave.file.extension");
        }

        public int CheckAutoSaveFileLimit()
        {
            naHelper_NaConnectorCreate();
            return naHelper.GetIntegerOption("cifs.audit.autosave.file.limit");
        }

        public string CheckAutoSaveOnSizeThreshold()
        {
            naHelper_NaConnectorCreate();
            return naHelper.GetStringOption("cifs.audit.autosave.onsize.threshold");
        }

        public bool CheckAutoSaveOnTime()
        {
            naHelper_NaConnectorCreate();
            return naHelper.GetBoolOption("cifs.audit.autosave.ontime.enable");
        }

        public string CheckAutoSaveOnTimeInterval()
        {
            naHelper_NaConnectorCreate();
            return naHelper.GetStringOption("cifs.audit.autosave.ontime.interval");
        }

        public long CheckLogSize()
        {
            naHelper_NaConnectorCreate();
            return naHelper.GetLongOption("cifs.audit.liveview.max_file_len");
        }

        public bool CheckHttpAdmin()
        {
            naHelper_NaConnectorCreate();
            return naHelper.GetBoolOption("httpd.admin.enable");
        }

        public bool CheckHttpAdminSsl()
        {
            naHelper_NaConnectorCreate();
            return naHelper.GetBoolOption("httpd.admin.ssl.enable");
        }

        public string CheckHttpAdminAccess()
        {
            naHelper_NaConnectorCreate();
            return naHelper.GetStringOption("httpd.admin.access");
        }

        public string GetSaveAsName()
        {
            naHelper_NaConnectorCreate();
            return naHelper.GetStringOption("cifs.audit.saveas");
        }
        
        public string GetLogPattern()
        {
            string s = GetSaveAsName();
            // Takes the part after the last backslash, so "x\y\adt*.evt" gives "adt*.evt"; with no
            // backslash, LastIndexOf returns -1 and the whole value is returned.
            int backslash = s.LastIndexOf( "\\");
            return s.Substring(backslash + 1);
        }

        /// <summary>
        /// Builds the pattern for consolidated backup logs. The last '*' of the log pattern is
        /// replaced with the CONSOLIDATED_SAVEAS_EXTENSION setting, so "adt*.evt" becomes "adt" +
        /// extension + ".evt". A pattern without '*' gets the extension appended.
        /// </summary>
        public string GetLogBackupPattern()
        {
            string res;
            string logPat = GetLogPtrnWithoutPath();
            int mask = logPat.LastIndexOf('*');
            if (mask != -1)
                res = logPat.Remove(mask, 1).Insert(mask, FSCRLib.Properties.Settings.Default.CONSOLIDATED_SAVEAS_EXTENSION);
            else
                res = logPat + FSCRLib.Properties.Settings.Default.CONSOLIDATED_SAVEAS_EXTENSION;
            return res;
        }

        /// <summary>
        /// Maps the autosave extension option to the enum; any value other than "timestamp" or
        /// "counter", including an empty one, is treated as Timestamp.
        /// </summary>
        public AutosaveExtension GetAutoSaveFileExtension()
        {
            string s = CheckAutoSaveFileExtension();
            if (s == "timestamp")
                return AutosaveExtension.Timestamp;
            else if (s == "counter")
                return AutosaveExtension.Counter;
            return AutosaveExtension.Timestamp;          
        }

        public List<string> FilterLogsWithTimestampExt(List<string> files)
        {
            string logPat = GetLogPtrnWithoutPath();
            // Keeps the log-name prefix before the first '*', or the whole pattern if it has none;
            // "adt*.evt" gives "adt".
            string onlyNamePattern = logPat.IndexOf('*') != -1 ? logPat.Substring(0, logPat.IndexOf('*')) : logPat;
            // The regex is anchored at the start of the file name and ends with the
            // AUTOSAVE_TIMESTAMP_EXT_REGEX setting. For example, "adt" plus that setting matches
            // files named adt followed by a timestamp suffix.
            string regStrPattern = @"^" + onlyNamePattern + FSCRLib.Properties.Settings.Default.AUTOSAVE_TIMESTAMP_EXT_REGEX;
            return FilterFiles(files, regStrPattern);
        }
        /// <summary>
        /// Same as FilterLogsWithTimestampExt, but the suffix comes from
        /// AUTOSAVE_COUNTER_EXT_REGEX.
        /// </summary>
        public List<string> FilterLogsWithCounterExt(List<string> files)
        {
            string logPat = GetLogPtrnWithoutPath();
            string onlyNamePattern = logPat.IndexOf('*') != -1 ? logPat.Substring(0, logPat.IndexOf('*')) : logPat;
            string regStrPattern = @"^" + onlyNamePattern + FSCRLib.Properties.Settings.Default.AUTOSAVE_COUNTER_EXT_REGEX;
            return FilterFiles(files, regStrPattern);
        }

        private string GetLogPtrnWithoutPath()
        {
            string s = GetSaveAsName();
            int backslash = s.LastIndexOf("\\");
            string logPat = s.Substring(backslash + 1);
            return logPat;
        }

        /// <summary>
        /// Keeps the files whose name, without the directory, matches the pattern; the input order
        /// and the full paths are kept.
        /// </summary>
        private List<string> FilterFiles(List<string> files, string regStrPattern)
        {
            string file = string.Empty;
            List<string> res = new List<string>();
            foreach (string s in files)
            {
                file = s;
                // Matching uses only the file name, so a directory part of the path cannot satisfy
                // the "^" anchor.
                if (Regex.IsMatch(Path.GetFileName(file), regStrPattern))
                    res.Add(file);
            }
            return res;
        }
    }
}
