/*
 * Shared constants and switches for the change reporter: dump file encodings, delimiters and
 * extensions, agent file and service names, and the product code read from the settings.
 * m_bFullVersion is a mutable static switch that selects the dump extension in DumpFileExt and the
 * changes folder name in Funcs.GetChangesName. GetRegInstallPath repeats the registry lookup of
 * Funcs.get_path.
 */
using System.Text;

namespace FSCRLib
{
    public static class Globals
    {
        public const string ARG_PROFILE = "/profile";
        /// <summary>
        /// ProductCode and AgentProductName are both read from the same PRODUCT_CODE_VALUE setting
        /// when the class is first used.
        /// </summary>
        public static readonly string ProductCode = FSCRLib.Properties.Settings.Default.PRODUCT_CODE_VALUE;
        public static readonly string AgentProductName = FSCRLib.Properties.Settings.Default.PRODUCT_CODE_VALUE;


        /// <summary>
        /// Encoding.Unicode is UTF-16 little-endian; writers and readers of dump, unsorted-dump and
        /// error files must use these same encodings.
        /// </summary>
        public static Encoding EncodingDumpFile = Encoding.Unicode;    
        public static Encoding EncodingDumpFileNosrt = Encoding.Unicode;
        public static Encoding EncodingDumpErrorFile = Encoding.Unicode;

        // Dump file delimiters
        public const char DUMP_DELIM_SERVER_FIELD = '|';
        /// <summary>
        /// Field delimiters that split a dump line; changing one makes existing dump files
        /// unreadable by the new parser.
        /// </summary>
        public const char DUMP_DELIM_FIELD = '#';
        public const char DUMP_DELIM_FIELDNAME = '~';
        public const char DUMP_DELIM_PROPS = ';';

        // Need for sdll, for sacl use OR
        public const char DUMP_DELIM_SDDL1 = '=';
        public const char DUMP_DELIM_SDDL2 = '*';

        public const string DUMP_FILE_EXT_NOSORT = ".nsrt";
        public const string DUMP_FILE_EXT_TMPSORT = ".srt";
        public const string DUMP_FILE_EXT_ERR = "_errors.txt";

        public const string ARG_SNAPIN_REPORT_RUN = "/quiet";
        public static readonly string DumpErrorFileExt = DUMP_FILE_EXT_ERR;
        // the profile argument that CmdLineParser.ParseParamsProfile reads: "/profile=" + name
        public static string m_strDirTemplates = ARG_PROFILE + "=";
        // a task profile file: <InstallPath><name> + gsConfigFileName
        public const string gsConfigFileName = ".config";

        public static string reqValue = "16;3;0;0;0";

        /// <summary>
        /// Set at runtime; DumpFileExt and Funcs.GetChangesName read it on each call, so it must be
        /// set before dump or changes paths are built.
        /// </summary>
        public static bool m_bFullVersion = false;
        public static bool m_bUseAgent = false;
        public const string VolumesMapFileName = "VolumesMap.xml";
        /// <summary>
        /// A format string: string.Format(VolumesMapPattern, "srv") gives "srv_volumesmap.xml".
        /// </summary>
        public const string VolumesMapPattern = "{0}_volumesmap.xml";

        public static string DumpFileExt()
        {
            string ext;
            // The full version adds ".PF" in front of the extension, so the two versions' dump
            // files do not match each other's extension.
            if (m_bFullVersion)
                ext = ".PF.fscr_changes";
            else
                ext = ".fscr_changes";
            return ext;
        }
        public static string GetRegInstallPath()
        {
            string res = string.Empty;

            // Same native-then-Wow6432Node lookup as Funcs.get_path; here a missing InstallPath
            // value yields an empty string.
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\" + ProductCode);
            if (key == null)
                key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\" + ProductCode);
            if (key != null)
                res = key.GetValue("InstallPath", string.Empty).ToString();
            return res;
        }

        // Config
        public const string AGENT_XML_ELEMENT = "task";
        public const string AGENT_XML_ELEMENT_SHARE_ATT = "share";
        public const string AGENT_XML_ELEMENT_VERSION = "fullversion";
        // Service file name 
        public const string AgentServiceName = "EllaVan File Server Change Reporter Agent";
        public const string ELLAVANLIB = "EllaVanLib.dll";
        public const string FSCRLIB = "FSCRLib.dll";
        public const string ShadowHelper = "FSCRShadowHelper.exe";
        public const string VolumesProspector = "VolumesProspector.exe";
        public const string AGENT_FILE = "FSAgentService.exe";
        public const string AGENT_CONFIGURATION = "agent.xml";
        // this share root
        public const string _shareRoot = "ADMIN$";

        /// <summary>
        /// default agent port, can be change in agent.cfg (agent installdir)
        /// </summary>
        public const int AgentPORT = 12221;

        public static int GC_PERIOD_TIMES = 100;
    }
}
