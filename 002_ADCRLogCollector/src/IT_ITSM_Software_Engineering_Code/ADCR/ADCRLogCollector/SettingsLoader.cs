/*
 * Builds the collection options for one server. The mode starts as agent in read-only mode and
 * remote otherwise, and a config file beside the assembly may override it. Lines that are empty or
 * start with '#' are ignored; other lines split on '=' into a name, matched case-insensitively
 * against the server, and a value that selects a mode or sets the suppressed flag. When the file
 * is missing, default content from resources is written there and the defaults are returned.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

public sealed class SettingsLoader
{
    public static ServerOptions LoadDomainSettings(string sServerName, bool readonlymode)
    {
        Trace.TraceInformation(StringTable.cl(287030977) + sServerName + StringTable.cl(287031015) + readonlymode);

        ServerOptions options = new ServerOptions();
        options.SetMode(readonlymode ? CollectionMode.asAgent : CollectionMode.asRemote);

        string configPath = typeof(SettingsLoader).Assembly.Location;
        // Cuts the assembly path at the last occurrence of a separator string from the table and
        // appends the config file name to what remains.
        configPath = configPath.Remove(configPath.LastIndexOf(StringTable.cl(287031035)));
        configPath = Path.Combine(configPath, StringTable.cl(287030915));

        if (File.Exists(configPath))
        {
            Trace.TraceInformation(StringTable.cl(287030931));
            StreamReader sr = new StreamReader(configPath, Encoding.Default);
            do
            {
                string line = sr.ReadLine();
                if (!string.IsNullOrEmpty(line))
                {
                    line = line.Trim();
                    if (line.Length != 0 && line[0] != '#')
                    {
                        string[] parts = line.Split(new char[] { '=' });
                        // Only the first two parts are used, so text after a second '=' is
                        // ignored; lines without '=' are skipped.
                        if (parts.Length >= 2)
                        {
                            Trace.TraceInformation(StringTable.cl(287030952));
                            // Every matching line is applied in file order: the last recognised
                            // mode wins, suppression once set stays set, and unknown values change
                            // nothing.
                            if (string.Compare(parts[0].Trim(), sServerName, true) == 0)
                            {
                                Trace.TraceInformation(StringTable.cl(287030852));
                                string value = parts[1].Trim();
                                if (string.Compare(value, StringTable.cl(287030872), true) == 0)
                                {
                                    options.SetMode(CollectionMode.asRemote);
                                }
                                else if (string.Compare(value, StringTable.cl(287030895), true) == 0)
                                {
                                    options.SetMode(CollectionMode.asAgent);
                                }
                                else if (string.Compare(value, StringTable.cl(287030899), true) == 0)
                                {
                                    options.SetMode(CollectionMode.asSkip);
                                }
                                else if (string.Compare(value, StringTable.cl(287030788), true) == 0)
                                {
                                    options.SetMode(CollectionMode.asSkipSilent);
                                }
                                else if (string.Compare(value, StringTable.cl(287030807), true) == 0)
                                {
                                    options.SetSuppressed(true);
                                }
                            }
                        }
                    }
                }
            } while (!sr.EndOfStream);
            sr.Close();
        }
        else
        {
            File.WriteAllText(configPath, Resources2.GetDefaultConfig());
            Trace.TraceInformation(StringTable.cl(287030828) + configPath);
        }

        Trace.TraceInformation(StringTable.cl(287031240), sServerName, options.GetMode().ToString(), options.IsSuppressed().ToString());
        return options;
    }
}
