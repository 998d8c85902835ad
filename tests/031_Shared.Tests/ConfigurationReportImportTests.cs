using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using EllaVanLib;
using Microsoft.Win32;
using sessioninterfaces.SRSConfigurationReporting;
using Xunit;

namespace EllaVan.SqlWizard.Tests
{
    /// <summary>
    /// The configuration reports' snapshot import (038): a snapshot file is parsed into batches of records, each batch
    /// written to the database by one bulk copy. The processor and the parser are the caller's (a product's collector).
    /// </summary>
    public class ConfigurationReportImportTests
    {
        private sealed class FileProcessor : SnapshotProcessor
        {
            public FileProcessor(int maxRecords, ConfRepGeneralWorkflow workflow, SnapshotParser parser) : base(maxRecords, workflow, parser) { }
            protected override StreamReader GetStream(string fileName) { return new StreamReader(fileName); }
            protected override void CloseStream() { if (stream != null) stream.Close(); }
        }

        /// <summary>"object guid;type;property=value" lines.</summary>
        private sealed class LineParser : SnapshotParser
        {
            public readonly List<string> Parsed = new List<string>();
            public LineParser() : base("corp.example", DateTime.MinValue) { }

            public override List<IConfRepPropertyValue> GetParsedObjectList(string line)
            {
                Parsed.Add(line);
                string[] parts = line.Split(';', '=');
                return new List<IConfRepPropertyValue> { new ConfRepPropertyValue(SessionDate, parts[1], parts[2], parts[2], parts[0], parts[3]) };
            }
        }

        [Fact]
        public void ASnapshotIsParsedInBatchesAndTheBulkCopyStopsAtTheSqlConnectionAfterItsRetries()
        {
            string folder = Path.Combine(Path.GetTempPath(), "confrep-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string snapshot = Path.Combine(folder, "2026-12-10_08-00-00.snapshot");
            File.WriteAllLines(snapshot, new[] { "g1;user;mail=a@example.com", "g2;user;mail=b@example.com", "g3;group;member=g1" });
            string shortName = DB_Utils.GetShortProductName("DBConnectionProviderSettings");
            bool keyExisted = DB_Utils.GetWorkedRegistryKey(shortName, "SRSConfiguration", false) != null;
            DB_Utils.SetRegistryDBSetting("SRSConfiguration", "DBConnectionProviderSettings", "ConnectionTimeout", "1");
            StringWriter trace = new StringWriter();
            TextWriterTraceListener listener = new TextWriterTraceListener(trace);
            Trace.Listeners.Add(listener);
            try
            {
                LineParser parser = new LineParser();
                ConfRepGeneralWorkflow workflow = new ConfRepGeneralWorkflow("Server=127.0.0.1,9;Database=ConfRep;Integrated Security=false;User ID=sa;Password=x;Connect Timeout=2", parser.Domain);
                Assert.ThrowsAny<Exception>(() => new FileProcessor(2, workflow, parser).SnapshotToDatabase(snapshot));

                // The first batch is full at two records: it goes to the database before the third line is read.
                Assert.Equal(2, parser.Parsed.Count);
                Trace.Flush();
                Assert.Contains("attempt counter 2", trace.ToString());
                Assert.Contains("attempt counter 0", trace.ToString());
            }
            finally
            {
                Trace.Listeners.Remove(listener);
                using (RegistryKey key = DB_Utils.GetWorkedRegistryKey(shortName, "SRSConfiguration", true))
                {
                    if (keyExisted)
                        key.DeleteValue("ConnectionTimeout", false);
                    else
                        Registry.LocalMachine.DeleteSubKeyTree(key.Name.Substring(key.Name.IndexOf('\\') + 1));
                }
                Directory.Delete(folder, true);
            }
        }
    }
}
