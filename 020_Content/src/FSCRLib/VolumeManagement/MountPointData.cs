using System;

namespace FSCRLib.VolumeManagement
{
    public enum PathType { DriveLetter, DeviceName, GuidName }

    /// <summary>
    /// A mount point and the volume (its GUID name) mounted there; ordered by nesting, outer mount points first.
    /// </summary>
    [Serializable]
    public class MountPointData : IComparable
    {
        private string mountPoint;
        private string mountedVolume;

        public MountPointData() {}

        public MountPointData(string mountPoint, string mountedVolume)
        {
            this.mountPoint = mountPoint;
            this.mountedVolume = mountedVolume;
        }

        public string MountPoint
        {
            get { return mountPoint; }
            set { mountPoint = value; }
        }

        public string MountedVolume
        {
            get { return mountedVolume; }
            set { mountedVolume = value; }
        }

        public int CompareTo(object obj)
        {
            MountPointData other = (MountPointData)obj;
            return (Funcs.RemoveTrailingSlash(mountPoint) ?? string.Empty).Length.CompareTo((Funcs.RemoveTrailingSlash(other.mountPoint) ?? string.Empty).Length);
        }

        public override bool Equals(object obj)
        {
            MountPointData other = obj as MountPointData;
            return other != null && string.Equals(other.mountPoint, mountPoint, StringComparison.OrdinalIgnoreCase)
                && string.Equals(other.mountedVolume, mountedVolume, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(mountPoint ?? string.Empty);
        }
    }
}
