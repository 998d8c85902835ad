/*
 * Holds a task's settings: mail, recipient lists, saving, history and processing mode. It also
 * keeps ServerList, a list of ServerShare entries, each a server with an optional share and four
 * report flags. Entries are parsed from strings of the form name|flag|flag|flag|flag, using the
 * static ServerName and PathName helpers, which split at the first separator character.
 * ServerShareToString writes entries back in that same form. Query methods match a path against
 * ServerList by server, share or visibleName to decide whether an event or report applies. The
 * save path is also kept in a static field, so every instance shares it.
 */
using System.Xml.Serialization;
using EllaVanLib;
using System.Collections;
using System.Xml;

namespace FSCRLib
{
    /// <summary>
    /// Summary description for CTaskInfo.
    /// </summary>

    public class CTaskInfo
    {
        // property from CCTaskPropGeneral.cs
        public string profileName = StringDecoder.DecodeString(1412866550);
        public bool bTaskScheduled;
        public string strDomainName;

        // property from CTaskPropEmail.cs
        public string strSmtpUser = string.Empty;
        public string strSmtpPass = string.Empty;
        public string strSmtpServer;
        public int nSmtpPort ;
        public string strSmtpFromAddress;
        public bool SmtpAuth;
        public bool SmtpUseSSL;
        public bool bTopmost;
        private EmailReportDisposition reportDisposition = EmailReportDisposition.CSVAttachment;
        public EmailReportDisposition ReportDisposition
        {
            get { return reportDisposition; }
            set { reportDisposition = value; }
        }

        public bool m_bUseAgent = true;
        public bool useAdminShares;
        public ArrayList lstAdminAddrs; // "admin addresess" section
        public ArrayList lstAdminAddrsAccess; // "access reports" section
        public ArrayList lstPolicyAdminAddrs; // "incident reports" section

        /// <summary>
        /// UseShare, IsPathReport and GetServerShareByName return on the first matching entry, so
        /// the order of entries matters when they overlap.
        /// </summary>
        public System.Collections.Generic.List<ServerShare> ServerList = new System.Collections.Generic.List<ServerShare>();

        /// <summary>
        /// This field is static, so one value is shared by all CTaskInfo instances. It starts from
        /// dumpDirCommon and is overwritten by every assignment to strLocalSavePath on any
        /// instance.
        /// </summary>
        public static string strSavePath = dumpDirCommon;
        private string _strLocalSavePath = string.Empty;
        public string strLocalSavePath
        {
            get { return _strLocalSavePath; }
            // The setter also writes the static strSavePath, so the instance assigned last decides
            // what every reader of strSavePath sees.
            set
            {
                _strLocalSavePath = value;
                strSavePath = value;
            }
        }

        /// <summary>
        /// Empty string - all fine, without errors
        /// </summary>
        public string strErrorGP = string.Empty;


        public bool bSaveHistory;
        public int iMonthsToSave;
        /// <summary>
        /// These two messages are static, so every instance reads and writes the same values.
        /// </summary>
        public static string strError = string.Empty;
        public static string WarningGlobalMessage = string.Empty;

        public bool bSaveToDB;
        public bool bUseShadowCopy;
        /// <summary>
        /// Sets the defaults: database saving and scheduling on, SMTP port 25, history saving off
        /// with iMonthsToSave at 24. The three recipient lists start empty; DefaultLoad fills them.
        /// </summary>
        public CTaskInfo()
        {
            lstAdminAddrs = new ArrayList();
            lstAdminAddrsAccess = new ArrayList();
            lstPolicyAdminAddrs = new ArrayList();
            bSaveToDB = true;
            bTaskScheduled = true;
            nSmtpPort = 25;
            bSaveHistory = false;
            iMonthsToSave = 24;
        }

        /// <summary>
        /// Every read of dumpDirCommon overwrites this field, so a value stored through its setter
        /// lasts only until the next read.
        /// </summary>
        private static string _dumpDirCommon;



        private System.Collections.Generic.List<FSCRLib.ShareAnalysis.SharePath> sharePaths = new System.Collections.Generic.List<FSCRLib.ShareAnalysis.SharePath>();

        private System.Collections.Generic.List<FSCRLib.ShareAnalysis.Node> nodeList = new System.Collections.Generic.List<FSCRLib.ShareAnalysis.Node>();

        /// <summary>
        /// XmlIgnore keeps SharePaths and NodeList out of XML serialization, so they are neither
        /// written nor restored with the task.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute]
        public System.Collections.Generic.List<FSCRLib.ShareAnalysis.SharePath> SharePaths
        {
            get { return sharePaths; }
            set { sharePaths = value; }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute]
        public System.Collections.Generic.List<FSCRLib.ShareAnalysis.Node> NodeList
        {
            get { return nodeList; }
            set { nodeList = value; }
        }

        public bool bUseADInfo;

        public bool bUsePermDenied;

        /// <summary>
        /// Recomputed on every read: the application base directory with trailing directory
        /// separators removed, plus a decoded suffix. The result is also stored in _dumpDirCommon.
        /// </summary>
        private static string dumpDirCommon
        {
            get
            {
                _dumpDirCommon = System.AppDomain.CurrentDomain.BaseDirectory;
                _dumpDirCommon = _dumpDirCommon.TrimEnd(System.IO.Path.DirectorySeparatorChar);
                _dumpDirCommon += StringDecoder.DecodeString(1412866534);

                return _dumpDirCommon;
            }
            set { _dumpDirCommon = value; }
        }

        public bool bUseMonitoring;
        public bool bVacuum;
        
        /// <summary>
        /// The mode checks below map these values as follows: Snapshots only collects dumps,
        /// EventLogOnly and TransitionSE only process events, and TransitionES does both.
        /// </summary>
        public enum ProcessingMode { EventLogOnly, Snapshots, TransitionES, TransitionSE}
        private ProcessingMode procMode = ProcessingMode.Snapshots;

        public ProcessingMode ProcMode
        {
            get { return procMode; }
            set { procMode = value; }

        }

        /// <summary>
        /// True for EventLogOnly, TransitionES and TransitionSE; false only for Snapshots, which is
        /// the default.
        /// </summary>
        public bool NeedProcessEventsOnly()
        {
            return (ProcMode == ProcessingMode.EventLogOnly || procMode == ProcessingMode.TransitionES || procMode == ProcessingMode.TransitionSE);
        }

        /// <summary>
        /// True for Snapshots and TransitionES, so TransitionES is the only mode for which both
        /// checks return true.
        /// </summary>
        public bool NeedCollectDumps()
        {
            return (ProcMode == ProcessingMode.Snapshots || procMode == ProcessingMode.TransitionES);
        }

        /// <summary>
        /// Закрузка данных по умолчанию
        /// </summary>
        public void DefaultLoad()
        {

            // Reads the domain from an environment variable whose name is decoded, lower-casing it
            // when present. If the variable is missing, strDomainName stays null and strSmtpServer
            // copies that null.
            strDomainName = System.Environment.GetEnvironmentVariable(StringDecoder.DecodeString(1412866504));
            if (!string.IsNullOrEmpty(strDomainName))
            {
                strDomainName = strDomainName.ToLower();
            }
            
            strSmtpServer = strDomainName;

            // With a domain, the sender is the current user name joined to the domain by a decoded
            // string. Without one, a fixed decoded value is used.
            if (!string.IsNullOrEmpty(strDomainName))
            {
                strSmtpFromAddress = System.Environment.UserName + StringDecoder.DecodeString(1412866516) + strDomainName;
            }
            else
            {
                strSmtpFromAddress = StringDecoder.DecodeString(1412866348);
            }
            // Assigning through the strLocalSavePath setter resets the static strSavePath to the
            // default directory as well.
            strLocalSavePath = dumpDirCommon;

            // The sender value is appended to all three lists. The lists are not cleared first, so
            // calling DefaultLoad twice adds it twice.
            lstAdminAddrs.Add(strSmtpFromAddress);
            lstAdminAddrsAccess.Add(strSmtpFromAddress);
            lstPolicyAdminAddrs.Add(strSmtpFromAddress);
        }

        /// <summary>
        /// Writes each entry as enterName followed by four pipe-separated tokens, in the order
        /// changes, changes-failure, access, failed-access. This is the layout that the
        /// ServerShare(string) constructor parses back.
        /// </summary>
        public string[] ServerShareToString()
        {
            System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();

            for (int i = 0; i < ServerList.Count; i++)
            {
                list.Add(ServerList[i].enterName + '|' + BoolToStringCMD(ServerList[i].changesReport) + '|' + 
                    BoolToStringCMD(ServerList[i].changesFailureReport) + '|' + BoolToStringCMD(ServerList[i].accessReport) + '|' + BoolToStringCMD(ServerList[i].failtureAccessReport));
            }

            return list.ToArray();
        }

        /// <summary>
        /// Same format as above, but only for entries whose serverName equals server. This
        /// comparison is ordinal and case-sensitive, while the ServerShare constructors that take
        /// strings store serverName lower-cased.
        /// </summary>
        public string[] ServerShareToString(string server)
        {
            System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();

            for (int i = 0; i < ServerList.Count; i++)
            {
                if (ServerList[i].serverName != server)
                {
                    continue;
                }
                list.Add(ServerList[i].enterName + '|' + BoolToStringCMD(ServerList[i].changesReport) + '|' +
                BoolToStringCMD(ServerList[i].changesFailureReport) + '|' + BoolToStringCMD(ServerList[i].accessReport) + '|' +
                BoolToStringCMD(ServerList[i].failtureAccessReport));
            }

            return list.ToArray();
        }

        /// <summary>
        /// Maps a flag to one of two decoded tokens. ServerShare.toBool treats only the first token
        /// as true, so any other text reads back as false.
        /// </summary>
        private string BoolToStringCMD(bool b)
        {
            return (b) ? StringDecoder.DecodeString(1412864884) : StringDecoder.DecodeString(1412864844);
        }

        /// <summary>
        /// A dictionary with OrdinalIgnoreCase keys drops names that differ only in case. The
        /// indexer only overwrites the value of an existing key, so the first spelling seen is the
        /// one kept.
        /// </summary>
        public System.Collections.Generic.List<string> GetUniqueServers()
        {
            System.Collections.Generic.Dictionary<string, int> servers = new System.Collections.Generic.Dictionary<string, int>(System.StringComparer.OrdinalIgnoreCase);

            foreach (ServerShare ss in ServerList)
            {
                servers[ss.serverName] = 0;
            }

            return new System.Collections.Generic.List<string>(servers.Keys);
        }

        /// <summary>
        /// Keeps only entries whose serverName matches none of the given names, ignoring case, and
        /// assigns a new list to ServerList. Code that still holds the old list sees it unfiltered.
        /// </summary>
        public void RemoveOddServers(System.Collections.Generic.List<string> servers)
        {

            System.Collections.Generic.List<ServerShare> serverShares = new System.Collections.Generic.List<ServerShare>();
            foreach (ServerShare ss in ServerList)
            {
                bool needRemove = false;
                foreach (string server in servers)
                {
                    if (ss.serverName.Equals(server, System.StringComparison.OrdinalIgnoreCase))
                    {
                        needRemove = true;
                        break;
                    }
                }
                if (!needRemove)
                {
                    serverShares.Add(ss);
                }
            }

            ServerList = serverShares;
        }

        /// <summary>
        /// Trims the separator character from both ends, lower-cases the input and splits it into
        /// server and path. Three passes then follow, and the first one that matches decides the
        /// result.
        /// </summary>
        public bool UseShare(string share)
        {
           
            share = share.Trim(char.Parse(StringDecoder.DecodeString(1412861846))).ToLower();
            string server = ServerName(share);
            string path = PathName(share);
            // Pass one: the server and share both match, ignoring case.
            for (int i = 0; i < ServerList.Count; i++)
            {
                if (ServerList[i].serverName.Equals(server, System.StringComparison.CurrentCultureIgnoreCase) && ServerList[i].serverShare.Equals(path, System.StringComparison.CurrentCultureIgnoreCase))
                {
                    return true;
                }
            }

            // Pass two, writing # for the separator: a stored share a#b and a queried path a give
            // a#b#, which starts with a#. So a folder above a configured share matches, and an
            // empty queried path matches every entry on that server.
            for (int i = 0; i < ServerList.Count; i++)
            {
                if ((ServerList[i].serverName).Equals(server, System.StringComparison.CurrentCultureIgnoreCase))
                {
                    if ((ServerList[i].serverShare + StringDecoder.DecodeString(1412861846)).StartsWith(path + StringDecoder.DecodeString(1412861846), System.StringComparison.CurrentCultureIgnoreCase))
                    {
                        return true;
                    }

                }
            }

            // A visibleName equals the bare server only when the entry has no share. Any path on
            // such a server is accepted unless the normalized input ends with the decoded suffix.
            for (int i = 0; i < ServerList.Count; i++)
            {
                if (ServerList[i].visibleName().Equals(server, System.StringComparison.CurrentCultureIgnoreCase))
                {
                    return !share.EndsWith(StringDecoder.DecodeString(1412860885));
                }
            }
            return false;
        }

        /// <summary>
        /// Будем ли мы записывать ивент в таблицу. Нет такого шара в списке - обрабатываем ивент, есть такой шар-сервер и его папка присутствует - записываем
        /// </summary>
        /// <param name="share"></param>
        /// <returns></returns>
        public bool RecordIsNeed(string share)
        {
            bool b = false;

            // Input is normalized as in UseShare. The first loop accepts when the server matches
            // and the queried path contains the stored share as an ordinal substring. An entry
            // with an empty share always passes, because every string contains the empty string.
            share = share.Trim(char.Parse(StringDecoder.DecodeString(1412861846))).ToLower();
            string server = ServerName(share);
            string path = PathName(share);

            for (int i = 0; i < ServerList.Count; i++)
            {
                if ((ServerList[i].serverName).Equals(server, System.StringComparison.CurrentCultureIgnoreCase))
                {
                    if (path.Contains(ServerList[i].serverShare))
                    {
                        return true;
                    }

                }
            }

            //Продолжим проверку - может сервер есть, а папки на сервере нет
            for (int i = 0; i < ServerList.Count; i++)
            {
                if (((ServerList[i].serverName).Equals(server, System.StringComparison.CurrentCultureIgnoreCase))& ServerList[i].serverName==string.Empty)
                {
                    return true;
                }
            }
            
            // b is never changed, so input that matches nothing returns false.
            return b;
        }

        /// <summary>
        /// enterName keeps the case it was given, unlike serverName and serverShare, which the
        /// string constructors lower-case.
        /// </summary>
        public System.Collections.Generic.List<string> GetUserInput()
        {
            System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
            foreach (ServerShare  share in ServerList)
            {
                list.Add(share.enterName);
            }

            return list;
        }

        // выбираем шары для сервера server
        public System.Collections.Generic.List<ServerShare> GetTaskSharesOnServer(string server)
        {
            // Collects entries for server (ignoring case) that have a share, skipping any whose
            // visibleName repeats one already collected. When it meets an entry for that server
            // without a share, it returns null and drops whatever it had collected. If the server
            // is absent, the result is an empty list.
            System.Collections.Generic.List<ServerShare> list = new System.Collections.Generic.List<ServerShare>();

            for (int i = 0; i < ServerList.Count; i++)
            {
                if (ServerList[i].serverName.Equals(server, System.StringComparison.CurrentCultureIgnoreCase) && !string.IsNullOrEmpty(ServerList[i].serverShare))
                {
                    bool b = false;
                    for (int j = 0; j < list.Count; j++)
                    {
                        if (list[j].visibleName() == ServerList[i].visibleName())
                        {
                            b = true; break;
                        }
                    }
                    if (b) continue;
                    list.Add(ServerList[i]);
                }
                if (ServerList[i].serverName.Equals(server, System.StringComparison.CurrentCultureIgnoreCase) && string.IsNullOrEmpty(ServerList[i].serverShare))
                {
                    return null;
                }
            }

            return list;
        }

        /// <summary>
        /// Only SERVERS
        /// </summary>
        /// <param name="server"></param>
        /// <returns></returns>
        public System.Collections.Generic.List<ServerShare> GetServerSharesByServer(string server)
        {
            // The results are MemberwiseClone copies, so assigning fields on them leaves
            // ServerList unchanged. The copy is shallow.
            System.Collections.Generic.List<ServerShare> list = new System.Collections.Generic.List<ServerShare>();

            foreach (ServerShare ss in ServerList)
            {
                if (ss.serverName.Equals(server, System.StringComparison.CurrentCultureIgnoreCase))
                {
                    list.Add((ServerShare)ss.Clone());
                }
            }

            return list;
        }

        /// <summary>
        /// folder, drive or share, for ALL report
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public bool IsPathReport(string path, ReportCompareType reportType)
        {
            // A null or empty path returns false, and a path that matches no entry returns true.
            // The path is parsed into a ServerShare, and the first entry whose visibleName occurs
            // inside the path's visibleName supplies the flag. For AccessFailed, either access
            // flag counts. A reportType not handled here keeps the scan going.
            if (string.IsNullOrEmpty(path))
                return false;

            bool result = true;
            ServerShare ss = new ServerShare(path);


            for (int i = 0; i < ServerList.Count; i++)
            {
                if (ss.visibleName().Contains(ServerList[i].visibleName()))
                {
                    if (reportType == ReportCompareType.Changes)
                    {
                        return ServerList[i].changesReport;
                    }
                    else if (reportType == ReportCompareType.FailtureChanges)
                    {
                        return ServerList[i].changesFailureReport;
                    }
                    else if (reportType == ReportCompareType.AccessFailed)
                    {
                        return ServerList[i].accessReport || ServerList[i].failtureAccessReport;
                    }
                    else if (reportType == ReportCompareType.Access)
                    {
                        return ServerList[i].accessReport;
                    }
                    else if (reportType == ReportCompareType.Failed)
                    {
                        return ServerList[i].failtureAccessReport;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// One configured server, or server plus share, with four report flags. Entries built by
        /// the string constructors store serverName and serverShare lower-cased.
        /// </summary>
        public class ServerShare
        {
            private string _serverName = string.Empty;
            public string serverName
            {
                get { return _serverName; }
                set { _serverName = value; }
            }
            private string _serverShare = string.Empty;
            public string serverShare
            {
                get { return _serverShare; }
                // Keeps isShare in step with the share: non-empty means true. Assigning the public
                // isShare field directly bypasses this.
                set { _serverShare = value;
                    if (string.IsNullOrEmpty(_serverShare))
                    {
                        isShare = false;
                    }
                    else
                    {
                        isShare = true;
                    }
                }
            }

            public bool changesFailureReport;
            public bool accessReport;
            public bool failtureAccessReport;

            public ServerType ServerType;
            public bool isShare;

            /// <summary>
            /// Shallow copy; GetServerSharesByServer uses it to hand out copies.
            /// </summary>
            public object Clone()
            {
                return this.MemberwiseClone();
            }

            public ServerShare() { }

            /// <summary>
            /// enterName joins name and share with the separator and keeps their case. An empty
            /// share still leaves a trailing separator in enterName and sets isShare to false.
            /// </summary>
            public ServerShare(string name, string share)
            {
                enterName = name + StringDecoder.DecodeString(1412861846) + share;
                serverName = name.ToLower();
                serverShare = share.ToLower();
            }

           

            /// <summary>
            /// Parses name|changes|changesFailure|access|failedAccess. The first field becomes
            /// enterName and is split at the first separator into server and share. If more than
            /// one field is present, fields two to five are read in order. When some are missing,
            /// the index error is caught, so flags read before it keep their values and the rest
            /// keep defaults. A null argument is also caught, leaving an empty entry.
            /// </summary>
            public ServerShare(string server)
            {
                try
                {

                    System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>(server.Split('|'));

                    enterName = list[0];
                    serverName = ServerName(enterName);
                    serverShare = PathName(enterName);

                    if (list.Count > 1)
                    {
                        changesReport = toBool(list[1]);
                        changesFailureReport = toBool(list[2]);
                        accessReport = toBool(list[3]);
                        failtureAccessReport = toBool(list[4]);
                    }
                }
                catch (System.Exception)
                {
                }
            }

            /// <summary>
            /// Only an exact, case-sensitive match with the true token gives true.
            /// </summary>
            private bool toBool(string str)
            {
                return str == (StringDecoder.DecodeString(1412864884));
            }

            /// <summary>
            /// Returns the server alone, or the server, the separator and the share when isShare is
            /// set. Most lookups compare entries by this value.
            /// </summary>
            public string visibleName()
            {
                string visName = serverName;
                if (isShare)
                {
                    visName += StringDecoder.DecodeString(1412861846) + serverShare;
                }

                return visName;
            }

            /// <summary>
            /// changesReport starts as true; the other three flags start as false.
            /// </summary>
            public string enterName = string.Empty;
            public bool changesReport = true;

            public string Login = string.Empty;
            public string FullPath = string.Empty;
            public string SharePath = string.Empty;

        }

        /// <summary>
        /// Skips null and empty strings and runs every other string through the parsing
        /// constructor.
        /// </summary>
        public static System.Collections.Generic.List<ServerShare> ListServersFromString(System.Collections.Generic.List<string> servers)
        {
            System.Collections.Generic.List<ServerShare> list = new System.Collections.Generic.List<ServerShare>();

            for (int i = 0; i < servers.Count; i++)
            {
                if (!string.IsNullOrEmpty(servers[i]))
                {
                    list.Add(new ServerShare(servers[i]));
                }

            }

            return list;
        }

        /// <summary>
        /// Only a separator after the first character counts, so a leading separator is ignored.
        /// ServerName and PathName therefore trim separators before calling this.
        /// </summary>
        public static bool ServerIsShare(string server)
        {
            return server.IndexOf(StringDecoder.DecodeString(1412861846)) > 0;
        }

        /// <summary>
        /// Lower-cases the input and trims separators from both ends, then keeps the text before
        /// the first separator. Writing # for the separator, #Srv#docs#a# gives srv.
        /// </summary>
        public static string ServerName(string server)
        {
            
            server = server.Trim(char.Parse(StringDecoder.DecodeString(1412861846))).ToLower();

            if (ServerIsShare(server))
                return server.Remove(server.IndexOf(StringDecoder.DecodeString(1412861846)));
            else
                return server;
        }

        /// <summary>
        /// Returns everything after the first separator, so nested folders stay in the result:
        /// #Srv#docs#a# gives docs#a. A name with no separator gives an empty string.
        /// </summary>
        public static string PathName(string server)
        {
            server = server.Trim(char.Parse(StringDecoder.DecodeString(1412861846))).ToLower();

            if (ServerIsShare(server))
                return server.Substring(ServerName(server).Length + 1);
            else
                return string.Empty;
        }


        /// <summary>
        /// Cuts the PathName result at its first separator, keeping only the share: srv#docs#a
        /// gives docs.
        /// </summary>
        public static string GetShareNotFolderName(string server)
        {
            string result = string.Empty;
            server = server.Trim(char.Parse(StringDecoder.DecodeString(1412861846))).ToLower();
            result = PathName(server);
            if (result.IndexOf(StringDecoder.DecodeString(1412861846)) > 0)
                result = result.Remove(result.IndexOf(StringDecoder.DecodeString(1412861846)));
            return result;
        }

        /// <summary>
        /// Removes the server, the share and the two separators after them, leaving the folder
        /// below the share: srv#docs#a#b gives a#b. For srv#docs, the remove count of 9 exceeds the
        /// length of 8. That exception is caught and an empty string is returned.
        /// </summary>
        public static string GetFolderOnlyName(string server)
        {
            string result = string.Empty;
            server = server.Trim(char.Parse(StringDecoder.DecodeString(1412861846))).ToLower();
            try
            {
                result = server.Remove(0, ServerName(server).Length + GetShareNotFolderName(server).Length + 2);
            }
            catch (System.Exception)
            {

                
            }
            return result;
        }


        /// <summary>
        /// All four report types are requested, so a share is included if any of its flags is set.
        /// </summary>
        public System.Collections.Generic.List<string> GetTaskSharesOnServerToString(string server)
        {
            return GetTaskSharesOnServerToString(server, true, true, true, true);
        }

        /// <summary>
        /// Returns null when GetTaskSharesOnServer does, meaning that server has an entry without a
        /// share. Otherwise it returns each share whose flags match at least one requested type, as
        /// its visibleName prefixed with a decoded string.
        /// </summary>
        public System.Collections.Generic.List<string> GetTaskSharesOnServerToString(string server, bool changes, bool access, bool failed, bool changeFailture)
        {
            System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();

            System.Collections.Generic.List<ServerShare> listShare = GetTaskSharesOnServer(server);

            if (listShare != null)
            {
                for (int i = 0; i < listShare.Count; i++)
                {
                    if ((changes && listShare[i].changesReport) ||
                        (access && listShare[i].accessReport) ||
                        (failed && listShare[i].failtureAccessReport) ||
                        (changeFailture && listShare[i].changesFailureReport))
                    {
                        list.Add(StringDecoder.DecodeString(1412861135) + listShare[i].visibleName());
                    }
                }
                return list;
            }
            else
                return null;
        }

        /// <summary>
        /// Returns the index of the first entry whose enterName matches exactly and
        /// case-sensitively, or -1. The index is valid only until ServerList is changed or
        /// replaced.
        /// </summary>
        public int GerServerShareIDByEnterName(string enterName)
        {
            for (int i = 0; i < ServerList.Count; i++)
            {
                if (ServerList[i].enterName == enterName)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Parses path the same way as stored entries, then removes only the first entry with an
        /// identical, case-sensitive visibleName.
        /// </summary>
        public void RemoteServer(string path)
        {
            ServerShare ss = new ServerShare(path);
            for (int i = 0; i < ServerList.Count; i++)
            {
                if (ServerList[i].visibleName() == ss.visibleName())
                {
                    ServerList.RemoveAt(i);
                    return;
                }
            }
        }

        /// <summary>
        /// First looks for an exact visibleName match. Failing that, it takes an entry for the same
        /// server that has no share, so a path on a server configured as a whole resolves to that
        /// entry. Returns null if neither is found.
        /// </summary>
        public ServerShare GetServerShareByName(string path)
        {
            ServerShare ss = new ServerShare(path);

            for (int i = 0; i < ServerList.Count; i++)
            {
                if (ServerList[i].visibleName() == ss.visibleName())
                {
                    return ServerList[i];
                }
            }


            for (int i = 0; i < ServerList.Count; i++)
            {
                if (ServerList[i].serverName == ss.serverName && string.IsNullOrEmpty(ServerList[i].serverShare))
                {
                    return ServerList[i];
                }
            }

            return null;
        }

        public int GetAuditEventTypeByServerName(string server)
        {
            // Works as bit flags: 1 if any entry for server has access or changes reporting, 2 if
            // any has changes-failure or failed-access reporting, so results range from 0 to 3.
            // For example, one entry with changesReport and another with failtureAccessReport give
            // 3. The server name is compared case-sensitively.
            int type = 0;

            bool soe = false;
            bool sf = false;

            for (int i = 0; i < ServerList.Count; i++)
            {
                if (ServerList[i].serverName == server)
                {
                    if (ServerList[i].accessReport || ServerList[i].changesReport)
                        soe = true;

                    if (ServerList[i].changesFailureReport || ServerList[i].failtureAccessReport)
                        sf = true;
                }
            }

            if (soe)
                type += 1;
            if (sf)
                type += 2;

            return type;
        }

    }
}
