using System;

namespace sessioninterfaces.ComputerCollectionTypes
{
    /// <summary>
    /// An object to audit: the platform it runs and the source that names or discovers it.
    /// </summary>
    [Serializable]
    public class DiscoverySharedObject
    {
        private Platform platform;
        private SharedObjectSource source;

        public DiscoverySharedObject()
        {
        }

        public DiscoverySharedObject(Platform platform, SharedObjectSource source)
        {
            this.platform = platform;
            this.source = source;
        }

        public Platform Platform
        {
            get { return platform; }
            set { platform = value; }
        }

        public SharedObjectSource Source
        {
            get { return source; }
            set { source = value; }
        }

        public override bool Equals(object obj)
        {
            DiscoverySharedObject other = obj as DiscoverySharedObject;
            if (other == null)
                return false;
            return Equals(platform, other.platform) && Equals(source, other.source);
        }

        public override int GetHashCode()
        {
            return platform == null ? 0 : platform.GetHashCode();
        }

        public override string ToString()
        {
            return String.Format("{0}: {1}", platform, source == null ? String.Empty : source.ToStringEx());
        }
    }
}
