using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;

namespace SCMLib
{
    /// <summary>The editions of SCCR: the stand-alone product (Default) and the console's provider (Federated).</summary>
    public enum EditionType
    {
        Default,
        Federated
    }

    public static class Globals
    {
        /// <summary>No licence key is made here: SCCR runs as the free edition.</summary>
        public static bool m_bFullVersion = false;
        public static EditionType Edition = EditionType.Federated;
        public const string AgentServiceName = "EllaVanSCCRAgent";
        public const string AgentServiceDisplayName = "EllaVan Server Configuration Change Reporter Agent";
        /// <summary>The product's key under HKLM: InstallPath, and the agent's settings in its Agent subkey.</summary>
        public const string ProductRegistryPath = @"SOFTWARE\EllaVan\Server Configuration Change Reporter";
    }

    public static class Tracer
    {
        public static void TraceInfo(string message)
        {
            Trace.TraceInformation(message);
        }

        public static void TraceFormatInfo(string format, params object[] args)
        {
            Trace.TraceInformation(args == null || args.Length == 0 ? format : string.Format(format, args));
        }
    }

    public static class Funcs
    {
        /// <summary>Joins the parts to the path; a path that is not set (an environment variable not defined) counts as empty.</summary>
        public static string Combine(string path, params string[] parts)
        {
            foreach (string part in parts)
                path = path == null ? part : Path.Combine(path, part);
            return path;
        }

        public static string GetProcessDirectory()
        {
            return AppDomain.CurrentDomain.BaseDirectory;
        }

        public static void CreateDirectory(string path)
        {
            Directory.CreateDirectory(path);
        }

        /// <summary>Copies the files and folders of source into target, overwriting what is there.</summary>
        public static void CopyDirectoryContent(string source, string target)
        {
            Directory.CreateDirectory(target);
            foreach (string file in Directory.GetFiles(source))
                File.Copy(file, Path.Combine(target, Path.GetFileName(file)), true);
            foreach (string dir in Directory.GetDirectories(source))
                CopyDirectoryContent(dir, Path.Combine(target, Path.GetFileName(dir)));
        }

        /// <summary>The folder of the task settings files (profile.xml): the install folder's config folder.</summary>
        public static string GetXmlPath(EditionType edition)
        {
            string installPath = null;
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(Globals.ProductRegistryPath))
                if (key != null)
                    installPath = key.GetValue("InstallPath") as string;
            return Combine(string.IsNullOrEmpty(installPath) ? GetProcessDirectory() : installPath, ResourcesEx.STR_CONFIG_DIR);
        }
    }

    public static class SCSnapFunctions
    {
        /// <summary>The data folder of a managed object under a repository.</summary>
        public static string GetManagedObjectDataDir(string reposPath, string managedObjectName, EditionType edition)
        {
            return Path.Combine(reposPath, sessioninterfaces.Shared_Methods.ConvertNormalToEncodedManObjName(managedObjectName));
        }
    }

    /// <summary>The progress of a long job: percent done and the step it is at.</summary>
    public interface IProgressCounter
    {
        int Percent { get; }
        string Step { get; }
    }
}
