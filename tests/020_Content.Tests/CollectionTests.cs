using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace FSCRLib.Tests
{
    public class CollectionTests
    {
        [Fact]
        public void TheShareWalkGivesTheDetailsOfEachFolderAndFileAndTheDumperWritesThem()
        {
            // \\tmp\<share> names the folder /tmp/<share> on Linux
            string share = "fscr-share-" + Guid.NewGuid().ToString("N");
            string root = Path.Combine(Path.GetTempPath(), share);
            Directory.CreateDirectory(Path.Combine(root, "reports", "2026"));
            File.WriteAllText(Path.Combine(root, "budget.xlsx"), "12345");
            File.WriteAllText(Path.Combine(root, "~budget.tmp"), "lock");
            string omit = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "fsscr_settings.xml");
            File.WriteAllText(omit, "# files the snapshot leaves out\n*.tmp\n");
            File.WriteAllText(Path.Combine(root, "reports", "q1.docx"), "abc");
            File.SetAttributes(Path.Combine(root, "reports", "q1.docx"), FileAttributes.ReadOnly);
            DateTime written = new DateTime(2026, 3, 1, 8, 30, 15, DateTimeKind.Utc);
            File.SetLastWriteTimeUtc(Path.Combine(root, "budget.xlsx"), written);
            string dump = Path.Combine(Path.GetTempPath(), share + ".fscr_changes");
            try
            {
                ShareContent walk = new ShareContent("tmp", share, root);
                List<Details> details = new List<Details>();
                StringBuilder errors = new StringBuilder();
                while (walk.NextDir(errors))
                    details.AddRange(walk.GetDetails());

                Assert.Equal(new[] { "reports", "budget.xlsx", "2026", "q1.docx" }, details.Select(d => d.name));
                Details budget = details[1];
                Assert.Equal(DetailsType.File, budget.detailsType);
                Assert.Equal(@"\\tmp\" + share, budget.dir);
                Assert.Equal(written, budget.lastModified);
                Assert.Equal(DetailsType.Directory, details[2].detailsType);
                Assert.Equal(@"\\tmp\" + share + @"\reports", details[2].dir);
                Assert.True((details[2].attributes & FileAttributes.Directory) != 0);
                Assert.True((details[3].attributes & FileAttributes.ReadOnly) != 0);
                // the security readers stop at advapi32 here: no SDDL, and a file whose security can't be read has no size
                Assert.All(details, d => Assert.Equal(string.Empty, d.sddlAll));
                Assert.Equal(-1, budget.size);

                using (FSDumper dumper = new FSDumper(dump))
                    new CollectorShareInfo().CollectShareInfo(new ObjectThread(new ShareContent("tmp", share, root), dumper));
                string[] lines = File.ReadAllLines(dump, Globals.EncodingDumpFile);
                Assert.Equal(4, lines.Length);
                Assert.StartsWith(@"\\tmp\" + share + @"\budget.xlsx#File#-1#", lines[1]);
            }
            finally
            {
                File.Delete(omit);
                File.SetAttributes(Path.Combine(root, "reports", "q1.docx"), FileAttributes.Normal);
                Directory.Delete(root, true);
                File.Delete(dump);
                File.Delete(dump + Globals.DumpErrorFileExt);
            }
        }

        [Fact]
        public void AFolderThatIsNotThereEndsTheWalkWithoutDetails()
        {
            ShareContent walk = new ShareContent("tmp", "fscr-missing-" + Guid.NewGuid().ToString("N"), null);
            StringBuilder errors = new StringBuilder();
            Assert.True(walk.NextDir(errors));
            Assert.Empty(walk.GetDetails());
            Assert.False(walk.NextDir(errors));
        }

        [Fact]
        public void TheWatchdogStartsAndStops()
        {
            CTaskInfo ti = new CTaskInfo();
            Watcher watcher = Watcher.GetWatcher();
            watcher.Start(ti, false);
            Assert.True(watcher.IsStarted);
            Assert.Throws<InvalidOperationException>(() => watcher.Start(ti, false));
            watcher.Stop();
            Assert.False(watcher.IsStarted);
            Assert.Throws<InvalidOperationException>(() => watcher.Stop());
        }

        [Fact]
        public void TheZipperGzipsAFileAndBack()
        {
            string folder = Path.Combine(Path.GetTempPath(), "fscr-zip-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                string source = Path.Combine(folder, "dump.fscr_changes");
                string text = string.Concat(Enumerable.Repeat(@"\\fs01\finance\budget.xlsx#File#5#", 500));
                File.WriteAllText(source, text);
                Zipper.GZCompressFile(source, source + ".gz");
                Assert.True(new FileInfo(source + ".gz").Length < text.Length / 10);
                Zipper.GZUncompressFile(source + ".gz", source + ".out");
                Assert.Equal(text, File.ReadAllText(source + ".out"));

                // zlib goes through the collector engine's COM object, which is not here
                Assert.ThrowsAny<Exception>(() => Zipper.ZLibCompress(source, source + ".z"));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
