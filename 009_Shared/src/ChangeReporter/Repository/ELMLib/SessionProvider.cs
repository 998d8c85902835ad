/*
 * Keeps change-report sessions for one managed object as XML files under
 * <repository>/sessions/<managedObject>, named by generation time, and mirrors them in two
 * in-memory lists: AllSessions holds every loaded or added session, and Sessions holds only those
 * not marked hidden. Initialize must run first, because it stores the folder path that AddSession,
 * DeleteSession and the file-name helper reuse. Clear builds its own path from its arguments and
 * leaves the lists alone. Failures while reading, deleting or writing session files are reported
 * as Trace warnings instead of being thrown.
 */
namespace ELMLib
{
    #region using declaration
    using System;
    using System.IO;
    using EllaVanLib;
    using sessioninterfaces;
    using System.Collections.Generic;
    using System.Diagnostics;
    #endregion

    public class SessionProvider : IChangeReporterSessionProvider
    {
        /// <summary>
        /// Holds every session, hidden ones included; the Sessions property exposes the visible
        /// subset kept in _sessions.
        /// </summary>
        private readonly List<IChangeReporterSession> _allSessions = new List<IChangeReporterSession>();
        public List<IChangeReporterSession> AllSessions
        {
            get { return _allSessions; }
        }

        /// <summary>
        /// Visible sessions only; Initialize, AddSession and DeleteSession update it together with
        /// _allSessions.
        /// </summary>
        private readonly List<IChangeReporterSession> _sessions = new List<IChangeReporterSession>();

        #region implementation of IChangeReporterSessionProvider

        private string _pathToRepository = "";
        private string _pathToSessions = "";
        private ProviderInitStatus _status;

        private const string SessionFileExtension = ".elm.xml";
        /// <summary>
        /// A file name is the session's UTC generation time in this pattern plus the extension, so
        /// a session from 14:05:09 UTC gets a name ending in _14_05_09.elm.xml.
        /// </summary>
        private const string SessionFileNameFormat = "yyyy_MM_dd_HH_mm_ss";

        public void Initialize(string repositaryPath, string managedObject, sessioninterfaces.eSessionProvider pt)
        {
            _pathToRepository = repositaryPath;
            _pathToSessions = Path.Combine(_pathToRepository, "sessions");
            _pathToSessions = Path.Combine(_pathToSessions, managedObject);
            if (Directory.Exists(_pathToSessions))
            {
                // Get list of xml files from this dierctory
                string[] sessionsPathes = Directory.GetFiles(_pathToSessions, "*" + SessionFileExtension);
                foreach (string sessionFile in sessionsPathes)
                {
                    // An exception for one file skips only that file, and the loop goes on with
                    // the rest.
                    try
                    {
                        string szXml = XmlUtility.ReadFromFile(sessionFile);

                        // deserailze the object from XML
                        Session ses = XmlUtility.XmlStr2Obj<Session>(szXml);
                        // Loaded values are overridden: the name comes from the decoded folder
                        // name, and the time is shifted to local time, which GetSessionFilePath
                        // converts back to rebuild the same file name.
                        ses.ManagedObjectName = Shared_Methods.ConvertEncodedManObjNameToNormal(managedObject);
                        ses.DateTimeGenerated = ses.DateTimeGenerated.ToLocalTime();
                        ses.Description = "Event Log Manager";

                        // Hidden sessions stay reachable through AllSessions but not through
                        // Sessions.
                        if(!ses.IsHiddenSession)
                        _sessions.Add(ses);
                        AllSessions.Add(ses);
                    }
                    catch
                    {
                        Trace.TraceWarning(sessionFile + " - Invalid session file format.");
                    }
                }
            }
            else
            {
                // Only the visible list is emptied here; AllSessions keeps whatever it already
                // held.
                _sessions.Clear();
                Trace.TraceWarning("Sessions repository folder does not exists:" + _pathToSessions);
                _status = ProviderInitStatus.InitializedWithWarning;
            }
            // Status is only ever set to InitializedWithWarning here, when the folder is missing
            // or no visible session was loaded; otherwise it keeps its previous value.
            if (_sessions.Count == 0)
            {
                _status = ProviderInitStatus.InitializedWithWarning;
            }
        }

        /// <summary>
        /// Acts only on Session instances and ignores other implementations. The file path comes
        /// from the folder stored by Initialize, not from the path arguments. The session leaves
        /// both lists before the file is deleted, so a failed delete is logged while the in-memory
        /// removal stands.
        /// </summary>
        public void DeleteSession(string repositoryPath, string managedObject, sessioninterfaces.IChangeReporterSession session)
        {
            if (session is Session)
            {
                _sessions.Remove(session);
                _allSessions.Remove(session);
                Session ses = (Session)session;
                string sessionPath = GetSessionFilePath(ses);
                try
                {
                    File.Delete(sessionPath);
                }
                catch
                {
                    Trace.TraceWarning("Can not remove session:" + sessionPath);
                }
            }
        }

        public List<IChangeReporterSession> Sessions
        {
            get { return _sessions; }
        }

        public ProviderInitStatus Status
        {
            get { return _status; }
        }

        /// <summary>
        /// Deletes every session file in the folder built from the arguments, then removes the
        /// folder and any subfolders once it holds no files. The first exception ends the work and
        /// is logged, and the in-memory lists are never touched.
        /// </summary>
        public void Clear(string repositoryPath, string managedObject)
        {
            string pathToSessions = Path.Combine(repositoryPath, "sessions");
            pathToSessions = Path.Combine(pathToSessions, managedObject);
            if (Directory.Exists(pathToSessions))
            {
                try
                {
                    // Get list of xml files from this dierctory
                    string[] sessionsPathes = Directory.GetFiles(pathToSessions, "*" + SessionFileExtension);
                    // Remove existing session files
                    if (sessionsPathes.Length > 0)
                    {
                        foreach (string sessionFile in sessionsPathes)
                        {
                            File.Delete(sessionFile);
                        }
                    }

                    // If there is no files left in the directory - remove the directory itself.
                    sessionsPathes = Directory.GetFiles(pathToSessions);
                    if (sessionsPathes.Length == 0)
                        Directory.Delete(pathToSessions, true);
                }
                catch (Exception ex)
                {
                    Trace.TraceWarning(@"SessionProvider.Clear() fail: " + ex);
                }
            }
        }

        /// <summary>
        /// Relies on Initialize having set _pathToSessions. The session enters the lists only after
        /// its file was written, so a failed write leaves them unchanged.
        /// </summary>
        public void AddSession(Session session)
        {
            if (!Directory.Exists(_pathToSessions))
            {
                Directory.CreateDirectory(_pathToSessions);
            }

            string sessionPath = GetSessionFilePath(session);

            string serializedSession = XmlUtility.Obj2XmlStr(session);
            if (!XmlUtility.WriteToFile(serializedSession, sessionPath))
            {
                Trace.TraceWarning("Saving session failed: " + sessionPath);
                return;
            }
            if (!session.IsHiddenSession)
                _sessions.Add(session);
            _allSessions.Add(session);
        }
        /// <summary>
        /// Two sessions generated within the same second map to the same file name.
        /// </summary>
        private string GetSessionFilePath(Session session)
        {
            string fileName;
            DateTime DateTimeGeneratedUTC = session.DateTimeGenerated;
            fileName = DateTimeGeneratedUTC.ToUniversalTime().ToString(SessionFileNameFormat) + SessionFileExtension;

            return Path.Combine(_pathToSessions, fileName);
        }
        #endregion
    }
}
