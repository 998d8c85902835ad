using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using EllaVanLib.DataBase.SP;
using SPAdmin.Reflection.Comparison.Methods;
using SPAdmin.Reflection.Creating;

/// <summary>
/// The snapshots kept under the base directory: a folder per server, a compressed snapshot file per collection, dated
/// by when it was written. An instance lists what a report covers.
/// </summary>
internal sealed class ScopeCollection
{
    private static readonly Dictionary<DateTime, string> snapshotFiles = new Dictionary<DateTime, string>();
    private readonly List<ScopeItem> items = new List<ScopeItem>();

    public static string[] GetServicesName()
    {
        string root = MailNotifier.GetBaseDirectory();
        if (!Directory.Exists(root))
            return new string[0];
        List<string> servers = new List<string>();
        foreach (string folder in Directory.GetDirectories(root))
            servers.Add(Path.GetFileName(folder));
        servers.Sort(StringComparer.OrdinalIgnoreCase);
        return servers.ToArray();
    }

    public static string GetServerFolder(string server)
    {
        return Path.Combine(MailNotifier.GetBaseDirectory(), server);
    }

    /// <summary>The dates of the server's snapshots, oldest first.</summary>
    public static List<DateTime> GetSnapshotsFromServer(string server)
    {
        List<DateTime> dates = new List<DateTime>();
        string folder = GetServerFolder(server);
        if (!Directory.Exists(folder))
            return dates;
        lock (snapshotFiles)
        {
            foreach (string file in Directory.GetFiles(folder, "*" + ao.ur(2107458997)))
            {
                DateTime date = File.GetLastWriteTimeUtc(file);
                while (snapshotFiles.ContainsKey(date) && snapshotFiles[date] != Path.GetFileName(file))
                    date = date.AddTicks(1);
                snapshotFiles[date] = Path.GetFileName(file);
                dates.Add(date);
            }
        }
        dates.Sort();
        return dates;
    }

    /// <summary>The file of a snapshot that GetSnapshotsFromServer listed.</summary>
    public static string GetChangeFileName(DateTime date)
    {
        lock (snapshotFiles)
            return snapshotFiles[date];
    }

    public void Add(string name, string note)
    {
        items.Add(new ScopeItem(name, note));
    }

    public ICollection<ScopeItem> GetItems()
    {
        return items;
    }
}

/// <summary>A line of a report's scope: a name and a note.</summary>
internal sealed class ScopeItem
{
    public readonly string Name;
    public readonly string Note;

    public ScopeItem(string name, string note)
    {
        Name = name;
        Note = note;
    }
}

/// <summary>Compares two snapshot files into the HTML report.</summary>
internal static class ReportWriter
{
    public static string Compare(string newFile, string oldFile, XmlDocument filter)
    {
        ScopeCollection scope = new ScopeCollection();
        FarmRootObject was = RootObjectStore.LoadCompressed(newFile);
        FarmRootObject current = RootObjectStore.LoadCompressed(oldFile);
        scope.Add(BoolLabels.oldSnapshot, Describe(oldFile, current));
        scope.Add(BoolLabels.newSnapshot, Describe(newFile, was));
        ICollection<ReportString> changes = ReportBuilder.CompareFarmObjects(was, current, filter, true);
        return ReportBuilder.BuildReport(changes ?? new List<ReportString>(), scope.GetItems());
    }

    private static string Describe(string file, FarmRootObject snapshot)
    {
        return snapshot == null ? file + " cannot be read" : snapshot.GetInspectId() + ", " + File.GetLastWriteTime(file);
    }
}

namespace SPAdmin.Reflection.Comparison.Methods
{
    /// <summary>The progress window of a compare.</summary>
    internal sealed class ProgressForm : Form
    {
        internal readonly ProgressBar Bar = new ProgressBar { Location = new Point(12, 12), Size = new Size(300, 20) };

        public ProgressForm()
        {
            Text = BoolLabels.Title();
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(324, 44);
            Controls.Add(Bar);
        }
    }

    /// <summary>Shows how many of the counted properties are compared.</summary>
    internal sealed class ProgressReporter
    {
        private readonly ProgressForm form;

        public ProgressReporter(ProgressForm form)
        {
            this.form = form;
        }

        /// <summary>Sets the number of properties to compare.</summary>
        public void SetTotal(int total)
        {
            form.Bar.Maximum = Math.Max(total, 1);
        }

        public void Advance(int compared)
        {
            form.Bar.Value = Math.Min(form.Bar.Maximum, form.Bar.Value + compared);
            Application.DoEvents();
        }
    }
}
