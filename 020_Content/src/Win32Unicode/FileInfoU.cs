using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace Win32Unicode
{
    /// <summary>
    /// Provides access to the Win32 'CreateFile' and related functions which
    /// are not exposed by the .NET Framework.
    /// Note: This class is similar to FileInfo.
    ///
    /// The major advantage compared to the standard .NET IO functions is the
    /// support of very long pathnames (up to 32*1024 characters, instead of 
    /// just 248 characters.)
    /// Paths are converted to the long path syntax using the
    /// LP_PREFIX_LOCAL and LP_PREFIX_UNC constants.
    /// </summary>
    public class FileInfoU : System.IDisposable
    {
        public const string PREFIX_UNC = @"\\";
        public const string LP_PREFIX_LOCAL = @"\\?\";
        public const string LP_PREFIX_UNC = @"\\?\UNC\";

        private string m_sPathname;
        private SafeFileHandle m_hFile;
        private bool m_bFileOpen;
        private bool m_disposed;
        private WIN32_FIND_DATA m_findData;
        private bool m_isFindData;
        private bool m_cacheFileData;

        private WIN32_FILE_ATTRIBUTE_DATA m_attributeData;
        private bool m_isAttributeData;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="path">Path to file or directory</param>
        public FileInfoU(string path)
        {
            m_sPathname = CheckPathForUnc(path);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="path">Path to file or directory</param>
        /// <param name="cacheFileData">Read the file data from the cached
        /// attribute data instead of opening the file.</param>
        public FileInfoU(string path, bool cacheFileData)
            : this(path)
        {
            m_cacheFileData = cacheFileData;
        }

        /// <summary>
        /// Constructor. Retrieves some parameters from a WIN32_FIND_DATA
        /// structure.
        /// </summary>
        /// <param name="pathParent">Path to the file that holds 
        /// the WIN32_FIND_DATA structure.</param>
        /// <param name="data">A WIN32_FIND_DATA structure.</param>
        public FileInfoU(string pathParent, WIN32_FIND_DATA data)
            : this(FSCRLib.Funcs.Combine(pathParent, data.cFileName))
        {
            m_findData = data;
            m_isFindData = true;
        }

        /// <summary>
        /// Converts a pathname to support unicode on unc shares,
        /// and Local paths. 
        /// Should work for either case, even if \\?\ isn't neccasary on
        /// client OS, as we already have unc\ support.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private static string CheckPathForUnc(string path)
        {
            if (path.StartsWith(LP_PREFIX_LOCAL) ||
                path.StartsWith(LP_PREFIX_UNC))
                return path;
            else if (path.StartsWith(PREFIX_UNC))
                return path.Replace(PREFIX_UNC, LP_PREFIX_UNC);
            return LP_PREFIX_LOCAL + path;
        }

        /// <summary>
        /// Converts a pathname back so we don't have to use any LP
        /// Syntax when sending back to user.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private static string RevertUnicodePath(string path)
        {
            if (path.StartsWith(LP_PREFIX_UNC))
                return path.Replace(LP_PREFIX_UNC, PREFIX_UNC);
            else if (path.StartsWith(LP_PREFIX_LOCAL))
                return path.Replace(LP_PREFIX_LOCAL, string.Empty);
            return path;
        }

        /// <summary>
        /// Opens the file via the CreateFile() Win32 function, if it is not
        /// already open.
        /// </summary>
        private void OpenFile()
        {
            //// don't open if already open
            if (m_bFileOpen)
                return;

            /// no access requested
            EFileAccess dfAccess = default(EFileAccess);

            //// share mode: open all
            EFileShare dwShareMode = EFileShare.Read | EFileShare.Write |
                EFileShare.Delete;
            SECURITY_ATTRIBUTES SecAttr = new SECURITY_ATTRIBUTES();
            /// open file and store handle in attribute
            m_hFile = UFunctions.Win32CreateFile(m_sPathname, dfAccess,
                dwShareMode, ref SecAttr, ECreationDisposition.OpenExisting,
                EFileAttributes.BackupSemantics, default(System.IntPtr));

            int lastError = Marshal.GetLastWin32Error();
            if (m_hFile.IsInvalid)
            {
                Exception e = ExceptionFactory.CreateWin32Exception(lastError,
                    m_sPathname);
                throw e;
            }

            m_bFileOpen = true;
        }

        /// <summary>
        /// Open the file attributes.
        /// </summary>
        private void OpenFileAttributes()
        {
            if (m_isAttributeData)
                return;

            int lastError = 0;
            try
            {
                if (!UFunctions.Win32GetFileAttributesEx(m_sPathname, 
                    GET_FILEEX_INFO_LEVELS.GetFileExInfoStandard, 
                    ref m_attributeData))
                {
                    //// this might happen if we don't have read permissions
                    lastError = Marshal.GetLastWin32Error();
                    Exception e = ExceptionFactory.CreateWin32Exception(
                        lastError, m_sPathname);
                    throw e;
                }
            }
            catch (UnauthorizedAccessException)
            {
                //// in this case, the function above can't work so we
                //// try another way

                OpenFile();

                BY_HANDLE_FILE_INFORMATION fileInfo;
                if (!UFunctions.Win32GetFileInformationByHandle(
                    m_hFile.DangerousGetHandle(), out fileInfo))
                {
                    lastError = Marshal.GetLastWin32Error();
                    Exception e = ExceptionFactory.CreateWin32Exception(
                        lastError, m_sPathname);
                    throw e;
                }

                /*
                 * the call worked, so transfer the complete
                 * WIN32_FILE_ATTRIBUTE_DATA relevant info to it
                */
                m_attributeData.dwFileAttributes = fileInfo.dwFileAttributes;
                m_attributeData.ftCreationTime = fileInfo.ftCreationTime;
                m_attributeData.ftLastAccessTime = fileInfo.ftLastAccessTime;
                m_attributeData.ftLastWriteTime = fileInfo.ftLastWriteTime;
                m_attributeData.nFileSizeHigh = fileInfo.nFileSizeHigh;
                m_attributeData.nFileSizeLow = fileInfo.nFileSizeLow;
            }

            m_isAttributeData = true;
        }

        /// <summary>
        /// Determines whether a file exists.
        /// </summary>
        /// <returns>true if file exists, false otherwise.</returns>
        public bool Exists()
        {
            // if this object has been constructed from data retrieved via
            // FindFirstFile/FindNextFile, it must be a valid file
            if (m_disposed)
                throw new ObjectDisposedException(this.ToString());

            if (m_isFindData)
                return true;

            try
            {
                //// try to open the file, otherwise the file doesn't
                //// exist
                OpenFile();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Determines whether the file is a directory.
        /// </summary>
        /// <returns>true if file is a directory, false otherwise.</returns>
        public bool isDirectory()
        {
            if (m_disposed)
                throw new ObjectDisposedException(this.ToString());

            FileAttributes attr;
            if (m_isFindData)
                attr = m_findData.dwFileAttributes;
            else
                attr = Attributes;

            return (attr & FileAttributes.Directory) ==
                FileAttributes.Directory;
        }

        /// <summary>
        /// Retrieves all sub-folders within the folder repesented by the
        /// current object.
        /// </summary>
        /// <returns>Array of FileInfoU objects that represent the sub-folders
        /// of the folder represented by the current object.</returns>
        public FileInfoU[] GetDirectories()
        {
            if (m_disposed)
                throw new ObjectDisposedException(this.ToString());

            return GetDirectoryOrFiles((uint)FileAttributes.Directory);
        }

        /// <summary>
        /// Retrieves all files of the current directory.
        /// </summary>
        /// <returns>Array of FileInfoU objects.</returns>
        public FileInfoU[] GetFiles()
        {
            if (m_disposed)
                throw new ObjectDisposedException(this.ToString());

            return GetDirectoryOrFiles(0);
        }

        private FileInfoU[] GetDirectoryOrFiles(uint attrFlag)
        {
            /// Retrieve all files in this object's path. Retrieve those with
            /// a certain attribute.
            return GetFiles(this.m_sPathname, "*", attrFlag, true);
        }

        /// <summary>
        /// Retrieves all files in a directory. Retrieves only those files
        /// whose directory attribute matches the uint attribute flag.
        /// </summary>
        /// <param name="path">Directory.</param>
        /// <param name="name">File name. Usually "*".</param>
        /// <param name="attr">Directory attribute: 16 retrieves directories,
        /// 0 retrieves files.</param>
        /// <param name="exclRel">Exclude relative paths ("." and "..")</param>
        /// <returns>Array of FileInfoU objects.</returns>
        public static FileInfoU[] GetFiles(string path, string name, uint attr, bool exclRel)
        {
            /// clear trailing backslashes to build a more robust mask
            path = path.TrimEnd(new char[] {System.IO.Path.DirectorySeparatorChar});

            WIN32_FIND_DATA data;
            IntPtr h = UFunctions.Win32FindFirstFile(path + System.IO.Path.DirectorySeparatorChar +
               name, out data);

            List<FileInfoU> list = new List<FileInfoU>();
            if (h != UFunctions.INVALID_HANDLE_VALUE)
            {
                /*
                 * The first entry is a relative path ".", which we will
                 * skip when adding entries to the array.
                */
                if (((uint)(data.dwFileAttributes & FileAttributes.Directory) == attr) &&
                    !(exclRel && (data.cFileName.Equals("..") || data.cFileName.Equals("."))))
                {
                    list.Add(new FileInfoU(path, data));
                }

                while (UFunctions.Win32FindNextFile(h, out data))
                {
                    if ((!exclRel || (!data.cFileName.Equals("..") && 
                        !data.cFileName.Equals("."))) &&
                        ((uint)(data.dwFileAttributes & FileAttributes.Directory) == attr))
                    {
                        list.Add(new FileInfoU(path, data));
                    }
                }
            }
            else
            {
                int lastError = Marshal.GetLastWin32Error();
                Exception e = ExceptionFactory.CreateWin32Exception(lastError,
                    path + System.IO.Path.DirectorySeparatorChar + name);

                UFunctions.Win32FindClose(h);
                throw e;
            }

            FileInfoU[] ret = new FileInfoU[list.Count];
            list.CopyTo(ret);
            UFunctions.Win32FindClose(h);

            return ret;
        }

        /// <summary>
        /// Retrieves the file name of this object.
        /// </summary>
        public string Name
        {
            get
            {
                if (m_disposed)
                    throw new ObjectDisposedException(this.ToString());

                /****************************************
                 * WARNING: WINDOWS SPECIFIC BEHAVIOR!!!
                 ***************************************/
                //// remove trailing backspaces
                string s = m_sPathname.TrimEnd(new char[]
                    {'\\'});
                /// Retrieves the last occurance of the DirSep
                int pos = s.LastIndexOf(
                    '\\');
                if (pos != -1)
                {
                    /// everything after the last backslash is the filename
                    return s.Substring(pos + 1);
                }
                return s.Substring(0);
            }
        }

        /// <summary>
        /// Retrieves the full name of the file and its path of this object.
        /// </summary>
        public string FullName
        {
            get
            {
                if (m_disposed)
                    throw new ObjectDisposedException(this.ToString());

                return RevertUnicodePath(m_sPathname);
            }
        }

        /// <summary>
        /// Returns the directory name of a file (without the actual file
        /// name).
        /// </summary>
        /// <param name="path">Path to file.</param>
        /// <returns>Directory name.</returns>
        public static string GetDirectoryName(string path)
        {
            /****************************************
             * WARNING: WINDOWS SPECIFIC BEHAVIOR!!!
             ***************************************/
            //// retrieve last occurance of DirSep                        
            int pos = path.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
            if (pos != -1)
            {
                /// return everything before the last backslash
                return RevertUnicodePath(path.Substring(0, pos));
            }
            return null;
        }

        /// <summary>
        /// Returns the actual filename of a file (without the directory 
        /// path).
        /// </summary>
        /// <param name="path">Full file path, including directory
        /// and file name.</param>
        /// <returns>File name.</returns>
        public static string GetFileName(string path)
        {
            /****************************************
             * WARNING: WINDOWS SPECIFIC BEHAVIOR!!!
             ***************************************/
            //// remove trailing backspaces
            string s = path.TrimEnd(new char[] { System.IO.Path.DirectorySeparatorChar });
            /// Retrieves the last occurance of the DirSep
            int pos = s.LastIndexOf(
                System.IO.Path.DirectorySeparatorChar);
            if (pos != -1)
            {
                /// everything after the last backslash is the filename
                return RevertUnicodePath(s.Substring(pos + 1));
            }
            return RevertUnicodePath(s.Substring(0));

        }

        /// <summary>
        /// Retrieves the immediate parent folder of the specified folder.
        /// </summary>
        /// <param name="path">The specified path of the folder.</param>
        /// <returns>The parent folder of the specified folder.</returns>
        public static string GetParent(string path)
        {
            /****************************************
             * WARNING: WINDOWS SPECIFIC BEHAVIOR!!!
             ***************************************/
            // remove trailing backspaces
            // ensures proper work with folders that have '\' at the end, for sample: c:\windows\
            path = path.TrimEnd(new char[] { System.IO.Path.DirectorySeparatorChar });

            // retrieve last occurance of DirSep                        
            int pos = path.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
            if (pos != -1)
            {
                //// return everything before the last backslash
                return RevertUnicodePath(path.Substring(0, pos));
            }
            return null;
        }

        /// <summary>
        /// Retrieves the file length in bytes.
        /// </summary>
        public long Length
        {
            get
            {
                if (m_disposed)
                    throw new ObjectDisposedException(this.ToString());

                // there's a special case for data retrieved by FindFirstFile
                // Since FindFirstFile always delivers info about DAM level,
                // we can use this data directly
                if (m_isFindData)
                {
                    return (long)m_findData.nFileSizeHigh * (((long)uint.MaxValue)+1) 
                        + m_findData.nFileSizeLow;
                }
                else
                {
					// get from attributes, if we allow caching them
					if (m_cacheFileData)
					{				
					    OpenFileAttributes();

					    return (long)m_attributeData.nFileSizeHigh * 
					        (((long)uint.MaxValue)+1) + m_attributeData.nFileSizeLow;					
					}
					else
					{
						// alternatively, open file and query size
		                OpenFile();
		
		                /// get file size
		                LARGE_INTEGER nSize = new LARGE_INTEGER();
		                if (!UFunctions.Win32GetFileSizeEx(
		                    m_hFile.DangerousGetHandle(), out nSize))
		                {
		                    /// query failed: throw Exception
		                    int lastError = Marshal.GetLastWin32Error();
		                    Exception e = ExceptionFactory.CreateWin32Exception(
		                        lastError, m_sPathname);

		                    throw e;
		                }
		                return (long)nSize.HighPart * ((long)uint.MaxValue + 1) +
		                    nSize.LowPart;
					}                  
                }
            }
        }

        /// <summary>
        /// Converts the value of the object to its equivalent string
        /// representation.
        /// </summary>
        /// <returns>Representation of object.</returns>
        public override String ToString()
        {
            if (m_disposed)
                throw new ObjectDisposedException(GetType().FullName);

            return m_sPathname;
        }

        /*************
         * PROPERTIES
         */
        /// <summary>
        /// Gets the UTC for the creation time of the current file or
        /// directory.
        /// </summary>
        public DateTime CreationTimeUtc
        {
            get
            {
                if (m_disposed)
                    throw new ObjectDisposedException(this.ToString());

                return GetTime(FileTimeKind.CreationTime);
            }
        }

        /// <summary>
        /// Gets the UTC for the last access of the current file or 
        /// directory.
        /// </summary>
        public DateTime LastAccessTimeUtc
        {
            get
            {
                if (m_disposed)
                    throw new ObjectDisposedException(this.ToString());

                return GetTime(FileTimeKind.LastAccessTime);
            }
        }

        /// <summary>
        /// Gets the UTC when the current file or 
        /// directory was last written to.
        /// </summary>
        public DateTime LastWriteTimeUtc
        {
            get
            {
                if (m_disposed)
                    throw new ObjectDisposedException(this.ToString());

                return GetTime(FileTimeKind.LastWriteTime);
            }
        }

        /// <summary>
        /// Gets the attributes of the current file or directory.
        /// </summary>
        public FileAttributes Attributes
        {
            get
            {
                if (m_disposed)
                    throw new ObjectDisposedException(this.ToString());

                // there's a special case for data retrieved by FindFirstFile
                // Since FindFirstFile always delivers info about DAM level,
                // we can use this data directly
                if (m_isFindData)
                {
                    return (FileAttributes)m_findData.dwFileAttributes;
                }
                else
                {
					// Test for caching
					if (m_cacheFileData)
					{					
					    OpenFileAttributes();
					    return (FileAttributes)
					        m_attributeData.dwFileAttributes;
					}
					else
					{
	                    OpenFile();
	                    BY_HANDLE_FILE_INFORMATION fileInfo;
	                    if (!UFunctions.Win32GetFileInformationByHandle(
	                        m_hFile.DangerousGetHandle(), out fileInfo))
	                    {
	                        int lastError = Marshal.GetLastWin32Error();
	                        Exception e = ExceptionFactory.CreateWin32Exception(
	                            lastError, m_sPathname);

	                        throw e;
	                    }
	
	                    return (FileAttributes)fileInfo.dwFileAttributes;
					}
                }
            }
        }

        /// <summary>
        /// Retrieves one of the file times as a .NET DateTime structure.
        /// </summary>
        /// <param name="t">The file time to retrieve.</param>
        /// <returns>Corresponding System.DateTime structure.</returns>
        private DateTime GetTime(FileTimeKind t)
        {
            FileTime ftTime = new FileTime();
            SystemTime timeUniversal = new SystemTime();

            if (m_isFindData)
            {
                switch (t)
                {
                    case FileTimeKind.CreationTime:
                        ftTime = m_findData.ftCreationTime;
                        break;

                    case FileTimeKind.LastAccessTime:
                        ftTime = m_findData.ftLastAccessTime;
                        break;

                    case FileTimeKind.LastWriteTime:
                        ftTime = m_findData.ftLastWriteTime;
                        break;
                }
                
                if (UFunctions.Win32FileTimeToSystemTime(ref ftTime, 
                    ref timeUniversal))
                {
                    return new DateTime(
                        timeUniversal.iYear,    /// year
                        timeUniversal.iMonth,   /// month
                        timeUniversal.iDay,     /// date
                        timeUniversal.iHour,    /// hour
                        timeUniversal.iMinute,  /// minute
                        timeUniversal.iSecond   /// second
                        );
                }
                else
                {
                    int lastError = Marshal.GetLastWin32Error();
                    Exception e = ExceptionFactory.CreateWin32Exception(lastError,
                        "[NON-LATIN CHARACTERS OF PATH]");
                    throw e;
                }
            }
			else if (m_cacheFileData)
			{
                OpenFileAttributes();

                switch (t)
                {
                    case FileTimeKind.CreationTime:
                        ftTime = m_attributeData.ftCreationTime;
                        break;

                    case FileTimeKind.LastAccessTime:
                        ftTime = m_attributeData.ftLastAccessTime;
                        break;

                    case FileTimeKind.LastWriteTime:
                        ftTime = m_attributeData.ftLastWriteTime;
                        break;
                }
				
                if (UFunctions.Win32FileTimeToSystemTime(ref ftTime, 
                    ref timeUniversal))
                {
                    return new DateTime(
                        timeUniversal.iYear, 	/// year
                        timeUniversal.iMonth,	/// month
                        timeUniversal.iDay,		/// date
                        timeUniversal.iHour,	/// hour
                        timeUniversal.iMinute,	/// minute
                        timeUniversal.iSecond	/// second
                        );
                }
                else
                {
                    int lastError = Marshal.GetLastWin32Error();
                    Exception e = ExceptionFactory.CreateWin32Exception(lastError,
                        "[NON-LATIN CHARACTERS OF PATH]");
                    throw e;
                }
			}
            /// File not opened by FindFirst
            else
            {
                /// open file if not opened yet
                OpenFile();

                FileTime[] fileTimes = new FileTime[3];             
                timeUniversal = new SystemTime();

                if (!UFunctions.Win32GetFileTime(m_hFile.DangerousGetHandle(), 
                    out fileTimes[(int)FileTimeKind.CreationTime], 
                    out fileTimes[(int)FileTimeKind.LastAccessTime],
                    out fileTimes[(int)FileTimeKind.LastWriteTime]))
                {
                    int lastError = Marshal.GetLastWin32Error();
                    Exception e = ExceptionFactory.CreateWin32Exception(lastError,
                        m_sPathname);
                    throw e;
                }

                if (UFunctions.Win32FileTimeToSystemTime(
                    ref fileTimes[(int)t], ref timeUniversal))
                {
                    return new DateTime(
                        timeUniversal.iYear,    /// year
                        timeUniversal.iMonth,   /// month
                        timeUniversal.iDay,     /// date
                        timeUniversal.iHour,    /// hour
                        timeUniversal.iMinute,  /// minute
                        timeUniversal.iSecond   /// second
                        );
                }
                else
                {
                    int lastError = Marshal.GetLastWin32Error();
                    Exception e = ExceptionFactory.CreateWin32Exception(lastError,
                        "[NON-LATIN CHARACTERS OF PATH]");
                    throw e;
                }
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }


        protected virtual void Dispose(bool disposing)
        {
            if (!m_disposed)
            {
                if (disposing && m_hFile != null)
                {
                    try { m_hFile.Dispose(); }
                    catch { }
                }
            }
            m_disposed = true;
        }

        ~FileInfoU()
        {
            Dispose(false);
        }

        #endregion

    }
}
