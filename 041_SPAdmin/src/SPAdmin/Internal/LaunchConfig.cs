/*
 * Decides a SettingMode for a named setting, starting from Warning when remote is true and Off
 * otherwise, then letting a matching line in Instruments.ini beside the running executable
 * override that default.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;


static partial class LaunchConfig
{
    public static SettingMode ReadSettingMode(string s, bool remote)
    {
        Trace.TraceInformation("external behaviour for " + s + " with status = " + remote);

        SettingMode result = remote ? SettingMode.Warning : SettingMode.Off;


        //Read cfg, always overrides default behaviour

        string fileName = Process.GetCurrentProcess().MainModule.FileName;
        // Cuts the executable path at its last backslash to get its folder.
        fileName = fileName.Remove(fileName.LastIndexOf(@"\"));
        fileName += @"\Instruments.ini";
        if (File.Exists(fileName))
        {
            var file = new StreamReader(fileName, Encoding.Default);
            do
            {
                var fLine = file.ReadLine();
                if (string.IsNullOrEmpty(fLine))
                    continue;
                fLine = fLine.Trim();
                if (fLine.Length == 0 || fLine[0] == '#')
                    continue;
                // Lines are name=value; the name is matched case-insensitively, but spaces around
                // '=' are not trimmed, and text after a second '=' is ignored.
                var tokens = fLine.Split(new[] {'='});
                if (tokens.Length < 2 || string.Compare(tokens[0], s, true) != 0)
                    continue;
                var que = tokens[1];
                if (string.Compare(que, "off", true) == 0)
                {
                    result = SettingMode.Off;
                    break;
                }
                if (string.Compare(que, "warning", true) == 0)
                {
                    result = SettingMode.Warning;
                    break;
                }
                if (string.Compare(que, "info", true) == 0)
                {
                    result = SettingMode.Info;
                }
                // The first line whose name matches ends the scan, even when its value is none of
                // off, warning or info, which leaves the default; for example, remote false and
                // Sync=INFO gives Info.
                break;
            } while (!file.EndOfStream);
            file.Close();
        }
        
        return result;
    }
}
