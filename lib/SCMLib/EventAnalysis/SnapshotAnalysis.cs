using System;
using System.Collections.Generic;
using System.IO;
using SCMLib.Impl;
using SCMLib.ServerSessions;
using SCMLib.TaskInfo.Version2;
using SCMLib.EventAnalysis.Streams;

namespace SCMLib.EventAnalysis
{
    /// <summary>
    /// Finds the changes of a server between two sessions by comparing their last system snapshots: objects added or
    /// removed, and properties whose values differ. The changes file goes into the later session's folder.
    /// </summary>
    public sealed class SnapshotAnalysis
    {
        private readonly string server;
        private readonly string tempDir;
        private readonly Configuration configuration;
        private readonly SidTranslator sidTranslator;

        public SnapshotAnalysis(string server, string tempDir, Configuration configuration, EditionType edition, SidTranslator sidTranslator)
        {
            this.server = server;
            this.tempDir = tempDir;
            this.configuration = configuration ?? new Configuration();
            this.sidTranslator = sidTranslator;
        }

        /// <summary>Compares the sessions, writes the changes file and returns its name relative to the server's folder.</summary>
        public string AnalyseData(ServerSession previous, ServerSession current, string serverDir, List<Error> errors)
        {
            List<SCChangeElem> changes = new List<SCChangeElem>();
            try
            {
                SystemSnapshot before = SystemSnapshot.Load(Path.Combine(serverDir, previous.SystemSnapshots[previous.SystemSnapshots.Count - 1]));
                SystemSnapshot after = SystemSnapshot.Load(Path.Combine(serverDir, current.SystemSnapshots[current.SystemSnapshots.Count - 1]));
                Dictionary<string, SCObject> old = Index(before);
                Dictionary<string, SCObject> now = Index(after);
                foreach (KeyValuePair<string, SCObject> pair in now)
                {
                    SCObject was;
                    if (!old.TryGetValue(pair.Key, out was))
                        changes.Add(Change(after.Time, SCChangeElem.Added, pair.Value, null, null, null));
                    else
                        Compare(after.Time, was, pair.Value, changes);
                }
                foreach (KeyValuePair<string, SCObject> pair in old)
                    if (!now.ContainsKey(pair.Key))
                        changes.Add(Change(after.Time, SCChangeElem.Removed, pair.Value, null, null, null));
            }
            catch (Exception ex)
            {
                errors.Add(new Error { Server = server, Time = DateTime.UtcNow, Message = ex.Message });
                Tracer.TraceFormatInfo("Snapshots of {0} cannot be compared: {1}", server, ex);
            }
            string name = Path.Combine(current.Folder, "changes.xml");
            string work = Path.Combine(tempDir, "changes.xml");
            ChangesFileReader.Write(changes, work);
            string target = Path.Combine(serverDir, name);
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(work, target, true);
            return name;
        }

        private Dictionary<string, SCObject> Index(SystemSnapshot snapshot)
        {
            Dictionary<string, SCObject> index = new Dictionary<string, SCObject>(StringComparer.OrdinalIgnoreCase);
            foreach (SCObject obj in snapshot.Objects)
                if (!configuration.IgnoredClasses.Contains(obj.Class))
                    index[obj.Class + "\\" + obj.Name] = obj;
            return index;
        }

        private void Compare(DateTime time, SCObject was, SCObject now, List<SCChangeElem> changes)
        {
            List<string> names = new List<string>();
            foreach (SCProperty p in was.Properties) if (!names.Contains(p.Name)) names.Add(p.Name);
            foreach (SCProperty p in now.Properties) if (!names.Contains(p.Name)) names.Add(p.Name);
            foreach (string name in names)
            {
                string oldValue = Values(was, name), newValue = Values(now, name);
                if (oldValue != newValue)
                    changes.Add(Change(time, SCChangeElem.Modified, now, name, oldValue, newValue));
            }
        }

        private string Values(SCObject obj, string property)
        {
            List<string> values = new List<string>();
            foreach (SCProperty p in obj.Properties)
                if (p.Name == property)
                    values.Add(sidTranslator == null ? p.Value : sidTranslator.Translate(p.Value));
            return string.Join("; ", values.ToArray());
        }

        private SCChangeElem Change(DateTime time, string action, SCObject obj, string property, string oldValue, string newValue)
        {
            return new SCChangeElem { Server = server, Time = time, Action = action, ObjectClass = obj.Class, ObjectName = obj.Name, Property = property, OldValue = oldValue, NewValue = newValue };
        }
    }
}
