using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

namespace CRVM.Tests
{
    /// <summary>
    /// Starts the VMware change reporter as its command line does (Program.Main), on input made in a temporary folder:
    /// the stand-in vCenter's inventory and the snapshot folders.
    /// </summary>
    internal sealed class Crvm : IDisposable
    {
        public const string Server = "vc.example.local";
        public static readonly DateTime First = new DateTime(2024, 5, 1, 8, 0, 0, DateTimeKind.Utc);
        public static readonly DateTime Second = First.AddDays(1);
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "crvm-" + Guid.NewGuid().ToString("N"));

        public Crvm()
        {
            Directory.CreateDirectory(Folder);
        }

        public static Assembly Program
        {
            get { return typeof(SettingsForm).Assembly; }
        }

        /// <summary>The folder where the program keeps the snapshots when no task tells another (no Task Scheduler here).</summary>
        public static string DefaultSavePath
        {
            get { return new CRVMLib.CTaskInfo().strSavePath; }
        }

        public static void Main(params string[] args)
        {
            Program.GetType("Program").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { args });
        }

        /// <summary>The task's command line for the stand-in vCenter, keeping the snapshots in this folder.</summary>
        public string[] TaskCommandLine(string password)
        {
            CRVMLib.CTaskInfo task = new CRVMLib.CTaskInfo
            {
                strDomainName = Server,
                uname = "administrator",
                upass = password,
                strSavePath = Path.Combine(Folder, "snapshots"),
                strSmtpServer = "localhost",
                strSmtpUser = "crvm@example.local"
            };
            task.lstAdminAddrs.Add("admin@example.local");
            return CRVMLib.CmdLineParser.GenerateCmdLine(task).Split(' ');
        }

        /// <summary>Points the stand-in vCenter at the sample inventory, changed by the replacements (old, new, ...).</summary>
        public void Inventory(params string[] replacements)
        {
            string xml = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample-vcenter.xml"));
            for (int i = 0; i < replacements.Length; i += 2)
                xml = xml.Replace(replacements[i], replacements[i + 1]);
            string file = Path.Combine(Folder, "vcenter.xml");
            File.WriteAllText(file, xml);
            Environment.SetEnvironmentVariable("VIMAPI_INVENTORY", file);
        }

        /// <summary>Writes a snapshot as the exporter does: sorted lines, UTF-16, CRLF.</summary>
        public static void WriteSnapshot(string folder, DateTime time, params string[] lines)
        {
            Directory.CreateDirectory(folder);
            Array.Sort(lines);
            File.WriteAllText(Path.Combine(folder, SnapshotFileName(time)), string.Join("\r\n", lines) + "\r\n", Encoding.Unicode);
        }

        /// <summary>Two snapshots of one virtual machine whose CPU count went from 2 to 4.</summary>
        public static void WriteSnapshots(string folder)
        {
            WriteSnapshot(folder, First, @"\group-v3\vm-10;\vm\web01;name=web01;config.hardware.numCPU=2;objectType=VirtualMachine;");
            WriteSnapshot(folder, Second, @"\group-v3\vm-10;\vm\web01;name=web01;config.hardware.numCPU=4;objectType=VirtualMachine;");
        }

        public static string SnapshotFileName(DateTime time)
        {
            return time.ToString("yyyy_MM_dd_HH_mm_ss") + ".snapshot";
        }

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        public static Control Find(Control parent, Func<Control, bool> match)
        {
            foreach (Control child in parent.Controls)
            {
                if (match(child))
                    return child;
                Control found = Find(child, match);
                if (found != null)
                    return found;
            }
            return null;
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("VIMAPI_INVENTORY", null);
            Directory.Delete(Folder, true);
        }
    }
}
