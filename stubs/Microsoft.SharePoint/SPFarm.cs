// Stand-in for the SharePoint server object model (Microsoft.SharePoint, Microsoft.SharePoint.Administration), which is
// not here. The farm is read from an XML file named by the environment variable SHAREPOINT_FARM (default: farm.xml in
// the application's directory): <Farm Name Id BuildVersion> with <Server Name Address Role/> and
// <Service Name TypeName Status> holding <JobDefinition Name Title Disabled> with a <MinuteSchedule BeginSecond
// EndSecond Interval/> or <DailySchedule BeginHour BeginMinute BeginSecond EndHour EndMinute EndSecond/>.
// Only the members that SPAdmin calls or that its reflection walk reads are here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Microsoft.SharePoint.Administration
{
    public enum SPServerRole { Invalid, WebFrontEnd, Application, SingleServer }

    public enum SPObjectStatus { Online, Disabled, Offline, Unprovisioning, Provisioning, Upgrading }

    /// <summary>A named object of the configuration database.</summary>
    public abstract class SPPersistedObject
    {
        public Guid Id { get; internal set; }
        public string Name { get; internal set; }

        internal void Read(XmlElement e)
        {
            Name = e.GetAttribute("Name");
            string id = e.GetAttribute("Id");
            Id = id.Length > 0 ? new Guid(id) : Guid.Empty;
        }
    }

    /// <summary>The children of one kind of a persisted object.</summary>
    public class SPPersistedObjectCollection<T> : IEnumerable<T> where T : SPPersistedObject
    {
        private readonly List<T> items = new List<T>();

        public int Count { get { return items.Count; } }

        public T this[string name]
        {
            get { return items.Find(i => string.Equals(i.Name, name, StringComparison.OrdinalIgnoreCase)); }
        }

        internal void Add(T item) { items.Add(item); }

        public IEnumerator<T> GetEnumerator() { return items.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
    }

    public sealed class SPServerCollection : SPPersistedObjectCollection<SPServer> { }
    public sealed class SPServiceCollection : SPPersistedObjectCollection<SPService> { }
    public sealed class SPJobDefinitionCollection : SPPersistedObjectCollection<SPJobDefinition> { }

    /// <summary>The farm: its servers and services, as the farm file describes them.</summary>
    public sealed class SPFarm : SPPersistedObject
    {
        public string DisplayName { get { return Name; } }
        public string BuildVersion { get; private set; }
        public SPServerCollection Servers { get; } = new SPServerCollection();
        public SPServiceCollection Services { get; } = new SPServiceCollection();

        /// <summary>The farm this machine belongs to; null when the farm file is missing.</summary>
        public static SPFarm Local
        {
            get { return Open(null); }
        }

        /// <summary>The farm of a configuration database connection string; null when the farm file is missing.</summary>
        public static SPFarm Open(string connectionString)
        {
            string file = Environment.GetEnvironmentVariable("SHAREPOINT_FARM");
            if (string.IsNullOrEmpty(file))
                file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "farm.xml");
            if (!File.Exists(file))
                return null;
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            SPFarm farm = new SPFarm();
            farm.Read(doc.DocumentElement);
            farm.BuildVersion = doc.DocumentElement.GetAttribute("BuildVersion");
            foreach (XmlElement e in doc.DocumentElement.SelectNodes("Server"))
            {
                SPServer server = new SPServer();
                server.Read(e);
                server.Address = e.GetAttribute("Address");
                server.Role = (SPServerRole)Enum.Parse(typeof(SPServerRole), e.GetAttribute("Role"));
                farm.Servers.Add(server);
            }
            foreach (XmlElement e in doc.DocumentElement.SelectNodes("Service"))
                farm.Services.Add(new SPService(e));
            return farm;
        }
    }

    public sealed class SPServer : SPPersistedObject
    {
        public string Address { get; internal set; }
        public SPServerRole Role { get; internal set; }
    }

    public sealed class SPService : SPPersistedObject
    {
        public string TypeName { get; private set; }
        public SPObjectStatus Status { get; private set; }
        public SPJobDefinitionCollection JobDefinitions { get; } = new SPJobDefinitionCollection();

        internal SPService(XmlElement e)
        {
            Read(e);
            TypeName = e.GetAttribute("TypeName");
            Status = (SPObjectStatus)Enum.Parse(typeof(SPObjectStatus), e.GetAttribute("Status"));
            foreach (XmlElement j in e.SelectNodes("JobDefinition"))
                JobDefinitions.Add(new SPJobDefinition(j));
        }
    }

    /// <summary>A timer job and its schedule.</summary>
    public sealed class SPJobDefinition : SPPersistedObject
    {
        public string Title { get; private set; }
        public bool IsDisabled { get; private set; }
        public SPSchedule Schedule { get; private set; }

        internal SPJobDefinition(XmlElement e)
        {
            Read(e);
            Title = e.GetAttribute("Title");
            IsDisabled = e.GetAttribute("Disabled") == "true";
            XmlElement s = e.SelectSingleNode("MinuteSchedule|DailySchedule") as XmlElement;
            if (s != null && s.Name == "MinuteSchedule")
                Schedule = new SPMinuteSchedule { BeginSecond = Int(s, "BeginSecond"), EndSecond = Int(s, "EndSecond"), Interval = Int(s, "Interval") };
            else if (s != null)
                Schedule = new SPDailySchedule
                {
                    BeginHour = Int(s, "BeginHour"), BeginMinute = Int(s, "BeginMinute"), BeginSecond = Int(s, "BeginSecond"),
                    EndHour = Int(s, "EndHour"), EndMinute = Int(s, "EndMinute"), EndSecond = Int(s, "EndSecond")
                };
        }

        private static int Int(XmlElement e, string name)
        {
            string v = e.GetAttribute(name);
            return v.Length == 0 ? 0 : int.Parse(v);
        }
    }

    public abstract class SPSchedule { }

    public sealed class SPMinuteSchedule : SPSchedule
    {
        public int BeginSecond { get; set; }
        public int EndSecond { get; set; }
        public int Interval { get; set; }

        public override string ToString()
        {
            return string.Format("every {0} minutes between {1} and {2}", Interval, BeginSecond, EndSecond);
        }
    }

    public sealed class SPDailySchedule : SPSchedule
    {
        public int BeginHour { get; set; }
        public int BeginMinute { get; set; }
        public int BeginSecond { get; set; }
        public int EndHour { get; set; }
        public int EndMinute { get; set; }
        public int EndSecond { get; set; }

        public override string ToString()
        {
            return string.Format("daily between {0:00}:{1:00}:{2:00} and {3:00}:{4:00}:{5:00}",
                BeginHour, BeginMinute, BeginSecond, EndHour, EndMinute, EndSecond);
        }
    }
}

namespace Microsoft.SharePoint
{
    /// <summary>A folder of a site; the farm file holds none.</summary>
    public class SPFolder { }
    public class SPFolderCollection { }
    /// <summary>A list of a site; the farm file holds none.</summary>
    public class SPList { }
    public class SPListCollection { }
}
