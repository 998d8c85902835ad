using System.Collections.Generic;
using System.Diagnostics;
using EllaVanLib.DataBase;

namespace EllaVanLib.DataBase.SP
{
    /// <summary>A change of a farm object: what happened, on which server, to which object, and its changed properties.</summary>
    internal sealed class ReportString
    {
        public readonly ChangeType Type;
        public readonly string Server;
        public readonly string ResourcePath;
        public readonly List<ReportProperty> Properties = new List<ReportProperty>();

        public ReportString(ChangeType type, string server, string resourcePath)
        {
            Type = type;
            Server = server;
            ResourcePath = resourcePath;
        }

        public ReportString Clone()
        {
            ReportString clone = new ReportString(Type, Server, ResourcePath);
            clone.Properties.AddRange(Properties);
            return clone;
        }

        /// <summary>The same change of the same object.</summary>
        public override bool Equals(object obj)
        {
            ReportString other = obj as ReportString;
            return other != null && other.Type == Type && other.Server == Server && other.ResourcePath == ResourcePath;
        }

        public override int GetHashCode()
        {
            return ((int)Type * 31 + (Server ?? string.Empty).GetHashCode()) * 31 + (ResourcePath ?? string.Empty).GetHashCode();
        }

        public static void TraceChanges(ICollection<ReportString> changes)
        {
            foreach (ReportString change in changes)
                Trace.TraceInformation("{0} {1} {2} ({3} properties)", change.Type, change.Server, change.ResourcePath, change.Properties.Count);
        }
    }

    /// <summary>A changed property: its name, the old value and the new one.</summary>
    internal sealed class ReportProperty
    {
        public readonly string DisplayName;
        public readonly string From;
        public readonly string To;

        public ReportProperty(string displayName, string from, string to)
        {
            DisplayName = displayName;
            From = from;
            To = to;
        }

        public override bool Equals(object obj)
        {
            ReportProperty other = obj as ReportProperty;
            return other != null && other.DisplayName == DisplayName && other.From == From && other.To == To;
        }

        public override int GetHashCode()
        {
            return ((DisplayName ?? string.Empty).GetHashCode() * 31 + (From ?? string.Empty).GetHashCode()) * 31 + (To ?? string.Empty).GetHashCode();
        }
    }
}
