using System;
using System.Collections.Generic;
using System.Linq;
using sessioninterfaces.ComputerCollectionTypes;
using ComputerCollectionManagement.Interfaces;

/// <summary>
/// Class-wrapper that exports the ComputerName discovery singature from DiscoverySharedObject as IComputerSource
/// </summary>
sealed class ComputerNameComputerSource : IComputerSource
{
    readonly ComputerNameSource source;
    readonly DiscoverySharedObject discovery;
    readonly List<IComputerItem> items;
    
    public ComputerNameComputerSource(DiscoverySharedObject discovery)
    {
        // Throws InvalidCastException unless Source is a ComputerNameSource.
        this.source = (ComputerNameSource)discovery.Source;
        this.discovery = discovery;
        // The single item is built once here. Every enumeration then yields the same one-element
        // list with the same ComputerItem, holding the name read at construction.
        items = new List<IComputerItem>(new ComputerItem[] { new ComputerItem(source.Name) });
    }

    #region IComputerSource Members
    /// <summary>
    /// Returns correspinding shared object of the collection discovery manager
    /// </summary>
    public DiscoverySharedObject DiscoveryObject
    {
        get
        {
            return discovery;
        }
    }

    /// <summary>
    /// Type of the source shows what discovery singature was used
    /// </summary>
    public ComputerSourceType Type
    {
        get
        {
            return ComputerSourceType.ComputerName;
        }
    }

    public System.Collections.Generic.IEnumerator<IComputerItem> GetEnumerator()
    {
        return items.GetEnumerator();
    }
    #endregion

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
