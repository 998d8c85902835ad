/*
 * Combines two path parts and creates the resulting directory if missing, so callers get back a
 * path that exists.
 */
using System.IO;

namespace EllaVan.CommonHelper
{
    public static class FolderAccessor
    {
        public static string GetFolderPath(string path1, string path2)
        {
            string path = Path.Combine(path1, path2);
            if (Directory.Exists(path) == false)
                Directory.CreateDirectory(path);
            return path;
        }
    }
}
