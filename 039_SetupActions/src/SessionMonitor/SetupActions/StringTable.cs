using System.Collections.Generic;

/// <summary>
/// The literals of the upgrade runner whose decoder and its embedded resource were lost: id = text, each text
/// inferred from its use (task-name suffixes, task parameters, registry value names, trace messages).
/// </summary>
internal static class StringTable
{
    private static readonly Dictionary<int, string> texts = new Dictionary<int, string>
    {
        { -2024262957, " /upgrade " },                          // invoker arguments, before the version
        { -2024262886, "The console configuration was not synchronized: " },
        { -2024260488, "EMC Console" },                         // window title of the console
        { -2024260450, "/self" },                               // parameters of NCM's own (self-monitoring) task
        { -2024259730, "/self /configpath " },                  // NCM self task parameters, before the managed object
        { -2024260033, "/uber /configpath " },                  // NCM repository task parameters, before the managed object
        { -2024259728, " - Self" },                             // task-name suffix of NCM's self task
        { -2024259616, "Database Settings" },                   // the product's registry subkey of its database settings
        { -2024261364, "The task could not be upgraded: it keeps its settings." },
        { -2024261424, "The scheduled tasks are upgraded." },
        { -2024261493, "InstallPath" },                         // folder values of the product key
        { -2024261487, "DataPath" },
        { -2024260738, "RepositoryPath" },
        { -2024260786, "The folder values of the registry are repaired." },
        { -2024260803, "The folder values of the registry cannot be repaired: " },
        { -2024266303, "Task moved to the install folder: application {0}, working directory {1}" },
    };

    internal static string l(int id)
    {
        return texts[id];
    }
}
