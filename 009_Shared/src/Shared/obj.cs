/*
 * Lists the single platform on offer: General, with ID 2, set up so that it asks for no
 * credentials but requires permissions.
 */
using System.Windows.Forms;
using EllaVanLib;
using SyslogLib;
using ELMLib;
using sessioninterfaces;
using System.Xml.Serialization;
using RepositoryLib;
using EllaVan.ChangeReporterConfigurator;
using Microsoft.Win32;
using System.Xml.Xsl;

namespace ELMLib
{
    public static class Helper
    {
        public static readonly ComputerCollectionTypes.Platform[] SupportedPlatforms = new ComputerCollectionTypes.Platform[] { new ComputerCollectionTypes.Platform("General", 2, specifyCredentials: false, requirePermissions: true) };
    }
}
