// Stand-in for the Ellavan configuration and Auditor server, which the UAVR server (016) reaches through COM facades that
// are not here. It is a plain stand-in: the configuration server keeps its node tree in ConfigServer.xml, and the e-mail
// notification client writes each message it is asked to send into Outbox/, both in the folder that the application
// setting "EllavanConfigServerFolder" names (ConfigServerFactory.Folder; by default <CommonApplicationData>/Ellavan).
// Only the members that 016 calls are here.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;

namespace Ellavan.AuditCore
{
    /// <summary>A node of the configuration tree: an element with attributes and child nodes.</summary>
    public interface IACNode : IDisposable
    {
        string Name { get; }
        string GetName();
        uint ChildCount { get; }
        IDictionary<string, ACValue> AttributesDict { get; }
        IACNode GetChildByIndex(uint index);
        IACNode CheckChildByName(string name);
        void AddChild(IACNode child);
        void SetAttribute(string name, object value);
        string GetAttributeString(string name, string defaultValue);
        int GetAttributeInt32(string name);
        string ToStringPresentation(bool indent);
    }

    public class ACValue
    {
        private readonly string text;

        public ACValue(string text)
        {
            this.text = text;
        }

        public string GetString()
        {
            return text;
        }
    }

    public static class ACNodeFactory
    {
        private static readonly XmlDocument Owner = new XmlDocument();

        public static IACNode CreateNode()
        {
            return CreateNode("node");
        }

        public static IACNode CreateNode(string name)
        {
            lock (Owner)
                return new ACNode(Owner.CreateElement(XmlConvert.EncodeLocalName(name)));
        }

        /// <summary>A node of a type, named by its name attribute when it has one.</summary>
        public static IACNode CreateNode(string name, string type)
        {
            IACNode node = CreateNode(type);
            if (name != null)
                node.SetAttribute("name", name);
            return node;
        }

        public static IACNode Parse(string xml)
        {
            var document = new XmlDocument();
            document.LoadXml(xml);
            return new ACNode(document.DocumentElement);
        }
    }

    internal class ACNode : IACNode
    {
        internal readonly XmlElement Element;

        public ACNode(XmlElement element)
        {
            Element = element;
        }

        public string Name { get { return XmlConvert.DecodeName(Element.LocalName); } }

        public string GetName()
        {
            return Element.HasAttribute("name") ? Element.GetAttribute("name") : Name;
        }

        public uint ChildCount { get { return (uint)Element.ChildNodes.OfType<XmlElement>().Count(); } }

        public IDictionary<string, ACValue> AttributesDict
        {
            get { return Element.Attributes.Cast<XmlAttribute>().ToDictionary(x => XmlConvert.DecodeName(x.Name), x => new ACValue(x.Value)); }
        }

        public IACNode GetChildByIndex(uint index)
        {
            return new ACNode(Element.ChildNodes.OfType<XmlElement>().ElementAt((int)index));
        }

        public IACNode CheckChildByName(string name)
        {
            XmlElement child = Element.ChildNodes.OfType<XmlElement>().FirstOrDefault(x => XmlConvert.DecodeName(x.LocalName) == name);
            return child == null ? null : new ACNode(child);
        }

        public void AddChild(IACNode child)
        {
            XmlElement element = ((ACNode)child).Element;
            Element.AppendChild(Element.OwnerDocument == element.OwnerDocument ? element : Element.OwnerDocument.ImportNode(element, true));
        }

        public void SetAttribute(string name, object value)
        {
            string text = value is IFormattable ? ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture) : Convert.ToString(value);
            Element.SetAttribute(XmlConvert.EncodeLocalName(name), text);
        }

        public string GetAttributeString(string name, string defaultValue)
        {
            string key = XmlConvert.EncodeLocalName(name);
            return Element.HasAttribute(key) ? Element.GetAttribute(key) : defaultValue;
        }

        public int GetAttributeInt32(string name)
        {
            int value;
            return int.TryParse(GetAttributeString(name, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        public string ToStringPresentation(bool indent)
        {
            using (var writer = new StringWriter())
            {
                using (var xml = XmlWriter.Create(writer, new XmlWriterSettings { Indent = indent, OmitXmlDeclaration = true }))
                    Element.WriteTo(xml);
                return writer.ToString();
            }
        }

        public void Dispose()
        {
        }
    }

    /// <summary>An Auditor error code (HRESULT).</summary>
    public class Hrx : Exception
    {
        public Hrx(int code) : base(string.Format("Ellavan Auditor error 0x{0:X8}", code))
        {
            Code = code;
        }

        public int Code { get; private set; }
    }

    public static class ArConstants
    {
        public const string ActionLogDirectory = ".log";
    }

    public static class UAVRMessages
    {
        public const string AcResultBodyTag = "RecipientErrors";
        public const string AcMailErrorRecipientMessage = "{0}: {1}";
    }
}

namespace Ellavan.AuditCore.ConfigServer
{
}

namespace Ellavan.Interop
{
    using Ellavan.AuditCore;

    public interface IConfigServer
    {
        IACNode RetrieveByPathIfExists(string path);
        void Store(string path, IACNode node);
        void Remove(string path);
    }

    public static class ConfigServerFactory
    {
        private static string folder;

        /// <summary>The folder the stand-in keeps its files in.</summary>
        public static string Folder
        {
            get
            {
                return folder ?? ConfigurationManager.AppSettings["EllavanConfigServerFolder"]
                    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Ellavan");
            }
            set { folder = value; }
        }

        public static IConfigServer GetInstance()
        {
            return new FileConfigServer(Path.Combine(Folder, "ConfigServer.xml"));
        }
    }

    /// <summary>The configuration tree in one XML file; a path is node names separated by \ or /, each with an optional
    /// [attribute='value'] condition.</summary>
    internal class FileConfigServer : IConfigServer
    {
        private static readonly object FileLock = new object();
        private readonly string file;

        public FileConfigServer(string file)
        {
            this.file = file;
        }

        public IACNode RetrieveByPathIfExists(string path)
        {
            lock (FileLock)
            {
                XmlElement element = Find(Load(), path, false);
                return element == null ? null : ACNodeFactory.Parse(element.OuterXml);
            }
        }

        public void Store(string path, IACNode node)
        {
            lock (FileLock)
            {
                XmlDocument document = Load();
                XmlElement parent = Find(document, path, true);
                XmlElement element = (XmlElement)document.ImportNode(((ACNode)node).Element, true);
                foreach (XmlElement same in parent.ChildNodes.OfType<XmlElement>().Where(x => x.LocalName == element.LocalName
                    && x.GetAttribute("name") == element.GetAttribute("name")).ToList())
                    parent.RemoveChild(same);
                parent.AppendChild(element);
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                document.Save(file);
            }
        }

        public void Remove(string path)
        {
            lock (FileLock)
            {
                XmlDocument document = Load();
                XmlElement element = Find(document, path, false);
                if (element == null)
                    return;
                element.ParentNode.RemoveChild(element);
                document.Save(file);
            }
        }

        private XmlDocument Load()
        {
            var document = new XmlDocument();
            if (File.Exists(file))
                document.Load(file);
            else
                document.AppendChild(document.CreateElement("ConfigServer"));
            return document;
        }

        private static XmlElement Find(XmlDocument document, string path, bool create)
        {
            XmlElement current = document.DocumentElement;
            foreach (string part in path.Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string name = part, attribute = null, value = null;
                int condition = part.IndexOf('[');
                if (condition > 0)
                {
                    name = part.Substring(0, condition);
                    string[] pair = part.Substring(condition + 1).TrimEnd(']').Split('=');
                    attribute = pair[0];
                    value = pair[1].Trim('\'');
                }
                XmlElement next = current.ChildNodes.OfType<XmlElement>().FirstOrDefault(x => x.LocalName == XmlConvert.EncodeLocalName(name)
                    && (attribute == null || x.GetAttribute(attribute) == value));
                if (next == null)
                {
                    if (!create)
                        return null;
                    next = document.CreateElement(XmlConvert.EncodeLocalName(name));
                    if (attribute != null)
                        next.SetAttribute(attribute, value);
                    current.AppendChild(next);
                }
                current = next;
            }
            return current;
        }
    }
}

namespace Ellavan.Interop.ComponentsFactory
{
}

namespace Ellavan.Interop.Interfaces
{
    using Ellavan.AuditCore;
    using Ellavan.Interop;

    public static class CommonConstants
    {
        public const string AuditClientProgId = "Ellavan.AuditClient";
    }

    /// <summary>Creates the Auditor's COM components by their ProgID.</summary>
    public static class ComponentsFactory
    {
        public static T GetInstance<T>(string progId) where T : class
        {
            if (typeof(T) == typeof(IEmailNotificationClient) && progId == CommonConstants.AuditClientProgId)
                return (T)(object)new OutboxEmailNotificationClient();
            throw new NotSupportedException("No COM component " + progId + " here.");
        }
    }

    public interface IEmailNotificationClient
    {
        void SetEmailSendingOptions(IACNode options, IACNode report);
        uint MaxChangesPerProcessingChunk();
        void AddChanges(IACNode changes);
        void ReadEmailsFromConfigServer();
        void Send(out IACNode results);
        void Clear();
    }

    /// <summary>Writes each message (its options, report, changes and the recipients read from the configuration server's
    /// EmailNotification node) to Outbox/ in the stand-in's folder, and answers that it was sent.</summary>
    internal class OutboxEmailNotificationClient : IEmailNotificationClient
    {
        private IACNode message = ACNodeFactory.CreateNode("Message");

        public void SetEmailSendingOptions(IACNode options, IACNode report)
        {
            message.AddChild(options);
            message.AddChild(report);
        }

        public uint MaxChangesPerProcessingChunk()
        {
            return 1000;
        }

        public void AddChanges(IACNode changes)
        {
            message.AddChild(changes);
        }

        public void ReadEmailsFromConfigServer()
        {
            IACNode recipients = ConfigServerFactory.GetInstance().RetrieveByPathIfExists("EmailNotification");
            if (recipients != null)
                message.AddChild(recipients);
        }

        public void Send(out IACNode results)
        {
            string outbox = Path.Combine(ConfigServerFactory.Folder, "Outbox");
            Directory.CreateDirectory(outbox);
            File.WriteAllText(Path.Combine(outbox, DateTime.UtcNow.ToString("yyyyMMddHHmmssfff") + "_" + Guid.NewGuid().ToString("N") + ".xml"),
                message.ToStringPresentation(true));
            results = ACNodeFactory.CreateNode("SendResults");
            results.SetAttribute("SendResult", "Success");
        }

        public void Clear()
        {
            message = ACNodeFactory.CreateNode("Message");
        }
    }
}
