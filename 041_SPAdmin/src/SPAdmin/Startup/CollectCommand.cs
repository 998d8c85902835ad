/// <summary>The role SPAdmin.exe runs in, chosen by the name of the stub program that started it.</summary>
internal enum CollectCommand
{
    None,
    BuildSchema,
    CollectDebugSnapshot,
    Setup,
    Viewer,
    DebugViewer,
    Configurator,
    DatabaseImport,
    AgentService,
    CommonCollect
}

/// <summary>How an outside tool's finding is reported (Instruments.ini).</summary>
internal enum SettingMode
{
    Off,
    Warning,
    Info
}

namespace SPAdmin
{
    /// <summary>Settings of the snapshot store.</summary>
    internal sealed class GlobalSettings
    {
        /// <summary>Whether loaded snapshots stay in memory (the debug viewer turns it on).</summary>
        public bool UseCashing = false;
    }
}
