using System;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace CRVM.Tests
{
    public class ScheduledJobTests
    {
        [Fact]
        public void TheFirstRunKeepsASnapshotAndTheNextReportsTheAddedAndChangedVirtualMachines()
        {
            using (Crvm crvm = new Crvm())
            {
                string folder = Path.Combine(crvm.Folder, "snapshots", Crvm.Server);
                crvm.Inventory();
                Crvm.Main(crvm.TaskCommandLine("vmware"));
                string first = Directory.GetFiles(folder, "*.snapshot").Single();
                Assert.Contains("This is the first snapshot", File.ReadAllText(Path.ChangeExtension(first, "htm")));

                Thread.Sleep(1100);
                crvm.Inventory("<numCPU>2</numCPU>", "<numCPU>4</numCPU>", "Intranet web server<", "Intranet web server; patched=1<",
                    "vmadmins", "vmops", "<memoryMB>16384</memoryMB>", "<memoryMB>32768</memoryMB>",
                    "<item type=\"VirtualMachine\">vm-12</item></childEntity>", "<item type=\"VirtualMachine\">vm-11</item><item type=\"VirtualMachine\">vm-12</item></childEntity>",
                    "<object type=\"VirtualMachine\" id=\"vm-12\">", "<object type=\"VirtualMachine\" id=\"vm-11\"><name>app01</name><parent type=\"Folder\">group-v3</parent></object><object type=\"VirtualMachine\" id=\"vm-12\">");
                Crvm.Main(crvm.TaskCommandLine("vmware"));

                string second = Directory.GetFiles(folder, "*.snapshot").OrderBy(f => f).Last();
                string report = File.ReadAllText(Path.ChangeExtension(second, "htm"));
                Assert.Contains("Objects added: 1, removed: 0, modified: 2", report);
                Assert.Contains(">Added</td><td class=row valign=top>VirtualMachine</td>", report);
                Assert.Contains(@"\Datacenters\DC1\vm\app01", report);
                Assert.Contains("CPUs: 2 &rarr; 4<br>Notes: Intranet web server &rarr; Intranet web server; patched=1<br>", report);
                Assert.Contains("Memory: 16384 MB &rarr; 32768 MB", report);
                Assert.Contains("valign=top>Available in the full version</td><td class=alt valign=top>Available in the full version</td>", report);
                Assert.Contains("More reports are available in the full version.", report);
                Assert.DoesNotContain("vmops", report);

                string configuration = File.ReadAllText(Path.ChangeExtension(second, "config.htm"));
                Assert.Contains("<td class=row align=left>3</td>", configuration);
                Assert.Contains("<b>app01</b>", configuration);
            }
        }

        [Fact]
        public void AWrongLoginOrCommandLineTakesNoSnapshot()
        {
            using (Crvm crvm = new Crvm())
            {
                string folder = Path.Combine(crvm.Folder, "snapshots", Crvm.Server);
                crvm.Inventory();
                Crvm.Main(crvm.TaskCommandLine("wrong"));
                Assert.Empty(Directory.GetFiles(folder, "*.snapshot"));
                Assert.Empty(Directory.GetFiles(folder, "*.htm"));
                Assert.Contains("incorrect user name or password", File.ReadAllText(Path.Combine(folder, "LastRun.errors")));

                Crvm.Main(crvm.TaskCommandLine("vmware").Concat(new[] { "-colour=blue" }).ToArray());
                Assert.Empty(Directory.GetFiles(folder, "*.snapshot"));
            }
        }
    }
}
