/*
 * Filter contract: a settable name and description, plus equality with other filters and cloning.
 */
using System;

namespace EllaVan.ChangeReporterRealTime
{
    public interface IFilter : IEquatable<IFilter>, ICloneable
    {
        string Name 
        {
            get;
            set;
        }

        string Description
        {
            get;
            set;
        }
    }
}
