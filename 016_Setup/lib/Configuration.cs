// The UAVR server's configuration (namespaces Ellavan.UAVR.ConfigServer, Ellavan.UAVR.ServerLib.Configuration(.Tracker),
// ComputerCollectionManagement.Interfaces.IComputerSource2), missing from the tree: written from their callers in 016.
// The configuration is read from the Ellavan configuration server (stubs/Ellavan.AuditCore stands in for it): the
// common settings and one managedObject node per managed object under ManagedObjects, each with its recording
// configuration (005's ServerConfiguration, as XML) and its computer sources (038's DiscoverySharedObject, as XML).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Xml.Serialization;
using ComputerCollectionManagement;
using ComputerCollectionManagement.Interfaces;
using Ellavan.AuditCore;
using Ellavan.Interop;
using Ellavan.UAVR.Common.EventLog;
using Ellavan.UAVR.ConfigServer;
using Ellavan.UAVR.ConfigurationModel;
using sessioninterfaces.ComputerCollectionTypes;
using UAVR.Common;

namespace Ellavan.UAVR.ConfigServer
{
    [Serializable]
    public class SecuredAccount
    {
        public string Username { get; set; }

        public string Domain { get; set; }

        public string CleanPassword { get; set; }

        [XmlIgnore]
        public string AccountName
        {
            get { return string.IsNullOrEmpty(Domain) ? Username : Domain + "\\" + Username; }
        }
    }
}

namespace ComputerCollectionManagement.Interfaces
{
    /// <summary>A computer source of a managed object with the account that reads it and its id in the configuration.</summary>
    public interface IComputerSource2 : IComputerSource
    {
        SecuredAccount Account { get; }

        string Id { get; }
    }
}

namespace Ellavan.UAVR.ServerLib.Configuration
{
    public class ComputerSource2 : IComputerSource2
    {
        private readonly IComputerSource source;

        public ComputerSource2(string id, SecuredAccount account, DiscoverySharedObject discoveryObject)
        {
            Id = id;
            Account = account;
            source = new ComputerCollectionEnumerator(new[] { discoveryObject }).FirstOrDefault();
            DiscoveryObject = discoveryObject;
        }

        public string Id { get; private set; }

        public SecuredAccount Account { get; private set; }

        public DiscoverySharedObject DiscoveryObject { get; private set; }

        public ComputerSourceType Type { get { return source == null ? ComputerSourceType.Undefined : source.Type; } }

        public IEnumerator<IComputerItem> GetEnumerator()
        {
            return (source ?? Enumerable.Empty<IComputerItem>()).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public override string ToString()
        {
            return DiscoveryObject.ToString();
        }
    }

    /// <summary>The settings that all managed objects share: the audit archive the sessions are stored in.</summary>
    public class RootConfiguration
    {
        public string ArchivePath { get; set; }

        public NetworkCredential ArchiveAccount { get; set; }

        public string AbsoluteSessionStorage { get { return ArchivePath; } }
    }

    public class ManagedObjectDefinition
    {
        public string Name { get; set; }

        public string DisplayName { get; set; }

        public int VideoRetentionPeriodDays { get; set; }

        public IComputerSource2[] RenviDex { get; set; }

        public global::Configuration.ServerConfiguration ServerConfiguration { get; set; }

        public RootConfiguration RootConfig { get; set; }

        /// <summary>The managed object's sessions in the archive.</summary>
        public string StoragePath { get { return Path.Combine(Path.Combine(RootConfig.AbsoluteSessionStorage, "MonitoredObjects"), Name); } }

        /// <summary>The managed object's short-term storage (positions of uploaded actions) in the server's data folder.</summary>
        public string StsStoragePath
        {
            get
            {
                var resolver = global::UAVR.Common.Helpers.FileLocations.DataPathResolver;
                string root = resolver == null ? Path.GetTempPath() : resolver.ResolveDataPath(Ellavan.Common.DataPathResolver.WellKnownDataPath.ShortTerm);
                return Path.Combine(root, Name);
            }
        }
    }

    public class UavrServerConfiguration
    {
        public UavrServerConfiguration(RootConfiguration root, IEnumerable<ManagedObjectDefinition> managedObjects)
        {
            Root = root;
            ManagedObjects = managedObjects.ToList();
        }

        public RootConfiguration Root { get; private set; }

        public List<ManagedObjectDefinition> ManagedObjects { get; private set; }

        public string AbsoluteSessionStorage { get { return Root.AbsoluteSessionStorage; } }

        public IEnumerable<string> ManagedObjectNames { get { return ManagedObjects.Select(x => x.Name); } }

        public ManagedObjectDefinition Find(string name)
        {
            return ManagedObjects.FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.InvariantCultureIgnoreCase));
        }
    }

    public interface IConfigurationProvider<T>
    {
        /// <summary>Reads the configuration and its text, which tells whether it changed.</summary>
        T ReadConfiguration(out string text);
    }

    /// <summary>Reads the UAVR configuration from the configuration server.</summary>
    public class UavrConfigurationProvider : IConfigurationProvider<UavrServerConfiguration>
    {
        private readonly ILogger logger;
        private readonly ILogWriter logWriter;

        public UavrConfigurationProvider(ILogger logger, ILogWriter logWriter)
        {
            this.logger = logger;
            this.logWriter = logWriter;
        }

        public UavrServerConfiguration ReadConfiguration(out string text)
        {
            var common = new ConfigurationHelper(logger, logWriter).GetUavrCommonConfigurationSettings();
            var root = new RootConfiguration
            {
                ArchivePath = common.ArchivePath,
                ArchiveAccount = string.IsNullOrEmpty(common.ArchiveAccount.Username) ? null
                    : new NetworkCredential(common.ArchiveAccount.Username, common.ArchiveAccount.CleanPassword, common.ArchiveAccount.Domain),
            };
            var result = new List<ManagedObjectDefinition>();
            using (IACNode managedObjects = ConfigServerFactory.GetInstance().RetrieveByPathIfExists(ConfigSettingsConstants.ManagedObjectsPath))
            {
                text = managedObjects == null ? string.Empty : managedObjects.ToStringPresentation(false);
                for (uint i = 0; managedObjects != null && i < managedObjects.ChildCount; i++)
                {
                    using (IACNode node = managedObjects.GetChildByIndex(i))
                        result.Add(ReadManagedObject(node, root));
                }
            }
            text += common.ArchivePath + common.ArchiveAccount.AccountName;
            return new UavrServerConfiguration(root, result);
        }

        private ManagedObjectDefinition ReadManagedObject(IACNode node, RootConfiguration root)
        {
            var definition = new ManagedObjectDefinition
            {
                Name = node.GetAttributeString("managedObjectName", null),
                DisplayName = node.GetAttributeString("displayName", null) ?? node.GetAttributeString("managedObjectName", null),
                VideoRetentionPeriodDays = node.GetAttributeInt32("videoRetentionPeriodDays"),
                RootConfig = root,
            };
            var sources = new List<IComputerSource2>();
            for (uint i = 0; i < node.ChildCount; i++)
            {
                using (IACNode child = node.GetChildByIndex(i))
                {
                    if (child.Name == "ServerConfiguration")
                        definition.ServerConfiguration = Deserialize<global::Configuration.ServerConfiguration>(child.ToStringPresentation(false));
                    else if (child.Name == "source" && child.ChildCount > 0)
                    {
                        var account = new SecuredAccount { Username = child.GetAttributeString("user", null), Domain = child.GetAttributeString("domain", null), CleanPassword = child.GetAttributeString("password", null) };
                        using (IACNode discovery = child.GetChildByIndex(0))
                            sources.Add(new ComputerSource2(child.GetAttributeString("id", null), account, Deserialize<DiscoverySharedObject>(discovery.ToStringPresentation(false))));
                    }
                }
            }
            definition.RenviDex = sources.ToArray();
            if (definition.ServerConfiguration == null)
                definition.ServerConfiguration = new global::Configuration.ServerConfiguration();
            return definition;
        }

        private static T Deserialize<T>(string xml)
        {
            using (var reader = new StringReader(xml))
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
        }
    }
}

namespace Ellavan.UAVR.ServerLib.Configuration.Tracker
{
    /// <summary>Reads the configuration every interval (and when asked) and tells its subscribers when it changed.</summary>
    public class ConfigurationTracker<T> where T : class
    {
        private readonly ILogger logger;
        private readonly ILogWriter logWriter;
        private readonly IConfigurationProvider<T> provider;
        private readonly TimeSpan interval;
        private readonly object readLock = new object();
        private Timer timer;
        private string lastText;

        public ConfigurationTracker(ILogger logger, ILogWriter logWriter, IConfigurationProvider<T> provider, TimeSpan interval)
        {
            this.logger = logger;
            this.logWriter = logWriter;
            this.provider = provider;
            this.interval = interval;
        }

        public event Action<T> Changed;

        public void Start()
        {
            TryReadConfiguration();
            timer = new Timer(x => TryReadConfiguration(), null, interval, interval);
        }

        public void Stop()
        {
            timer?.Dispose();
            timer = null;
        }

        public bool TryReadConfiguration()
        {
            lock (readLock)
            {
                try
                {
                    string text;
                    T configuration = provider.ReadConfiguration(out text);
                    if (text == lastText)
                        return true;
                    lastText = text;
                    logger.Info("The configuration has changed.");
                    Changed?.Invoke(configuration);
                    return true;
                }
                catch (Exception ex)
                {
                    logger.Error("Unable to read the configuration.", ex);
                    logWriter.AppendRecord(EventsHelper.GetCommonWarningWithoutMoEvent(string.Format("Unable to update configuration: {0}", ex.Message)));
                    return false;
                }
            }
        }
    }
}
