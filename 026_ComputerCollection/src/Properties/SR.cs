using System.Drawing;
using EllaVan.ComputerCollectionCRProviderType.Properties;

namespace EllaVan.ComputerCollectionCRProviderType
{
    /// <summary>The texts and icon of the Computer Collection forms (Properties/Resources.resx).</summary>
    internal static class SR
    {
        public static string ComputerCollectionDescription { get { return Resources.Text("ComputerCollectionDescription"); } }
        public static Icon ComputerCollectionIcon { get { return (Icon)Resources.ResourceManager.GetObject("ComputerCollectionIcon", Resources.Culture); } }
        public static string IPRangeName { get { return Resources.Text("IPRangeName"); } }
        public static string FileName { get { return Resources.Text("FileName"); } }
        public static string FileServerName { get { return Resources.Text("FileServerName"); } }
        public static string AddNewSharedObjectFormat { get { return Resources.Text("AddNewSharedObjectFormat"); } }
        public static string AddNewComputers { get { return Resources.Text("AddNewComputers"); } }
        public static string SQLInstanceName { get { return Resources.Text("SQLInstanceName"); } }
        public static string FileShareName { get { return Resources.Text("FileShareName"); } }
        public static string Cancel { get { return Resources.Text("Cancel"); } }
        public static string SaveText { get { return Resources.Text("SaveText"); } }
        public static string EditTitle { get { return Resources.Text("EditTitle"); } }
        public static string NewTitle { get { return Resources.Text("NewTitle"); } }
    }

    /// <summary>The texts of the Scope tab (Properties/Resources.resx).</summary>
    internal static class ComputerCollectionTexts
    {
        public static string CRWindowInitialScopeTitle { get { return Resources.Text("CRWindowInitialScopeTitle"); } }
        public static string CRWindowConfigurationButton { get { return Resources.Text("CRWindowConfigurationButton"); } }
        public static string CRWindowInitialScopeDescription { get { return Resources.Text("CRWindowInitialScopeDescription"); } }
    }
}

namespace EllaVan.ComputerCollectionCRProviderType.Wizard
{
    /// <summary>The texts of the add/edit wizard, under the decompiled code's names (Properties/Resources.resx).</summary>
    internal static class ResStrings
    {
        public static string AD { get { return Resources.Text("AD"); } }
        public static string BI { get { return Resources.Text("BI"); } }
        public static string BK { get { return Resources.Text("BK"); } }
        public static string BO { get { return Resources.Text("BO"); } }
        public static string CC { get { return Resources.Text("CC"); } }
        public static string CD { get { return Resources.Text("CD"); } }
        public static string CH { get { return Resources.Text("CH"); } }
        public static string CI { get { return Resources.Text("CI"); } }
        public static string CL { get { return Resources.Text("CL"); } }
        public static string CQ { get { return Resources.Text("CQ"); } }
        public static string DZ { get { return Resources.Text("DZ"); } }
        public static string HK { get { return Resources.Text("HK"); } }
    }
}
