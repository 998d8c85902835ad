/*
 * Reads a SharedModules.xml file from a config folder, deserializes it into a list of module paths
 * and loads each listed assembly into the current app domain. SharedModulesController.Load first
 * checks that the file exists and is non-empty. It then passes the file to
 * SharedModulesConfigurationController.Load for deserialization, and the result to
 * SharedModulesLoader for loading. Relative paths are resolved against the shared modules folder,
 * while absolute ones are used as written.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using System.Collections.Generic;
#region Schema Definition
namespace EllaVan.SharedProviderModulesController
{
	public class SharedModule
	{
		#region SharedModulePath

		SharedModulePath _sharedModulePath;

		/// <summary>
		/// Because Path is created here, a SharedModule element with no Path child keeps an empty
		/// relative path instead of null.
		/// </summary>
		public SharedModule()
		{
			SharedModulePath = new SharedModulePath();
		}

		[XmlElement("Path")]
		public SharedModulePath SharedModulePath { get { return _sharedModulePath; } set { _sharedModulePath = value; } }

		#endregion

	}
	public class SharedModulePath
	{
		#region IsRelativePath

		/// <summary>
		/// Defaults to true, so a Path element without the isRelativePath attribute is resolved
		/// under the shared modules folder.
		/// </summary>
		bool _isRelativePath = true;
		[XmlAttribute("isRelativePath")]
		public bool IsRelativePath
		{
			get { return _isRelativePath; }
			set { _isRelativePath = value; }
		}

		#endregion

		#region Path

		string _path = String.Empty;
		/// <summary>
		/// The path is the element's text content, as in &lt;Path
		/// isRelativePath="false"&gt;C:\mods\a.dll&lt;/Path&gt;.
		/// </summary>
		[XmlText]
		public string Path
		{
			get { return _path; }
			set { _path = value; }
		}

		#endregion

	}
	[XmlRoot("SharedModules", Namespace = null, IsNullable = false)]
	public class SharedModulesConfiguration
	{
		#region SharedModules

		List<SharedModule> _sharedModules = new List<SharedModule>();

		/// <summary>
		/// Marking the list as an element places the SharedModule elements directly under the root,
		/// with no wrapping element.
		/// </summary>
		[XmlElement("SharedModule")]
		public List<SharedModule> SharedModules { get { return _sharedModules; } set { _sharedModules = value; } }

		#endregion
	}
}
#endregion
#region LoaderController
namespace EllaVan.SharedProviderModulesController
{
	public static class SharedModulesConfigurationController
	{
		public static SharedModulesConfiguration Load(string sharedModulesConfigurationPath)
		{
			Trace.TraceInformation("Loading shared modules configuration");

			using (FileStream stream = new FileStream(sharedModulesConfigurationPath, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				// A zero-length stream is rejected before deserialization, with an
				// ArgumentException that carries an empty message.
				if (stream.Length == 0)
				{
					throw new ArgumentException(string.Empty);
				}

				XmlSerializer s = new XmlSerializer(typeof(SharedModulesConfiguration));
				return s.Deserialize(stream) as SharedModulesConfiguration;
			}
		}
	}
	public static class SharedModulesController
	{
		private static readonly string _sharedModulesConfigurationFileName = "SharedModules.xml";

		public static void Load(string sharedModulesFolder, string configFolder)
		{
			Trace.TraceInformation("Loading shared modules, Path: {0}; ConfigFolder: {1}", sharedModulesFolder, configFolder);

			string sharedModulesPath = Path.Combine(configFolder, GetSharedModulesConfigurationFileName());

			// A missing or zero-length config file is only traced as a warning, and then nothing
			// is loaded.
			if (!IsCorrectFileInfo(sharedModulesPath))
			{
				Trace.TraceWarning("File,{0} does not exists or empty, skipping load assemblies", sharedModulesPath);
				return;
			}

			LoadSharedModules(sharedModulesFolder, sharedModulesPath);
		}

		private static bool IsCorrectFileInfo(string sharedModulesPath)
		{
			FileInfo f = new FileInfo(sharedModulesPath);
			return f.Exists && f.Length > 0;
		}

		/// <summary>
		/// sharedModulesPath receives the modules folder and fileName receives the full config file
		/// path, as passed from Load.
		/// </summary>
		private static void LoadSharedModules(string sharedModulesPath, string fileName)
		{
			SharedModulesConfiguration configuration = SharedModulesConfigurationController.Load(fileName);
			SharedModulesLoader.Load(sharedModulesPath, configuration);
		}

		private static string GetSharedModulesConfigurationFileName()
		{
			return _sharedModulesConfigurationFileName;
		}
	}
	public static class SharedModulesLoader
	{
		public static void Load(string sharedModulesFolder, SharedModulesConfiguration configuration)
		{
			Trace.TraceInformation("Loading shared modules into App Domain");

            // Modules are loaded one at a time, in the order they appear in the document.
            configuration.SharedModules.ForEach(sharedModule => AppDomainLoad(sharedModulesFolder, sharedModule));
		}

		private static void AppDomainLoad(string sharedModulesFolder, SharedModule sharedModule)
		{
			// For example, a folder of C:\app\modules with a relative Path of a.dll gives
			// C:\app\modules\a.dll.
			string filePath = sharedModule.SharedModulePath.IsRelativePath ? Path.Combine(sharedModulesFolder, sharedModule.SharedModulePath.Path) : sharedModule.SharedModulePath.Path;

			Trace.TraceInformation("Loading shared module {0}, Full path is {1}", sharedModule.SharedModulePath.Path, filePath);

			try
			{
                Assembly.LoadFrom(filePath);
			}
			catch (Exception ex)
			{
				// The error is only traced, so one failed assembly does not stop the remaining
				// modules from loading.
				Trace.TraceError("Failed to load shared module , Error message is {0}", ex.Message);
			}
		}
	}
} 
#endregion
