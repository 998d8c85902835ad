using System;
using System.IO;
using System.Management;

namespace UAVR.ServerLib.Share
{
    /// <summary>
    /// The network share through which agents and the console reach the session storage folder.
    /// </summary>
    public static class AuditArchiveShare
    {
        public static void EnsureShareExists(string path)
        {
            EnsureShareExists(path, Path.GetFileName(path.TrimEnd('\\', '/')) + "$");
        }

        public static void EnsureShareExists(string path, string name)
        {
            Directory.CreateDirectory(path);
            using (var shares = new ManagementClass("Win32_Share"))
            {
                foreach (ManagementObject share in shares.GetInstances())
                {
                    if (string.Equals((string)share["Name"], name, StringComparison.OrdinalIgnoreCase))
                        return;
                }
                ManagementBaseObject input = shares.GetMethodParameters("Create");
                input["Path"] = path;
                input["Name"] = name;
                input["Type"] = 0;
                ManagementBaseObject result = shares.InvokeMethod("Create", input, null);
                uint code = Convert.ToUInt32(result["ReturnValue"]);
                if (code != 0)
                    throw new IOException(string.Format("Win32_Share.Create of {0} returned {1}", path, code));
            }
        }
    }
}
