/*
 * Declares provider setup and sizing; ResizeControl has the EventHandler signature, so it can
 * subscribe to events.
 */
using System;
using System.Windows.Forms;

namespace EllaVan.ChangeReporterConfigurator
{    
    public interface IUBControls
    {
        void InitializeSize(object sender);
        void Initialize(ProviderReference providerReference);
        void ResizeControl(object sender, EventArgs e);
    }
}
