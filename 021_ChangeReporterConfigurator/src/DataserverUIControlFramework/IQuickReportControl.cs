/*
 * Defines the contract for a quick report control that is bound to a provider reference, and for
 * forms that react to being shown or hidden.
 */
using EllaVanLib;
using EllaVan.ChangeReporterConfigurator;


namespace EllaVan.ChangeReporterConfigurator
{
    public interface IQuickReportControl 
    {
        void Initialize(ProviderReference providerReference);

        ProviderReference ProviderReference { get; }
        
    }
    public interface IQuickReportFormEventsHandler
    {        
        void OnShow();

        void OnHide();
       
    }

}
