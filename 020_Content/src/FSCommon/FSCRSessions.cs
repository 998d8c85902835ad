/*
 * Writes and reads session index XML files for dump files. Each index has a root element whose
 * Date attribute is the UTC file time, plus one Dump child per dump path, and is saved as
 * <repository>/Sessions/<managed object>/<PROV_NAME>/<filetime>.fscr.xml. GetRepositoryPath
 * derives that folder from a dump path by climbing parent directories, while DeleteSession and
 * GetSessions rebuild it from a repository root and managed object name. GetSessions turns the
 * files back into DateSession objects, attaching error text from each dump's companion error file.
 * Nearly every failure is caught and dropped, so callers see an empty list or a missing file
 * instead of an exception.
 */
using System;
using System.Xml;
using System.IO;
using System.Collections.Generic;
using EllaVanLib;

namespace FSCRLib
{
    /// <summary>
    /// The configuration of the file server agent.
    /// </summary>
    public class FSAgentConfig
    {
        /// <summary>
        /// The trace level for TraceFileProcRequest
        /// </summary>
        public uint TraceLevel;
        /// <summary>
        /// The maximally allowed number of ERROR_ACCESS_DENIED exceptions thrown the Agent
        /// </summary>
        public uint AccessErrorLimit;
        public bool IsEnabled;
        public List<string> shares = new List<string>();
        public CTaskInfo.ProcessingMode procMode = CTaskInfo.ProcessingMode.Snapshots;

    }
    public static class FSCRSessions
    {
        public const string SESSION_XML_ELEMENT = "Session";
        public const string SESSION_XML_NODE = "Dump";
        public const string SESSION_ATT_DATE = "Date";
        public const string SESSION_ATT_FILE = "Path";
        public const string SESSION_REPOS_SUBDIR = "Sessions";
        /// <summary>
        /// The index file name is the decimal file time plus this extension, so the name and the
        /// root's Date attribute carry the same value.
        /// </summary>
        public const string SESSION_FILE_EXT = ".fscr.xml";
        /// <summary>
        /// Read once when the type is initialized and used as a directory level, so saving and
        /// reading only meet if this localized text is the same in both runs.
        /// </summary>
        public readonly static string PROV_NAME = LocalizedMessages.Message06();
        /// <summary>
        /// An empty list returns without writing anything. Every entry is indexed in the folder
        /// derived from the first path only, and any exception is swallowed.
        /// </summary>
        public static void SaveSessions(List<string> lstPathDumps)
        {
            LocalizedMessages2.GetMessageHu();
            try
            {

                string path = string.Empty;
                if (lstPathDumps.Count == 0)
                    return;
                path = GetRepositoryPath(lstPathDumps[0]);
                XmlDocument doc = new XmlDocument();
                XmlDeclaration xmldecl;
                xmldecl = doc.CreateXmlDeclaration("1.0","UTF-8",null);
                doc.AppendChild(xmldecl);
             
                XmlElement root = doc.CreateElement(Constants.ROOT_XML_NODE);
                // ToFileTime gives 100-nanosecond ticks as a decimal string; GetSessions reads it
                // back with FromFileTimeUtc and converts to local time.
                string date = DateTime.UtcNow.ToFileTime().ToString();
                root.SetAttribute(SESSION_ATT_DATE, date);

                for (int i = 0; i < lstPathDumps.Count; i++)
                {
                    XmlElement pathDump = doc.CreateElement(SESSION_XML_NODE);
                    pathDump.SetAttribute(SESSION_ATT_FILE, lstPathDumps[i]);
                    root.AppendChild(pathDump);
                }

                doc.AppendChild(root);
                string ss = Funcs.Combine(path, date + SESSION_FILE_EXT);
                // The folder is created just before saving because XmlDocument.Save throws when
                // the target directory does not exist.
                if(!Directory.Exists(path))
                    Directory.CreateDirectory(path);
                doc.Save(ss);

            }
            catch (Exception) { }
        }

        public static void DeleteSession(string repositoryPath, string managedObject, sessioninterfaces.IChangeReporterSession session)
        {
            // Uses the session's DateTimeGenerated as the date that names the file.
            DeleteSession(repositoryPath, managedObject, session.DateTimeGenerated);
        }

        /// <summary>
        /// Rebuilds the same path GetRepositoryPath produces; File.Delete does not throw for a
        /// missing file, and other errors are ignored.
        /// </summary>
        public static void DeleteSession(string repositoryPath, string managedObject, DateTime date)
        {
            string path = Funcs.Combine(repositoryPath, SESSION_REPOS_SUBDIR);
            // ToFileTime converts a local DateTime to UTC first, so a local date returned by
            // GetSessions maps back to the saved file name.
            string file=date.ToFileTime().ToString();
            path = Funcs.Combine(path, managedObject);
            path = Funcs.Combine(path, PROV_NAME);
            path = Funcs.Combine(path, file + SESSION_FILE_EXT);
            try
            {
                File.Delete(path);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Only the cutoff is truncated to midnight, not the session time: for a cutoff of day D at
        /// 15:00, sessions from earlier days are deleted while one from day D at 08:00 is kept.
        /// </summary>
        public static void DeleteOldSessions(string repositoryPath, string managedObject, DateTime date)
        {
            List<DateSession> lstSessions = GetSessions(repositoryPath, managedObject);

            foreach (DateSession session in lstSessions)
            {
                if (session.Date < date.Date)
                    DeleteSession(repositoryPath, managedObject, session.Date);
            }
        }

        /// <summary>
        /// Writes an index with a Date but no Dump children. An empty list makes lstPathDumps[0]
        /// throw, which is caught, so nothing is saved.
        /// </summary>
        public static void SaveEmptySessions(List<string> lstPathDumps)
        {
            LocalizedMessages2.GetMessageHu();
            try
            {

                string path = string.Empty;
                path = GetRepositoryPath(lstPathDumps[0]);
                XmlDocument doc = new XmlDocument();
                XmlDeclaration xmldecl;
                xmldecl = doc.CreateXmlDeclaration("1.0", "UTF-8", null);
                doc.AppendChild(xmldecl);

                XmlElement root = doc.CreateElement(Constants.ROOT_XML_NODE);
                string date = DateTime.UtcNow.ToFileTime().ToString();
                root.SetAttribute(SESSION_ATT_DATE, date);

                doc.AppendChild(root);
                string ss = date + SESSION_FILE_EXT;
                ss = Funcs.Combine(path, ss);
                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);
                doc.Save(ss);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Makes sure every destination server ends up with either an existing dump or an error
        /// file holding the localized message, then writes the index only for the full version. The
        /// caller's list is extended in place with the error file paths.
        /// </summary>
        public static void SaveErrorSessions(CTaskInfo m_TaskInfo, string error, List<string> lstPathDumps, bool mbFullVersion)
        {
            string path = string.Empty;
            try
            {

                string strError = LocalizedMessages2.GetMessageHu();
                List<string> allDestinations = m_TaskInfo.GetUniqueServers();
                // With no destination servers, neither error files nor an index are written.
                if (allDestinations.Count == 0)
                    return;
                // The index folder comes from the first server's default dump path, not from
                // lstPathDumps.
                path = GetRepositoryPath(FSSnapFunctions.GetDumpPath(m_TaskInfo.strLocalSavePath, m_TaskInfo.profileName, allDestinations[0]));
                for (int i = 0; i < allDestinations.Count; i++)
                {
                    try
                    {
                        bool fileExist = false;
                        string serverDumpError = FSSnapFunctions.GetDumpPath(m_TaskInfo.strLocalSavePath, m_TaskInfo.profileName, allDestinations[i]) + Globals.DumpErrorFileExt;
                        // Only the first dump whose derived server name matches is considered.
                        for (int j = 0; j < lstPathDumps.Count; j++)
                        {
                            string server = FSSnapFunctions.GetServerNameByPathDump(lstPathDumps[j]);
                            if (server == allDestinations[i])
                            {
                                fileExist = File.Exists(lstPathDumps[j]);
                                // When the matching dump is missing, the loop exits before
                                // reassigning, so the default error path for that server is used.
                                if (!fileExist)
                                    break;
                                serverDumpError = lstPathDumps[j];
                                break;
                            }
                        }
                        if (!fileExist)
                        {
                            // A non-empty error file is left as it is; only an empty or absent one
                            // receives the message.
                            if (File.Exists(serverDumpError))
                            {
                                StreamReader swSnap = new StreamReader(serverDumpError, Globals.EncodingDumpErrorFile);
                                string str = swSnap.ReadToEnd();
                                swSnap.Close();
                                if (string.IsNullOrEmpty(str))
                                {
                                    StreamWriter swSnapItems = new StreamWriter(serverDumpError, false, Globals.EncodingDumpErrorFile);
                                    swSnapItems.WriteLine(strError);
                                    swSnapItems.Close();
                                }
                            }
                            else
                            {
                                StreamWriter swSnapItems = new StreamWriter(serverDumpError, false, Globals.EncodingDumpErrorFile);
                                swSnapItems.WriteLine(strError);
                                swSnapItems.Close();
                            }
                        }
                        // The error file path is added so the index below lists it and the caller
                        // sees it.
                        if (!fileExist)
                            lstPathDumps.Add(serverDumpError);

                    }
                    catch (Exception) { }
                }
                // Without the full version, only the error files are produced.
                if (!mbFullVersion)
                    return;
                XmlDocument doc = new XmlDocument();
                XmlDeclaration xmldecl;
                xmldecl = doc.CreateXmlDeclaration("1.0", "UTF-8", null);
                doc.AppendChild(xmldecl);

                XmlElement root = doc.CreateElement(Constants.ROOT_XML_NODE);
                string date = DateTime.UtcNow.ToFileTime().ToString();
                root.SetAttribute(SESSION_ATT_DATE, date);

                for (int i = 0; i < lstPathDumps.Count; i++)
                {
                    XmlElement pathDump = doc.CreateElement(SESSION_XML_NODE);
                    pathDump.SetAttribute(SESSION_ATT_FILE, lstPathDumps[i]);
                    root.AppendChild(pathDump);
                }

                doc.AppendChild(root);
                string ss = date + SESSION_FILE_EXT;
                ss = Funcs.Combine(path, ss);
                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);
                doc.Save(ss);
            }
            catch (Exception) { }
        }

        public static List<DateSession> GetSessions(string path, string MOName)
        {
            List<DateSession> lstSessions = new List<DateSession>();
            // Each call also refreshes the global full-version flag as a side effect.
            Globals.m_bFullVersion = AD_Utils.IsFullVersion(Globals.ProductCode);
            try
            {
                string repositoryPath = Funcs.Combine(path, SESSION_REPOS_SUBDIR);
                string managedObject = Funcs.Combine(repositoryPath, MOName);
                string session = Funcs.Combine(managedObject, PROV_NAME);
                // A missing session folder yields an empty list.
                if (!Directory.Exists(session))
                    return lstSessions;
                string[] files = Directory.GetFiles(session, "*" + SESSION_FILE_EXT);
                foreach (string file in files)
                {
                    try
                    {
                    XmlDocument doc = new XmlDocument();
                    // One DateSession is produced per root element; a file that fails to load or
                    // parse is skipped by the inner catch.
                    doc.Load(file);
                    XmlNodeList rootList = doc.GetElementsByTagName(Constants.ROOT_XML_NODE);

                    for (int i = 0; i < rootList.Count; i++)
                    {
                        DateSession dSession = new DateSession();
                        // A missing Date attribute throws, which abandons the rest of this file
                        // while keeping sessions already added.
                        dSession.Date = DateTime.FromFileTimeUtc(long.Parse(rootList[i].Attributes[SESSION_ATT_DATE].Value)).ToLocalTime();

                        XmlNodeList xmlList = rootList[i].ChildNodes;
                        for (int j = 0; j < xmlList.Count; j++)
                        {
                            DateSession.DumpServer server = new DateSession.DumpServer();

                            // A child without a Path attribute throws and likewise ends processing
                            // of this file.
                            string pathDump = xmlList[j].Attributes[SESSION_ATT_FILE].Value;
                            // Entries whose extension is not the dump extension are not added to
                            // the session.
                            if (IsPathDump(pathDump))
                            {
                                server.pathDump = pathDump;
                                server.server = FSSnapFunctions.GetServerNameByPathDump(pathDump);
                                try
                                {
                                    // The error file is read line by line, with each line followed
                                    // by Environment.NewLine; read errors leave errorText as it
                                    // was.
                                    if (File.Exists(pathDump + Globals.DumpErrorFileExt))
                                    {
                                        StreamReader fi = new StreamReader(pathDump + Globals.DumpErrorFileExt, Globals.EncodingDumpErrorFile);
                                        string str;
                                        while ((str = fi.ReadLine()) != null)
                                        {
                                            server.errorText += str + Environment.NewLine;
                                        }
                                        fi.Close();
                                    }
                                }
                                catch (Exception) { }
                                dSession.my_servers.Add(server);
                            }
                        }
                        lstSessions.Add(dSession);
                    }
                    }
                    catch (Exception) { }
                }
            }

            catch (Exception) { }
            return lstSessions;
        }

        /// <summary>
        /// Example: for C:\Repo\MO1\Snap\f, the file's folder is Snap, its parent MO1 becomes the
        /// managed object name, and the next parent Repo gives
        /// C:\Repo\Sessions\MO1\&lt;PROV_NAME&gt;. When Funcs.GetChangesName() is non-empty, one
        /// more level is climbed, so C:\Repo\Chg\MO1\Snap\f also gives C:\Repo. Any failure returns
        /// an empty string.
        /// </summary>
        private static string GetRepositoryPath(string pathDump)
        {
            string path = string.Empty;
            string mo = string.Empty;
            try
            {
                DirectoryInfo parent = Directory.GetParent(pathDump);
                parent = parent.Parent;
                mo = parent.Name;
                parent = parent.Parent;
                if (Funcs.GetChangesName().Length != 0)
                    parent = parent.Parent;
                path = Funcs.Combine(parent.FullName, SESSION_REPOS_SUBDIR);
                path = Funcs.Combine(path, mo);
                path = Funcs.Combine(path, PROV_NAME);
            }

            catch (Exception) { }

            return path;
        }

        private static bool IsPathDump(string pathDump)
        {
            bool result = false;
            try
            {
                // Path.GetExtension includes the leading dot, and the comparison is ordinal and
                // case-sensitive.
                result = Path.GetExtension(pathDump) == Globals.DumpFileExt();
            }
            catch (Exception) { return false; }
            return result;
        }
    }
}
