/*
 * Returns an icon for a requested icon size.
 */
using System.Drawing;
using EllaVanLib.ImageTools;

namespace EllaVan.ChangeReporterProviderInterfaces
{
    public interface IChangeReporterIconPresenter
    {
        Icon GetIcon(IconSize iconSize);
    }
}
