/*
 * Filter editor contract: InitializeEdit loads an existing filter, InitializeAdd starts a new one,
 * and Filter returns the result; the caller can set the existing names and a full-version flag.
 */
using System.Collections.Generic;

namespace EllaVan.ChangeReporterRealTime.Forms
{
    public interface IFilterEditor<FilterType>
        where FilterType : IFilter
    {
        FilterType Filter
        {
            get;
        }
     
        void InitializeEdit(FilterType filter);

        void InitializeAdd();
    
        List<string> ExistingNames
        {
            get;
            set;
        }

        bool IsFullVersion
        {
            get;
            set;
        }
    }
}
