using System;
using System.Collections.Generic;
using System.Linq;
using sessioninterfaces.ComputerCollectionTypes;
using ComputerCollectionManagement.Interfaces;

/// <summary>
/// Class-wrapper that exports the IPRange discovery singature from DiscoverySharedObject as IComputerSource
/// </summary>
sealed partial class IpAddressComputerSource : IComputerSource
{
    readonly IPRangeSource rangeSource;
    readonly DiscoverySharedObject sharedObject;
    
    public IpAddressComputerSource(DiscoverySharedObject discoveryobj)
    {
        this.sharedObject = discoveryobj;
        // Throws InvalidCastException unless Source is an IPRangeSource.
        this.rangeSource = (IPRangeSource)sharedObject.Source;
    }

    #region IComputerSource Members
    /// <summary>
    /// Returns correspinding shared object of the collection discovery manager
    /// </summary>
    public DiscoverySharedObject DiscoveryObject
    {
        get
        {
            return sharedObject;
        }
    }

    /// <summary>
    /// Type of the source shows what discovery singature was used
    /// </summary>
    public ComputerSourceType Type
    {
        get
        {
            return ComputerSourceType.IPRange;
        }
    }

    public System.Collections.Generic.IEnumerator<IComputerItem> GetEnumerator()
    {
        // GetComputers is an iterator, so no address is produced before the first MoveNext. Each
        // enumeration walks the range again.
        return GetComputers(sharedObject, rangeSource).GetEnumerator();        
    }

    #endregion

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    /// <summary>
    /// Yields one item per address, in the order GetAllAddresses returns them. An empty range gives
    /// an empty source.
    /// </summary>
    static IEnumerable<IComputerItem> GetComputers(DiscoverySharedObject discoveryObject, IPRangeSource range)
    {
        foreach (IP address in IPRangeSource.GetAllAddresses(range))
        {
            yield return MakeItem(discoveryObject, address);
        }
    }
}
