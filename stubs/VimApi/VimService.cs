// VimApi: stands in for the VMware vSphere Web Services SDK client (the VimService SOAP proxy and the vim25 types)
// that the VMware change reporter (006_CRVM) uses to read a vCenter/ESX server. No vCenter is here: the server is a
// plain stand-in whose inventory (managed objects and their properties) and events are read from an XML file, named
// by the environment variable VIMAPI_INVENTORY (default: vcenter.xml in the application's directory); its format is
// shown by sample-vcenter.xml. The property collector evaluates the filter specs it is given and the event history
// collectors filter the events by time and page through them, as vCenter does.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Linq;

namespace VimApi
{
    public class VimService
    {
        private readonly XElement inventory;
        private readonly Dictionary<string, XElement> objects = new Dictionary<string, XElement>();
        private readonly List<Event> events = new List<Event>();
        private readonly Dictionary<string, EventCollector> collectors = new Dictionary<string, EventCollector>();
        private bool loggedIn;

        public int Timeout { get; set; }

        internal VimService(string inventoryFile)
        {
            inventory = XElement.Load(inventoryFile);
            foreach (XElement o in inventory.Elements("object"))
                objects[(string)o.Attribute("id")] = o;
            foreach (XElement e in inventory.Elements("events").Elements())
                events.Add((Event)ReadValue(e, typeof(Event)));
            events.Sort((a, b) => a.key.CompareTo(b.key));
        }

        internal static string InventoryFile
        {
            get
            {
                string file = Environment.GetEnvironmentVariable("VIMAPI_INVENTORY");
                return string.IsNullOrEmpty(file) ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "vcenter.xml") : file;
            }
        }

        internal ServiceContent Login(string userName, string password)
        {
            string user = (string)inventory.Attribute("user");
            if (user != null && (user != userName || (string)inventory.Attribute("password") != password))
                throw Fault("InvalidLogin", "Cannot complete login due to an incorrect user name or password.");
            loggedIn = true;
            XElement root = inventory.Elements("object").First(o => (string)o.Attribute("type") == "Folder" && o.Element("parent") == null);
            XElement authorizationManager = inventory.Elements("object").FirstOrDefault(o => (string)o.Attribute("type") == "AuthorizationManager");
            return new ServiceContent
            {
                rootFolder = Reference(root),
                authorizationManager = authorizationManager == null ? null : Reference(authorizationManager),
                propertyCollector = new ManagedObjectReference { type = "PropertyCollector", Value = "propertyCollector" },
                eventManager = new ManagedObjectReference { type = "EventManager", Value = "EventManager" }
            };
        }

        internal void Logout()
        {
            loggedIn = false;
        }

        public ObjectContent[] RetrieveProperties(ManagedObjectReference _this, PropertyFilterSpec[] specSet)
        {
            CheckSession();
            List<ObjectContent> result = new List<ObjectContent>();
            foreach (PropertyFilterSpec filter in specSet)
                foreach (ObjectSpec objectSpec in filter.objectSet)
                {
                    XElement o;
                    if (!objects.TryGetValue(objectSpec.obj.Value, out o))
                        throw Fault("ManagedObjectNotFound", "The object " + objectSpec.obj.Value + " has already been deleted or has not been completely created.");
                    if (objectSpec.skip)
                        continue;
                    List<DynamicProperty> props = new List<DynamicProperty>();
                    foreach (PropertySpec spec in filter.propSet.Where(p => p.type == (string)o.Attribute("type")))
                    {
                        if (spec.allSpecified && spec.all)
                            props.AddRange(o.Elements().Select(e => new DynamicProperty { name = e.Name.LocalName, val = ReadValue(e, null) }));
                        else
                            foreach (string path in spec.pathSet ?? new string[0])
                            {
                                object val = PropertyAt(o, path);
                                if (val != null)
                                    props.Add(new DynamicProperty { name = path, val = val });
                            }
                    }
                    result.Add(new ObjectContent { obj = Reference(o), propSet = props.ToArray() });
                }
            return result.ToArray();
        }

        public ManagedObjectReference CreateCollectorForEvents(ManagedObjectReference _this, EventFilterSpec filter)
        {
            CheckSession();
            EventCollector collector = new EventCollector();
            collector.Events = events.Where(e => filter.time == null || !filter.time.beginTimeSpecified || e.createdTime >= filter.time.beginTime).ToList();
            ManagedObjectReference mor = new ManagedObjectReference { type = "EventHistoryCollector", Value = "session[" + Guid.NewGuid() + "]" };
            collectors[mor.Value] = collector;
            return mor;
        }

        public void RewindCollector(ManagedObjectReference _this)
        {
            Collector(_this).Position = 0;
        }

        public Event[] ReadNextEvents(ManagedObjectReference _this, int maxCount)
        {
            EventCollector collector = Collector(_this);
            Event[] page = collector.Events.Skip(collector.Position).Take(maxCount).ToArray();
            collector.Position += page.Length;
            return page;
        }

        public void DestroyCollector(ManagedObjectReference _this)
        {
            Collector(_this);
            collectors.Remove(_this.Value);
        }

        private EventCollector Collector(ManagedObjectReference mor)
        {
            CheckSession();
            EventCollector collector;
            if (!collectors.TryGetValue(mor.Value, out collector))
                throw Fault("ManagedObjectNotFound", "The object " + mor.Value + " has already been deleted or has not been completely created.");
            return collector;
        }

        private void CheckSession()
        {
            if (!loggedIn)
                throw Fault("NotAuthenticated", "The session is not authenticated.");
        }

        private static SoapException Fault(string fault, string message)
        {
            return new SoapException(message, new XmlQualifiedName(fault, "urn:vim25"));
        }

        private static ManagedObjectReference Reference(XElement o)
        {
            return new ManagedObjectReference { type = (string)o.Attribute("type"), Value = (string)o.Attribute("id") };
        }

        // A property path: a property of the managed object, then properties of the data objects below it ("config.name").
        private static object PropertyAt(XElement o, string path)
        {
            string[] names = path.Split('.');
            XElement e = o.Element(names[0]);
            object val = e == null ? null : ReadValue(e, null);
            for (int i = 1; i < names.Length && val != null; i++)
            {
                PropertyInfo p = val.GetType().GetProperty(names[i]);
                val = p == null ? null : p.GetValue(val, null);
            }
            return val;
        }

        // A value of the file: text; a reference (type="<managed object type>", the id as text); a data object
        // (type="<VimApi class>", one child element per property); or an array (child elements, one per item).
        private static object ReadValue(XElement e, Type declared)
        {
            string typeName = (string)e.Attribute("type");
            if (typeName != null)
            {
                Type type = typeof(VimService).Assembly.GetType("VimApi." + typeName);
                if (type == null)
                    return new ManagedObjectReference { type = typeName, Value = e.Value.Trim() };
                object o = Activator.CreateInstance(type);
                foreach (XElement field in e.Elements())
                {
                    PropertyInfo p = type.GetProperty(field.Name.LocalName);
                    if (p == null)
                        throw new InvalidDataException(typeName + " has no property " + field.Name.LocalName);
                    p.SetValue(o, ReadValue(field, p.PropertyType), null);
                }
                return o;
            }
            if (e.HasElements || (declared != null && declared.IsArray))
            {
                List<object> items = e.Elements().Select(i => ReadValue(i, declared == null ? null : declared.GetElementType())).ToList();
                Type itemType = declared != null ? declared.GetElementType()
                    : items.Select(i => i.GetType()).Distinct().Count() == 1 ? items[0].GetType() : typeof(object);
                Array array = Array.CreateInstance(itemType, items.Count);
                for (int i = 0; i < items.Count; i++)
                    array.SetValue(items[i], i);
                return array;
            }
            if (declared == null || declared == typeof(object) || declared == typeof(string))
                return e.Value;
            if (declared == typeof(DateTime))
                return XmlConvert.ToDateTime(e.Value, XmlDateTimeSerializationMode.Utc);
            return Convert.ChangeType(e.Value, declared, CultureInfo.InvariantCulture);
        }

        private sealed class EventCollector
        {
            internal List<Event> Events;
            internal int Position;
        }
    }
}
