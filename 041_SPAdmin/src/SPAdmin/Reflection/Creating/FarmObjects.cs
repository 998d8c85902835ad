using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Xml;
using SPAdmin.Reflection.Comparison.Methods;

namespace SPAdmin.Reflection.Creating
{
    /// <summary>An object of the farm snapshot: a property of its parent (name), its type, its simple properties and its objects.</summary>
    [Serializable]
    internal class FarmStrongObject
    {
        private readonly FarmStrongObject parent;
        private readonly string name;
        private readonly string typeName;
        private readonly List<FarmSimpleObject> properties = new List<FarmSimpleObject>();
        private readonly List<FarmStrongObject> objects = new List<FarmStrongObject>();

        public FarmStrongObject(FarmStrongObject parent, string name, Type type)
        {
            this.parent = parent;
            this.name = name;
            typeName = type.Name;
        }

        /// <summary>The property (or, for an item of a collection, the key) the object stands under.</summary>
        public string ReflectedTypeName { get { return name; } }

        /// <summary>The type of the object.</summary>
        public string InstancePropertyValue { get { return typeName; } }

        public IEnumerable<FarmStrongObject> ReflectedTypes { get { return objects; } }

        public IEnumerable<FarmSimpleObject> ReflectedProperties { get { return properties; } }

        public FarmSimpleObject GetReflectedProperty(string propertyName)
        {
            return properties.Find(p => p.ReflectedPropertyName == propertyName);
        }

        /// <summary>Adds a simple property.</summary>
        public void AddProperty(FarmSimpleObject property)
        {
            properties.Add(property);
        }

        /// <summary>Adds an object.</summary>
        public void AddObject(FarmStrongObject child)
        {
            objects.Add(child);
        }

        /// <summary>The key the report filter names the object by: its type.</summary>
        public string GetTypeName()
        {
            return typeName;
        }

        public override string ToString()
        {
            return parent == null ? name : parent + "\\" + name;
        }
    }

    /// <summary>A simple property of a farm object (or a simple item of a collection), as text.</summary>
    [Serializable]
    internal sealed class FarmSimpleObject
    {
        private readonly FarmStrongObject parent;
        private readonly string key;
        private readonly string value;

        public FarmSimpleObject(FarmStrongObject parent, string key, string value)
        {
            this.parent = parent;
            this.key = key;
            this.value = value;
        }

        public string ReflectedPropertyName { get { return key; } }

        public string InstancePropertyValue { get { return value; } }

        public string GetNameSafe()
        {
            return value ?? string.Empty;
        }

        /// <summary>The item as a collection holds it.</summary>
        public string GetItemValue()
        {
            return GetNameSafe();
        }
    }

    /// <summary>A collection of the farm: its items by key and its simple items.</summary>
    [Serializable]
    internal sealed class FarmEnumerationObject : FarmStrongObject
    {
        private readonly Dictionary<string, FarmStrongObject> items = new Dictionary<string, FarmStrongObject>();
        private readonly List<FarmSimpleObject> simpleItems = new List<FarmSimpleObject>();

        public FarmEnumerationObject(FarmStrongObject parent, string name, Type type)
            : base(parent, name, type)
        {
        }

        public IDictionary<string, FarmStrongObject> GetItems()
        {
            return items;
        }

        public ICollection<FarmSimpleObject> GetSimpleItems()
        {
            return simpleItems;
        }
    }

    /// <summary>The snapshot of a farm: the farm object, named by the service it was read from.</summary>
    [Serializable]
    internal sealed class FarmRootObject : FarmStrongObject
    {
        private readonly string service;

        public FarmRootObject(string service)
            : base(null, "Farm", typeof(Microsoft.SharePoint.Administration.SPFarm))
        {
            this.service = service;
        }

        public string GetInspectId()
        {
            return service;
        }
    }

    /// <summary>The root of a snapshot's compare tree; it counts the compared properties on the progress.</summary>
    internal sealed class FarmScanner : ConfigNode
    {
        private readonly ProgressReporter reporter;

        public FarmScanner(FarmRootObject root, XmlElement filter, ProgressReporter reporter)
            : base(root, filter, null)
        {
            this.reporter = reporter;
            ResolvePaths();
        }

        public override FarmScanner GetStatistics()
        {
            return this;
        }

        public void Advance(int compared)
        {
            if (reporter != null)
                reporter.Advance(compared);
        }
    }

    /// <summary>Names of the farm schema.</summary>
    internal static class Utility
    {
        public const string sharepointPrefix = "local";
        public const string COMMITTED_OBJECT_TYPE = "ObjectType";
        public const string CommittedItemName = "Title";
        public const string nodeItem = "Item";
    }

    /// <summary>Texts of enumeration values: the names of the flags that are set.</summary>
    internal static class EnumLabelCache
    {
        private static readonly Dictionary<object, string> labels = new Dictionary<object, string>();

        public static string DescribeEnum(object value)
        {
            string label;
            lock (labels)
            {
                if (!labels.TryGetValue(value, out label))
                {
                    label = value.ToString();
                    labels.Add(value, label);
                }
            }
            return label;
        }
    }

    internal static class StringResourceManager
    {
        public const string MinuteScheduleFormat = "every {2} minutes between second {0} and {1}";
        public const string DailyScheduleFormat = "daily between {0} and {1}";
    }

    /// <summary>The configuration database connection string of a farm's server.</summary>
    internal static class NameSource
    {
        public static string GetConfigConnectionString(string server)
        {
            return string.Format("Data Source={0};Initial Catalog=SharePoint_Config;Integrated Security=True", server);
        }
    }
}

/// <summary>The properties the snapshot does not read: those that fail or cost much on a live farm.</summary>
internal static class ReflectStoreOptions
{
    private static readonly string[] blocked = { "Parent", "Farm", "UpgradeContext", "CheckinComment" };

    public static bool IsBlockedProperty(PropertyInfo property)
    {
        return Array.IndexOf(blocked, property.Name) >= 0;
    }
}
