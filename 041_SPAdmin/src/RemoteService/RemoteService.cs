using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.ServiceProcess;

namespace RemoteService
{
    /// <summary>
    /// Deploys a program as a Windows service on a machine through its service control manager: each call returns an
    /// empty string when it succeeds, else the error. The folder is the program's folder on that machine.
    /// </summary>
    internal static class RemoteService
    {
        public static string Exists(ref bool exists, string path, string host)
        {
            try
            {
                exists = Find(path, host) != null;
                return string.Empty;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        public static string Create(string path, List<string> files, string exeName, string displayName, string host, string serviceName)
        {
            try
            {
                Directory.CreateDirectory(path);
                foreach (string file in files)
                    File.Copy(file, Path.Combine(path, Path.GetFileName(file)), true);
                return Sc(host, string.Format("create \"{0}\" binPath= \"{1}\" DisplayName= \"{2}\"", ServiceName(path),
                    Path.Combine(path, Path.GetFileName(exeName)), displayName));
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        public static string IsStarted(ref bool started, string path, string host)
        {
            try
            {
                ServiceController service = Find(path, host);
                started = service != null && service.Status != ServiceControllerStatus.Stopped;
                return string.Empty;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        public static string Start(string path, string host)
        {
            try
            {
                new ServiceController(ServiceName(path), host).Start();
                return string.Empty;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        public static string Remove(string path, string host)
        {
            return Sc(host, "delete \"" + ServiceName(path) + "\"");
        }

        /// <summary>The service of a folder: one per folder.</summary>
        private static string ServiceName(string path)
        {
            return "SPAdmin_" + Math.Abs(path.ToLowerInvariant().GetHashCode());
        }

        private static ServiceController Find(string path, string host)
        {
            foreach (ServiceController service in ServiceController.GetServices(host))
                if (string.Equals(service.ServiceName, ServiceName(path), StringComparison.OrdinalIgnoreCase))
                    return service;
            return null;
        }

        private static string Sc(string host, string arguments)
        {
            try
            {
                ProcessStartInfo start = new ProcessStartInfo("sc.exe", "\\\\" + host + " " + arguments)
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    CreateNoWindow = true
                };
                using (Process sc = Process.Start(start))
                {
                    string output = sc.StandardOutput.ReadToEnd();
                    sc.WaitForExit();
                    return sc.ExitCode == 0 ? string.Empty : output.Trim();
                }
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
    }
}
