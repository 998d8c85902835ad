// The UAVR server's view of the Ellavan configuration server (namespaces Ellavan.UAVR.ConfigurationModel(.MonitoredItems),
// Ellavan.UAVR.ConfigServer.Statuses and .Subscriptions), missing from the tree: written from their callers in 016. The
// nodes they read and write are the configuration server's (stubs/Ellavan.AuditCore stands in for it).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Ellavan.AuditCore;
using Ellavan.Interop;
using Ellavan.UAVR.Common.EventLog;
using Ellavan.UAVR.ConfigServer;
using UAVR.Common;

namespace Ellavan.UAVR.ConfigurationModel
{
    public static class ConfigSettingsConstants
    {
        public const string ManagedObjectsPath = "ManagedObjects";
        public const string AuditedSystemPathPart = "AuditedSystems";
        public const string CollectorGuid = "{5C8B7DE2-3A0F-4C51-9E0B-6F1D2A7C4E93}";
        public const string MonitoredItemsStatusPath = "MonitoredItemsStatuses/";
        public const string UavrCommonPath = "UavrCommon";
    }

    public static class Messages
    {
        public const string Pending = "Pending";
        public const string Conflict = "Conflict: the computer is monitored by another managed object";
        public const string ItemNotFounded = "Item not found";
        public const string NotMonitored = "Not monitored";
        public const string ItemIsSuc = "Working";
    }

    /// <summary>The UAVR settings that all managed objects share.</summary>
    public class UavrCommonConfigurationSettings
    {
        public string ArchivePath { get; set; }

        public SecuredAccount ArchiveAccount { get; set; }

        public bool UseCustomShare { get; set; }

        public string DefaultVideoShareName { get; set; }
    }

    public class ConfigurationHelper
    {
        private readonly ILogger logger;
        private readonly ILogWriter logWriter;

        public ConfigurationHelper(ILogger logger, ILogWriter logWriter)
        {
            this.logger = logger;
            this.logWriter = logWriter;
        }

        public UavrCommonConfigurationSettings GetUavrCommonConfigurationSettings()
        {
            using (IACNode node = ConfigServerFactory.GetInstance().RetrieveByPathIfExists(ConfigSettingsConstants.UavrCommonPath))
            {
                if (node == null)
                    throw new InvalidOperationException("The configuration server holds no UAVR settings (" + ConfigSettingsConstants.UavrCommonPath + ").");
                return new UavrCommonConfigurationSettings
                {
                    ArchivePath = node.GetAttributeString("archivePath", null),
                    ArchiveAccount = new SecuredAccount
                    {
                        Username = node.GetAttributeString("archiveUser", null),
                        Domain = node.GetAttributeString("archiveDomain", null),
                        CleanPassword = node.GetAttributeString("archivePassword", null),
                    },
                    UseCustomShare = node.GetAttributeString("useCustomShare", "false") == "true",
                    DefaultVideoShareName = node.GetAttributeString("defaultVideoShareName", "UAVRSessions"),
                };
            }
        }

        /// <summary>Drops what the server published for a managed object that it no longer serves.</summary>
        public void ReleaseManagedObject(string managedObjectGuid)
        {
            try
            {
                ConfigServerFactory.GetInstance().Remove(MonitoredItems.MonitoredItemsHelper.GetPathStatusNode(managedObjectGuid));
            }
            catch (Exception ex)
            {
                logger.Error("Unable to release managed object " + managedObjectGuid, ex);
                logWriter.AppendRecord(EventsHelper.GetCommonWarningWithoutItemEvent(managedObjectGuid, ex.Message));
            }
        }
    }
}

namespace Ellavan.UAVR.ConfigurationModel.MonitoredItems
{
    public class RemoveFromListActionNode
    {
        public RemoveFromListActionNode()
        {
        }

        public RemoveFromListActionNode(IACNode node)
        {
            Id = node.GetAttributeString("id", null);
            NeedAction = node.GetAttributeString("needAction", "false") == "true";
        }

        public string Id { get; set; }

        public bool NeedAction { get; set; }
    }

    /// <summary>The status of one monitored computer as the console shows it.</summary>
    public class MonitoredItemNode
    {
        public const string RemoveFromListNode = "RemoveFromList";

        public MonitoredItemNode(IACNode node)
        {
            Node = node;
            RemoveFromListAction = new RemoveFromListActionNode();
        }

        public IACNode Node { get; private set; }

        public string Name { get; set; }

        public string Status { get; set; }

        public string Details { get; set; }

        public DateTime? LastUpdate { get; set; }

        public RemoveFromListActionNode RemoveFromListAction { get; private set; }

        internal IACNode ToNode()
        {
            Node.SetAttribute("name", Name);
            Node.SetAttribute("status", Status);
            Node.SetAttribute("details", Details);
            if (LastUpdate.HasValue)
                Node.SetAttribute("lastUpdate", LastUpdate.Value.ToString("o", CultureInfo.InvariantCulture));
            IACNode remove = ACNodeFactory.CreateNode(RemoveFromListNode);
            remove.SetAttribute("id", RemoveFromListAction.Id);
            remove.SetAttribute("needAction", RemoveFromListAction.NeedAction ? "true" : "false");
            Node.AddChild(remove);
            return Node;
        }
    }

    public static class MonitoredItemsHelper
    {
        public static string GetPathStatusNode(string managedObjectGuid)
        {
            return ConfigSettingsConstants.MonitoredItemsStatusPath + ConfigSettingsConstants.CollectorGuid + "/" + managedObjectGuid;
        }

        public static KeyValuePair<string, IACNode> GetMonitoredItemsStatuses(string managedObjectGuid, IEnumerable<MonitoredItemNode> items)
        {
            IACNode root = ACNodeFactory.CreateNode("MonitoredItems");
            foreach (MonitoredItemNode item in items)
                root.AddChild(item.ToNode());
            return new KeyValuePair<string, IACNode>(GetPathStatusNode(managedObjectGuid), root);
        }

        public static void StoreStatusesToConfigurationService(KeyValuePair<string, IACNode> statuses)
        {
            ConfigServerFactory.GetInstance().Store(statuses.Key, statuses.Value);
        }
    }
}

namespace Ellavan.UAVR.ConfigServer.Statuses
{
    public class DataCollectionStatusDto
    {
        public string Status { get; private set; }

        public static DataCollectionStatusDto GetRunningStatus()
        {
            return new DataCollectionStatusDto { Status = "Running" };
        }

        public static DataCollectionStatusDto GetStoppedStatus()
        {
            return new DataCollectionStatusDto { Status = "Stopped" };
        }
    }

    /// <summary>Publishes the data collection status of a managed object and of its monitored items.</summary>
    public static class StatusHelper
    {
        public const string MoStatusWorking = "Working";
        public const string MoStatusError = "Error";
        private const string StatusesPath = "Statuses";

        public static void SetStatus(string managedObjectName, DataCollectionStatusDto status, IDictionary<string, string> itemsStatuses)
        {
            IACNode node = ACNodeFactory.CreateNode("managedObject");
            node.SetAttribute("name", managedObjectName);
            node.SetAttribute("status", status.Status);
            foreach (var item in itemsStatuses)
            {
                IACNode itemNode = ACNodeFactory.CreateNode("item");
                itemNode.SetAttribute("name", item.Key);
                itemNode.SetAttribute("status", item.Value);
                node.AddChild(itemNode);
            }
            ConfigServerFactory.GetInstance().Store(StatusesPath, node);
        }

        /// <summary>The statuses of a managed object's items: working, or the error text.</summary>
        public static IDictionary<string, string> GetStatuses(string managedObjectName)
        {
            var result = new Dictionary<string, string>();
            using (IACNode node = ConfigServerFactory.GetInstance().RetrieveByPathIfExists(StatusesPath + "/managedObject[name='" + managedObjectName + "']"))
            {
                for (uint i = 0; node != null && i < node.ChildCount; i++)
                {
                    IACNode item = node.GetChildByIndex(i);
                    string status = item.GetAttributeString("status", null);
                    result[item.GetAttributeString("name", null)] = status == Ellavan.UAVR.ConfigurationModel.Messages.ItemIsSuc || status == Ellavan.UAVR.ConfigurationModel.Messages.Pending
                        ? MoStatusWorking : MoStatusError;
                }
            }
            return result;
        }
    }
}

namespace Ellavan.UAVR.ConfigServer.Subscriptions
{
    [Flags]
    public enum SubscribeModifyMask_t
    {
        None = 0,
        AttributeChanged = 1,
        SubTreesChanged = 2,
    }

    public interface ISubscribeModification
    {
        IACNode ModifiedData { get; }
        SubscribeModifyMask_t ModifyMask { get; }
    }

    public interface IConfigServerSubscription
    {
        string Path { get; }
    }

    /// <summary>Watches configuration nodes: a callback hears of each child node of the path whose text changed.</summary>
    public class NodeSubscriptionHelper : IDisposable
    {
        private readonly ILogger logger;
        private readonly List<Subscription> subscriptions = new List<Subscription>();
        private readonly Timer timer;

        public NodeSubscriptionHelper(ILogger logger)
        {
            this.logger = logger;
            timer = new Timer(x => Poll(), null, TimeSpan.FromSeconds(5), TimeSpan.FromSeconds(5));
        }

        public void Subscribe(string path, Action<IConfigServerSubscription, bool, IEnumerable<ISubscribeModification>> callback)
        {
            lock (subscriptions)
                subscriptions.Add(new Subscription { Path = path, Callback = callback, Last = Read(path) });
        }

        public void Unsubscribe()
        {
            lock (subscriptions)
                subscriptions.Clear();
        }

        public void Dispose()
        {
            timer.Dispose();
        }

        public void Poll()
        {
            lock (subscriptions)
            {
                foreach (Subscription subscription in subscriptions)
                {
                    try
                    {
                        Dictionary<int, string> now = Read(subscription.Path);
                        var changes = new List<ISubscribeModification>();
                        foreach (var child in now)
                        {
                            string before;
                            if (!subscription.Last.TryGetValue(child.Key, out before) || before != child.Value)
                                changes.Add(new Modification { ModifiedData = ACNodeFactory.Parse(child.Value), ModifyMask = SubscribeModifyMask_t.SubTreesChanged });
                        }
                        subscription.Last = now;
                        if (changes.Count > 0)
                            subscription.Callback(subscription, true, changes);
                    }
                    catch (Exception ex)
                    {
                        logger.Error("Subscription to " + subscription.Path + " failed.", ex);
                    }
                }
            }
        }

        /// <summary>The nodes below the path (its children's children too), by position.</summary>
        private static Dictionary<int, string> Read(string path)
        {
            var result = new Dictionary<int, string>();
            using (IACNode node = ConfigServerFactory.GetInstance().RetrieveByPathIfExists(path))
                Collect(node, result);
            return result;
        }

        private static void Collect(IACNode node, Dictionary<int, string> result)
        {
            for (uint i = 0; node != null && i < node.ChildCount; i++)
            {
                IACNode child = node.GetChildByIndex(i);
                result[result.Count] = child.ToStringPresentation(false);
                Collect(child, result);
            }
        }

        private class Subscription : IConfigServerSubscription
        {
            public string Path { get; set; }
            public Action<IConfigServerSubscription, bool, IEnumerable<ISubscribeModification>> Callback;
            public Dictionary<int, string> Last;
        }

        private class Modification : ISubscribeModification
        {
            public IACNode ModifiedData { get; set; }
            public SubscribeModifyMask_t ModifyMask { get; set; }
        }
    }
}
