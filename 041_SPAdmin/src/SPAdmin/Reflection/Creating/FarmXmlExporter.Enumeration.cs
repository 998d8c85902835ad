using System.Collections;
using SPAdmin.Reflection.Creating;

internal sealed partial class FarmXmlExporter
{
    /// <summary>Reads the items of a collection: simple items as text, objects under the key their title property gives.</summary>
    private void ParseEnumeration(IEnumerable items, System.Xml.XmlNode xmlRoot, FarmEnumerationObject fem)
    {
        int index = 0;
        foreach (object item in items)
        {
            index++;
            if (item == null)
                continue;
            if (IsSimpleType(item))
            {
                fem.GetSimpleItems().Add(new FarmSimpleObject(fem, string.Empty, FormatValue(item) ?? item.ToString()));
                continue;
            }

            System.Type type = item.GetType();
            System.Xml.XmlNode node = MySelectSingleNode(xmlRoot, "Properties", ref type);
            if (node == null)
                continue;

            object title = null;
            System.Xml.XmlAttribute titleAttribute = node.Attributes["Title"];
            if (titleAttribute != null && titleAttribute.Value.Length > 0)
                title = PropertyReader.GetNamedPropertyValue(item, titleAttribute.Value);
            string key = title == null ? index.ToString() : title.ToString();
            if (fem.GetItems().ContainsKey(key))
                key = key + " [" + index + "]";

            FarmStrongObject child = new FarmStrongObject(fem, key, type);
            fem.GetItems().Add(key, child);
            ParseObject(item, node, child);
        }
    }
}
