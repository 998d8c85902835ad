/*
 * Connects to a SharePoint farm, either the local one or one opened through a configured
 * connection string, and walks its object graph by reflection in two directions. BuildFarmTree
 * reads live property values into a FarmRootObject tree, keeping only properties the XML template
 * names, so the template limits how far the walk goes. WriteFarm does the reverse: it appends
 * elements to the template describing each reachable type and its properties, so a template can be
 * generated from a real farm. Both walks split an object's public properties into leaf values
 * (IsSimpleType) and nested objects, which are recursed into. The constructor must succeed before
 * either walk.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using SPAdmin.Reflection.Creating;

internal sealed partial class FarmXmlExporter
{
    /// <summary>
    /// Candidate names of a property that identifies an item, in priority order. ApplyObject reads
    /// index 2 ("Title") and then index 1 ("Name") to identify objects, and the first name that
    /// matches becomes the Title attribute of a "Properties" node.
    /// </summary>
    private static readonly string[] titlePropertyNames;

    private string spService;
    private SPFarm spFarm;
    private Guid farmId;
    private System.Xml.XmlNode XmlTemplate;
    /// <summary>
    /// Titles already written by ApplyObject, used as a set (values are null). It is never cleared,
    /// so a second WriteFarm on the same instance skips every titled object it has already seen.
    /// </summary>
    private Hashtable passedItems;

    public FarmXmlExporter(string serviceName, System.Xml.XmlNode templateRoot)
    {
        spService = serviceName;

        // A local name uses SPFarm.Local; any other name is resolved to a configuration connection
        // string before the farm is opened.
        if (IsLocalFarm(serviceName))
            spFarm = SPFarm.Local;
        else
        {
            string connectionString = NameSource.GetConfigConnectionString(spService);
            spFarm = SPFarm.Open(connectionString);
        }


        // Throws instead of keeping a null farm, so the rest of the class can rely on spFarm being
        // set.
        if (spFarm == null)
        {
            throw new Exception("Cannot connect to the specified SharePoint service: "
                + serviceName);
        }

        farmId = spFarm.Id;

        XmlTemplate = templateRoot;
        passedItems = new Hashtable();
    }

    static FarmXmlExporter()
    {
        titlePropertyNames = new string[] 
		{ 
			"FeatureId", 
			"Name", 
			"Title", 
			"JobName",
			"DisplayName",
			"TypeName",
			"RequestUrl",
			"EventType",
			"UserName", 
			"Username", 
			"Email", 
			"LoginName",
		};
    }

    /// <summary>
    /// The comparison is case-insensitive. The literal "null", the prefix constant, or this
    /// machine's name (for example "SRV01" on a machine named srv01) all select the local farm.
    /// </summary>
    internal static bool IsLocalFarm(string serviceName)
    {
        string objectPart = serviceName.ToLowerInvariant();

        switch (objectPart)
        {
            case "null":
            case Utility.sharepointPrefix:
                return true;
            default:
                if (objectPart == Environment.MachineName.ToLowerInvariant())
                    return true;
                return false;
        }
    }

    public FarmRootObject BuildFarmTree()
    {
        // Flushing is turned off during the walk and then set to true afterwards, whatever its
        // value was before.
        System.Diagnostics.Trace.AutoFlush = false;
        FarmRootObject fso = new FarmRootObject(spService);

        // Uses the first child element of the template named FarmStrongObject as the farm root.
        // ParseObject follows only properties described beneath it.
        if (spFarm != null)
            ParseObject(spFarm, XmlTemplate["FarmStrongObject"], fso);

        System.Diagnostics.Trace.AutoFlush = true;

        return fso;
    }

    public void WriteFarm()
    {
        // Appends the generated description under the template root, so the node passed to the
        // constructor is changed in place.
        ApplyObject(spFarm, "FarmStrongObject", XmlTemplate);
    }

    public Guid GetFarmId()
    {
        return farmId;
    }

    /// <summary>
    /// Leaf types are recorded as a single value and are not recursed into. Besides primitives,
    /// strings, enums and value-like types, SPFolder, SPList and their collections are listed here,
    /// so neither walk descends into them.
    /// </summary>
    private bool IsSimpleType(object val)
    {
        Type t = val.GetType();

        if (!t.IsPrimitive && t != typeof(string) && !t.IsEnum &&
            !(val is TimeSpan) && !(val is SPMinuteSchedule) && !(val is SPDailySchedule) &&
            !(val is System.IO.DirectoryInfo) && !(val is DateTime) &&
            !(val is System.Globalization.CultureInfo) && !(val is Guid) &&
            !(val is SPFolder) && !(val is SPFolderCollection) && !(val is SPList) && !(val is SPListCollection))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Tries the runtime type's name first, then each base type in turn up to System.Object. For
    /// example, for C deriving from B, it queries C, then B, then Object. On return, type holds the
    /// type whose name matched, or Object if none did.
    /// </summary>
    private System.Xml.XmlNode MySelectSingleNode(System.Xml.XmlNode doc, string nodeName, ref Type type)
    {
        System.Xml.XmlNode retVal = FindSingleNode(doc, nodeName, type.Name);

        if (retVal == null && type != typeof(object))
        {
            type = type.BaseType;
            return MySelectSingleNode(doc, nodeName, ref type);
        }
        else
            return retVal;
    }

    private System.Xml.XmlNode FindSingleNode(System.Xml.XmlNode xmlDoc, string nodeName, string objectType)
    {
        try
        {
            // "[]" is stripped from the name. A name or type that makes invalid XPath returns null
            // instead of throwing, and callers treat that as "not in the template".
            string pathStr = nodeName.Replace("[]", string.Empty)
                + @"[@ObjectType=""" + objectType + @"""]";
            return xmlDoc.SelectSingleNode(pathStr);
        }
        catch (System.Xml.XPath.XPathException)
        {
            return null;
        }
    }

    private System.Xml.XmlNode GetItemByTitle(System.Xml.XmlNode xmlDoc, string strTitle)
    {
        try
        {
            // Leaf entries in the template are Item children whose Title equals the property name.
            // A missing or unparsable entry returns null.
            string xpath = @"Item[@Title=""" + strTitle + @"""]";
            return xmlDoc.SelectSingleNode(xpath);
        }
        catch (System.Xml.XPath.XPathException)
        {
        }

        return null;
    }

    private System.Xml.XmlNode CreateNode(System.Xml.XmlNode node, string nodeName, string objectType)
    {
        System.Xml.XmlDocument doc;

        if (node.NodeType == System.Xml.XmlNodeType.Document)
            doc = node as System.Xml.XmlDocument;
        else
            doc = node.OwnerDocument;

        // If a child with this name and type already exists, the method returns null and callers
        // skip writing it again.
        System.Xml.XmlNode result = node.SelectSingleNode(nodeName +
            "[@ObjectType=\"" + objectType + "\"]");

        if (result == null)
        {
            // The node itself also counts as a match when it already has this name and type, so a
            // description is never nested under an identical one.
            if (node.Name != nodeName ||
                node.Attributes[Utility.COMMITTED_OBJECT_TYPE].InnerText != objectType)
            {
                // The new element is returned unattached, and the caller must append it.
                result = doc.CreateElement(nodeName);
                SetAttribute(ref result, Utility.COMMITTED_OBJECT_TYPE, objectType);

                return result;
            }
        }

        return null;
    }

    /// <summary>
    /// The attribute is created through the node's owner document, so node must be an element that
    /// belongs to a document. The ref parameter is never reassigned.
    /// </summary>
    private void SetAttribute(ref System.Xml.XmlNode node, string name, string value)
    {
        System.Xml.XmlDocument doc = node.OwnerDocument;
        System.Xml.XmlAttribute attribute = doc.CreateAttribute(name);
        attribute.Value = value;
        node.Attributes.Append(attribute);
    }

    /// <summary>
    /// Renders strings, enums (through EnumLabelCache), the two schedule types, TimeSpan and
    /// primitives as text. Any other type returns null, which marks the value as something other
    /// than a renderable leaf.
    /// </summary>
    public string FormatValue(object val)
    {
        Type t = val.GetType();

        if (t == typeof(string))
            return val as string;
        else if (t.IsEnum)
            return EnumLabelCache.DescribeEnum(val);
        else if (val is SPMinuteSchedule)
            return MinuteScheduleToString(val as SPMinuteSchedule);
        else if (val is SPDailySchedule)
            return DailyScheduleToString(val as SPDailySchedule);
        else if (val is TimeSpan)
            return TimeSpanToString((TimeSpan)val);
        else if (t.IsPrimitive)
            return val.ToString();
        else
            return null;
    }

    private string TimeSpanToString(TimeSpan span)
    {
        string formatString = "{0}:{1}:{2}:{3}";

        return string.Format(
            formatString,
            span.Days,
            span.Minutes,
            span.Seconds,
            span.Milliseconds);
    }

    private string MinuteScheduleToString(SPMinuteSchedule schedule)
    {
        // The format comes from resources and receives begin second, end second and interval as
        // arguments {0} to {2}.
        string formatString = StringResourceManager.MinuteScheduleFormat;

        return string.Format(
            formatString,
            schedule.BeginSecond,
            schedule.EndSecond,
            schedule.Interval);
    }

    private string DailyScheduleToString(SPDailySchedule schedule)
    {
        // Begin and end are passed as times of day, built from hour, minute and second.
        string formatString = StringResourceManager.DailyScheduleFormat;

        return string.Format(formatString,
            new TimeSpan(schedule.BeginHour, schedule.BeginMinute, schedule.BeginSecond),
            new TimeSpan(schedule.EndHour, schedule.EndMinute, schedule.EndSecond));
    }

    private bool ParseObject(object o, System.Xml.XmlNode xmlRoot, FarmStrongObject fsm)
    {
        if (o == null)
            return false;

        Type type = o.GetType();

        System.Reflection.PropertyInfo[] properties =
            type.GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);

        // Sorted dictionaries keep both groups in property-name order, so children are added in
        // that order rather than in reflection order.
        SortedDictionary<string, object> otherStuff = new SortedDictionary<string, object>();
        SortedDictionary<string, object> simpleTypes = new SortedDictionary<string, object>();

        foreach (System.Reflection.PropertyInfo pi in properties)
        {
            object tmpObj = PropertyReader.GetPropertyValue(o, pi);

            // Null values are dropped and never appear in the tree.
            if (tmpObj != null)
            {
                if (IsSimpleType(tmpObj))
                    simpleTypes.Add(pi.Name, tmpObj);
                else
                {
                    string val = FormatValue(tmpObj);

                    if (val == null)
                        otherStuff.Add(pi.Name, tmpObj);
                    else
                        simpleTypes.Add(pi.Name, val);
                }
            }
        }

        foreach (KeyValuePair<string, object> prop in simpleTypes)
        {
            // A leaf is kept only if the template has an Item titled with the property name. All
            // other leaves are silently dropped.
            System.Xml.XmlNode node = GetItemByTitle(xmlRoot, prop.Key);

            if (node == null)
                continue;

            string str = prop.Value.ToString();
            // Enums are stored raw and get their described label here instead of the ToString
            // member name.
            if (prop.Value.GetType().IsEnum)
                str = EnumLabelCache.DescribeEnum(prop.Value);

            fsm.AddProperty(new FarmSimpleObject(fsm, prop.Key, str));
        }

        foreach (KeyValuePair<string, object> prop in otherStuff)
        {
            Type castType = prop.Value.GetType();

            // castType may become a base type here, so the child records the type the template
            // matched rather than the runtime type.
            System.Xml.XmlNode node = MySelectSingleNode(xmlRoot, prop.Key, ref castType);

            if (node == null)
                continue;


            // For an enumerable, both its elements (ParseEnumeration) and its own properties are
            // parsed against the same template node.
            if (prop.Value is System.Collections.IEnumerable)
            {
                FarmEnumerationObject fem = new FarmEnumerationObject(fsm, prop.Key, castType);
                fsm.AddObject(fem);
                ParseEnumeration(prop.Value as System.Collections.IEnumerable, node, fem);
                ParseObject(prop.Value, node, fem);
            }
            else
            {
                FarmStrongObject fem = new FarmStrongObject(fsm, prop.Key, castType);
                fsm.AddObject(fem);
                ParseObject(prop.Value, node, fem);
            }
        }

        return true;
    }


    /// <summary>
    /// Describes types rather than individual objects. Each reachable object becomes a node named
    /// after its property, with ObjectType set to the runtime type name, an Item child for each
    /// non-null leaf property, and a recursive call for each remaining property.
    /// </summary>
    private void ApplyObject(object obj, string nodeName, System.Xml.XmlNode xmlRoot)
    {
        if (obj == null)
            return;

        var type = obj.GetType();

        string titleProp = string.Empty;

        // An object is identified by Title, falling back to Name. Once a title has been written
        // anywhere in the walk, any later object with that title is skipped entirely; for example,
        // of two unrelated objects both titled X, only the first is described. This also stops
        // cycles through titled objects. Objects with neither property are not tracked.
        object titleValue = PropertyReader.GetNamedPropertyValue(obj, titlePropertyNames[2]);
        if (titleValue == null)
        {
            titleValue = PropertyReader.GetNamedPropertyValue(obj, titlePropertyNames[1]);
        }
        titleProp = titleValue == null ? string.Empty : titleValue.ToString();

        if (titleProp.Length != 0)
        {
            if (passedItems.ContainsKey(titleProp))
                return; // after all if we pass one item, how come it goes again?
            else
                passedItems.Add(titleProp, null);
        }

        if (obj is System.Collections.IEnumerable)
        {
            // Any exception in this branch is swallowed, leaving whatever was already appended.
            try
            {
                System.Xml.XmlNode enumNode = CreateNode(xmlRoot, nodeName, type.Name);

                if (enumNode != null)
                {
                    xmlRoot.AppendChild(enumNode);

                    System.Reflection.PropertyInfo[] properties =
                        type.GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);

                    SortedDictionary<string, object> nonSimpleProperties = new SortedDictionary<string, object>();

                    foreach (System.Reflection.PropertyInfo pi in properties)
                    {
                        object property = PropertyReader.GetPropertyValue(obj, pi);

                        if (property != null)
                        {
                            if (IsSimpleType(property))
                            {
                                // Leaf properties are recorded by name only; their values are
                                // never written into the template.
                                System.Xml.XmlNode node = enumNode.OwnerDocument.CreateElement(Utility.nodeItem);

                                SetAttribute(ref node, Utility.CommittedItemName, pi.Name);

                                nonSimpleProperties.Add(pi.Name, property);
                                if (node != null)
                                    enumNode.AppendChild(node);
                            }
                            else
                                ApplyObject(property, pi.Name, enumNode);
                        }
                    }

                    // The title is the first candidate name that the type declares, whether or not
                    // its value is null. A lookup that throws is ignored and the next name is
                    // tried.
                    if (nodeName == "Properties")
                    {
                        string title = string.Empty;

                        foreach (string name in titlePropertyNames)
                        {
                            try
                            {
                                System.Reflection.PropertyInfo pi = type.GetProperty(name);
                                if (pi != null)
                                {
                                    title = name;
                                    break;
                                }
                            }
                            catch (System.Exception)
                            {
                            }
                        }

                        SetAttribute(ref enumNode, "Title", title);
                    }

                    // Each non-leaf element is written as "Properties" under the collection node.
                    // Because CreateNode returns null for a type already present, a collection of
                    // fifty elements of one type yields one Properties node, and a mixed
                    // collection yields one per distinct runtime type.
                    foreach (object o in (obj as System.Collections.IEnumerable))
                    {
                        if (!IsSimpleType(o))
                        {
                            try
                            {
                                ApplyObject(o, "Properties", enumNode);
                            }
                            catch (System.Xml.XPath.XPathException)
                            {
                                System.Diagnostics.Debugger.Break();
                            }
                        }
                    }
                }
            }
            catch (System.Exception)
            {
            }

            return;
        }

        // Null means this type is already described at this place, so nothing further is written.
        System.Xml.XmlNode newNode = CreateNode(xmlRoot, nodeName, type.Name);

        if (newNode == null)
            return;

        xmlRoot.AppendChild(newNode);

        System.Reflection.PropertyInfo[] pis = type.GetProperties(
            System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);

        // Nested objects use an unsorted Dictionary, so recursion follows the order in which
        // reflection returns the properties, while leaves are written sorted by name.
        Dictionary<string, object> otherStuff = new Dictionary<string, object>();
        SortedDictionary<string, object> simpleTypes = new SortedDictionary<string, object>();

        foreach (System.Reflection.PropertyInfo pi in pis)
        {
            object property = PropertyReader.GetPropertyValue(obj, pi);

            if (property != null)
            {
                    if (IsSimpleType(property))
                    {
                        simpleTypes.Add(pi.Name, property);
                    }
                    else
                        otherStuff.Add(pi.Name, property);
            }
        }

        // The title is the first candidate name that has a non-null leaf value on this object, or
        // empty if there is none.
        if (nodeName == "Properties")
        {
            string title = string.Empty;

            foreach (string name in titlePropertyNames)
            {
                if (simpleTypes.ContainsKey(name))
                {
                    title = name;
                    break;
                }
            }

            SetAttribute(ref newNode, "Title", title);
        }

        foreach (KeyValuePair<string, object> prop in simpleTypes)
        {
            System.Xml.XmlNode node = newNode.OwnerDocument.CreateElement(Utility.nodeItem);
            if (node != null)
            {
                SetAttribute(ref node, Utility.CommittedItemName, prop.Key);
                newNode.AppendChild(node);
            }
        }

        foreach (KeyValuePair<string, object> prop in otherStuff)
        {
            try
            {
                // XPath failures break into an attached debugger and the loop goes on with the
                // next property. Other exceptions propagate to the caller.
                ApplyObject(prop.Value, prop.Key, newNode);
            }
            catch (System.Xml.XPath.XPathException)
            {
                System.Diagnostics.Debugger.Break();
            }
        }
    }
}
