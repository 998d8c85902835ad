using System;
using System.Collections.Generic;
using sessioninterfaces.ComputerCollectionTypes;
using ComputerCollectionManagement.Interfaces;

/// <summary>
/// Class-wrapper that exports the AD discovery singature from DiscoverySharedObject as IComputerSource
/// </summary>
sealed class AdComputerSource : IComputerSource
{
    // singature discovery
    readonly ADContainerSource adSource;
    readonly DiscoverySharedObject sharedObject;
    
    public AdComputerSource(DiscoverySharedObject discoveryobj)
    {
        // Throws InvalidCastException unless Source is an ADContainerSource. The factory builds
        // this class only for that type.
        this.adSource = (ADContainerSource)discoveryobj.Source;
        this.sharedObject = discoveryobj;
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
            return ComputerSourceType.AD;
        }
    }

    /// <summary>
    /// As an iterator, this calls GetComputers only when enumeration starts, and again on each new
    /// enumeration. Nothing is cached, so each pass reflects what the AD source returns at that
    /// moment.
    /// </summary>
    public System.Collections.Generic.IEnumerator<IComputerItem> GetEnumerator()
    {
        // gef set of computers from AD class
        IEnumerable<string> cs = adSource.GetComputers();
        foreach (var c in cs)
        {
            yield return new ComputerItem(c);
        }
    }
    #endregion

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}

/// <summary>
/// Simple class IComputerItem
/// </summary>
internal sealed class ComputerItem : IComputerItem
{
    public ComputerItem(string name)
    {
        this.itemValue = name;
    }

    public string itemValue;
    #region IComputerItem Members

    public string Name
    {
        get { return itemValue; }
    }

    #endregion
    /// <summary>
    /// Returns the name, so an item prints as its computer name.
    /// </summary>
    public override string ToString()
    {
        return Name;
    }
}
