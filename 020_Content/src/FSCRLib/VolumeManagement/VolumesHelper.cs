/*
 * Wraps Win32 volume calls made through NativeMethods: it lists volumes, drive letters and mount
 * points, and resolves DOS device symbolic links with QueryDosDevice. Each call writes into a
 * StringBuilder of 65535 characters used as the output buffer. Enumerations follow the find-first,
 * find-next, close pattern on one handle. SeekForTarget chains GetSymLinkTarget calls, and
 * DiscoverPathMountPoints walks upward from a path through its enclosing mount points by
 * recursion. The class keeps no state between calls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;

namespace FSCRLib.VolumeManagement
{
    public class VolumesHelper
    {
        #region Constants
        /// <summary>
        /// The \\?\ prefix that ConvertNtNameToWin32 prepends and DiscoverPathMountPoints tests
        /// for.
        /// </summary>
        public const string PREFIX = @"\\?\";
        public const string GLOBALROOT = "GLOBALROOT";
        public const string GLOBAL = "GLOBAL";
        #endregion

        #region Finalizer
        /// <summary>
        /// Restores the system default error mode when an instance is finalized.
        /// </summary>
        ~VolumesHelper()
        {
            NativeMethods.SetErrorMode(NativeMethods.ErrorModes.SystemDefault);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Возвращает перечень имен (GUID) томов системы.
        /// </summary>
        /// <returns>Перечень томов системы</returns>
        public List<string> GetGuidVolumes()
        {
            List<string> resultList = new List<string>();

            StringBuilder sb = new StringBuilder(65535);
            SafeHandle sh;
            // The first volume name lands in sb; an invalid handle throws Win32Exception carrying
            // the last error.
            sh = NativeMethods.FindFirstVolume(sb, (uint)(sb.Capacity));
            if (sh.IsInvalid)
            {
                int error = Marshal.GetLastWin32Error();
                throw new Win32Exception(error);
            }

            bool hasNext;
            // The name already in sb is recorded before each FindNextVolume call, so the first
            // volume is included and the loop ends at the first false return.
            do
            {
                resultList.Add(sb.ToString());
                hasNext = NativeMethods.FindNextVolume(sh.DangerousGetHandle(), sb, (uint)sb.Capacity);
            } while (hasNext);

            int err = Marshal.GetLastWin32Error();
            NativeMethods.FindVolumeClose(sh.DangerousGetHandle());

            return resultList;
        }
        /// <summary>
        /// Возвращает путь-назначения для указанной символьной ссылки.
        /// </summary>
        /// <param name="symLink">Символьная ссылка</param>
        /// <returns>Путь к назначению символьной ссылки</returns>
        public string GetSymLinkTarget(string symLink)
        {
            // Names starting with \\?\ or ending in System Volume Information throw
            // ArgumentException before any query, and a failed QueryDosDevice throws
            // Win32Exception.
            if (symLink.StartsWith(@"\\?\"))
            {
                throw new ArgumentException("Path must not start with prefix \\\\?\\: " + symLink);
            }

            if (symLink.EndsWith("System Volume Information"))
            {
                throw new ArgumentException("Path cannot end with: " + Path.PathSeparator + "System Volume Information: " + symLink);
            }

            StringBuilder sb = new StringBuilder(65535);
            uint result = NativeMethods.QueryDosDevice(symLink, sb, sb.Capacity);
            if (result == 0)
            {
                int lastWin32Error = Marshal.GetLastWin32Error();
                throw new Win32Exception(lastWin32Error);
            }

            return sb.ToString();
        }
        /// <summary>
        /// Возвращает "истину", если переданный путь является символьной ссылкой.
        /// </summary>
        /// <param name="symLink">Обрабатываемый путь</param>
        public bool IsSymLink(string symLink)
        {
            if (symLink.StartsWith(@"\\?\"))
            {
                throw new ArgumentException("Path must not start with prefix \\\\?\\: " + symLink);
            }

            // A trailing backslash is dropped before the query; any non-zero result counts as a
            // link, and failure returns false instead of throwing.
            symLink = Funcs.RemoveTrailingSlash(symLink);
            StringBuilder sb = new StringBuilder(65535);
            uint result = NativeMethods.QueryDosDevice(symLink, sb, sb.Capacity);
            return (result != 0);
        }

        /// <summary>
        /// Prepends \\?\ without checking for an existing prefix.
        /// </summary>
        public string ConvertWin32NameToNt(string win32Name)
        {
            return @"\\?\" + win32Name;
        }

        /// <summary>
        /// Prepends PREFIX without checking for an existing prefix.
        /// </summary>
        public string ConvertNtNameToWin32(string ntName)
        {
            return PREFIX + ntName;
        }

        /// <summary>
        /// Перебирает символьные ссылки, указанные в переменной symLink, до последней. 
        /// Параметр 'chain' возвращает перечень пройденных при поиске ссылок.
        /// </summary>
        /// <param name="symLink">Стартовая символьная ссылка</param>
        /// <param name="chain">Перечень ссылок, составляющих удаленный путь</param>
        public string SeekForTarget(string symLink, out LinkedList<string> chain)
        {
            string nextTarget = symLink;
            string linkTarget = nextTarget;
            chain = new LinkedList<string>();
            // Follows links until GetSymLinkTarget throws for any reason. Each resolved name goes
            // into chain in \\?\ form, unless it begins with System Volume Information. The return
            // value is the last target found, or symLink itself when the first lookup fails, and
            // that final target is not added to chain.
            while (true)
            {
                string currentLink = nextTarget;
                if (currentLink.StartsWith("System Volume Information"))
                {
                    currentLink = ConvertNtNameToWin32(currentLink);
                }

                try
                {
                    linkTarget = GetSymLinkTarget(currentLink);
                    if (!nextTarget.StartsWith("System Volume Information"))
                    {
                        nextTarget = ConvertWin32NameToNt(nextTarget);
                    }
                    chain.AddLast(nextTarget);
                    nextTarget = linkTarget;
                }
                catch (Exception)
                {
                    break;
                }
            }

            return linkTarget;
        }
        /// <summary>
        /// Возвращает перечень точек монтирования (пар путь-том) на основе разбора переданного пути.
        /// </summary>
        /// <param name="path">Путь для разбора</param>
        /// <returns>Перечень точек монтирования в порядке возрастания вложенности</returns>
        public List<MountPointData> DiscoverPathMountPoints(string path)
        {
            List<MountPointData> mpdList = new List<MountPointData>();

            StringBuilder sb = new StringBuilder(65535);
            // GetVolumePathName gives the mount point holding the path, and
            // GetVolumeNameForVolumeMountPoint gives the volume mounted there. Recursion on the
            // mount point's parent adds enclosing mount points until a drive root's parent is
            // null. Example: with a volume mounted at C:\mnt\, C:\mnt\x yields C:\mnt\ then C:\,
            // innermost first.
            if (path[1] == ':')
            {
                bool result = NativeMethods.GetVolumePathName(path, sb, (uint)sb.Capacity);
                string parentMP = sb.ToString();
                sb.Length = 0;
                if (result)
                {
                    result = NativeMethods.GetVolumeNameForVolumeMountPoint(parentMP, sb, (uint)sb.Capacity);
                    mpdList.Add(new MountPointData(parentMP, sb.ToString()));
                }

                DirectoryInfo parentDir = new DirectoryInfo(parentMP).Parent;
                if (parentDir != null)
                {
                    List<MountPointData> recDiscover = DiscoverPathMountPoints(parentDir.FullName);
                    mpdList.AddRange(recDiscover);
                }
                return mpdList;
            }

            if (path[0] == '\\' && !path.StartsWith(PREFIX))
            {
                List<MountPointData> recDiscover = DiscoverPathMountPoints(@"\\?\" + path);
                foreach (MountPointData mpd in recDiscover)
                {
                    mpd.MountPoint = mpd.MountPoint.Replace(@"\\?\", string.Empty);
                }

                mpdList = recDiscover;
            }

            return mpdList;
        }
        /// <summary>
        /// Возвращает перечень точек монтирования (пар путь-том) на корневом томе переданного пути.
        /// </summary>
        /// <param name="path">Путь для разбора</param>
        /// <returns>Перечень точек монтирования</returns>
        public List<MountPointData> DiscoverVolumeMountPoints(string path)
        {
            List<MountPointData> mpdList = new List<MountPointData>();

            StringBuilder sb = new StringBuilder(65535);
            SafeHandle sh;
            sh = NativeMethods.FindFirstVolumeMountPoint(path, sb, (uint)(sb.Capacity));
            // Any failure to start the search yields an empty list rather than an exception.
            if (sh.IsInvalid)
            {
                int error = Marshal.GetLastWin32Error();
                if (error == 18) // Если нет точек монтирования
                {
                    return mpdList;
                }

                return mpdList;
            }

            string mountPoint;
            bool hasNext;
            do
            {
                // FindFirstVolumeMountPoint and FindNextVolumeMountPoint give names relative to
                // the volume, so path must be a volume root for this concatenation to form a full
                // mount point.
                mountPoint = path + sb.ToString();
                sb.Length = 0;
                // A mount point whose volume cannot be looked up is skipped; hasNext is then
                // overwritten by FindNextVolumeMountPoint, so the skip does not end the loop.
                hasNext = NativeMethods.GetVolumeNameForVolumeMountPoint(mountPoint, sb, (uint)sb.Capacity);
                if (hasNext)
                {
                    mpdList.Add(new MountPointData(mountPoint, sb.ToString()));
                }
                hasNext = NativeMethods.FindNextVolumeMountPoint(sh.DangerousGetHandle(), sb, (uint)sb.Capacity);
            } while (hasNext);

            int err = Marshal.GetLastWin32Error();
            NativeMethods.FindVolumeMountPointClose(sh.DangerousGetHandle());

            return mpdList;
        }
        public List<string> GetLogicalDrives()
        {
            List<string> letters = new List<string>();

            uint driveBits = NativeMethods.GetLogicalDrives();
            uint bitFlag = 1;

            for (int i = 0; i < 32; i++)
            {
                // Shift binds tighter than &, so this tests driveBits & (1 << i), with bit i
                // meaning letter 'A' + i. A mask of 0b1100 sets bits 2 and 3, giving C and D;
                // letters come back without a colon.
                if ((driveBits & bitFlag << i) != 0)
                {
                    letters.Add(char.ConvertFromUtf32('A' + i));
                }
            }

            return letters;
        }
        #endregion
    }
}
