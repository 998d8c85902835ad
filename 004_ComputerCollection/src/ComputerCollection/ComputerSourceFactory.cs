/*
 * Chooses the IComputerSource wrapper that matches the runtime type of a shared object's Source
 * and passes it the whole shared object. ComputerCollectionEnumerator calls it once per object
 * that survives its platform filter.
 */
using System;
using System.Linq;
using sessioninterfaces.ComputerCollectionTypes;
using ComputerCollectionManagement.Interfaces;

/// <summary>
/// Is a factory producing ComputerSource objects
/// </summary>
sealed class ComputerSourceFactory : IComputerSourceFactory
{
    #region IComputerSourceFactory Members
    /// <summary>
    /// Makes computer source from the discovery object
    /// </summary>
    /// <param name="sharedObject">shared discovery object</param>
    /// <returns>IComputerSource</returns>
    public IComputerSource MakeSource(DiscoverySharedObject sharedObject)
    {
        // Only the type is tested here; each wrapper casts Source again in its own constructor.
        var source = sharedObject.Source;
        if (source is IPRangeSource)
        {
            return new IpAddressComputerSource(sharedObject);
        }
        else if (source is ComputerNameSource)
        {
            return new ComputerNameComputerSource(sharedObject);
        }
        else if (source is ADContainerSource)
        {
            return new AdComputerSource(sharedObject);
        }
        else if (source is FilePathSource)
        {
            return new FilePathComputerSource(sharedObject);
        }

        // Reached when Source is none of the four handled types, including null, since an is test
        // on null is false.
        throw new ArgumentException(ComputerCollectionManagement.Properties.Resource.Error_FactoryCannotIdentify);
    }

    #endregion
}
