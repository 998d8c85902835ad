/*
 * Collects compressed log data files from each repository folder under the import path and
 * bulk-imports them into SQL Server. The constructor scans the folders once. It fills one
 * FolderQueue stack of PendingFile entries per repository and one LogsInfoManager per repository
 * name, which later maps file names back to earlier names. RunImport then gives each queue one
 * thread per processor, and all of those threads pop from the same stack under a lock, each with
 * its own connection and importer. After each file, a successful import deletes the data file and
 * its companions. A failed one removes only the lock and RethroutedFile companions, so the data
 * file is found again on the next scan.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Data.SqlClient;
using System.Threading;
using System.Linq;
using ELMLib;
using ELMLib.Configuration;
using ELMLib.Helpers;
using ELMLib.Impersonation;
using ELMLib.Logging;
using EventManager;
using IOFile = System.IO.File;
using IODir = System.IO.Directory;
using FileExtensions = ELMLib.FileExtensions;

internal sealed class LogImporter
{
    #region Variables

    #region Private Memebers

    /// <summary>
    /// Root folder read from the registry, with the process bitness passed in. Each top-level
    /// subfolder is treated as one repository.
    /// </summary>
    private readonly string _importDatabasePath;

    /// <summary>
    /// Filled by CheckRepositories, and only for repositories where at least one data file was
    /// found. Repositories with no files never reach RunImport.
    /// </summary>
    private List<FolderQueue> _repositories;

    /// <summary>
    /// Keyed by repository folder name and filled by CheckRepositories. Worker threads later read
    /// it through CopyFileToSecondFolder without adding to it.
    /// </summary>
    private readonly Dictionary<string, LogsInfoManager> _logsInfoManagerPool;

    private readonly ConfigServerCommonConfiguration _configServerCommonConfiguration;

    /// <summary>
    /// Built from the active storage account in the constructor. In this class it is used only
    /// while LogsInfoManager data is loaded during the scan.
    /// </summary>
    private readonly IImpersonationToken _transferStorageImpersonationToken; 

    #endregion

    #endregion

    #region Constructor

    /// <summary>
    /// Order matters: the configuration, the storage token, _importDatabasePath and the pool must
    /// all be set before CheckRepositories runs, because it reads every one of them.
    /// </summary>
    public LogImporter()
    {
        Tracer.InitFromRegistry();
        _configServerCommonConfiguration = new ConfigServerCommonConfiguration();
        ITokenProvider tokenProvider = new NetworkTokenProvider(_configServerCommonConfiguration.ActiveStorageAccount, _configServerCommonConfiguration.ActiveStoragePassword);
        _transferStorageImpersonationToken = tokenProvider.CreateToken();

        _importDatabasePath = RegistryHelper.GetImportToDbPath(IntPtr.Size == 8);
        _logsInfoManagerPool = new Dictionary<string, LogsInfoManager>();
        CheckRepositories();
    }

    #endregion

    #region Methods

    #region Internal Methods

    /// <summary>
    /// Imports queue by queue. A repository's threads are all joined before its error list is
    /// disposed and the next repository starts.
    /// </summary>
    public void RunImport()
    {
        foreach (var rswr in _repositories)
        {
            // Created per repository. The finally below disposes it on every path, including the
            // continue when SQL reporting is disabled.
            var errors = new DBImportErrors(rswr.GetName(),
                                            Path.Combine(_importDatabasePath, rswr.GetName()), false);            
            try
            {
                errors.Errors.Clear();

                var threads = new List<System.Threading.Thread>();

                var settings = ConfigurationHelper.GetSqlReportingSettings();
                // SQL reporting settings are read again for each repository. When they are missing
                // or disabled, the repository is skipped and its files stay on disk for a later
                // run.
                if (settings == null || !settings.Enabled)
                {
                    Tracer.TraceWarning(0, Constants.MessageSqlServerIsNotEnabled + rswr.GetName());
                    continue;
                }

                // Created impersonation token for SQL Authentication
                var impersonationToken = settings.IsIntegratedSecurityEnabled
                                            ? new SQLTokenProvider(settings.User, settings.Password).CreateToken()
                                            : null;

                // Worker count equals the processor count, so 8 logical processors give 8 threads.
                // GetFileStack returns the queue's single stack, so every thread drains the same
                // one.
                for (int i = 0; i < Environment.ProcessorCount; i++)
                {
                    threads.Add(new Thread(p => UpdateDatabase(rswr.GetFileStack(), rswr.GetName(), errors, settings, impersonationToken)));
                }

                foreach (var t in threads)
                    t.Start();

                // Joining here keeps errors alive until the last worker has finished adding to it.
                foreach (var t in threads)
                    t.Join();
            }
            finally
            {
                if (errors != null)
                    errors.Dispose();
            }
        }
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Worker body. It opens one connection and builds one importer, then pops files from the
    /// shared stack until it is empty. Any exception ends this worker, is recorded in errors, and
    /// leaves the remaining files to the other threads.
    /// </summary>
    private void UpdateDatabase(Stack<PendingFile> fileStack, string repositoryName, ELMLib.DBImportErrors errors,
                                SQLReportingSettings sqlReportingSettings, IImpersonationToken impersonationToken)
    {
        SqlConnection connection = null;
        try
        {
            try
            {
                var helper = new DbHelper(repositoryName, sqlReportingSettings);
                
                // With integrated security the connection is opened under the impersonation token
                // passed in from RunImport. Otherwise it is opened directly.
                if (sqlReportingSettings.IsIntegratedSecurityEnabled)
                    connection = Impersonate(impersonationToken, helper.ConnectionString, errors);
                else
                    connection = ConnectToDb(helper.ConnectionString, errors);

                // ConnectToDb has already traced and recorded the failure. This thread then stops,
                // and the finally below has nothing to close.
                if (connection == null)
                    return;

                // Built per thread because the importer's log path list is cleared and refilled
                // for each file.
                ElmDataBaseImporter dbImporter = CreateImporter(repositoryName, helper);
                Tracer.TraceInfo(0, String.Format(Constants.MessageDBHelperInitialized,
             helper.SqlSettings.SQLServer,
             helper.SqlSettings.DataBase,
             helper.SqlSettings.IsIntegratedSecurityEnabled,
             helper.SqlSettings.User,
             60));
                
                // Count is read outside the lock and tested again inside it. Another thread may
                // pop the last file in between, in which case fileInfo stays null and the loop
                // tests Count again.
                while (fileStack.Count > 0)
                {
                    PendingFile fileInfo = null;
                    lock (fileStack)
                    {
                        if (fileStack.Count > 0)
                            fileInfo = fileStack.Pop();

                        if (fileInfo == null)
                            continue;
                    }
                    // Called outside the lock, so several threads import different files at the
                    // same time.
                    UpdateDatabase(dbImporter, fileInfo, connection, errors);
                }
            }
            catch (Exception ex)
            {
                Tracer.TraceError(0, Constants.MessageErrorUpdateDB + ex.Message);

                errors.AddError(ex);
            }
        }
        finally
        {
            // Close errors are traced and not rethrown, so they cannot hide an error already
            // recorded.
            try
            {
                if (connection != null)
                    connection.Close();
            }
            catch (Exception ex)
            {
                Tracer.TraceError(0, Constants.MessageErrorCloseConnection + ex.Message);
            }
        }
    }

    /// <summary>
    /// Imports a single file. The finally block always calls MoveFileToProcessed, which reads the
    /// imported flag to choose what to delete.
    /// </summary>
    private void UpdateDatabase(ElmDataBaseImporter importer, PendingFile fileInfo, SqlConnection connection, ELMLib.DBImportErrors errors)
    {
        try
        {
            Tracer.TraceInfo(0, String.Format(Constants.MessageImportFile, fileInfo.GetFilePath()));

            // Holds only the one data file path. ClearLogPaths runs first so the paths from the
            // previous file on this importer are dropped.
            string[] logPaths = new[] {fileInfo.GetFilePath()};
            
            // May hold an empty string when CopyFileToSecondFolder cannot derive a name.
            List<string> backUpLogs = new List<string> {CopyFileToSecondFolder(fileInfo.GetFilePath())};

            importer.ClearLogPaths();
            importer.AddLogPaths(new List<string>(logPaths));
            importer.Run(connection, backUpLogs);

            Tracer.TraceInfo(0, String.Format(Constants.MessageImportSuccess, importer.TotalRecordsImported));

            // MarkImported is reached only if Run and these deletes all succeed. Any exception
            // leaves the flag false, so MoveFileToProcessed takes its failure branch.
            foreach (string str in logPaths)
                File.Delete(str);
            fileInfo.MarkImported(true);
        }
        catch (Exception ex)
        {
            Tracer.TraceError(0, Constants.MessageImportFailed + ex);
            errors.AddError(ex);
        }
        finally
        {
            MoveFileToProcessed(fileInfo, errors);
        }
    }

    /// <summary>
    /// Copies tuning values from the DbHelper settings onto a fresh importer. WriteDescriptions is
    /// read from the registry for this repository name.
    /// </summary>
    private static ElmDataBaseImporter CreateImporter(string repositoryName, DbHelper helper)
    {
        ElmDataBaseImporter ret =  new ElmDataBaseImporter(ProductInfo.GetProductInfo().TempPath);

        ret.BatchSize = helper.BatchSize;
        ret.BulkCopyTimeout = helper.BulkCopyTimeout;
        ret.DeadLockErrorCount = helper.DeadLockErrorCount;
        ret.StoreRecDays = helper.StoreRecDays;
        ret.StoreRecBlockSize = helper.StoreRecBlockSize;
        ret.DeleteOldRecs = helper.DeleteOldRecs;
        ret.WriteDescriptions = RegistryHelper.GetWriteDescriptionsState(IntPtr.Size == 8, repositoryName);
  
        return ret;
    }

    /// <summary>
    /// Only the opening of the connection runs inside the impersonation context. The returned
    /// connection stays open after the context is disposed.
    /// </summary>
    private SqlConnection Impersonate(IImpersonationToken impersonationToken, string connection, ELMLib.DBImportErrors errors)
    {
        using (new ImpersonationContext(impersonationToken))
        {
            SqlConnection ret = ConnectToDb(connection, errors);
            return ret;
        }
    }

    /// <summary>
    /// Returns an open connection, or null after tracing and recording the error. Callers test for
    /// null instead of catching.
    /// </summary>
    private SqlConnection ConnectToDb(string connection, ELMLib.DBImportErrors errors)
    {
        SqlConnection result = null;
        try
        {
            var conn =
                new SqlConnection(connection);
            conn.Open();
            result = conn;
        }
        catch (Exception ex)
        {
            Tracer.TraceError(0, Constants.MessageConnectToDBFailed + ex);
            errors.AddError(ex);
        }
        return result;
    }

    /// <summary>
    /// Reads names from the path itself: for ...\RepoA\Set1\f the file name is f, the folder name
    /// is Set1 and the repository name is RepoA. If RepoA has no pool entry, the indexer throws and
    /// the catch returns the empty string.
    /// </summary>
    private string CopyFileToSecondFolder(string fullFileName)
    {
        string result = string.Empty;
        try
        {
            var fileNameWithoutExtension = Path.GetFileName(fullFileName);
            var directory = Path.GetDirectoryName(fullFileName);
            var backUpFileName = Path.GetFileName(directory);
            var repositoryPathPlace = Path.GetDirectoryName(directory);
            var reposName = Path.GetFileName(repositoryPathPlace);

            var fileName = _logsInfoManagerPool[reposName].GetOldFileName(fileNameWithoutExtension, backUpFileName);

            Trace.TraceInformation(Constants.RestoreOriginalFileName + fileName);

            // Falls back to the current file name when the LogsInfoManager lookup gives nothing.
            if (string.IsNullOrEmpty(fileName))
            {
                fileName = Path.GetFileName(fullFileName);
                Trace.TraceInformation(Constants.RestoreOriginalFileName + fileName);
            }

            // A null match leaves the result as the empty string.
            var match = SafeRepository.TryParse2(fileName, backUpFileName);
            if (match != null)
                result = match[1];
        }
        catch (Exception ex)
        {
            Tracer.TraceError(0, Constants.ParseFileNameError + ex.Message);
        }
        return result;
    }

    /// <summary>
    /// Uses the imported flag to choose between deleting the file set and releasing it for retry.
    /// </summary>
    private void MoveFileToProcessed(PendingFile fileInfo, ELMLib.DBImportErrors errors)
    {
        var sourcePath = fileInfo.GetFilePath();
        var success = fileInfo.IsImported();

        if (success)
        {
            try
            {
                var s = sourcePath;
                File.Delete(s);
                // File.Delete does not throw for a missing file. Deleting the data file that
                // UpdateDatabase already removed is a no-op, and the companion files are found by
                // swapping the extension.
                File.Delete(sourcePath.Replace(FileExtensions.XmlGzDataFile, FileExtensions.BakGzDataFile));
                File.Delete(sourcePath.Replace(FileExtensions.XmlGzDataFile, FileExtensions.RethroutedFile));
            }
            catch (Exception ex1)
            {
                errors.AddError(ex1);
                Tracer.TraceError(0, Constants.MessageCopyFileError
                                        + sourcePath
                                        + Constants.MessageBackupFailed
                                        + ex1);
            }
        }
        else
        {
            // The data file itself is kept. Only its lock file and RethroutedFile companion are
            // removed, so the next scan queues it again.
            try
            {
                File.Delete(sourcePath + FileExtensions.Lock);
                File.Delete(sourcePath.Replace(FileExtensions.XmlGzDataFile, FileExtensions.RethroutedFile));                    
            }
            catch (Exception ex)
            {
                Tracer.TraceError(0, Constants.MessageDeleteFileError + ex);
            }
        }
    }
    

    /// <summary>
    /// Builds _repositories and fills the pool. An error while enumerating or loading one
    /// repository's files is traced and skips that repository, while TaskInfo.Load and the pool
    /// insert sit outside the try and escape to the constructor.
    /// </summary>
    private void CheckRepositories()
    {
        Tracer.TraceInfo(0, Constants.MessageRepositoreCheking);

        _repositories = new List<FolderQueue>();

        if (!IODir.Exists(_importDatabasePath))
            IODir.CreateDirectory(_importDatabasePath);

        string[] repositories = IODir.GetDirectories(_importDatabasePath, "*",
            SearchOption.TopDirectoryOnly);

        foreach (string repository in repositories)
        {
            string reposName = Path.GetFileName(repository);

            Tracer.TraceInfo(0, string.Format("Reposityry path: {0}", reposName));

            var taskInfo = TaskInfo.Load(reposName, _configServerCommonConfiguration);

            // The guard keeps one LogsInfoManager per repository name.
            if(!_logsInfoManagerPool.ContainsKey(reposName))
                _logsInfoManagerPool.Add(reposName, new LogsInfoManager(taskInfo.FullRepositoryPath, new TestHealthDataProvider()));

            try
            {
                // get all elm file items and move it to collection
                string[] directories = IODir.GetFiles(repository, "*" + FileExtensions.XmlGzDataFile,
                    SearchOption.AllDirectories);

                foreach (string fullArchiveFileName in directories)
                {
                    string archiveDir = Path.GetDirectoryName(fullArchiveFileName);
                    string backUpFolderName = Path.GetFileName(archiveDir);
                    
                    // Loading runs under the transfer storage token, and the finally disposes the
                    // context even when Load throws.
                    ImpersonationContext imp = null;
                    try
                    {
                        imp = new ImpersonationContext(_transferStorageImpersonationToken);

                        var logsManager = _logsInfoManagerPool[reposName];
                        logsManager.Load(backUpFolderName);
                    }
                    finally
                    {
                        if (imp != null)
                            imp.Dispose();
                        
                    }
                    
                    // find repository 
                    FolderQueue rswr = _repositories.Find(p => p.GetName() == Path.GetFileName(repository));
                    
                    // adding new if does not exists
                    if (rswr == null)
                    {
                        // Created lazily on the first file, so a repository with no data files
                        // gets no queue.
                        rswr = new FolderQueue(Path.GetFileName(repository));
                        _repositories.Add(rswr);
                    }

                    // The stack is last-in, first-out, so files are imported in reverse discovery
                    // order.
                    rswr.GetFileStack().Push(new PendingFile(fullArchiveFileName));
                    Tracer.TraceInfo(1, string.Format("Add new file: {0}", fullArchiveFileName));
                }
            }
            catch (Exception ex)
            {
                Tracer.TraceError(0, String.Format(Constants.MessageRepositoreCheking, ex.Message));
            }
        }
    }

    #endregion

    #endregion

    #region Internal classes

    /// <summary>
    /// One queued data file plus a flag that UpdateDatabase sets only after a successful import.
    /// </summary>
    private sealed class PendingFile
    {
        #region Fields

        private string _filePath;

        private bool _isImported;

        #endregion

        #region Constructors

        public PendingFile(string filePath)
        {
            this._filePath = filePath;
        } 

        #endregion

        #region Methods

        public string GetFilePath()
        {
            return this._filePath;
        }

        public bool IsImported()
        {
            return this._isImported;
        }

        public void MarkImported(bool imported)
        {
            this._isImported = imported;
        }

        #endregion
    }

    /// <summary>
    /// Named stack of pending files for one repository. RunImport's threads share the same stack
    /// instance and lock on it.
    /// </summary>
    private sealed class FolderQueue
    {
        #region Fields

        private Stack<PendingFile> _fileStack;

        private string _name;

        #endregion

        #region Constructors

        public FolderQueue(string name)
        {
            this._name = name;
            this._fileStack = new Stack<PendingFile>();
        }

        #endregion

        #region Methods

        public Stack<PendingFile> GetFileStack()
        {
            return this._fileStack;
        }

        public string GetName()
        {
            return this._name;
        }

        #endregion
    }

    #endregion
}
