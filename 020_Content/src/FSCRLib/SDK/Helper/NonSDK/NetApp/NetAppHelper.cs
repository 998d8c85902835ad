/*
 * Builds NetApp management requests as XML documents, posts them over HTTP or HTTPS to the filer's
 * XML request servlet, and turns the XML answers into result objects. Each public call follows the
 * same path. GetHttpWebRequest prepares an authenticated POST, and GetNetAppXmlDocument makes the
 * envelope. A command element is appended under its netapp root, SendWebRequestAndGetResponse
 * sends it and loads the reply, and a ReadXml method parses the reply. ReadXmlResult reads the
 * shared status, errno and reason, and the option readers also require a cluster-constraint
 * element. The typed option getters wrap GetOption and turn a non-passed status into an exception.
 */
using System;
using System.Text;
using System.Xml;
using System.Net;
using System.IO;

namespace FSCRLib.NetAppFunctions.Helper.NonSDK
{
	public class NetAppHelper : NetAppConnector
	{
		public NetAppHelper(NetAppConnector connector)
		{
			this.NaConnector = connector;
		}

		/// <summary>
		/// Throws an Exception whose message is "errno: reason" when the filer does not report
		/// passed; a value that is not a decimal integer makes int.Parse throw.
		/// </summary>
		public int GetIntegerOption(string option)
		{
			var optionRes = this.GetOption(option);
			if (optionRes.status != NetAppResultStatus.Passed)
			{
				throw new Exception(optionRes.errno + ": " + optionRes.reason);
			}
			return int.Parse(optionRes.value);
		}

		/// <summary>
		/// Same check as GetIntegerOption, but parses into a long, so values above int.MaxValue are
		/// accepted.
		/// </summary>
		public long GetLongOption(string option)
		{
			var optionRes = this.GetOption(option);
			if (optionRes.status != NetAppResultStatus.Passed)
			{
				throw new Exception(optionRes.errno + ": " + optionRes.reason);
			}
			return long.Parse(optionRes.value);
		}

		/// <summary>
		/// Returns the raw value text unchanged after the same status check.
		/// </summary>
		public string GetStringOption(string option)
		{
			var optionRes = this.GetOption(option);
			if (optionRes.status != NetAppResultStatus.Passed)
			{
				throw new Exception(optionRes.errno + ": " + optionRes.reason);
			}
			return optionRes.value;
		}

		public bool GetBoolOption(string option)
		{
			var optionRes = this.GetOption(option);
			if (optionRes.status != NetAppResultStatus.Passed)
			{
				throw new Exception(optionRes.errno + ": " + optionRes.reason);
			}
			// The comparison is ordinal and case-sensitive, so "On" or "true" give false.
			if (optionRes.value == "on")
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns true only when the option text equals value exactly, letting the caller choose
		/// which text counts as true.
		/// </summary>
		public bool GetBoolOption(string option, string value)
		{
			var optionRes = this.GetOption(option);
			if (optionRes.status != NetAppResultStatus.Passed)
			{
				throw new Exception(optionRes.errno + ": " + optionRes.reason);
			}
			if (optionRes.value == value)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// A failed CLI run comes back as a Failed status rather than an exception, while errors
		/// from the web request itself are not caught here.
		/// </summary>
		public CommandResult InvokeSystemCommand(string command, params string[] args)
		{
			var webReq = this.GetHttpWebRequest();

			var doc = this.GetNetAppXmlDocument();
			this.CreateInvokeSystemCommandNode(doc, command, args);

			var xmlres = this.SendWebRequestAndGetResponse(webReq, doc);

			return this.ReadXmlInvokeResult(xmlres);
		}

		public OptionGetResult GetOption(string option)
		{
			var webReq = this.GetHttpWebRequest();

			var doc = this.GetNetAppXmlDocument();
			// The envelope has a single netapp root, so index 0 is where the command element goes.
			var cmdList = doc.GetElementsByTagName("netapp");
			var cmd = doc.CreateElement("option-get");
			var optionNode = doc.CreateElement("name");
			optionNode.InnerText = option;
			cmd.AppendChild(optionNode);
			cmdList[0].AppendChild(cmd);

			var res = this.SendWebRequestAndGetResponse(webReq, doc);

			var optionRes = this.ReadXmlGetOptionResult(res);

			return optionRes;
		}

		/// <summary>
		/// Posts an option-set with name and value children; on success the filer's optional
		/// message is copied into the result.
		/// </summary>
		public OptionSetResult SetOption(string option, string value)
		{
			var webReq = this.GetHttpWebRequest();

			var doc = this.GetNetAppXmlDocument();
			var cmdList = doc.GetElementsByTagName("netapp");
			var cmd = doc.CreateElement("option-set");
			var optionNode = doc.CreateElement("name");
			var valueNode = doc.CreateElement("value");
			optionNode.InnerText = option;
			valueNode.InnerText = value;
			cmd.AppendChild(optionNode);
			cmd.AppendChild(valueNode);
			cmdList[0].AppendChild(cmd);

			var res = this.SendWebRequestAndGetResponse(webReq, doc);

			var optionRes = this.ReadXmlSetOptionResult(res);

			return optionRes;
		}

		private XmlDocument SendWebRequestAndGetResponse(HttpWebRequest webReq, XmlDocument doc)
		{

			// The body is serialized into memory first because ContentLength must be set before
			// GetRequestStream is called.
			MemoryStream bodyStream = new MemoryStream();
			XmlWriter docwr = new XmlTextWriter(bodyStream, System.Text.Encoding.ASCII);
			doc.WriteContentTo(docwr);
			docwr.Flush();
			Byte[] buffer = bodyStream.ToArray();
			docwr.Close();
			webReq.ContentLength = buffer.Length;

			Stream reqStream = webReq.GetRequestStream();
			reqStream.Write(buffer, 0, buffer.Length);
			reqStream.Flush();
			reqStream.Close();

			XmlDocument resultdoc = new XmlDocument();
			// With no resolver, loading the reply does not fetch the netapp.dtd named in a DOCTYPE
			// or any other external resource.
			resultdoc.XmlResolver = null;
			// GetResponse throws WebException for connection failures and HTTP error statuses;
			// DetectTransportType relies on that exception.
			using (WebResponse response = webReq.GetResponse())
			using (Stream respStream = response.GetResponseStream())
			{
				resultdoc.Load(respStream);
			}

			return resultdoc;
		}

		/// <summary>
		/// Produces an XML declaration, a DOCTYPE netapp with system id netapp.dtd, and an empty
		/// &lt;netapp version="1.1" original_version="1.0"&gt; root.
		/// </summary>
		private XmlDocument GetNetAppXmlDocument()
		{
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			XmlDeclaration declar = doc.CreateXmlDeclaration("1.0", "UTF-8", null);
			doc.AppendChild(declar);
			XmlDocumentType doctype = doc.CreateDocumentType("netapp", null, "netapp.dtd", null);
			doc.AppendChild(doctype);
			XmlElement rootElem = doc.CreateElement("netapp");
			rootElem.SetAttribute("original_version", "1.0");
			rootElem.SetAttribute("version", "1.1");
			doc.AppendChild(rootElem);
			return doc;
		}

		private HttpWebRequest GetHttpWebRequest()
		{
			UriBuilder uri = new UriBuilder();
			uri.Host = this.server;
			uri.Path = "/servlets/netapp.servlets.admin.XMLrequest_filter";

			// A transport value other than Http or Https leaves the scheme at UriBuilder's
			// default, which is http.
			switch (this.transport)
			{
				case NetAppTransportType.Http:
					uri.Scheme = Uri.UriSchemeHttp;
					break;
				case NetAppTransportType.Https:
					uri.Scheme = Uri.UriSchemeHttps;
					break;
			}

			HttpWebRequest webReq = (HttpWebRequest)WebRequest.Create(uri.Uri);
			webReq.Method = "POST";
			webReq.ContentType = "text/xml";
			webReq.Credentials = new NetworkCredential(this.login, this.password);

			return webReq;
		}

		/// <summary>
		/// Example: command "cifs.audit.autosave" with args "file", "clean" and a path gives
		/// &lt;system-cli&gt;&lt;args&gt; holding four arg elements in that order; the command is
		/// always the first arg.
		/// </summary>
		private void CreateInvokeSystemCommandNode(XmlDocument doc, string command, string[] args)
		{
			var cmdList = doc.GetElementsByTagName("netapp");

			var cmd = doc.CreateElement("system-cli");
			var args1 = doc.CreateElement("args");
			var args2 = doc.CreateElement("arg");
			args2.InnerText = command;
			args1.AppendChild(args2);

			foreach (var arg in args)
			{
				args2 = doc.CreateElement("arg");
				args2.InnerText = arg;
				args1.AppendChild(args2);
			}
			cmd.AppendChild(args1);
			cmdList[0].AppendChild(cmd);
		}

		private OptionGetResult ReadXmlGetOptionResult(XmlDocument doc)
		{
			var res = this.ReadXmlAnswerResult(doc);
			var optionRes = new OptionGetResult(res);

			if (res.status != NetAppResultStatus.Passed)
			{
				return optionRes;
			}

			// Only a passed reply must hold exactly one value element anywhere in the document;
			// zero or several throw "Invalid answer".
			var valueNodeList = doc.GetElementsByTagName("value");
			if (valueNodeList.Count != 1)
			{
				throw new Exception("Invalid answer");
			}

			optionRes.value = valueNodeList[0].InnerText;
			return optionRes;
		}

		private OptionSetResult ReadXmlSetOptionResult(XmlDocument doc)
		{
			var res = this.ReadXmlAnswerResult(doc);
			var setRes = new OptionSetResult(res);

			if (res.status != NetAppResultStatus.Passed)
			{
				return setRes;
			}

			// The message element is optional; when it is missing or repeated, message stays null.
			var messageNodeList = doc.GetElementsByTagName("message");
			if (messageNodeList.Count == 1)
			{
				setRes.message = messageNodeList[0].InnerText;
			}

			return setRes;
		}

		private Result ReadXmlResult(XmlDocument doc)
		{
			var answerRes = new Result();
			answerRes.xml = doc.OuterXml;

			// Exactly one netapp element must exist in the reply, otherwise the whole answer is
			// rejected.
			var answerList = doc.GetElementsByTagName("netapp");
			if (answerList.Count != 1)
			{
				throw new Exception("Invalid answer");
			}

			var statusAttr = answerList[0].Attributes.GetNamedItem("status");
			// A status other than "failed" or "passed" leaves status at its default value.
			if (statusAttr.InnerText == "failed")
			{
				answerRes.status = NetAppResultStatus.Failed;
			}
			else if (statusAttr.InnerText == "passed")
			{
				answerRes.status = NetAppResultStatus.Passed;
			}

			if (answerRes.status == NetAppResultStatus.Failed)
			{
				// errno and reason are read only for failures; for passed answers they keep their
				// defaults of 0 and null.
				var errnoAttr = answerList[0].Attributes.GetNamedItem("errno");
				answerRes.errno = int.Parse(errnoAttr.InnerText);
				var reasonAttr = answerList[0].Attributes.GetNamedItem("reason");
				answerRes.reason = reasonAttr.InnerText;
			}

			return answerRes;
		}

		private OptionResult ReadXmlAnswerResult(XmlDocument doc)
		{
			var answerRes = this.ReadXmlResult(doc);

			var optionRes = new OptionResult(answerRes);

			// Every option answer, passed or failed, must carry exactly one cluster-constraint
			// element, so a reply without it throws before the caller sees any status.
			var valueNodeList = doc.GetElementsByTagName("cluster-constraint");
			if (valueNodeList.Count != 1)
			{
				throw new Exception("Invalid answer");
			}

			// Text matching none of these cases leaves clusterConstraint without an assignment
			// here.
			switch (valueNodeList[0].InnerText)
			{
				case "none": optionRes.clusterConstraint = ClusterConstraint.None;
					break;
				case "all": optionRes.clusterConstraint = ClusterConstraint.OnlyOne;
					break;
				case "same_preferred": optionRes.clusterConstraint = ClusterConstraint.SamePreferred;
					break;
				case "same_required": optionRes.clusterConstraint = ClusterConstraint.SameRequired;
					break;
				case "unknown": optionRes.clusterConstraint = ClusterConstraint.Unknown;
					break;
			}

			return optionRes;
		}

		/// <summary>
		/// Unlike option replies, no cluster-constraint is required here; cli-output and
		/// cli-result-value are optional, and when either is repeated only the first is read.
		/// </summary>
		private CommandResult ReadXmlInvokeResult(XmlDocument doc)
		{
			var answerRes = this.ReadXmlResult(doc);

			var cmdRes = new CommandResult(answerRes);

			var cliOutputList = doc.GetElementsByTagName("cli-output");
			if (cliOutputList.Count > 0)
			{
				cmdRes.cliOutput = cliOutputList[0].InnerText;
			}

			var cliResultValueList = doc.GetElementsByTagName("cli-result-value");
			if (cliResultValueList.Count > 0)
			{
				// A result value that is not an integer makes int.Parse throw.
				cmdRes.cliResultValue = int.Parse(cliResultValueList[0].InnerText);
			}

			return cmdRes;
		}

	}

}
