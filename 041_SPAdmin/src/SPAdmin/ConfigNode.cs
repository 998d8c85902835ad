/*
 * Builds a tree of configuration nodes from reflected farm objects, optionally guided by an XML
 * schema element, and compares two such trees. The constructor builds the whole subtree at once
 * through Create, taking child nodes and properties from the schema when one is given, or from
 * every reflected type and property when not. ResolvePaths must then run once from the root: it
 * fills properties read from other nodes and turns each path template into a resolved path,
 * parents before children. CollectChanges walks two resolved trees side by side and reports
 * modified, added and removed nodes, advancing a scanner found by walking up the parents.
 */
using System;
using System.Collections.Generic;
using SPAdmin.Reflection.Creating;
using System.Xml;
using System.Diagnostics;
using EllaVanLib.DataBase.SP;
using EllaVanLib.DataBase;
using System.Text.RegularExpressions;

internal class ConfigNode
{
	#region Private Fields
	/// <summary>
	/// Taken from the parent, so every node in a tree shares the root's id.
	/// </summary>
	private string id;
	/// <summary>
	/// Unresolved path template; ResolvePaths turns it into nodeStringFormatID.
	/// </summary>
	private readonly string originalNodeId;
	/// <summary>
	/// Null until ResolvePaths runs on this node.
	/// </summary>
	private string nodeStringFormatID;
	private readonly FarmStrongObject reflectNode;
	private readonly ConfigNode parentNode;
	private readonly bool inspectChildren;
	private readonly string tag;
	/// <summary>
	/// Filled lazily by GetStatistics from the nearest ancestor that has one.
	/// </summary>
	private FarmScanner scanner;
	private readonly XmlElement el;
	/// <summary>
	/// Keyed by reflected type name, so a node holds at most one child per type name; a second Add
	/// throws and is caught by the callers.
	/// </summary>
	private readonly Dictionary<string, ConfigNode> treeNodes = new Dictionary<string, ConfigNode>();
	private readonly Dictionary<string, string> properties = new Dictionary<string, string>();
	/// <summary>
	/// A property is reported only if it has a non-empty entry here.
	/// </summary>
	private readonly Dictionary<string, string> displayNames = new Dictionary<string, string>();
	private static readonly string DefaultGroup = ResourceStrings.ur(2107459341);
	private static readonly string IDAttribute = ResourceStrings.ur(2107458940);
	private static readonly string InspectChildrenAttribute = ResourceStrings.ur(2107459220);
	private static readonly string IDFormatAttribute = ResourceStrings.ur(2107459240);
	private static readonly Regex InspectIDMatchPattern = new Regex(ResourceStrings.ur(2107459346));
	private static readonly Regex IndexPattern = new Regex(ResourceStrings.ur(2107459431));
	#endregion

	#region Construction
	public ConfigNode(FarmStrongObject reflectNode, XmlElement xelement, ConfigNode pnode)
	{
		this.reflectNode = reflectNode;
		parentNode = pnode;
		el = xelement;

		if (pnode != null)
			id = pnode.id;
		else if (reflectNode is FarmRootObject)
			id = (reflectNode as FarmRootObject).GetInspectId();
		else
			id = string.Empty;

		string nodeFormat;

		XmlAttribute sInspectChildren;
		XmlAttribute idFormat;
		XmlAttribute nIdAttr;

		if (xelement == null)
		{
			// With no schema the template is built from the parent's, e.g. parent Farm(A) and
			// child Service(B) give Farm(A)\Service(B).
			nodeFormat = string.Concat(
				reflectNode.ReflectedTypeName, "(", reflectNode.InstancePropertyValue, ")");
			if (pnode == null)
				originalNodeId = nodeFormat;
			else
				originalNodeId = pnode.originalNodeId + '\\' + nodeFormat;

			inspectChildren = false;

			tag = DefaultGroup;
		}
		else
		{
			nIdAttr = xelement.Attributes[IDAttribute];
			if (nIdAttr != null)
				originalNodeId = nIdAttr.Value;
			else
				originalNodeId = string.Empty;

			sInspectChildren = xelement.Attributes[InspectChildrenAttribute];
			if (sInspectChildren != null)
				inspectChildren = sInspectChildren.Value.ToLower() == "true";
			else
				inspectChildren = false;

			idFormat = xelement.Attributes[IDFormatAttribute];
			if (idFormat != null)
				tag = idFormat.Value;
			else
				tag = DefaultGroup;
		}

		#region create children node
		if (xelement != null)
		{
		// Only reflected types named by a child element whose ID-format attribute equals the
		// instance value, ignoring case, become children.
		foreach (FarmStrongObject so in reflectNode.ReflectedTypes)
		{

			XmlNodeList list = xelement.ChildNodes;

			if ((list != null) && (list.Count > 0))
			{
				foreach (XmlNode node in list)
				{

						try 
						{

				if (node.Name != so.ReflectedTypeName)
				continue;

			

				XmlElement child = node as XmlElement;
				if (child == null)
				    continue;


			
				XmlAttribute nameAttribute = child.Attributes[IDFormatAttribute];
				if (nameAttribute == null)
					continue;


				
				string nAttrValue = nameAttribute.Value;

				if (so.InstancePropertyValue.ToLower() == nAttrValue.ToLower())
				{
							try
							{
								ConfigNode treeNode = Create(so, child, this);
								// A duplicate type name throws here; the exception is traced and
								// the first child kept.
								treeNodes.Add(so.ReflectedTypeName, treeNode);
							}
							catch (Exception ex)
							{
								System.Diagnostics.Trace.WriteLine(ResourceStrings.ur(2107459251) + ex.ToString());
							}
	                    }
						}
					catch (Exception ex2)
					{
						System.Diagnostics.Trace.WriteLine(ResourceStrings.ur(2107459251) + ex2.ToString());
					}
				}
			}
		}
		// Runs after all children exist, so only this node's own SetProperty elements are read.
		ExtractNodeProperties(xelement.ChildNodes);
		}
		else
		{
			foreach (FarmStrongObject childRefNode in reflectNode.ReflectedTypes)
			{
				try
				{
					ConfigNode treeNode = Create(childRefNode, null, this);
					treeNodes.Add(childRefNode.ReflectedTypeName, treeNode);


				}
				catch (Exception ex)
				{
					System.Diagnostics.Trace.WriteLine(ResourceStrings.ur(2107459251) + ex.Message + "Stack trace:" + ex.StackTrace);
				}
			}

			foreach (FarmSimpleObject childProperty in reflectNode.ReflectedProperties)
			{
				try
				{
					// Every property is shown under its own name, so without a schema all
					// properties are reported.
					properties.Add(childProperty.ReflectedPropertyName, childProperty.InstancePropertyValue);
					displayNames.Add(childProperty.ReflectedPropertyName, childProperty.ReflectedPropertyName);
				}
				catch (Exception ex)
				{
					System.Diagnostics.Trace.WriteLine(ResourceStrings.ur(2107459301) + ex.Message + "Stack trace:" + ex.StackTrace);
				}
			}
		}
		#endregion
	}
	#endregion

	/// <summary>
	/// Must run top-down: the path uses the parent's resolved path and InvokeMethod values read
	/// other nodes' properties.
	/// </summary>
	public virtual void ResolvePaths()
	{
		#region Process child node names
		if (el != null)
			ProcessMethods(el.ChildNodes);
		#endregion

		string path = originalNodeId;
		if (parentNode != null)
			path = originalNodeId.Replace(ResourceStrings.ur(2107459076), parentNode.GetResolvedPath());

		// Each match of the inspect pattern is replaced by the value ResolveReference finds.
		nodeStringFormatID = InspectIDMatchPattern.Replace(path, new MatchEvaluator(ReplaceMatch));

		// Changes are gathered first and applied after, because writing to displayNames while
		// enumerating it would throw.
		Dictionary<string, string> resolvedNames = new Dictionary<string, string>();
		foreach (KeyValuePair<string, string> displayName in displayNames)
		{
			string resolved = InspectIDMatchPattern.Replace(displayName.Value, new MatchEvaluator(ReplaceMatch));
			if (resolved != displayName.Value)
				resolvedNames.Add(displayName.Key, resolved);
		}
		foreach (KeyValuePair<string, string> resolvedName in resolvedNames)
			displayNames[resolvedName.Key] = resolvedName.Value;

		#region trees
		foreach (ConfigNode subTree in treeNodes.Values)
			subTree.ResolvePaths();
		#endregion
	}

	private string ReplaceMatch(Match match)
	{
		string newval = match.ToString();
		return ResolveReference(newval.Replace(ResourceStrings.ur(2107459081), string.Empty));
	}

	/// <summary>
	/// A reference holds a first character, a bracketed part and a property name: (2)Title climbs
	/// two parents to read Title, while (Web\List)Title descends through children named Web then
	/// List; segments with no child are skipped.
	/// </summary>
	protected string ResolveReference(string reference)
	{
		if (reference == ResourceStrings.ur(2107459089))
			return parentNode.nodeStringFormatID;

		string[] path = new string[0];
		string rest = reference.Remove(0, 1);
		string inner = rest.Remove(rest.IndexOf(')'));
		int level;
		if (!int.TryParse(inner, out level))
		{
			level = 0;
			path = inner.Split('\\');
		}
		string propertyName = reference.Replace("(" + inner + ")", string.Empty);

		ConfigNode node = this;
		while (level > 0)
		{
			level--;
			node = node.parentNode;
		}
		foreach (string p in path)
		{
			if (node.treeNodes.ContainsKey(p))
				node = node.treeNodes[p];
		}

		if (node.properties.ContainsKey(propertyName))
			return node.properties[propertyName];
		// Falls back to the reflected object's live value, then to an empty string.
		if (node.reflectNode.GetReflectedProperty(propertyName) != null)
			return node.reflectNode.GetReflectedProperty(propertyName).InstancePropertyValue;
		return string.Empty;
	}

	/// <summary>
	/// Compares this node, as the left side, with other. A property missing in other counts as
	/// empty, and only properties with a non-empty display name are reported. Properties only in
	/// other are not compared at this level.
	/// </summary>
	public virtual ICollection<ReportString> CollectChanges(ConfigNode other)
	{
		List<ReportProperty> changedProperties = new List<ReportProperty>();
		List<ReportString> result = new List<ReportString>();

		foreach (string key in properties.Keys)
		{
			string value = properties[key];
			string otherValue = string.Empty;
			if (other.properties.ContainsKey(key))
				otherValue = other.properties[key];

			if (!string.Equals(value, otherValue) && displayNames.ContainsKey(key))
			{
				string displayName = displayNames[key];
				if (!string.IsNullOrEmpty(displayName))
					changedProperties.Add(new ReportProperty(displayName, value, otherValue));
			}
		}

		if (changedProperties.Count > 0)
		{
			ReportString changed = new ReportString(ChangeType.Modified, id, nodeStringFormatID);
			changed.Properties.AddRange(changedProperties);
			result.Add(changed);
		}

		foreach (KeyValuePair<string, ConfigNode> child in treeNodes)
		{
			ConfigNode otherChild;
			other.treeNodes.TryGetValue(child.Key, out otherChild);
			if (child.Value == null && otherChild == null)
				continue;

			// A child present on only one side is reported as wholly removed or added with its
			// property values.
			if (child.Value == null || otherChild == null)
			{
				result.Add(CreateReportString(child.Value, otherChild));
			}
			else
			{
				try
				{
					// A failure in one subtree is traced and only that subtree's changes are lost.
					result.AddRange(child.Value.CollectChanges(otherChild));
				}
				catch (Exception ex)
				{
					System.Diagnostics.Trace.WriteLine(ResourceStrings.ur(2107459108) + ex.Message + ResourceStrings.ur(2107459137) + ex.StackTrace);
				}
			}
		}

		// Children only in other are reported as added.
		foreach (KeyValuePair<string, ConfigNode> otherEntry in other.treeNodes)
		{
			if (!treeNodes.ContainsKey(otherEntry.Key) && otherEntry.Value != null)
				result.Add(CreateReportString(null, otherEntry.Value));
		}

		// Advances by the property count, the same measure CountNodes totals, so progress matches
		// the expected work.
		GetStatistics().Advance(properties.Count);
		return result;
	}

	/// <summary>
	/// A node with no parent must set scanner or override this, since the lookup otherwise goes to
	/// the parent.
	/// </summary>
	public virtual FarmScanner GetStatistics()
	{
		if (scanner == null)
			scanner = parentNode.GetStatistics();
		return scanner;
	}

	public string GetResolvedPath()
	{
		return nodeStringFormatID;
	}

	public string GetName()
	{
		return id;
	}

	public string GetTypeName()
	{
		return tag;
	}

	/// <summary>
	/// Counts properties across the subtree, not nodes.
	/// </summary>
	public virtual int CountNodes()
	{
		int count = properties.Count;
		foreach (ConfigNode subTree in treeNodes.Values)
			count += subTree.CountNodes();
		return count;
	}

	/// <summary>
	/// Lists the non-empty values with a non-empty display name, used for added or removed nodes.
	/// </summary>
	public virtual IEnumerable<KeyValuePair<string, string>> GetChangedProperties()
	{
		List<KeyValuePair<string, string>> result = new List<KeyValuePair<string, string>>();
		foreach (KeyValuePair<string, string> property in properties)
		{
			if (string.IsNullOrEmpty(property.Value))
				continue;
			if (!displayNames.ContainsKey(property.Key))
				continue;

			string displayName = displayNames[property.Key];
			if (!string.IsNullOrEmpty(displayName))
				result.Add(new KeyValuePair<string, string>(displayName, property.Value));
		}
		return result;
	}

	#region Private Methods
	#region Reflection mechanism from schema
	/// <summary>
	/// Read properties from a node.
	/// </summary>
	/// <param name="childNodes">Sub child nodes.</param>
	private void ExtractNodeProperties(XmlNodeList childNodes)
	{
		// Only SetProperty elements naming an existing reflected property are read; the first for
		// a name wins, and one without displayName is stored but never reported.
		foreach (XmlNode xn in childNodes)
		{
			try
			{
				if (xn.Name != "SetProperty")
					continue;

				XmlAttribute xa = xn.Attributes["name"];
				if (xa == null)
					continue;


				FarmSimpleObject so = reflectNode.GetReflectedProperty(xa.Value);
				if (so == null)
					continue;

				if (properties.ContainsKey(xa.Value))
					continue;

				string newValue =
					AttributeLookup.ResolveFarmSetting(so, xn);


				properties.Add(xa.Value, newValue);

				XmlAttribute dipName = xn.Attributes["displayName"];
				if (dipName == null)
					continue;

				displayNames.Add(xa.Value, dipName.Value);
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.WriteLine(ResourceStrings.ur(2107459465) + ex.ToString());
			}
		}
	}

	/// <summary>
	/// Process methods from a node.
	/// </summary>
	/// <param name="childNodes">Sub child nodes.</param>
	private void ProcessMethods(XmlNodeList childNodes)
	{
		// Each InvokeMethod element copies a stored property of another node into this node under
		// the element's name. Elements lacking name, property or path are skipped. Only stored
		// properties are read, so a missing one gives an empty string.
		foreach (XmlNode xn in childNodes)
		{
			try
			{
				if (xn.Name != "InvokeMethod")
					continue;

				XmlAttribute index = xn.Attributes["name"];
				XmlAttribute prop = xn.Attributes["property"];
				XmlAttribute path = xn.Attributes["path"];

				if ((index == null) || (prop == null) || (path == null))
					continue;

				if (properties.ContainsKey(index.Value))
					continue;

				ConfigNode node = this;
				string inspectPath = path.Value;
				// A leading level prefix in path climbs that many parents before the remaining
				// segments, split on \ or /, descend through children.
				int level = ParseInspectPath(inspectPath, out inspectPath);
				if (level != int.MinValue)
				{
					while (level != 0)
					{
						level--;
						node = node.parentNode;
					}
				}
				foreach (string p in inspectPath.Split('\\', '/'))
				{
					if (node.treeNodes.ContainsKey(p))
						node = node.treeNodes[p];
				}

				string newValue =
					node.properties.ContainsKey(prop.Value) ? node.properties[prop.Value] : string.Empty;

				properties.Add(index.Value, newValue);

				XmlAttribute dipName = xn.Attributes["displayName"];
				if (dipName == null)
					continue;

				displayNames.Add(index.Value, dipName.Value);
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.WriteLine(ResourceStrings.ur(2107459557) + ex.Message + "Stack trace:" + ex.StackTrace);
			}
		}
	}
	#endregion

	/// <summary>
	/// A null left side means the node exists only on the right, so it is Added with values as new;
	/// otherwise Removed with values as old.
	/// </summary>
	private static ReportString CreateReportString(ConfigNode left, ConfigNode right)
	{
		ChangeType type;
		ConfigNode node;
		if (left == null)
		{
			type = ChangeType.Added;
			node = right;
		}
		else
		{
			type = ChangeType.Removed;
			node = left;
		}


		ReportString ret = new ReportString(type, node.GetName(), node.GetResolvedPath());
		IEnumerable<KeyValuePair<string, string>> logs = node.GetChangedProperties();
		if (left == null)
		{
			foreach (KeyValuePair<string, string> log in logs)
				ret.Properties.Add(new ReportProperty(log.Key, string.Empty, log.Value));
		}
		else
		{
			foreach (KeyValuePair<string, string> log in logs)
				ret.Properties.Add(new ReportProperty(log.Key, log.Value, string.Empty));
		}
		return ret;
	}
	#endregion


    #region Public Static Methods
    /// <summary>
    /// Enumeration objects get CompositeFarmNode; every other object gets a plain ConfigNode.
    /// </summary>
    public static ConfigNode Create(FarmStrongObject refNode, XmlElement el, ConfigNode parentNode)
    {
        if (refNode is FarmEnumerationObject)
        {
            FarmEnumerationObject foe = refNode as FarmEnumerationObject;
            return new CompositeFarmNode(foe, el, parentNode);
        }
        else
        {
            return new ConfigNode(refNode, el, parentNode);
        }
    }
    /// <summary>
    /// For (2)Web\List this returns 2 and sets outstring to Web\List. Without a match or an integer
    /// it returns int.MinValue and leaves the path unchanged.
    /// </summary>
    private static int ParseInspectPath(string ss, out string outstring)
    {
        outstring = ss;

        if (!IndexPattern.IsMatch(ss))
            return int.MinValue;

        string ll = ss.Substring(1, ss.IndexOf(')') - 1);

        int ilevel = int.MinValue;
        if (!int.TryParse(ll, out ilevel))
            return int.MinValue;

        // Removes the digits and both brackets.
        outstring = ss.Remove(0, ilevel.ToString().Length + 2);

        return ilevel;
    }
    #endregion

	public override string ToString()
	{
		return reflectNode.ToString();
	}
}
