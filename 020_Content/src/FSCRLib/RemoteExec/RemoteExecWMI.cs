using System;
using System.Collections.Generic;
using System.IO;
using System.Management;
using System.Threading;

namespace FSCRLib.RemoteExec
{
    public enum FileLocation { OnLocalMachine, OnRemoteMachine }

    /// <summary>
    /// Runs a program on a server: copies it (and its additional files) into a temporary folder of the server's
    /// admin share, starts it there through WMI Win32_Process.Create and waits for it to end. Its results are read
    /// from <see cref="TargetPath"/>.
    /// </summary>
    public class RemoteExecWMI
    {
        private string server;
        private string exePath;
        private FileLocation location;
        private List<string> additionalFiles = new List<string>();
        private string folderName = "fscr_" + Guid.NewGuid().ToString("N");

        public ImpersonationLevel impersonationLevel = ImpersonationLevel.Impersonate;

        public RemoteExecWMI(string server, string exePath, FileLocation location)
        {
            this.server = server;
            this.exePath = exePath;
            this.location = location;
        }

        public List<string> AdditionalFiles
        {
            get { return additionalFiles; }
        }

        /// <summary>The program's folder on the server, seen through its admin share.</summary>
        public string TargetPath
        {
            get { return Funcs.Combine(@"\\" + server, Globals._shareRoot, "Temp", folderName); }
        }

        /// <summary>The same folder as the server sees it.</summary>
        private string RemoteLocalPath
        {
            get { return Funcs.Combine(@"%SystemRoot%\Temp", folderName); }
        }

        public void Run(bool copyFiles, bool waitForExit, bool removeFiles, string arguments)
        {
            string program = exePath;
            if (copyFiles && location == FileLocation.OnLocalMachine)
            {
                Directory.CreateDirectory(TargetPath);
                File.Copy(exePath, Funcs.Combine(TargetPath, Path.GetFileName(exePath)), true);
                foreach (string file in additionalFiles)
                    File.Copy(file, Funcs.Combine(TargetPath, Path.GetFileName(file)), true);
                program = Funcs.Combine(RemoteLocalPath, Path.GetFileName(exePath));
            }

            ConnectionOptions options = new ConnectionOptions();
            options.Impersonation = impersonationLevel;
            options.EnablePrivileges = true;
            ManagementScope scope = new ManagementScope(@"\\" + server + @"\root\cimv2", options);
            scope.Connect();
            using (ManagementClass process = new ManagementClass(scope, new ManagementPath("Win32_Process"), null))
            {
                ManagementBaseObject input = process.GetMethodParameters("Create");
                input["CommandLine"] = string.IsNullOrEmpty(arguments) ? program : program + " " + arguments;
                if (copyFiles)
                    input["CurrentDirectory"] = RemoteLocalPath;
                ManagementBaseObject output = process.InvokeMethod("Create", input, null);
                uint result = (uint)output["ReturnValue"];
                if (result != 0)
                    throw new InvalidOperationException("Win32_Process.Create on " + server + " returned " + result);
                uint processId = (uint)output["ProcessId"];
                if (waitForExit)
                {
                    ObjectQuery query = new ObjectQuery("SELECT ProcessId FROM Win32_Process WHERE ProcessId = " + processId);
                    using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, query))
                    {
                        while (searcher.Get().Count > 0)
                            Thread.Sleep(1000);
                    }
                }
            }
            if (removeFiles)
                Directory.Delete(TargetPath, true);
        }
    }
}
