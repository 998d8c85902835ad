/*
 * Stores a list of T as an XML file at a fixed path, with Load and Save serialized by one lock per
 * provider instance. Both methods log failures instead of throwing, so callers never see I/O or
 * serialization exceptions.
 */
using System;
using System.Collections.Generic;
using System.IO;

using UAVR.Common;
using UAVR.Common.Helpers;

using UavrServer.ManagedObjectManagement.ComputerManagement.ComputerRegistry;
namespace UAVRServer.Persistence
{
    class DefaultPersistanceProvider<T> : IPersistenceProvider<T>
    {
        private readonly ILogger m_logger;
        private readonly string m_path;
        private readonly object m_lock = new object();
        public DefaultPersistanceProvider(ILogger logger, string path)
        {
            m_path = path;
            m_logger = logger;
        }
        public List<T> Load()
        {
            // Load returns this list even when the file is absent or reading fails, so the result
            // is empty in those cases rather than null.
            var ret = new List<T>();
            lock (m_lock)
            {
                try
                {
                    if (File.Exists(m_path))
                    {
                        var loaded = SerializationHelper.XmlFile2Obj<List<T>>(m_path);
                        ret.AddRange(loaded);
                        m_logger.Debug("{0} stored instances loaded", loaded.Count);
                    }
                    else m_logger.Warning("File {0} does not found!", m_path);
                }
                catch (Exception e)
                {
                    m_logger.Error("Failed to load from path {0} by reason {1}", e);
                }
            }
            return ret;
        }

        public void Save(List<T> data)
        {
            lock (m_lock)
            {
                try
                {
                    // Data is written to the saver's temporary file first and committed only after
                    // serialization succeeds. If serialization throws, Commit is skipped and the
                    // saver is still disposed.
                    using (var saver = new SafeSaver(m_path))
                    {
                        var fileName = saver.TmpFileName;
                        SerializationHelper.Obj2XmlFile(data, fileName);
                        saver.Commit();
                        m_logger.Debug("Data stored successfully#");
                    }
                }
                catch (Exception e)
                {
                    m_logger.Error("Failed to save: ", e);
                }
            }
        }
    }
}   
