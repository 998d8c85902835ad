using System.Diagnostics;
using EllaVanLib.DataBase;
using EllaVanLib.DataBase.CRVM;

/// <summary>
/// The free edition reports the changes of the virtual machines only; those of the clusters, hosts, permissions and
/// roles are reported by the full version.
/// </summary>
internal static class TrialChangeFilter
{
    private const string ReportedType = "VirtualMachine";

    public static void Apply(CRVMChanges changes, string prevSnapshot, string newSnapshot)
    {
        for (int i = changes.changes.Count - 1; i >= 0; i--)
        {
            CRVMChangeElem elem = (CRVMChangeElem)changes.changes[i];
            if (elem.strObjectType == ReportedType)
                continue;
            changes.changes.RemoveAt(i);
            if (elem.ctChangeType == ChangeType.Added)
                changes.added--;
            else if (elem.ctChangeType == ChangeType.Removed)
                changes.removed--;
            else
                changes.modified--;
        }
        Trace.TraceInformation("Free edition: the changes from {0} to {1} are reported for virtual machines only.", prevSnapshot, newSnapshot);
    }
}
