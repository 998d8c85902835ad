using System.Collections.Generic;
using System.Drawing;
using sessioninterfaces.ComputerCollectionTypes;

namespace sessioninterfaces.SharedObjectType
{
    /// <summary>
    /// A kind of shared object (computer, file share, ...) with the helpers that sort discovery objects by platform
    /// and list their computers.
    /// </summary>
    public class ISharedObjectType
    {
        private string type = string.Empty;
        private Icon icon;

        public ISharedObjectType()
        {
        }

        public ISharedObjectType(string Type, Icon Icon)
        {
            this.type = Type;
            this.icon = Icon;
        }

        public string Type
        {
            get { return type; }
            set { type = value; }
        }

        public Icon Icon
        {
            get { return icon; }
            set { icon = value; }
        }

        /// <summary>Adds to <paramref name="listDiscoverySharedObject"/> the objects of <paramref name="sharedObjList"/> whose platform is in <paramref name="platformList"/>.</summary>
        public static void FilterSharedObjects(List<DiscoverySharedObject> sharedObjList, List<DiscoverySharedObject> listDiscoverySharedObject, List<Platform> platformList)
        {
            listDiscoverySharedObject.AddRange(new SharedObjectFilter(platformList).FilterSupportedSharedObjects(sharedObjList));
        }

        /// <summary>
        /// The computer names of the objects: from computer names, IP ranges, files and AD sources; with
        /// <paramref name="winComputers"/> only the objects of the Windows computers platform count.
        /// </summary>
        public static List<string> GetComputers(ICollection<DiscoverySharedObject> objects, bool winComputers)
        {
            List<string> computers = new List<string>();
            foreach (DiscoverySharedObject obj in objects)
            {
                if (winComputers && (obj.Platform == null || !obj.Platform.Equals(PredefinedPlatform.ActiveDirectory)))
                    continue;

                List<string> names = new List<string>();
                if (obj.Source is ComputerNameSource)
                    names.Add(((ComputerNameSource)obj.Source).Name);
                else if (obj.Source is IPRangeSource)
                {
                    foreach (IP ip in IPRangeSource.GetAllAddresses((IPRangeSource)obj.Source))
                        names.Add(ip.ToString());
                }
                else if (obj.Source is FilePathSource)
                    names.AddRange(((FilePathSource)obj.Source).GetItems(false, false));
                else if (obj.Source is ADSource)
                    names.AddRange(((ADSource)obj.Source).GetComputers());

                foreach (string name in names)
                {
                    if (!computers.Exists(c => string.Equals(c, name, System.StringComparison.OrdinalIgnoreCase)))
                        computers.Add(name);
                }
            }
            return computers;
        }
    }
}
