/*
 * Normalises Windows paths by collapsing runs of backslashes into one backslash and trimming
 * backslashes from both ends. A leading double backslash is kept for UNC paths.
 */
using System;

using System.Text;


namespace UAVR.Common.Helpers
{
    public static class FilePathHelper
    {
        private static bool IsUncPath(string filePath)
        {
            return filePath.StartsWith(@"\\");
        }

        private static string FixRegularPath(string filePath)
        {
            string s = RemoveDuplicateSeparator(filePath);
            // Example: C:\dir\\file\ becomes C:\dir\file. A leading single backslash is trimmed as
            // well, so \dir becomes dir.
            return s.Trim('\\');
        }

        private static string RemoveDuplicateSeparator(string filePath)
        {
            StringBuilder builder = new StringBuilder(filePath.Length);
            bool prevBackslash = false;
            foreach (char c in filePath)
            {
                if (c == '\\')
                {
                    if (!prevBackslash)
                    {
                        builder.Append(c);
                        prevBackslash = true;
                    }
                }
                else
                {
                    builder.Append(c);
                    prevBackslash = false;
                }
            }
            return builder.ToString();
        }

        private static string FixUncPath(string filePath)
        {
            string prefix = @"\\";
            // Collapsing turns the leading double backslash into a single one and Trim then
            // removes it, so the prefix is added back. Example: \\server\\share\ becomes
            // \\server\share.
            string temp = RemoveDuplicateSeparator(filePath);
            return prefix + temp.Trim('\\');
        }

        public static string FixPath(string filePath)
        {
            // A null path throws from StartsWith.
            if (IsUncPath(filePath))
                return FixUncPath(filePath);
            return FixRegularPath(filePath);
        }
    }
}
