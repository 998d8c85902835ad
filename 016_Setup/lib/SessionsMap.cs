// The sessions map of generation B (UAVRServer.SessionsMap, missing from the tree): which configuration item (computer
// source) each downloaded session came from, kept in an XML file so the activity upload can name the item.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ellavan.UAVR.AuditArchive;
using Ellavan.UAVR.Common.EventLog;
using Ellavan.UAVR.ServerLib;
using UAVR.Common;
using UAVR.Common.Helpers;

namespace UAVRServer
{
    public class SessionsMap : ISessionsMap
    {
        private readonly string path;
        private readonly ILockPolicy lockPolicy;
        private readonly ILogger logger;
        private readonly ILogWriter logWriter;
        private readonly object resource = new object();

        public SessionsMap(string path, ILockPolicy lockPolicy, ILogger logger, ILogWriter logWriter)
        {
            this.path = path;
            this.lockPolicy = lockPolicy;
            this.logger = logger;
            this.logWriter = logWriter;
        }

        public void AddSession(Guid sessionId, ItemInfo itemInfo)
        {
            Change(map => map[sessionId] = itemInfo);
        }

        public ItemInfo GetItemInfo(Guid sessionId)
        {
            ItemInfo result = null;
            Change(map => map.TryGetValue(sessionId, out result), false);
            return result;
        }

        public void RemoveSession(Guid sessionId)
        {
            Change(map => map.Remove(sessionId));
        }

        private void Change(Action<Dictionary<Guid, ItemInfo>> change, bool save = true)
        {
            lockPolicy.Lock(resource);
            try
            {
                var map = File.Exists(path)
                    ? SerializationHelper.XmlFile2Obj<List<Entry>>(path).ToDictionary(x => x.SessionId, x => x.Item)
                    : new Dictionary<Guid, ItemInfo>();
                change(map);
                if (!save)
                    return;
                using (var saver = new SafeSaver(path))
                {
                    SerializationHelper.Obj2XmlFile(map.Select(x => new Entry { SessionId = x.Key, Item = x.Value }).ToList(), saver.TmpFileName);
                    saver.Commit();
                }
            }
            catch (Exception ex)
            {
                logger.Error("The sessions map " + path + " failed.", ex);
                logWriter.AppendRecord(EventsHelper.GetCommonWarningWithoutMoEvent(ex.Message));
            }
            finally
            {
                lockPolicy.Unlock(resource);
            }
        }

        public class Entry
        {
            public Guid SessionId { get; set; }

            public ItemInfo Item { get; set; }
        }
    }
}
