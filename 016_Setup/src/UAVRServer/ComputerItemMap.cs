using System.Collections.Generic;
using Ellavan.UAVR.AuditArchive;
using UAVR.Common;

namespace UAVRServer
{
    public class ComputerItemMap
    {
        private readonly ILogger _logger;
        private readonly Dictionary<string, ItemInfo> _dictionary = new Dictionary<string, ItemInfo>();
        private readonly object _lockObj = new object();

        public ComputerItemMap(ILogger logger)
        {
            _logger = logger;
        }

        public void AddOrUpdate(string computerId, ItemInfo itemInfo)
        {
            lock (_lockObj)
            {
                if (string.IsNullOrEmpty(computerId)) return;
                if (_dictionary.ContainsKey(computerId))
                {
                    _dictionary[computerId] = itemInfo;
                    _logger.Info($"_dictionary updated: ({computerId},{itemInfo})");
                    return;
                }

                _dictionary.Add(computerId, itemInfo);
                _logger.Info($"_dictionary added: ({computerId},{itemInfo})");
            }
        }

        public void Remove(string computerId)
        {
            lock (_lockObj)
            {
                if (string.IsNullOrEmpty(computerId)) return;
                if (!_dictionary.ContainsKey(computerId))
                {
                    return;
                }

                _dictionary.Remove(computerId);
                _logger.Info("_dictionary key removed: " + computerId);
            }
        }

        public ItemInfo Get(string computerId)
        {
            lock (_lockObj)
            {
                if (string.IsNullOrEmpty(computerId)) return null;
                if (_dictionary.ContainsKey(computerId))
                {
                    return _dictionary[computerId];
                }

                _logger.Warning("_dictionary key not found: " + computerId);
                return null;
            }
        }
    }
}
