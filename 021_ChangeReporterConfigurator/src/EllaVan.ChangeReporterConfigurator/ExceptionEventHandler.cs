/*
 * Signature for events that report an exception together with its sender.
 */
using System.Windows.Forms;
namespace EllaVan.ChangeReporterConfigurator
{
    public delegate void ExceptionEventHandler(object sender, ExceptionEventArgs e);
}
