/*
 * Holds one volume's three names (device name, GUID volume name and drive letter), plus its
 * symbolic links and the mount points on it. It can hand back any of the three names as a path
 * root. Identity rests on the device name alone, compared ignoring case, so two instances with
 * different links or mount points still count as equal and hash alike. The add methods keep the
 * symlink and mount point lists free of duplicates.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FSCRLib.VolumeManagement
{
    /// <summary>
    /// Marked serializable, as is VolumesMap, which holds a list of these.
    /// </summary>
    [Serializable]
    public class VolumeInfo
    {
        #region Fields
        private string deviceName;
        private string deviceGuidName;
        private string driveLetter;
        private List<string> symLinks = new List<string>();
        private List<MountPointData> mountPoints = new List<MountPointData>();
        #endregion

        #region Constructors
        public VolumeInfo() {}
        #endregion

        #region Properties
        public string DeviceName
        {
            get { return deviceName; }
            set { deviceName = value; }
        }
        public string DeviceGuidName
        {
            get { return deviceGuidName; }
            set { deviceGuidName = value; }
        }
        public string DriveLetter
        {
            get { return driveLetter; }
            set { driveLetter = value; }
        }
        public List<string> SymLinks
        {
            get { return symLinks; }
            set { symLinks = value; }
        }
        public List<MountPointData> MountPoints
        {
            get { return mountPoints; }
            set { mountPoints = value; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Adds the pair only when no existing entry is equal to it by MountPointData's own Equals.
        /// A duplicate returns false and leaves the list unchanged.
        /// </summary>
        public bool AddMountPoint(MountPointData mpd)
        {
            if (!mountPoints.Contains(mpd))
            {
                mountPoints.Add(mpd);
                return true;
            }

            return false;
        }
        /// <summary>
        /// Calls AddMountPoint per item and discards its result, so duplicates are skipped
        /// silently, whether they occur within the input or are already present.
        /// </summary>
        public void AddMountPointRange(IEnumerable<MountPointData> mpdList)
        {
            foreach (MountPointData mpd in mpdList)
            {
                AddMountPoint(mpd);
            }
        }
        /// <summary>
        /// The duplicate check goes through ContainsSymLink and ignores case, so adding a link that
        /// differs from an existing one only in letter case returns false.
        /// </summary>
        public bool AddSymLink(string symLink)
        {
            if (ContainsSymLink(symLink))
            {
                return false;
            }

            symLinks.Add(symLink);
            return true;
        }
        public void AddSymLinkRange(IEnumerable<string> symLinkList)
        {
            foreach (string s in symLinkList)
            {
                AddSymLink(s);
            }
        }
        /// <summary>
        /// Equality looks only at the device name, ignoring case. GetHashCode uses the same
        /// comparer so the two agree, which matters for hash sets and for the List.IndexOf lookups
        /// in VolumesAnalyzer.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is VolumeInfo))
            {
                return false;
            }

            VolumeInfo vi = (VolumeInfo)obj;

            return string.Equals(deviceName, vi.deviceName, StringComparison.OrdinalIgnoreCase);
        }
        public override int GetHashCode()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(deviceName);
        }
        public bool ContainsSymLink(string path)
        {
            foreach (string s in symLinks)
            {
                if (string.Equals(s, path, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// The GUID form has trailing backslashes trimmed so callers can prefix-match or combine
        /// it; drive letter and device name come back as stored. Any other enum value throws
        /// ArgumentException, and the GUID case throws if that name was never set.
        /// </summary>
        public string GetDeviceRoot(PathType pathType)
        {
            switch (pathType)
            {
                case PathType.DriveLetter:
                    return driveLetter;
                case PathType.DeviceName:
                    return deviceName;
                case PathType.GuidName:
                    return deviceGuidName.TrimEnd(new[] { '\\' });
                default:
                    throw new ArgumentException("Invalid parameter: " + pathType);
            }
        }
        #endregion
    }
}
