using System;
using System.Collections.Generic;
using System.IO;
using System.Net.NetworkInformation;
using System.Xml.Serialization;
using Microsoft.Win32;

namespace SCMLib.EventAnalysis
{
    /// <summary>One configuration object of a server: its class, name and properties.</summary>
    public class SCObject
    {
        [XmlAttribute] public string Class;
        [XmlAttribute] public string Name;
        public List<SCProperty> Properties = new List<SCProperty>();

        public SCObject()
        {
        }

        public SCObject(string objectClass, string name)
        {
            Class = objectClass;
            Name = name;
        }

        public SCObject Set(string property, object value)
        {
            Properties.Add(new SCProperty { Name = property, Value = Convert.ToString(value) });
            return this;
        }
    }

    public class SCProperty
    {
        [XmlAttribute] public string Name;
        [XmlAttribute] public string Value;
    }

    /// <summary>The configuration of a server at one time: the computer, its drives, network adapters and installed software.</summary>
    public class SystemSnapshot
    {
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(SystemSnapshot));
        private const string UninstallKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";

        [XmlAttribute] public string Server;
        [XmlAttribute] public DateTime Time;
        public List<SCObject> Objects = new List<SCObject>();

        /// <summary>Takes the snapshot of this computer.</summary>
        public static SystemSnapshot Take(string server)
        {
            SystemSnapshot snapshot = new SystemSnapshot { Server = server, Time = DateTime.UtcNow };
            snapshot.Objects.Add(new SCObject("Computer", server)
                .Set("OS version", Environment.OSVersion.VersionString)
                .Set("64-bit", Environment.Is64BitOperatingSystem)
                .Set("Processors", Environment.ProcessorCount)
                .Set("Runtime", Environment.Version));
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                if (drive.DriveType != DriveType.Fixed || !drive.IsReady)
                    continue;
                snapshot.Objects.Add(new SCObject("Drive", drive.Name).Set("Format", drive.DriveFormat).Set("Size", drive.TotalSize));
            }
            foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
            {
                SCObject obj = new SCObject("Network adapter", adapter.Name)
                    .Set("Type", adapter.NetworkInterfaceType)
                    .Set("MAC address", adapter.GetPhysicalAddress());
                foreach (UnicastIPAddressInformation address in adapter.GetIPProperties().UnicastAddresses)
                    obj.Set("IP address", address.Address);
                snapshot.Objects.Add(obj);
            }
            using (RegistryKey uninstall = Registry.LocalMachine.OpenSubKey(UninstallKey))
            {
                if (uninstall != null)
                {
                    foreach (string name in uninstall.GetSubKeyNames())
                    {
                        using (RegistryKey app = uninstall.OpenSubKey(name))
                            snapshot.Objects.Add(new SCObject("Installed software", Convert.ToString(app.GetValue("DisplayName", name)))
                                .Set("Version", app.GetValue("DisplayVersion", string.Empty))
                                .Set("Publisher", app.GetValue("Publisher", string.Empty)));
                    }
                }
            }
            return snapshot;
        }

        public void Save(string file)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            using (StreamWriter writer = new StreamWriter(file))
                serializer.Serialize(writer, this);
        }

        public static SystemSnapshot Load(string file)
        {
            using (StreamReader reader = new StreamReader(file))
                return (SystemSnapshot)serializer.Deserialize(reader);
        }
    }
}
