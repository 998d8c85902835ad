/*
 * Exposes an ISynchronizeInvoke, used to marshal calls onto another thread.
 */
using System.ComponentModel;

namespace EllaVan.ChangeReporterConfigurator
{
    public interface ISynchronizationContext
    {
        ISynchronizeInvoke SynchContext { get;}
    }
}
