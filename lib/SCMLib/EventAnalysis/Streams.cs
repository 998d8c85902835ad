using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using SCMLib.ServerSessions;

namespace SCMLib.EventAnalysis.Streams
{
    /// <summary>One change of a server's configuration: an object added, removed, or a property of it modified.</summary>
    public class SCChangeElem
    {
        public const string Added = "Added";
        public const string Removed = "Removed";
        public const string Modified = "Modified";

        public string Server;
        public DateTime Time;
        public string User;
        public string Action;
        public string ObjectClass;
        public string ObjectName;
        public string Property;
        public string OldValue;
        public string NewValue;

        public SCChangeElem Clone()
        {
            return (SCChangeElem)MemberwiseClone();
        }

        internal bool SameObject(SCChangeElem other)
        {
            return string.Equals(ObjectClass, other.ObjectClass, StringComparison.OrdinalIgnoreCase)
                && string.Equals(ObjectName, other.ObjectName, StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>Reads items one by one (null at the end); Reset starts again from the first.</summary>
    public interface IReader<T> where T : class
    {
        T Read();
        void Reset();
    }

    /// <summary>A stage of a filter chain: hands on the next item (null at the end).</summary>
    public interface IConveyer<T> where T : class
    {
        T Next();
        void Reset();
    }

    /// <summary>A filter takes each item and gives back what goes on (none, the item, or several); Flush gives what it held back.</summary>
    public abstract class Filter<T> where T : class
    {
        public abstract IEnumerable<T> Process(T item);

        public virtual IEnumerable<T> Flush()
        {
            yield break;
        }

        public virtual void Reset()
        {
        }
    }

    public sealed class ReaderToConveyer<T> : IConveyer<T> where T : class
    {
        private readonly IReader<T> reader;

        public ReaderToConveyer(IReader<T> reader)
        {
            this.reader = reader;
        }

        public T Next()
        {
            return reader.Read();
        }

        public void Reset()
        {
            reader.Reset();
        }
    }

    public sealed class ConveyerToReader<T> : IReader<T> where T : class
    {
        private readonly IConveyer<T> conveyer;

        public ConveyerToReader(IConveyer<T> conveyer)
        {
            this.conveyer = conveyer;
        }

        public T Read()
        {
            return conveyer.Next();
        }

        public void Reset()
        {
            conveyer.Reset();
        }
    }

    /// <summary>Reads the changes of a session's changes files (names relative to the folder given).</summary>
    public sealed class ChangesFileReader : IReader<SCChangeElem>
    {
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(List<SCChangeElem>));
        private readonly List<ChangesFile> files;
        private readonly string folder;
        private List<SCChangeElem> changes;
        private int position;

        public ChangesFileReader(List<ChangesFile> files, string folder)
        {
            this.files = files;
            this.folder = folder;
        }

        public SCChangeElem Read()
        {
            if (changes == null)
            {
                changes = new List<SCChangeElem>();
                foreach (ChangesFile file in files)
                    using (StreamReader reader = new StreamReader(Path.Combine(folder, file.FileName)))
                        changes.AddRange((List<SCChangeElem>)serializer.Deserialize(reader));
            }
            return position < changes.Count ? changes[position++].Clone() : null;
        }

        public void Reset()
        {
            position = 0;
        }

        public static void Write(List<SCChangeElem> changes, string file)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            using (StreamWriter writer = new StreamWriter(file))
                serializer.Serialize(writer, changes);
        }
    }

    /// <summary>Counts the changes a reader gives, then sets the reader back to its start.</summary>
    public sealed class ScObjCounter
    {
        private readonly IReader<SCChangeElem> reader;

        public int Count { get; private set; }

        public ScObjCounter(IReader<SCChangeElem> reader)
        {
            this.reader = reader;
        }

        public void RefreshCount()
        {
            int count = 0;
            while (reader.Read() != null)
                count++;
            reader.Reset();
            Count = count;
        }
    }
}
