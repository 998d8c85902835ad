/*
 * Describes a provider type by its form and view types, and creates a wizard page for a wizard
 * sheet and a managed object.
 */
using System;
using EllaVanLib.WizardFramework;
using System.Windows.Forms;

namespace EllaVan.ChangeReporterProviderInterfaces
{
    public interface IChangeReporterProviderType2
    {
        Type FormType { get; }
        Type ViewType { get; }

        WizardPage WizardPage(WizardSheet wizard, object managedObject);
    }
}
