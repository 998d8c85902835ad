/*
 * Converts managed object names in both directions between their encoded internal form and their
 * display form. Both conversions are passed through to Shared_Methods.
 */
using EllaVanLib;
using sessioninterfaces;

namespace EllaVan.ChangeReporterConfigurator
{
    public static class ManagedObjectNameConvertor
    {
        public static string DisplayName(string internalName)
        {
            return Shared_Methods.ConvertEncodedManObjNameToNormal(internalName);
        }

        public static string InternalName(string displayName)
        {
            return Shared_Methods.ConvertNormalToEncodedManObjName(displayName);
        }
    }
}
