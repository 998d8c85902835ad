/*
 * Declares a control that is handed a provider reference plus a current and a previous session,
 * and exposes all three as read-only properties.
 */
using System.Windows.Forms;
using EllaVan.ChangeReporterProviderInterfaces;

namespace EllaVan.ChangeReporterConfigurator
{
    public interface ISessionControl
    {
        void Initialize(ProviderReference providerReference, sessioninterfaces.IChangeReporterSession session, sessioninterfaces.IChangeReporterSession prevSession);

        sessioninterfaces.IChangeReporterSession Session { get;  }
        sessioninterfaces.IChangeReporterSession PreviousSession { get;  }
        ProviderReference ProviderReference { get; }
        
    }
}
