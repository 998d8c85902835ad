using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using sessioninterfaces;
using Xunit;

namespace FSCRLib.Tests
{
    public class SessionTests
    {
        /// <summary>A server's dump as the collector of the edition here (free, without Changes) leaves it: [repository]/[task]/[server]/[dump].</summary>
        private static string WriteDump(string repository, string server, string content, string errors)
        {
            Globals.m_bFullVersion = EllaVanLib.AD_Utils.IsFullVersion(Globals.ProductCode);
            string dump = FSSnapFunctions.GetDumpPath(repository, "Finance", server);
            Directory.CreateDirectory(Path.GetDirectoryName(dump));
            if (content != null)
                File.WriteAllText(dump, content);
            if (errors != null)
                File.WriteAllText(dump + Globals.DumpErrorFileExt, errors, Globals.EncodingDumpErrorFile);
            return dump;
        }

        private static List<OneSession> Sessions(string repository)
        {
            CollectionSession provider = new CollectionSession();
            provider.Initialize(repository, "Finance", eSessionProvider.FS);
            return provider.Sessions.Cast<OneSession>().ToList();
        }

        [Fact]
        public void TheConsoleListsTheSessionsOfARepositoryWithEachServersStatusAndDeletesThem()
        {
            using (FscrInstall install = new FscrInstall())
            {
                string repository = install.Combine("repository");
                CollectionSession empty = new CollectionSession();
                empty.Initialize(repository, "Finance", eSessionProvider.FS);
                Assert.Equal(ProviderInitStatus.ERROR_NO_DATA, empty.Status);

                FSCRSessions.SaveSessions(new List<string> { WriteDump(repository, "fs01", "f#1", null) });
                System.Threading.Thread.Sleep(20);
                FSCRSessions.SaveSessions(new List<string> {
                    WriteDump(repository, "fs01", "f#1", null),
                    WriteDump(repository, "fs02", "f#2", "Access denied: \\\\fs02\\hr"),
                    WriteDump(repository, "fs03", null, null) });

                List<OneSession> sessions = Sessions(repository);
                Assert.Equal(2, sessions.Count);
                Assert.True(sessions[0].DateTimeGenerated < sessions[1].DateTimeGenerated);
                Assert.Equal(SessionStatus.OK, sessions[0].Status);
                Assert.Equal(eSessionProvider.FS, sessions[0].Provider);
                Assert.Equal("File server snapshot", sessions[0].Description);
                Assert.Equal(sessions[0].DateTimeGenerated.ToLongDateString() + " " + sessions[0].DateTimeGenerated.ToLongTimeString(), sessions[0].Name);

                OneSession last = sessions[1];
                Assert.Equal(SessionStatus.ERROR, last.Status);
                Assert.Equal("Errors occurred while data was collected from some servers.", last.ErrorText);
                List<IComputer> servers = ((CompList)last.ProviderInnerObject).ComputerList;
                Assert.Equal(new[] { "fs01", "fs02", "fs03" }, servers.Select(c => c.Name));
                Assert.Equal(new[] { (int)SessionStatus.Sucess, (int)SessionStatus.Warning, (int)SessionStatus.Error }, servers.Select(c => (int)c.Status).ToArray());
                Assert.StartsWith("Access denied", servers[1].ErrorText);

                CollectionSession provider = new CollectionSession();
                provider.Initialize(repository, "Finance", eSessionProvider.FS);
                provider.DeleteSession(repository, "Finance", provider.Sessions[0]);
                Assert.Single(Sessions(repository));

                provider.DeleteOldSessions("Finance", DateTime.Now);
                Assert.Single(Sessions(repository));
                provider.DeleteOldSessions("Finance", DateTime.Now.AddDays(1));
                Assert.Empty(Sessions(repository));
            }
        }

        [Fact]
        public void AFailedCollectionWritesTheErrorFileOfEachServerWithoutADumpAndTheSessionRecord()
        {
            using (FscrInstall install = new FscrInstall())
            {
                string repository = install.Combine("repository");
                string dump = WriteDump(repository, "fs01", "f#1", null);
                Directory.CreateDirectory(Path.GetDirectoryName(WriteDump(repository, "fs02", null, null)));
                CTaskInfo ti = new CTaskInfo();
                ti.profileName = "Finance";
                ti.strLocalSavePath = repository;
                ti.ServerList = CTaskInfo.ListServersFromString(new List<string> { @"fs01\finance", "fs02" });

                FSCRSessions.SaveErrorSessions(ti, "collection failed", new List<string> { dump }, true);

                string error = Directory.GetFiles(Path.GetDirectoryName(WriteDump(repository, "fs02", null, null)), "*" + Globals.DumpErrorFileExt).Single();
                Assert.Equal("The snapshot of this server could not be collected.", File.ReadAllText(error, Globals.EncodingDumpErrorFile).Trim());
                Assert.Empty(Directory.GetFiles(Path.GetDirectoryName(dump), "*" + Globals.DumpErrorFileExt));

                OneSession session = Sessions(repository).Single();
                Assert.Equal(new[] { "fs01" }, ((CompList)session.ProviderInnerObject).ComputerList.Select(c => c.Name));
            }
        }
    }
}
