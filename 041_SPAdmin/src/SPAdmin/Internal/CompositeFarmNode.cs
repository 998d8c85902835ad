/*
 * Builds a tree node for a farm object whose named child objects and plain string items come
 * either from the live farm enumeration or, when an XML report element is given, only from
 * enumeration items that have a matching element in that report. Two such trees, one per snapshot,
 * are compared by CollectChanges. It reports children present on one side only as Removed or
 * Added, recurses into shared children, and reports differing simple items as one Changed entry.
 * ResolvePaths and CountNodes likewise recurse over the children.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using EllaVanLib.DataBase;
using EllaVanLib.DataBase.SP;
using EllaVanLib;
using SPAdmin.Reflection.Creating;
using System.Diagnostics;

sealed internal class CompositeFarmNode : ConfigNode
{

    /// <summary>
    /// Child nodes keyed by the enumeration item key; the two compared trees are matched by these
    /// keys.
    /// </summary>
    private readonly Dictionary<string, ConfigNode> children = new Dictionary<string, ConfigNode>();
    /// <summary>
    /// Values of the simple items; as a set, repeated values collapse to one and order is not kept.
    /// </summary>
    private readonly HashSet<string> simpleItems = new HashSet<string>();

    public CompositeFarmNode(FarmEnumerationObject eo, XmlElement xe, ConfigNode pr)
        : base(eo, xe, pr)
    {
        //farm objects
        if (xe == null)
        {
            // With no report element, each enumeration item becomes a child built from the live
            // object; one that fails to build is traced and left out, so one bad item does not
            // stop the loop.
            foreach (KeyValuePair<string, FarmStrongObject> deo in eo.GetItems())
            {
                try
                {
                    ConfigNode instr = ConfigNode.Create(deo.Value, null, this);
                    children.Add(deo.Key, instr);
                }
                catch (Exception e)
                {
                    Trace.TraceWarning("Not created FarmDescendantElement Object with type: " + deo.Key +
                                       "for farm object " + deo.Value + " : " + e);
                }
            }
            foreach (FarmSimpleObject simpleObject in eo.GetSimpleItems())
            {
                simpleItems.Add(simpleObject.GetItemValue());
            }
             
        }
        else //report objects
        {
            var reportObjects = new Dictionary<string, XmlElement>();
            // Indexes the report's direct child nodes by their el.bi attribute, keeping only
            // elements named el.ah; this loop has no try, so two such elements with the same
            // attribute value make Add throw out of the constructor.
            foreach (XmlNode descendantNode in xe)
            {
        
                //parsing objects from report

                if (descendantNode.Name != el.ah)
                    continue;
                var keyAttribute = descendantNode.Attributes[el.bi];
                if (keyAttribute == null)
                    continue;
                var element = descendantNode as XmlElement;
                if (element != null)
                    reportObjects.Add(keyAttribute.Value, (XmlElement) descendantNode);
            }
            foreach (KeyValuePair<string, FarmStrongObject> rdeo in eo.GetItems())
            {
                try
                {
                    XmlElement nx;
                    // The report element is looked up by the object's GetTypeName(), not by the
                    // item key. An item with no matching element gets no child, so it will look
                    // absent when compared.
                    if (!reportObjects.TryGetValue(rdeo.Value.GetTypeName(), out nx) || nx == null)
                        continue;
                    ConfigNode instr = ConfigNode.Create(rdeo.Value, nx, this);
                    children.Add(rdeo.Key, instr);
                }
                catch (Exception e)
                {
                    Trace.TraceWarning("Not created FarmDescendantElement Object with type: " + rdeo.Key +
                                       "for farm object " + rdeo.Value + " : " + e);
                }
            }
            // In this branch too, simple items are read from the enumeration, not from the report
            // XML.
            foreach (var simpleObject in eo.GetSimpleItems())
            {
                simpleItems.Add(simpleObject.GetItemValue());
            }
        }
    }

    public override void ResolvePaths()
    {
        // Children resolve their paths before this node's base resolution runs.
        foreach (ConfigNode inner in children.Values)
        {
            inner.ResolvePaths();
        }
        base.ResolvePaths();
    }

    public override ICollection<ReportString> CollectChanges(ConfigNode other)
    {
        var results = new List<ReportString>();

        CompositeFarmNode sibling = other as CompositeFarmNode;

        if (sibling != null)
        {
            // This node is treated as the earlier state and other as the later one: a key only
            // here is Removed, with each changed property as From and an empty To.
            foreach (KeyValuePair<string, ConfigNode> deoNew in children)
            {
                if (!sibling.children.ContainsKey(deoNew.Key))
                {
                    ReportString tmRs = new ReportString(ChangeType.Removed, GetName(), deoNew.Value.GetResolvedPath());

                    foreach (var s in deoNew.Value.GetChangedProperties())
                    {
                        tmRs.Properties.Add(new ReportProperty(s.Key, s.Value, string.Empty));
                    }
                    results.Add(tmRs);
                }
                else
                {
                    try
                    {
                        // Children under the same key are compared recursively; an exception there
                        // is traced, and the remaining children are still compared.
                        results.AddRange(deoNew.Value.CollectChanges(sibling.children[deoNew.Key]));
                    }
                    catch (Exception exception)
                    {
                        Trace.WriteLine("Internal error happens in an attempt to compare farm objects " +
                                        exception.Message + " : " + exception.StackTrace);
                    }
                }
            }
            // A key only in other is Added, with the property values placed in To.
            foreach (KeyValuePair<string, ConfigNode> deoOld in sibling.children)
            {
                if (!children.ContainsKey(deoOld.Key))
                {
                    ReportString tmRs = new ReportString(ChangeType.Added, GetName(), deoOld.Value.GetResolvedPath());

                    foreach (var s in deoOld.Value.GetChangedProperties())
                    {
                        tmRs.Properties.Add(new ReportProperty(s.Key, string.Empty, s.Value));
                    }
                    results.Add(tmRs);
                }
            }
            // Simple items that differ between the two sets go into one Changed entry for this
            // node, with ts giving To values and ls giving From values, each under the name Item;
            // the entry is dropped when there are none.
            var ts = sibling.simpleItems.GetDifference(simpleItems);
            var ls = simpleItems.GetDifference(sibling.simpleItems);
            var tr = new ReportString(ChangeType.Changed, GetName(), GetResolvedPath());
            foreach (var s in ts)
            {
                tr.Properties.Add(new ReportProperty("Item", string.Empty, s));
            }
            foreach (var s in ls)
            {
                tr.Properties.Add(new ReportProperty("Item", s, string.Empty));
            }
            if (tr.Properties.Count > 0)
                results.Add(tr);
        }

        // The base comparison runs even when other is not a CompositeFarmNode, in which case only
        // its results are returned; its errors are traced and swallowed.
        try
        {
            results.AddRange(base.CollectChanges(other));
        }
        catch (Exception exception)
        {
            Trace.WriteLine("Internal error happens in an attempt to compare farm objects " +
                            exception.Message + " : " + exception.StackTrace);
        }
       

        return results;
    }

    /// <summary>
    /// Adds every child's recursive count to the base count; for example, if the base counts 1 and
    /// two leaf children each return 1, the result is 3.
    /// </summary>
    public override int CountNodes()
    {
        int rc = base.CountNodes();
        foreach (ConfigNode inner in children.Values)
        {
            rc += inner.CountNodes();
        }
        return rc;
    }
}
