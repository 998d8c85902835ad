/*
 * Moves delayed event files from the Import to DB directory into the database, one managed object
 * at a time. The constructor scans one subdirectory per managed object, stacks every adevt file
 * found under it, and loads log-name info for each file's parent directory. ImportEvents then
 * starts one thread per processor for each object. These threads share that object's stack and
 * error collector, popping files under a lock. For each file a worker checks the database
 * structure, configures and runs the importer, then deletes the file and its companion files.
 */
using EventManager;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using System.Threading;
using ELMLib;

using EllaVanLib;

namespace EventManager
{
    /// <summary>
    /// Imports delayed events from db.adevt-files to DB
    /// </summary>
    class DatabaseImporter
    {
        /// <summary>
        /// Represents file to import
        /// </summary>
        class FileToImport
        {
            /// <summary>
            /// Name of file to import
            /// </summary>
            public string FileName = "";
            /// <summary>
            /// Set to true only after a file was imported without an exception; DeleteFile reads it
            /// to choose which files to remove.
            /// </summary>
            public bool done = false;

            /// <summary>
            /// Creats object
            /// </summary>
            public FileToImport(string filename)
            {
                FileName = filename;
            }
        }

        /// <summary>
        /// Used both to build DBHelper and as the settings key prefix, giving a version key such as
        /// "Event Log Manager\&lt;profile&gt;".
        /// </summary>
        private const string ProductCode = "Event Log Manager";

        /// <summary>
        /// Contains managed object name and list of adevt files, that should be imported from this MO
        /// </summary>
        class ManagedObjectDBFiles
        {
            /// <summary>
            /// Constructor
            /// </summary>
            public ManagedObjectDBFiles(string moname)
            {
                MOName = moname;
            }
            /// <summary>
            /// Stack of files to import
            /// </summary>
            public Stack<FileToImport> FilesList = new Stack<FileToImport>();
            /// <summary>
            /// Managed object name
            /// </summary>
            public String MOName = "";
        }

        /// <summary>
        /// Schema version this importer needs; when the stored version check fails, the structure
        /// is created.
        /// </summary>
        private const int DBVersion = 3;
        /// <summary>
        /// Static and unnamed, so it serializes CreateDBStructure only among threads of this
        /// process; every worker calls CheckConnection once per file.
        /// </summary>
        private static readonly System.Threading.Mutex createStructureMutex = new System.Threading.Mutex();
        private string DbImportPath;
        /// <summary>
        /// One entry per managed object directory that held at least one adevt file.
        /// </summary>
        private List<ManagedObjectDBFiles> filesToImport;
        private string repositoryPath = String.Empty;

        /// <summary>
        /// Keyed by managed object directory name; filled in LoadFilesToImport and read in
        /// GetLogName.
        /// </summary>
        private Dictionary<string, LogsInfoManager> logsInfoManager;

        public DatabaseImporter()
        {
            // Set before any CreateDBStructure call can run.
            EllaVanLib.DB_Utils.SetScriptName("elm_db.sql");

            DbImportPath = ELMLib.elm_lib.GetImportToDbPath();
            logsInfoManager = new Dictionary<string, LogsInfoManager>();
            // Files are gathered once here, so ImportEvents sees only files present at
            // construction.
            LoadFilesToImport();
        }

        /// <summary>
        /// Opens the connection to check that the database is reachable and the schema version is
        /// current, creating the structure if not. The finally block closes the connection before
        /// it is returned, and any failure from opening or creating propagates to the worker's
        /// catch.
        /// </summary>
        private System.Data.SqlClient.SqlConnection CheckConnection(DBHelper dbHelper, string profileName)
        {
            Trace.TraceInformation("Connecting to DB");
            System.Data.SqlClient.SqlConnection connection = new SqlConnection(dbHelper.ConnectionString);
            try
            {
                connection.Open();

                //compare version of DB structure with version, that
                //is needed by this Data Collector, if versions are different,
                //add database structure to DBMS
                if (!DB_Utils.CheckDBVersionBeforeSaveProductChanges("Database Settings", ProductCode + "\\" + profileName, 0, DBVersion))
                {
                    System.Threading.Mutex mutex = createStructureMutex;
                    mutex.WaitOne();
                    try
                    {
                        Trace.WriteLine("CreateDBStructure");

                        DB_Utils.CreateDBStructure(connection);
                    }
                    catch
                    {
                        throw;
                    }
                    finally
                    {
                        mutex.ReleaseMutex();
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // Runs whether or not structure creation succeeded, so the caller always receives
                // a closed connection object.
                connection.Close();
            }
            return connection;
        }

        /// <summary>
        /// Imports events from local/endpoints (Import to DB directory)
        /// </summary>
        public void ImportEvents()
        {
            // Managed objects are handled one after another; threads only parallelize files within
            // one object.
            foreach (ManagedObjectDBFiles moDbFiles in filesToImport)
            {
                ParameterizedThreadStart threadStart = null;
                DBImportErrors thisMoErrors = new DBImportErrors(moDbFiles.MOName, Path.Combine(DbImportPath, moDbFiles.MOName));
                try
                {
                    List<Thread> threads = new List<Thread>();
                    for (int i = 0; i < Environment.ProcessorCount; i++)
                    {
                        // The delegate is built on the first pass and reused for all threads; its
                        // parameter is ignored and every thread shares the same stack and error
                        // collector.
                        threads.Add(new Thread(threadStart ?? (threadStart =
                            (unused) => ImportEventsInSingleThread(moDbFiles.FilesList, moDbFiles.MOName, thisMoErrors))));
                    }
                    for (int i = 0; i < Environment.ProcessorCount; i++)
                    {
                        threads[i].Start();
                    }
                    // Joining all threads before the finally ensures the error collector is
                    // disposed only after no worker can still add to it.
                    for (int i = 0; i < Environment.ProcessorCount; i++)
                    {
                        threads[i].Join();
                    }
                }
                finally
                {
                    if (thisMoErrors != null) thisMoErrors.Dispose();
                }
            }
        }

        private void ImportEventsInSingleThread(
            Stack<FileToImport> filesToImport, string moName, DBImportErrors thisMoErrors)
        {
            // Count is read outside the lock, so it is checked again inside; if another thread
            // took the last file, fileToImport stays null and the loop ends.
            while (filesToImport.Count > 0)
            {
                FileToImport fileToImport = null;
                System.Data.SqlClient.SqlConnection connection = null;

                lock (filesToImport)
                {
                    if (filesToImport.Count > 0)
                        fileToImport = filesToImport.Pop();
                }

                if (fileToImport != null)
                {
                    try
                    {
                        string logPath = fileToImport.FileName;
                        string[] eventsFiles = new string[] { logPath };

                        string logName = GetLogName(logPath);

                        List<string> ListLogName = new List<string>();
                        ListLogName.Add(logName);

                        ElmDataBaseImporter importer = new ElmDataBaseImporter();

                        DBHelper dbHelper = new DBHelper(moName, ProductCode);
                        // The managed object name serves as the profile name in the version key.
                        connection = CheckConnection(dbHelper, moName);
                        if (connection != null)
                        {

                            importer.BatchSize = dbHelper.BatchSize;
                            importer.BulkCopyTimeout = dbHelper.BulkCopyTimeout;
                            importer.DeadLockErrorCount = dbHelper.DeadLockErrorCount;
                            importer.StoreRecDays = dbHelper.StoreRecDays;
                            importer.StoreRecBlockSize = dbHelper.StoreRecBlockSize;
                            importer.DeleteOldRecs = dbHelper.DeleteOldRecs;

                            importer.AddLogPaths(new List<String>(eventsFiles));
                            importer.WriteDescriptions = elm_lib.GetWriteDescriptionsState(moName);

                            // eventsFiles is built from exactly one path, so this branch always
                            // runs.
                            if (eventsFiles.Length > 0)
                            {
                                importer.Run(connection, ListLogName);
                                foreach (string localPath in eventsFiles)
                                {
                                    File.Delete(localPath);
                                }
                            }

                            // Reached only if nothing above threw, so a failed import leaves done
                            // false.
                            fileToImport.done = true;
                            Tracer.TraceInfo(0, string.Format("ImportEvents: {0} event log records were imported.",
                                importer.TotalRecordsImported));
                        }
                    }
                    catch (Exception e)
                    {
                        // The error is recorded for this managed object and the thread carries on
                        // with the next file.
                        Trace.TraceError("DB Import internal error: {0}", e.Message);
                        thisMoErrors.AddError(e);
                    }
                    finally
                    {
                        // Runs after both success and failure, with done selecting the cleanup
                        // path.
                        DeleteFile(fileToImport, thisMoErrors);
                    }
                }
            }
        }

        /// <summary>
        /// Parse file name of local/endpoint adevt file
        /// </summary>
        /// <param name="path">path to file</param>
        /// <returns>Name of log of this file (Security, Application, etc)</returns>
        private string GetLogName(string path)
        {
            // Six underscore-separated fields, the last four hexadecimal; group 2 is the log name,
            // so "a_Security_1F_2_3_4.adevt" yields "Security".
            string pattern = @"([^_]+)_([^_]+)_([A-Fa-f0-9]+)_([A-Fa-f0-9]+)_([A-Fa-f0-9]+)_([A-Fa-f0-9]+).adevt";

            string logName = "Default";
            try
            {
                string fileName = Path.GetFileName(path);
                string dateName = Path.GetDirectoryName(path);
                dateName = Path.GetFileName(dateName);
                string moNameDir = Path.GetDirectoryName(Path.GetDirectoryName(path));
                string moName = Path.GetFileName(moNameDir);
                string oldFileName = logsInfoManager[moName].GetOldFileName(fileName, dateName);
                // Falls back to the current file name when no older name is recorded.
                if (String.IsNullOrEmpty(oldFileName))
                    oldFileName = Path.GetFileName(path);
                Match m = Regex.Match(oldFileName, pattern, RegexOptions.IgnoreCase);
                if (m.Success) // separetef by _
                {
                    logName = m.Groups[2].Value;
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as a managed object missing from the dictionary, is traced and
                // "Default" is returned.
                Trace.WriteLine("An exception ocurred while parsing adevt name. Ex: " + ex.ToString());
            }
            return logName;
        }

        /// <summary>
        /// Reads Import to DB directory
        /// </summary>
        private void LoadFilesToImport()
        {
            filesToImport = new List<ManagedObjectDBFiles>();

            if (!Directory.Exists(DbImportPath))
                Directory.CreateDirectory(DbImportPath);

            string[] dirs = Directory.GetDirectories(DbImportPath, "*", SearchOption.TopDirectoryOnly);
            foreach (string dir in dirs)
            {
                string moName = Path.GetFileName(dir);
                // The repository path comes from the first managed object's TaskInfo and is reused
                // for all later objects.
                if (String.IsNullOrEmpty(repositoryPath))
                {
                    TaskInfo taskInfo = TaskInfo.Load(moName);
                    repositoryPath = taskInfo.CommonRepositoryPath;
                }
                if (!logsInfoManager.ContainsKey(moName))
                    logsInfoManager.Add(moName, new ELMLib.LogsInfoManager(repositoryPath + @"\Logs\" + moName));
                try
                {
                    // "*adevt" matches any name ending in adevt, searched in all nested
                    // directories.
                    string[] Files = Directory.GetFiles(dir, "*adevt", SearchOption.AllDirectories);
                    foreach (string file in Files)
                    {
                        string parentDir = Path.GetDirectoryName(file);
                        string grandParentDir = Path.GetFileName(parentDir);
                        // Called with each file's parent directory name, possibly several times
                        // for the same directory.
                        logsInfoManager[moName].Load(grandParentDir);
                        ManagedObjectDBFiles moDbFiles =
                            filesToImport.Find(x => x.MOName == Path.GetFileName(dir));
                        if (moDbFiles == null)
                        {
                            moDbFiles = new ManagedObjectDBFiles(Path.GetFileName(dir));
                            filesToImport.Add(moDbFiles);
                        }

                        // Files are pushed, so workers pop them in reverse order of enumeration.
                        moDbFiles.FilesList.Push(new FileToImport(file));
                    }
                }
                catch (Exception e)
                {
                    Tracer.TraceError(0, "Error occurred during getting files to import: " + e.ToString());
                }
            }

        }

        /// <summary>
        /// On success, deletes the adevt file and its descr and descr.db companions, and records
        /// errors for the object. Otherwise it deletes other derived names and only traces errors.
        /// Replace changes every "adevt" in the full path, e.g. "C:\x\Security.adevt" becomes
        /// "C:\x\Security.descr".
        /// </summary>
        private void DeleteFile(FileToImport fileToImport, DBImportErrors thisMoErrors)
        {
            string name = fileToImport.FileName;
            if (fileToImport.done)
            {
                try
                {
                    // The adevt file may already have been deleted after Run; File.Delete does not
                    // throw for a missing file.
                    File.Delete(name);
                    File.Delete(name.Replace("adevt", "descr"));
                    File.Delete(name.Replace("adevt", "descr.db"));
                }
                catch (Exception e)
                {
                    thisMoErrors.AddError(e);
                    Tracer.TraceError(0, "Error occured during deleting adevt.db file (" + name + "): " + e);
                }
            }
            else
            {
                try
                {
                    File.Delete(name + "db.adevt");
                    File.Delete(name.Replace("adevt", "descr.db"));
                }
                catch (Exception e)
                {
                    Tracer.TraceError(0, "Error occured during deleting adevt.db.adevt files: " + e);
                }
            }
        }
    } // class DatabaseImporter
} // namespace EventManager
