using System;
using System.DirectoryServices;

namespace EllaVanLib.IISHelper
{
	/// <summary>
	/// A web site of the local IIS, read through IIS' ADSI provider (IIS://localhost/W3SVC/&lt;site id&gt;).
	/// </summary>
	public class IISHelper
	{
		private const string WebService = "IIS://localhost/W3SVC";

		public IISHelper(string siteId)
		{
			SiteId = siteId;
		}

		public string SiteId { get; private set; }

		public string Path
		{
			get { return WebService + "/" + SiteId; }
		}

		public bool Exists
		{
			get { return DirectoryEntry.Exists(Path); }
		}

		/// <summary>The site's name (its ServerComment).</summary>
		public string Name
		{
			get { return Read(Path, "ServerComment")[0]; }
		}

		/// <summary>The site's bindings, "ip:port:host" each.</summary>
		public string[] ServerBindings
		{
			get { return Read(Path, "ServerBindings"); }
		}

		/// <summary>The site's SSL bindings, "ip:port:" each.</summary>
		public string[] SecureBindings
		{
			get { return Read(Path, "SecureBindings"); }
		}

		/// <summary>The script maps of the site's root ("extension,handler,flags,verbs" each).</summary>
		public string[] ScriptMaps
		{
			get { return Read(Path + "/ROOT", "ScriptMaps"); }
		}

		/// <summary>The port of the first binding, "" without one.</summary>
		public static string Port(string[] bindings)
		{
			foreach (string binding in bindings)
			{
				string[] parts = binding.Split(':');
				if (parts.Length > 1 && parts[1].Length > 0)
					return parts[1];
			}
			return String.Empty;
		}

		private static string[] Read(string path, string property)
		{
			using (DirectoryEntry entry = new DirectoryEntry(path))
			{
				PropertyValueCollection values = entry.Properties[property];
				string[] result = new string[values.Count];
				for (int i = 0; i < values.Count; i++)
					result[i] = Convert.ToString(values[i]);
				return result;
			}
		}
	}
}
