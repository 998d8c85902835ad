/*
 * Filters discovered shared objects down to those whose platform appears in the supported list
 * given at construction, matching through Platform.Equals, which compares IDs.
 */
using System.Collections.Generic;

namespace sessioninterfaces.ComputerCollectionTypes
{
    public class SharedObjectFilter
    {
        public SharedObjectFilter(IEnumerable<Platform> supportedPlatforms)
        {
            m_SupportedPlatforms = supportedPlatforms;
        }

        public List<DiscoverySharedObject> FilterSupportedSharedObjects(IEnumerable<DiscoverySharedObject> input)
        {
            List<DiscoverySharedObject> result = new List<DiscoverySharedObject>();

            foreach (DiscoverySharedObject obj in input)
            {
                if (IsSharedObjectTypeSupported(obj.Platform))
                    result.Add(obj);
            }

            return result;
        }

        public bool IsSharedObjectTypeSupported(Platform platform)
        {
            foreach (Platform item in m_SupportedPlatforms)
            {
                // Platform.Equals needs the exact same type and the same ID, and a null platform
                // never matches; the supported list is enumerated again on every call.
                if (item.Equals(platform))
                    return true;
            }
            return false;
        }

        public bool IsSharedObjectSupported(DiscoverySharedObject obj)
        {
            return IsSharedObjectTypeSupported(obj.Platform);
        }

        private IEnumerable<Platform> m_SupportedPlatforms;
    }
}
