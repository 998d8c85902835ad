/*
 * Static helpers for the change reporter. They read the install path and the dump-removal switch
 * from the registry, join paths while keeping a forward-slash separator when the base path uses
 * one, and resolve the repository and per-MO changes folders. GetChangesMOPath(MOName) calls
 * GetReposPath, which gets the scheduled task name from GetOneTaskName, sets it on
 * CScheduledTaskMaster and parses that task's command line for its local save path. GetOneMOName
 * takes the MO name from the same task name. The "Changes" subfolder is inserted only when
 * Globals.m_bFullVersion is set. The remaining methods are standalone utilities for XML files,
 * case-insensitive replacement, deep copies and a small triangle bitmap.
 */
using System;
using System.Collections.Generic;
using EllaVanLib;
using System.Text.RegularExpressions;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using EllaVanLib.TaskScheduler;
using sessioninterfaces;
using System.Drawing;
using System.Runtime.Serialization.Formatters.Binary;


namespace FSCRLib
{
    public class Funcs
    {
        
        public static string get_path(string productcode)
        {
            string res = string.Empty;

            // Tries the native HKLM\SOFTWARE view first and then the Wow6432Node view, so a
            // product registered by a 32-bit installer on 64-bit Windows is still found.
            RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\" + productcode);
            if (key == null)
                key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\" + productcode);
            // If neither key exists the result stays empty; if the key exists without InstallPath,
            // the default false is converted to the string "False".
            if (key != null)
                res = key.GetValue("InstallPath", false).ToString();
            return res;
        }

        public static bool NeedRemoveFscrDumps()
        {
            // Defaults to 1, so a missing key or value means dumps are removed.
            int val = 1;
            RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\" + Globals.ProductCode);
            if (key == null)
                key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\" + Globals.ProductCode);
            if (key != null)
                val =  (int)key.GetValue("RemoveDumpFiles", 1);
            // Only an exact 1 turns removal on; 0, 2 or any other stored number turns it off.
            return (1==val);
        }

        public static FileVersionInfo GetVersion()
        {
            // Returns the version of the executable hosting the current process, not of this
            // library.
            Process proc = Process.GetCurrentProcess();
            return proc.MainModule.FileVersionInfo;
        }

        public static string GetChangesName()
        {
            // The empty name in the non-full version lets GetChangesMOPath collapse to
            // repository\MO, because Combine then trims the doubled separator.
            if (Globals.m_bFullVersion)
                return "Changes";
            else
                return string.Empty;
        }

        /// <summary>
        /// Joins two path parts with exactly one separator between them. Combine("C:\a\", "\b")
        /// gives "C:\a\b", and Combine("/opt/a/", "b") gives "/opt/a/b". A null or empty s1 yields
        /// a leading separator, so ("", "x") gives "\x". An empty s2 leaves a trailing separator,
        /// so ("C:\a", "") gives "C:\a\". Only the chosen separator is trimmed at the junction.
        /// </summary>
        public static string Combine(string s1, string s2)
        {
            string s1TrimmedEnd = string.Empty;
            char[] pathSeprator = { '\\' };
            // Switches to '/' only when s1 contains no backslash at all; a path holding both kinds
            // keeps the backslash.
            if (!string.IsNullOrEmpty(s1) && s1.IndexOf('\\') < 0 && s1.IndexOf('/') >= 0)
                pathSeprator[0] = '/'; // a path of Mono on Linux keeps its own separator
            if (!string.IsNullOrEmpty(s1))
                s1TrimmedEnd = s1;

            string s2starting = string.Empty;
            if (!string.IsNullOrEmpty(s2))
                s2starting = s2;

            return s1TrimmedEnd.TrimEnd(pathSeprator) + pathSeprator[0] + s2starting.TrimStart(pathSeprator);
        }

        /// <summary>
        /// Folds the parts from left to right through the two-argument Combine; with no extra
        /// parts, s1 is returned unchanged, including null.
        /// </summary>
        public static string Combine(string s1, params string[] ss)
        {
            string result = s1;
            foreach (string s in ss)
            {
                result = Combine(result, s);
            }
            return result;
        }

        public static string TrimEmptyChars(string str)
        {
            if (str == null)
                return null;
            // Trims only space, CR, LF and tab; other whitespace such as non-breaking spaces
            // stays.
            return str.Trim(new[] { ' ', '\r', '\n', '\t' });
        }

        public static string RemoveTrailingSlash(string s) 
        {
            if (s == null)
                return null;
            // Removes every trailing backslash, so "C:\dir\\" becomes "C:\dir" and "C:\" becomes
            // "C:"; forward slashes are kept.
            return s.TrimEnd(new[] {'\\'});
        }

        public static List<string> RemoveTrailingSlash(IEnumerable<string> list)
        {
            if (list == null)
                return null;
            List<string> result = new List<string>();
            foreach (string s in list)
            {
                // Null elements stay null in the result, and the order of the input is kept.
                result.Add(RemoveTrailingSlash(s));
            }
            return result;
        }
        public static string GetReposPath()
        {
        
            // The job name is set before GetCmdLineParameters is called, so the parameters parsed
            // below are the ones the master returns for this task.
            CScheduledTaskMaster.SetJobName(GetOneTaskName());

            CTaskInfo TaskI = new CTaskInfo();
            CmdLineParser.ParseParams(CScheduledTaskMaster.GetCmdLineParameters(), ref TaskI);

            // The task's local save path is used as the repository root.
            return TaskI.strLocalSavePath;
        }

        public static string GetChangesMOPath(string MOName)
        {
            string ReposPath = GetReposPath();
            string ChangesFolder = Combine(ReposPath, GetChangesName());
            string MOPath = Combine(ChangesFolder, MOName);
            return MOPath;
        }

        /// <summary>
        /// Same as the overload above, but with a known repository path, so it avoids the task
        /// lookup. For example, "R" and "MO1" give "R\Changes\MO1" in the full version and "R\MO1"
        /// otherwise.
        /// </summary>
        public static string GetChangesMOPath(string reposPath, string MOName)
        {    
            string ChangesFolder = Combine(reposPath, GetChangesName());
            string MOPath = Combine(ChangesFolder, MOName);
            return MOPath;
        }

        public static string GetOneMOName()
        {
            const string DELIM = "_wd#";
            // The task name must contain the "_wd#" delimiter exactly twice; "A_wd#B_wd#C" returns
            // "C", and any other count of parts throws ArgumentException.
            string[] spl = GetOneTaskName().Split( new string[] {DELIM}, StringSplitOptions.None);
            if(spl.Length != 3)
                throw new ArgumentException("can't  create schema MO name or main task name");
            return spl[2];
        }

        public static string GetOneTaskName()
        {
            ScheduleTaskNames tasknames = new ScheduleTaskNames();
            string realServName = string.Empty;
            List<System.String> TasksCollectingData = new List<string>();
            // Fills realServName and the list of matching tasks through the shared helper.
            Shared_Methods.GetShedTaskRealName(false, (IScheduleTasksNames)tasknames, string.Empty, ref realServName, out TasksCollectingData, true);

            // Several matching tasks are only traced; the name the call produced is still
            // returned.
            if (TasksCollectingData.Count > 1)
                Trace.TraceError("More than one task for " + tasknames.MiddlePart);
            return realServName;
        }

        /// <summary>
        /// Returns the name of the dump file's grandparent directory; "D:\r\MO1\sub\f.txt" gives
        /// "MO1". A dump fewer than two levels below a root gets a null Parent, and the Name access
        /// then throws.
        /// </summary>
        public static string GetMONameByDump(string dump)
        {
            DirectoryInfo dumpDir = Directory.GetParent(dump);
            dumpDir = dumpDir.Parent;
            return dumpDir.Name;
        }

        /// <summary>
        /// Draws a solid black triangle pointing down, 7 pixels wide and 4 high, into the left part
        /// of a 12x4 bitmap. The rest of the bitmap keeps the new bitmap's transparent fill. The
        /// caller owns the returned bitmap.
        /// </summary>
        public static Bitmap GetTriangleBitmap()
        {
            int width = 12;
            int heigth = 4;
            Bitmap bmp = new Bitmap(width, heigth);

            Graphics graphics = Graphics.FromImage(bmp);
            graphics.PageUnit = GraphicsUnit.Pixel;

            // Antialiasing is off so the small triangle has hard pixel edges instead of grey
            // fringes.
            graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;

            Point[] points = new Point[]
             {
                new Point(0, 0),
                new Point(6, 0),
                new Point(3,3)
             };

            graphics.FillPolygon(Brushes.Black, points);

            return bmp;
        }

        public static T LoadFromXml<T>(string fileName)
        {
            // Reads the whole file as one string and deserializes it as T through XmlUtility;
            // SaveToXml below is the matching write.
            string data = XmlUtility.ReadFromFile(fileName);
            return XmlUtility.XmlStr2Obj<T>(data);
        }

        public static void SaveToXml(object obj, string fileName)
        {
            string data = XmlUtility.Obj2XmlStr(obj);
            XmlUtility.WriteToFile(data, fileName);
        }

        /// <summary>
        /// Case insensitive replacement using regex
        /// </summary>
        /// <param name="strInput">the full string to be processed, e.g., "ABC"</param>
        /// <param name="strToken">string to search, regardless of case, e.g., "a"</param>
        /// <param name="strReplaceWith">string to use as replacement, e.g., "x") </param>
        /// <param name="count">how many occurrences to replace or -1 to replace all, e.g., 1</param>
        /// <returns>resulting string</returns>
        public static string ReplaceCI(string strInput, string strToken, string strReplaceWith, int count)
        {
            // Regex.Escape makes the token match literally, so characters like '.' or '*' in
            // strToken are not treated as patterns. The replacement string still goes through
            // Regex substitution rules, so "$1" or "$$" in strReplaceWith is interpreted.
            Regex regex = new Regex(Regex.Escape(strToken), RegexOptions.IgnoreCase);
            return regex.Replace(strInput, strReplaceWith, count);
        }
        public static string ReplaceCI(string strInput, string strToken, string strReplaceWith)
        {
            // A count of -1 replaces every match.
            return ReplaceCI(strInput, strToken, strReplaceWith, -1);
        }
        /// <summary>
        /// Copies the whole object graph by binary serialization. Every type in the graph must be
        /// marked serializable, or Serialize throws SerializationException.
        /// </summary>
        public static T DeepCopy<T>(T obj)
        {
            using(MemoryStream s= new MemoryStream())
            {
                BinaryFormatter f = new BinaryFormatter();
                f.Serialize(s, obj);
                // The stream must be rewound after writing; otherwise Deserialize would start
                // reading at the end of the data.
                s.Position = 0;
                T res = (T)f.Deserialize(s);
                return res;
            }
        }

        public static string GetProcessDirectory()
        {
            // Returns the directory of the host executable, without a trailing separator.
            return Directory.GetParent(Process.GetCurrentProcess().MainModule.FileName).FullName;
        }
    }
}
