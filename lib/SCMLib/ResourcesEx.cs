namespace SCMLib
{
    public static class ResourcesEx
    {
        public const string STR_SCCR_FULL_NAME = "EllaVan Server Configuration Change Reporter";
        public const string SCCR_NAME = "Server Configuration Change Reporter";
        public const string SCCR_SHORT_TASK_NAME = "SCCR";
        public const string WSCR_SHORT_TASK_NAME = "WSCR";
        /// <summary>The console's name of a product task, {0} the managed object.</summary>
        public const string WSCR_FULL_TASK_NAME = "EllaVan Server Configuration Change Reporter - {0}";
        public const string WSCR_PROVIDER_INST_PATH = "Server Configuration Change Reporter";
        public const string STR_CONFIG_DIR = "Config";
        public const string STR_SEVERAL_MONAMES = "Several tasks of Server Configuration Change Reporter were found. Select the one the console keeps; the others stay disabled.";
        public const string STR_CONSOLE_MANAGER = "EllaVan Console Manager";
        public const string DBImportBegin = "Preparing the sessions";
        public const string DBImportEnd = "The sessions are imported";
        public const string DBImportProgress = "Importing session {0} of {1}";
        /// <summary>The profile under which the agent keeps this computer's sessions.</summary>
        public const string AGENT_PROFILE = "Agent";
    }

    public static class MessageResources
    {
        public static string GetMessageText03() { return "The changes of the selected sessions were imported into the SQL Server database."; }
        public static string GetMessageText04() { return "The changes could not be imported into the SQL Server database. "; }
        public static string GetMessageText05() { return "Cannot open the collected sessions: {0}"; }
        public static string GetMessageText06() { return "The FROM session must be earlier than the TO session."; }
        public static string GetMessageText11() { return "No profile has two or more collected sessions of a server: there is nothing to import yet."; }
        public static string GetMessageText17() { return "The import was cancelled."; }
    }
}
