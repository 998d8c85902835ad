using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml;
using EllaVanLib.DataBase.SP;
using SPAdmin.Reflection.Comparison.Methods;
using SPAdmin.Reflection.Creating;

/// <summary>The collection: snapshots the local farm beside the earlier snapshots and mails the changes since the last one.</summary>
internal sealed class ProcessLauncher
{
    public void Collect(string[] args)
    {
        Trace.TraceInformation("Collecting the farm: " + string.Join(" ", args));
        FarmXmlExporter exporter = new FarmXmlExporter(ao.ur(2107457942), new XmlDocument());
        exporter.WriteFarm();

        string server = Environment.MachineName;
        string dir = ScopeCollection.GetServerFolder(server);
        List<DateTime> earlier = ScopeCollection.GetSnapshotsFromServer(server);
        string file = Path.Combine(dir, RootObjectStore.NextAvailableFileName(dir) + ao.ur(2107458997));
        RootObjectStore.SaveCompressed(exporter.BuildFarmTree(), file);
        if (earlier.Count == 0)
            return;

        string previous = Path.Combine(dir, ScopeCollection.GetChangeFileName(earlier[earlier.Count - 1]));
        XmlDocument filter = null;
        if (File.Exists(Program.AppState.ReportPath))
        {
            filter = new XmlDocument();
            filter.Load(Program.AppState.ReportPath);
        }
        ICollection<ReportString> changes = ReportBuilder.CompareFarmsSilently(
            RootObjectStore.LoadCompressed(file), RootObjectStore.LoadCompressed(previous), filter);
        if (changes != null && ReportStringTransforms.FilterValidChanges(changes).Count > 0)
            MailSender.SendNotification(Program.AppState, ReportBuilder.BuildReport(changes, new ScopeCollection().GetItems()));
    }
}
