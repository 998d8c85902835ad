/*
 * Wraps a shared discovery object whose Source is a FilePathSource as an IComputerSource of type
 * DynamicFile, keeping the shared object for DiscoveryObject and turning each string the source
 * yields into a ComputerItem. Nothing is read at construction time; items are produced lazily
 * during enumeration.
 */
using System;
using System.Collections.Generic;
using sessioninterfaces.ComputerCollectionTypes;
using ComputerCollectionManagement.Interfaces;

sealed class FilePathComputerSource : IComputerSource
{
    readonly FilePathSource source;
    readonly DiscoverySharedObject discovery;
    
    public FilePathComputerSource(DiscoverySharedObject discoveryobj)
    {
        // The cast is a precondition: a Source of any other type throws InvalidCastException here.
        this.source = (FilePathSource)discoveryobj.Source;
        this.discovery = discoveryobj;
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
            return ComputerSourceType.DynamicFile;
        }
    }

    public System.Collections.Generic.IEnumerator<IComputerItem> GetEnumerator()
    {
        // Runs again on every enumeration, so each pass reflects what the source returns at that
        // moment.
        var cs = source.GetItems(false, false);
        foreach (var currentPath in cs)
        {
            yield return new ComputerItem(currentPath);
        }
    }
    #endregion

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
