/*
 * Translates between DiscoverySharedObject, which holds a platform and a typed source, and the
 * older SharedObject, which holds a type string and a name. Three pairings are supported: platform
 * ID 4 with ComputerNameSource as "Computer", ID 5 with WindowsFileShareSource as "File Share",
 * and ID 6 with SQLInstanceSource as "SQL Instance". Every other combination converts to null. The
 * controller relies on that null to treat an object as not local.
 */
using System;
using EllaVan.ChangeReporterProviderInterfaces;
using sessioninterfaces.ComputerCollectionTypes;


namespace EllaVan.ComputerCollectionCRProviderType
{
    public class ConfHelper
    {
       
        /// <summary>
        /// Backward compatibility 
        /// Converts DiscoverySharedObject to SharedObject
        /// </summary>
        /// <param name="dso"></param>
        /// <returns></returns>
        public static SharedObject ConvertToLegacy(DiscoverySharedObject dso)
        {
            // Returned only when the platform ID and the source type form one of the three pairs.
            // For example, ID 4 with a SQLInstanceSource gives null.
            SharedObject so = new SharedObject();

            switch (dso.Platform.ID)
            { 
                case 4:
                    // The source type must match the platform; an ID alone is not enough.
                    if (dso.Source is ComputerNameSource)
                    {
                        so.Type = "Computer";
                        so.Name = ((ComputerNameSource)dso.Source).Name;
                    }
                    else
                        return so = null;
                    break;
                case 5:
                    if (dso.Source is WindowsFileShareSource)
                    {
                        so.Type = "File Share";
                        WindowsFileShareSource wfs = (WindowsFileShareSource)dso.Source;
                        so.Name = wfs.Name;
                    }
                    else
                        so = null;
                    break;
                case 6:
                    if (dso.Source is SQLInstanceSource)
                    {
                        so.Type = "SQL Instance";
                        so.Name = ((SQLInstanceSource)dso.Source).Name;
                    }
                    else
                        so = null;
                    break;
                default:
                    so = null;
                    break;
            }

            return so;
        }

        /// <summary>
        /// Backward compatabilty
        /// Converts legacy SharedObject to DiscoverySharedObject
        /// </summary>
        /// <param name="so"></param>
        /// <returns></returns>
         public static DiscoverySharedObject ConvertToDiscovery(SharedObject so)
        {
            DiscoverySharedObject dso = new DiscoverySharedObject();

            // The type string must match exactly, including case; any other string gives null.
            switch (so.Type)
            { 
                case "Computer":
                    dso.Platform = PlatformCollection.DefaulCollection[4];
                    dso.Source = new ComputerNameSource(so.Name);
                    break;
                case "File Share":
                    dso.Platform = PlatformCollection.DefaulCollection[5];
                    // The file share source is built with its parameterless constructor and then
                    // named, unlike the other two cases.
                    dso.Source = new WindowsFileShareSource();
                    ((WindowsFileShareSource)dso.Source).Name = so.Name;
                    break;
                case "SQL Instance":
                    dso.Platform = PlatformCollection.DefaulCollection[6];
                    dso.Source = new SQLInstanceSource(so.Name);
                    break;
                default:
                    dso = null;
                    break;
            }
            return dso;
        }
    }
}
