using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using ELMLib;
using EllaVanLib;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EventManager.Tests
{
    /// <summary>
    /// The ELM database importer run from its start on an "Import to DB" folder made in a temporary folder, with the
    /// event log manager installed there; SQL Server is not here.
    /// </summary>
    public sealed class ImporterTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "elmdb-" + Guid.NewGuid().ToString("N"));
        private readonly string importPath;

        public ImporterTests()
        {
            importPath = Path.Combine(folder, "DbImport");
            Directory.CreateDirectory(importPath);
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\EllaVan\Event Log Manager"))
                key.SetValue("InstallPath", folder);
            using (RegistryKey key = DB_Utils.GetOrCreateWorkedRegistryKey("Event Log Manager", "Database Settings", Registry.LocalMachine))
                key.SetValue("ImportToDbPath", importPath);
        }

        private string AddArchive(string mo, string fileName)
        {
            string path = Path.Combine(importPath, mo, "2026_12_10", fileName);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, "<ArrayOfNewEventLogRecord />");
            return path;
        }

        private static void SetSqlServer(string mo, string server)
        {
            using (RegistryKey key = elm_lib.GetMORegistryKey(mo))
            {
                key.SetValue("server", server);
                key.SetValue("database", "ELM");
                key.SetValue("username", "elm");
                key.SetValue("password", AD_Utils.EncodeString("secret"));
            }
        }

        private DBImportErrors Errors(string mo)
        {
            return XmlUtility.XmlStr2Obj<DBImportErrors>(File.ReadAllText(Path.Combine(importPath, mo + ".err")));
        }

        [Fact]
        public void EachManagedObjectsArchivesAreImportedAndTheConnectionErrorsAreCountedInItsErrorFile()
        {
            string archive = AddArchive("corp", "srv1_Security_1_5f000000_20_5f000100.adevt");
            AddArchive("web", "web1_Application_1_5f000000_3_5f000100.adevt");
            AddArchive("web", "web2_System_1_5f000000_9_5f000100.adevt");
            SetSqlServer("corp", "sqlserver.invalid");

            Process process = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DatabaseImporter.exe") + "\"") { UseShellExecute = false });
            Assert.True(process.WaitForExit(120000));
            Assert.Equal(0, process.ExitCode);

            // corp's server cannot be reached; the archive stays for the next run
            Assert.Contains("SNI", Errors("corp").Errors.Single().Message);
            Assert.True(File.Exists(archive));
            // web has no database settings: both archives meet the same error, kept once and counted twice
            DBImportError webError = Errors("web").Errors.Single();
            Assert.Contains("ConnectionString", webError.Message);
            Assert.Equal(2, webError.OccuredCount);
        }

        [Fact]
        public void ASecondImporterExitsWhileOneRuns()
        {
            AddArchive("corp", "srv1_Security_1_5f000000_20_5f000100.adevt");
            ManualResetEvent started = new ManualResetEvent(false), done = new ManualResetEvent(false);
            Thread running = new Thread(() =>
            {
                bool createdNew;
                Mutex mutex = elm_lib.CreateMutex(true, "RecordSynchronizationDataBase", out createdNew);
                started.Set();
                done.WaitOne();
                mutex.ReleaseMutex();
            });
            running.Start();
            started.WaitOne();
            try
            {
                Assembly importer = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DatabaseImporter.exe"));
                importer.EntryPoint.Invoke(null, new object[] { new string[0] });
                Assert.False(File.Exists(Path.Combine(importPath, "corp.err")));
            }
            finally
            {
                done.Set();
                running.Join();
            }
        }

        public void Dispose()
        {
            Registry.LocalMachine.DeleteSubKeyTree(@"Software\EllaVan\Event Log Manager", false);
            Registry.LocalMachine.DeleteSubKeyTree(@"Software\Wow6432Node\EllaVan\Event Log Manager", false);
            Directory.Delete(folder, true);
        }
    }
}
