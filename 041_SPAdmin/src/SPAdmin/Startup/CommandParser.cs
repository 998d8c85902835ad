/*
 * Maps the executable's file name, without regard to case, to the command the program should run,
 * so the same code picks its mode from the name it was started under.
 */
using System;

internal static class CommandParser
{
    public static CollectCommand Parse(string fileName)
    {
        if (string.IsNullOrEmpty(fileName))
        {
            return CollectCommand.None;
        }

        switch (fileName.ToLowerInvariant())
        {
            case "setupcfg.exe":
                return CollectCommand.Configurator;
            case "setup.exe":
                return CollectCommand.Setup;
            case "viewer.exe":
            case "viewer.w.exe":
                return CollectCommand.Viewer;
            case "viewer.dbg.exe":
                return CollectCommand.DebugViewer;
            case "dbimport.exe":
                return CollectCommand.DatabaseImport;
            case "debugcollect.exe":
                return CollectCommand.CollectDebugSnapshot;
            case "buildschema.exe":
                return CollectCommand.BuildSchema;
            case "spadmin.exe":
            case "spadmin.w.exe":
                return CollectCommand.AgentService;
        }

        // Any unlisted name falls back to CommonCollect. Only a null or empty name gives None.
        return CollectCommand.CommonCollect;
    }
}
