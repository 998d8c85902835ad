using System;
using System.Collections.Generic;

namespace EllaVan.ChangeReporterSessionProvider
{
    /// <summary>
    /// Initialize receives the managed object string; Sessions then lists that object's sessions.
    /// </summary>
    interface IChangeReporterSessionProvider
    {
        /// <summary>
        /// Initialize SessionProvider with specific MO string
        /// </summary>
        /// <param name="strManagedObject">Managed Object - domain, OU</param>
        void Initialize(string strManagedObject);
        IList<IChangeReporterSession> Sessions { get; }
    }
}
