/*
 * Translates paths between drive-letter, \\?\ GUID volume and backslash-rooted device forms, and
 * decides whether one path lies inside or equals another, following mount points into other
 * volumes. Every lookup goes through the VolumesMap given at construction: SplitVolume classifies
 * a path with GetPathType and finds its volume's index, and ConvertPath then swaps one volume root
 * for another. Nesting and equality checks first bring both paths to GUID form and strip
 * mount-point prefixes until each path names its real volume. They then compare with
 * IsPathContainsPath, which matches only at backslash boundaries. Unusable input is mostly
 * reported as null, false or an empty list rather than by throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FSCRLib.VolumeManagement
{
    public class VolumesAnalyzer
    {
        #region Fields
        /// <summary>
        /// Shared volume table, read on every call; RemoveSingleGuidPrefix sorts a volume's
        /// MountPoints list inside it in place.
        /// </summary>
        private VolumesMap map;
        #endregion

        #region Constructors
        public VolumesAnalyzer(VolumesMap map)
        {
            this.map = map;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Only the volume root is rewritten and the rest is kept, e.g. C:\dir becomes the volume's
        /// device name followed by \dir.
        /// </summary>
        public string DosPathToNtPath(string dosPath)
        {
            return ConvertPath(dosPath, PathType.DeviceName);
        }
        public string NtPathToDosPath(string ntPath)
        {
            return ConvertPath(ntPath, PathType.DriveLetter);
        }
        /// <summary>
        /// Проверяет наличие вложенности (в том числе включения через смонтированные тома) одного пути в другой.
        /// </summary>
        /// <param name="superPath">Родительский путь, проверяемый как содержащий дочерний путь.</param>
        /// <param name="subPath">Дочерний путь, проверяемый как содержащийся в родительском пути.</param>
        /// <returns>Коллекция вариаций включения дочернего пути в родительский.</returns>
        public List<string> CheckPathNesting(string superPath, string subPath)
        {
            List<string> subList = new List<string>();
            if (superPath == null || subPath == null)
            {
                return subList;
            }

            PathType pt;
            try
            {
                // An unrecognised super path gives an empty list; its type also decides the form
                // the results are converted back to.
                pt = GetPathType(superPath);
            }
            catch (Exception)
            {
                return subList;
            }

            // Both paths are compared in GUID form, and each result is converted back to the super
            // path's form; a result that cannot be converted is added as null.
            List<string> subPathList = CheckGuidPathNesting(GetGuidPathByPath(superPath), GetGuidPathByPath(subPath));
            foreach (string subPathNesting in subPathList)
            {
                subList.Add(ConvertPath(subPathNesting, pt));
            }

            return subList;
        }
        /// <summary>
        /// Проверяет наличие вложенности (в том числе включения через смонтированные тома) одного пути в другой.
        /// </summary>
        /// <param name="superGuidPath">Родительский путь, проверяемый как содержащий дочерний путь.</param>
        /// <param name="subGuidPath">Дочерний путь, проверяемый как содержащийся в родительском пути.</param>
        /// <returns>Коллекция вариаций включения дочернего пути в родительский.</returns>
        public List<string> CheckGuidPathNesting(string superGuidPath, string subGuidPath)
        {
            List<string> subList = new List<string>();
            List<string> recSubList = new List<string>();
            if (superGuidPath == null || subGuidPath == null)
            {
                return subList;
            }

            // Mount-point prefixes are stripped first, so a path that reaches another volume
            // through a mount point is compared as that volume's own GUID path.
            string superPath = Funcs.RemoveTrailingSlash(RemoveGuidPrefix(superGuidPath));
            string subPath = Funcs.RemoveTrailingSlash(RemoveGuidPrefix(subGuidPath));
            string erf;
            VolumeInfo vi = GetVolumeInfoByPath(superPath, out erf);
            VolumeInfo vi2 = GetVolumeInfoByPath(subPath, out erf);
            if (vi == null || vi2 == null)
            {
                return subList;
            }

            // volumeContext is superGuidPath with its part below the volume root removed, that
            // part being superPath minus the trimmed GUID root. When superPath is the bare root,
            // that part is empty and the whole superGuidPath is kept.
            string volumeContext = superGuidPath;
            string superCommonPath = Funcs.ReplaceCI(superPath, vi.GetDeviceRoot(PathType.GuidName), string.Empty);
            if (superCommonPath != string.Empty)
            {
                volumeContext = Funcs.ReplaceCI(superGuidPath, superCommonPath, string.Empty);
            }

            #region Case 1: superPath contains subPath
            // Direct case: the sub path's part below its volume root is appended to volumeContext,
            // so the answer is written relative to how the super path was given; mount points are
            // not searched once this matches.
            if (IsPathContainsPath(superPath, subPath))
            {
                subList.Add(Funcs.Combine(volumeContext, 
                    Funcs.ReplaceCI(subPath, vi2.GetDeviceRoot(PathType.GuidName), string.Empty)));
                return subList;
            }
            #endregion

            #region Case 2: superPath contains subPath through mount point
            // A copy is sorted so the volume's own MountPoints list keeps its order.
            List<MountPointData> subMountPoints = new List<MountPointData>(vi.MountPoints);
            subMountPoints.Sort();
            foreach (MountPointData mpd in subMountPoints)
            {
                // Only mount points lying inside superPath can lead elsewhere; for each one, the
                // mounted volume becomes the new super path, and the recursion can follow further
                // nested mount points.
                if (IsPathContainsPath(superPath, mpd.MountPoint))
                {
                    recSubList = CheckGuidPathNesting(mpd.MountedVolume, subPath);
                    foreach (string recSubPath in recSubList)
                    {
                        // Recursive results begin with the mounted volume's name, which is
                        // replaced by the mount point so each result reads as a path through the
                        // super volume; several mount points can give several results.
                        subList.Add(Funcs.Combine(mpd.MountPoint, 
                            Funcs.ReplaceCI(recSubPath, mpd.MountedVolume, string.Empty)));
                    }
                }
            }
            #endregion

            return subList;
        }
        public bool CheckPathEquality(string firstPath, string secondPath)
        {
            if (firstPath == null || secondPath == null)
            {
                return false;
            }

            // Unrecognised paths convert to null, which CheckGuidPathEquality turns into false.
            return CheckGuidPathEquality(GetGuidPathByPath(firstPath), GetGuidPathByPath(secondPath));
        }
        public bool CheckGuidPathEquality(string firstGuidPath, string secondGuidPath)
        {
            if (firstGuidPath == null || secondGuidPath == null)
            {
                return false;
            }

            // Both sides are reduced to their real volume path, so a location reached through a
            // mount point equals the same location named directly on the mounted volume.
            string firstPath = Funcs.RemoveTrailingSlash(RemoveGuidPrefix(firstGuidPath));
            string secondPath = Funcs.RemoveTrailingSlash(RemoveGuidPrefix(secondGuidPath));
            string erf;
            VolumeInfo vi = GetVolumeInfoByPath(firstPath, out erf);
            VolumeInfo vi2 = GetVolumeInfoByPath(secondPath, out erf);
            if (vi == null || vi2 == null)
            {
                return false;
            }

            #region Case 1: superPath equals subPath
            if (string.Equals(firstPath, secondPath, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            #endregion

            return false;
        }
        /// <summary>
        /// Repeats single strips until a pass changes nothing (ignoring case), so paths crossing
        /// several nested mount points reach the innermost volume. If an intermediate path's volume
        /// is unknown, RemoveSingleGuidPrefix returns null and the loop settles on null.
        /// </summary>
        private string RemoveGuidPrefix(string path)
        {
            string prevPath;
            string resultPath = path;
            do
            {
                prevPath = resultPath;
                resultPath = RemoveSingleGuidPrefix(prevPath);
            } while (!string.Equals(resultPath, prevPath, StringComparison.OrdinalIgnoreCase));

            return resultPath;
        }
        private string RemoveSingleGuidPrefix(string path)
        {
            string resultPath = path;

            string errorPath;
            int volIndex = SplitVolume(path, out errorPath);
            if (volIndex < 0)
            {
                return null;
            }
            VolumeInfo vi = map.VolumesList[volIndex];

            List<MountPointData> mpdList = vi.MountPoints;
            // Sorts the VolumeInfo's own list in place, so the new order is seen by every other
            // holder of that list.
            mpdList.Sort();
            foreach (MountPointData mpd in mpdList)
            {
                // Each match replaces text in the original path, so when several mount points
                // contain it, the last match in sorted order decides the result: the mount point's
                // text is replaced with the mounted volume's name.
                if (IsPathContainsPath(mpd.MountPoint, path))
                {
                    resultPath = Funcs.ReplaceCI(path, mpd.MountPoint, mpd.MountedVolume);
                }
            }

            return resultPath;
        }
        /// <summary>
        /// dereferencedPath equals the input, except for a device path reached through a symbolic
        /// link, where the link prefix is replaced by the volume's device name.
        /// </summary>
        public VolumeInfo GetVolumeInfoByPath(string path, out string dereferencedPath)
        {
            int volIndex = SplitVolume(path, out dereferencedPath);
            if (volIndex < 0)
            {
                return null;
            }

            return map.VolumesList[volIndex];
        }
        public string GetGuidPathByPath(string path)
        {
            return ConvertPath(path, PathType.GuidName);
        }
        /// <summary>
        /// Returns the index of the path's volume in map.VolumesList, or -1 for null,
        /// unclassifiable or unmatched paths. IndexOf relies on VolumeInfo.Equals, so volumes
        /// sharing a device name resolve to the first of them.
        /// </summary>
        private int SplitVolume(string path, out string dereferencedPath)
        {
            dereferencedPath = path;
            if (path == null)
            {
                return -1;
            }

            PathType pt;
            try
            {
                pt = GetPathType(path);
            }
            catch (Exception)
            {
                return -1;
            }

            switch (pt)
            {
                case PathType.DriveLetter:
                    foreach (VolumeInfo vi in map.VolumesList)
                    {
                        // The first two characters, e.g. C: from C:\dir, are matched against each
                        // volume's drive letter, ignoring case.
                        string driveLetter = path.Substring(0, 2);
                        if (string.Equals(vi.DriveLetter, driveLetter, StringComparison.OrdinalIgnoreCase))
                        {
                            return map.VolumesList.IndexOf(vi);
                        }
                    }
                    break;

                case PathType.GuidName:
                    foreach (VolumeInfo vi in map.VolumesList)
                    {
                        string guidName = vi.GetDeviceRoot(PathType.GuidName);
                        // A GUID path belongs to the first volume whose trimmed GUID name is a
                        // whole-segment prefix of it.
                        if (IsPathContainsPath(guidName, path))
                        {
                            return map.VolumesList.IndexOf(vi);
                        }
                    }
                    break;

                case PathType.DeviceName:
                    // A device path matches either when its root segments equal the device name,
                    // or when one of the volume's symbolic links is a prefix of it. The second
                    // case also rewrites the path onto the device name for ConvertPath.
                    string path1 = GetCommonPath(path);
                    foreach (VolumeInfo vi in map.VolumesList)
                    {
                        if (string.Equals(path1, vi.DeviceName, StringComparison.OrdinalIgnoreCase))
                        {
                            return map.VolumesList.IndexOf(vi);
                        }
                        foreach (string sym in vi.SymLinks)
                        {
                            if (IsPathContainsPath(sym, path))
                            {
                                dereferencedPath = Funcs.ReplaceCI(path, sym, vi.GetDeviceRoot(PathType.DeviceName));
                                return map.VolumesList.IndexOf(vi);
                            }
                        }
                    }
                    break;
            }

            return -1;
        }
        /// <summary>
        /// Whole-segment prefix test, ignoring case and trailing backslashes. C:\Data contains
        /// C:\Data and C:\Data\x but not C:\Data2, because the character right after the prefix
        /// must be a backslash.
        /// </summary>
        private bool IsPathContainsPath(string superPath, string subPath)
        {
            if (superPath == null || subPath == null)
            {
                return false;
            }

            superPath = Funcs.RemoveTrailingSlash(superPath);
            subPath = Funcs.RemoveTrailingSlash(subPath);

            if (subPath.StartsWith(superPath, StringComparison.OrdinalIgnoreCase) && 
                (
                string.Equals(superPath, subPath, StringComparison.OrdinalIgnoreCase) || 
                ( subPath.Length > superPath.Length && subPath[superPath.Length] == '\\' ) 
                )
                )
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Возвращает корень пути до символьной ссылки.
        /// </summary>
        private string GetCommonPath(string path)
        {
            PathType pt;
            string resultPath = null;
            if (path == null)
            {
                return resultPath;
            }

            try
            {
                pt = GetPathType(path);
            }
            catch (Exception)
            {
                return resultPath;
            }

            if (pt == PathType.DeviceName)
            {
                // A leading backslash gives an empty first segment. For
                // \Device\HarddiskVolume3\dir the third segment matches neither name, so the first
                // three segments are joined. Five are kept only when the third equals Harddisk or
                // HarddiskVolume exactly and there are at least five; fewer than three segments
                // gives null.
                string[] splittedArr = path.Split(new char[] { '\\' });
                if (splittedArr.Length >= 3)
                {
                    if ((splittedArr[2] == "HarddiskVolume" || splittedArr[2] == "Harddisk") && splittedArr.Length >= 5)
                    {
                        resultPath = Funcs.Combine(splittedArr[0], 
                            splittedArr[1], splittedArr[2], splittedArr[3], splittedArr[4]);
                    }
                    else
                    {
                        resultPath = Funcs.Combine(splittedArr[0], splittedArr[1], splittedArr[2]);
                    }
                }

                return resultPath;
            }

            // Reached for drive-letter and GUID paths.
            throw new ArgumentException("Trying to retrieve common path from unsupported path type (" + path + ") " + pt);
        }
        private PathType GetPathType(string path)
        {
            if (path == null)
            {
                throw new ArgumentNullException("Path cannot be null");
            }

            // Checked first, so any path whose second character is a colon counts as a
            // drive-letter path.
            if (path.Length >= 2 && path[1] == ':')
            {
                return PathType.DriveLetter;
            }

            // Tested before the device rule because GUID paths also start with a backslash.
            if (path.StartsWith("\\\\?\\"))
            {
                return PathType.GuidName;
            }

            if ( path.Length >= 1 && path[0] == '\\' )
            {
                return PathType.DeviceName;
            }

            throw new ArgumentException("Invalid path to retrieve path type: " + path);
        }
        private string ConvertPath(string path, PathType outputPathType)
        {
            if (path == null)
            {
                return null;
            }

            PathType pt;
            try
            {
                pt = GetPathType(path);
            }
            catch (Exception)
            {
                return null;
            }

            // Same form in and out returns the path as is, without checking that its volume
            // exists.
            if (pt == outputPathType)
            {
                return path;
            }

            string err;
            VolumeInfo vi = GetVolumeInfoByPath(path, out err);
            if (vi == null)
            {
                return null;
            }

            // Works on the dereferenced path, so a device path through a symbolic link is first
            // rewritten onto the device name before the source root is replaced by the target
            // root.
            return Funcs.ReplaceCI(err, vi.GetDeviceRoot(pt), vi.GetDeviceRoot(outputPathType));
        }
        #endregion
    }
}
