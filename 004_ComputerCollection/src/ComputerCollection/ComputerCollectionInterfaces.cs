using System;
using System.Collections.Generic;

namespace ComputerCollectionManagement
{
    using sessioninterfaces.ComputerCollectionTypes;
    using ComputerCollectionManagement.Interfaces;

    /// <summary>
    /// Is a generic enumerator for collection of sources
    /// </summary>
    public class ComputerCollectionEnumerator : IEnumerable<IComputerSource>
    {
        IEnumerable<IComputerSource> sources;
        
        /// <summary>
        /// Creates enumerator over sources
        /// 
        /// </summary>
        /// <param name="objects">enumerable comuter sources</param>
        public ComputerCollectionEnumerator(IEnumerable<DiscoverySharedObject> objects)
            : this(new ComputerSourceFactory(), objects)
        {

        }

        /// <summary>
        /// Creates a enumerator that uses certain IComputerSourceFactory
        /// </summary>
        public ComputerCollectionEnumerator(IComputerSourceFactory computerSourceFactory, IEnumerable<DiscoverySharedObject> objects)
        {
            // restrict sources
            var sharedObjectsFilter = new SharedObjectFilter(new Platform[] { PlatformCollection.DefaulCollection[4] });
            // The filter runs before any source is made, so the factory only ever sees shared
            // objects that pass it. It keeps those supported by the one platform taken from index
            // 4 of the default collection.
            objects = sharedObjectsFilter.FilterSupportedSharedObjects(objects);
            // CreateSources is an iterator, so no source is made here. Factory calls, and their
            // ArgumentException for an unknown source type, happen only when the result is
            // enumerated.
            sources = CreateSources(computerSourceFactory, objects);
        }


        #region IEnumerable<IComputerSource> Members

        /// <summary>
        /// Returns strongly typed collection source's enumerator
        /// </summary>
        /// <returns></returns>
        public IEnumerator<IComputerSource> GetEnumerator()
        {
            // Every enumeration runs the iterator again and asks the factory for new source
            // objects, one per filtered shared object, in the same order.
            return sources.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members
        /// <summary>
        /// Returns collection source's enumerator 
        /// </summary>
        /// <returns></returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region Helpers

        IEnumerable<IComputerSource> CreateSources(IComputerSourceFactory computerSourceFactory, IEnumerable<DiscoverySharedObject> objects)
        {
            foreach (var so in objects)
            {
                yield return computerSourceFactory.MakeSource(so);
            }
        }
        #endregion
    }
}

namespace ComputerCollectionManagement.Interfaces
{
    using sessioninterfaces.ComputerCollectionTypes;

    /// <summary>
    /// Source type enusms shows what parameters was used to dicover it
    /// </summary>
    public enum ComputerSourceType
    { 
        /// <summary>
        /// Undefined is 0 and so is the default value of this enum. The others follow as
        /// ComputerName = 1, IPRange = 2, DynamicFile = 3, AD = 4, so reordering or inserting
        /// members changes their numeric values.
        /// </summary>
        Undefined = 0,
        ComputerName,
        IPRange,
        DynamicFile,
        AD
    };

    /// <summary>
    /// Is a factory making renvidex from shared objects
    /// </summary>
    public interface IComputerSourceFactory
    {
        /// <summary>
        /// Makes computer source from the discovery object
        /// </summary>
        /// <param name="sobj">shred discovery object</param>
        /// <returns>IComputerSource</returns>
        IComputerSource MakeSource(DiscoverySharedObject sobj);
    }

    /// <summary>
    /// IComputerItem represents a single instance of a computer from a computer source
    /// </summary>
    public interface IComputerItem
    {
        String Name { get; }
    }

    /// <summary>
    /// IComputer source represents a source of computers has been discovered somehow
    /// </summary>
    public interface IComputerSource : IEnumerable<IComputerItem>
    {
        /// <summary>
        /// Type of the source shows what discovery singature was used
        /// </summary>
        ComputerSourceType Type
        {
            get;
        }

        /// <summary>
        /// Reference on source discovery sigature object
        /// </summary>
        DiscoverySharedObject DiscoveryObject
        {
            get;
        }
    }
}
