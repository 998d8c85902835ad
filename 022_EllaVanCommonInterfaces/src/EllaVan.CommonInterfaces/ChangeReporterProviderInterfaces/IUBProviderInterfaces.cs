/*
 * Supplies three Windows Forms user controls: audit, monitor and advanced.
 */
using System.Windows.Forms;

namespace EllaVan.ChangeReporterProviderInterfaces
{
    public interface IUBProviderInterfaces
    {
        UserControl AuditControl { get; }
        UserControl MonitorControl { get; }
        UserControl AdvancedControl { get; }        
    }
}
