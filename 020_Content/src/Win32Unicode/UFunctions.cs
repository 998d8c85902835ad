using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;
using Microsoft.Win32.SafeHandles;

namespace Win32Unicode
{
    [Flags]
    public enum EFileAccess : uint
    {
        AccessSystemSecurity = 0x1000000
    }

    [Flags]
    public enum EFileShare : uint
    {
        Read = 0x1,
        Write = 0x2,
        Delete = 0x4
    }

    public enum ECreationDisposition : uint
    {
        OpenExisting = 3
    }

    [Flags]
    public enum EFileAttributes : uint
    {
        BackupSemantics = 0x02000000
    }

    public enum GET_FILEEX_INFO_LEVELS
    {
        GetFileExInfoStandard
    }

    public enum FileTimeKind
    {
        CreationTime = 0,
        LastAccessTime = 1,
        LastWriteTime = 2
    }

    [Flags]
    public enum SecurityInformation : uint
    {
        Owner = 0x1,
        Group = 0x2,
        Dacl = 0x4,
        Sacl = 0x8
    }

    public enum SE_OBJECT_TYPE
    {
        SE_UNKNOWN_OBJECT_TYPE = 0,
        SE_FILE_OBJECT = 1
    }

    [Flags]
    public enum AceFlags : byte
    {
        Inherited = 0x10
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct SECURITY_ATTRIBUTES
    {
        public int nLength;
        public IntPtr lpSecurityDescriptor;
        public int bInheritHandle;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct FileTime
    {
        public uint dwLowDateTime;
        public uint dwHighDateTime;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct SystemTime
    {
        public ushort iYear;
        public ushort iMonth;
        public ushort iDayOfWeek;
        public ushort iDay;
        public ushort iHour;
        public ushort iMinute;
        public ushort iSecond;
        public ushort iMilliseconds;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct LARGE_INTEGER
    {
        public uint LowPart;
        public int HighPart;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct WIN32_FIND_DATA
    {
        public FileAttributes dwFileAttributes;
        public FileTime ftCreationTime;
        public FileTime ftLastAccessTime;
        public FileTime ftLastWriteTime;
        public uint nFileSizeHigh;
        public uint nFileSizeLow;
        public uint dwReserved0;
        public uint dwReserved1;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string cFileName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 14)]
        public string cAlternateFileName;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct WIN32_FILE_ATTRIBUTE_DATA
    {
        public FileAttributes dwFileAttributes;
        public FileTime ftCreationTime;
        public FileTime ftLastAccessTime;
        public FileTime ftLastWriteTime;
        public uint nFileSizeHigh;
        public uint nFileSizeLow;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct BY_HANDLE_FILE_INFORMATION
    {
        public FileAttributes dwFileAttributes;
        public FileTime ftCreationTime;
        public FileTime ftLastAccessTime;
        public FileTime ftLastWriteTime;
        public uint dwVolumeSerialNumber;
        public uint nFileSizeHigh;
        public uint nFileSizeLow;
        public uint nNumberOfLinks;
        public uint nFileIndexHigh;
        public uint nFileIndexLow;
    }

    /// <summary>SECURITY_DESCRIPTOR's header.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct SecurityDescriptorControl
    {
        public byte Revision;
        public byte Sbz1;
        public ushort Control;
    }

    /// <summary>ACL's header.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct AclHeader
    {
        public byte AclRevision;
        public byte Sbz1;
        public ushort AclSize;
        public ushort AceCount;
        public ushort Sbz2;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct AceHeader
    {
        public byte AceType;
        public byte AceFlags;
        public ushort AceSize;
    }

    /// <summary>An ACE up to its SID: the header and the access mask.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Ace
    {
        public AceHeader Header;
        public int Mask;
    }

    public class AceSid
    {
        public SecurityIdentifier Sid;
    }

    public struct AccessRuleData
    {
        public AceSid pSID;
        public int AccessMask;
        public byte aceFlags;
        public byte Acetype;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct LUID
    {
        public uint LowPart;
        public int HighPart;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct TOKEN_PRIVILEGES
    {
        public uint PrivilegeCount;
        public LUID Luid;
        public uint Attributes;
    }

    public partial class FileSystemAccessRuleU
    {
        public FileSystemAccessRuleU(SecurityIdentifier identity, int accessMask, bool isInherited,
            System.Security.AccessControl.InheritanceFlags inheritanceFlags, System.Security.AccessControl.PropagationFlags propagationFlags,
            System.Security.AccessControl.AccessControlType type)
            : base(identity, accessMask, isInherited, inheritanceFlags, propagationFlags, type)
        {
        }
    }

    public partial class FileSystemAuditRuleU
    {
        public FileSystemAuditRuleU(SecurityIdentifier identity, int accessMask, bool isInherited,
            System.Security.AccessControl.InheritanceFlags inheritanceFlags, System.Security.AccessControl.PropagationFlags propagationFlags,
            System.Security.AccessControl.AuditFlags auditFlags)
            : base(identity, accessMask, isInherited, inheritanceFlags, propagationFlags, auditFlags)
        {
        }
    }

    /// <summary>
    /// The kernel32 and advapi32 calls of FileInfoU and FileSecurityU. On Windows they go to kernel32; where there
    /// is no kernel32 (Mono on Linux) the file calls are answered from System.IO on the same paths ("\\?\" and
    /// "\\?\UNC\" prefixes taken off, "\" read as the directory separator, so \\srv\share names /srv/share). The
    /// security calls always go to advapi32.
    /// </summary>
    public static class UFunctions
    {
        public static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);

        static readonly bool Native = Path.DirectorySeparatorChar == '\\';

        #region kernel32 / advapi32
        [DllImport("kernel32.dll", EntryPoint = "CreateFileW", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern SafeFileHandle CreateFile(string lpFileName, EFileAccess dwDesiredAccess, EFileShare dwShareMode,
            ref SECURITY_ATTRIBUTES lpSecurityAttributes, ECreationDisposition dwCreationDisposition, EFileAttributes dwFlagsAndAttributes, IntPtr hTemplateFile);

        [DllImport("kernel32.dll", EntryPoint = "FindFirstFileW", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern IntPtr FindFirstFile(string lpFileName, out WIN32_FIND_DATA lpFindFileData);

        [DllImport("kernel32.dll", EntryPoint = "FindNextFileW", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern bool FindNextFile(IntPtr hFindFile, out WIN32_FIND_DATA lpFindFileData);

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool FindClose(IntPtr hFindFile);

        [DllImport("kernel32.dll", EntryPoint = "GetFileAttributesW", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern EFileAttributes GetFileAttributes(string lpFileName);

        [DllImport("kernel32.dll", EntryPoint = "GetFileAttributesExW", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern bool GetFileAttributesEx(string lpFileName, GET_FILEEX_INFO_LEVELS fInfoLevelId, ref WIN32_FILE_ATTRIBUTE_DATA lpFileInformation);

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool GetFileInformationByHandle(IntPtr hFile, out BY_HANDLE_FILE_INFORMATION lpFileInformation);

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool GetFileSizeEx(IntPtr hFile, out LARGE_INTEGER lpFileSize);

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool GetFileTime(IntPtr hFile, out FileTime lpCreationTime, out FileTime lpLastAccessTime, out FileTime lpLastWriteTime);

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool FileTimeToSystemTime(ref FileTime lpFileTime, ref SystemTime lpSystemTime);

        [DllImport("kernel32.dll", EntryPoint = "GetCurrentProcess")]
        static extern IntPtr Kernel32GetCurrentProcess();

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern IntPtr LocalFree(IntPtr hMem);

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool CloseHandle(IntPtr hObject);

        [DllImport("advapi32.dll", EntryPoint = "GetNamedSecurityInfoW", CharSet = CharSet.Unicode)]
        static extern int GetNamedSecurityInfo(string pObjectName, SE_OBJECT_TYPE ObjectType, SecurityInformation SecurityInfo,
            out IntPtr pSidOwner, out IntPtr pSidGroup, out IntPtr pDacl, out IntPtr pSacl, out IntPtr pSecurityDescriptor);

        [DllImport("advapi32.dll", SetLastError = true)]
        static extern bool OpenProcessToken(IntPtr ProcessHandle, uint DesiredAccess, out IntPtr TokenHandle);

        [DllImport("advapi32.dll", EntryPoint = "LookupPrivilegeValueW", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern bool LookupPrivilegeValue(string lpSystemName, string lpName, ref LUID lpLuid);

        [DllImport("advapi32.dll", SetLastError = true)]
        static extern bool AdjustTokenPrivileges(IntPtr TokenHandle, bool DisableAllPrivileges, ref TOKEN_PRIVILEGES NewState,
            uint BufferLength, IntPtr PreviousState, IntPtr ReturnLength);

        [DllImport("oleaut32.dll")]
        static extern IntPtr SysAllocStringByteLen(byte[] psz, uint len);
        #endregion

        #region files
        public static SafeFileHandle Win32CreateFile(string lpFileName, EFileAccess dwDesiredAccess, EFileShare dwShareMode,
            ref SECURITY_ATTRIBUTES lpSecurityAttributes, ECreationDisposition dwCreationDisposition, EFileAttributes dwFlagsAndAttributes, IntPtr hTemplateFile)
        {
            if (Native)
                return CreateFile(lpFileName, dwDesiredAccess, dwShareMode, ref lpSecurityAttributes, dwCreationDisposition, dwFlagsAndAttributes, hTemplateFile);
            FileSystemInfo info = Open(lpFileName);
            return new SafeFileHandle(info == null ? INVALID_HANDLE_VALUE : Register(info), false);
        }

        public static IntPtr Win32FindFirstFile(string lpFileName, out WIN32_FIND_DATA lpFindFileData)
        {
            if (Native)
                return FindFirstFile(lpFileName, out lpFindFileData);
            lpFindFileData = new WIN32_FIND_DATA();
            string pattern = ToLocal(lpFileName);
            DirectoryInfo dir = new DirectoryInfo(Path.GetDirectoryName(pattern));
            if (!dir.Exists)
                return INVALID_HANDLE_VALUE;
            List<FileSystemInfo> entries = new List<FileSystemInfo>();
            entries.Add(dir);
            entries.AddRange(dir.GetFileSystemInfos(Path.GetFileName(pattern)));
            IntPtr h = Register(entries);
            Win32FindNextFile(h, out lpFindFileData);
            lpFindFileData.cFileName = "."; // the first entry is the folder itself
            return h;
        }

        public static bool Win32FindNextFile(IntPtr hFindFile, out WIN32_FIND_DATA lpFindFileData)
        {
            if (Native)
                return FindNextFile(hFindFile, out lpFindFileData);
            lpFindFileData = new WIN32_FIND_DATA();
            List<FileSystemInfo> entries = (List<FileSystemInfo>)Lookup(hFindFile);
            if (entries == null || entries.Count == 0)
                return false;
            FileSystemInfo info = entries[0];
            entries.RemoveAt(0);
            lpFindFileData.dwFileAttributes = info.Attributes;
            lpFindFileData.ftCreationTime = ToFileTime(info.CreationTimeUtc);
            lpFindFileData.ftLastAccessTime = ToFileTime(info.LastAccessTimeUtc);
            lpFindFileData.ftLastWriteTime = ToFileTime(info.LastWriteTimeUtc);
            long size = info is FileInfo ? ((FileInfo)info).Length : 0;
            lpFindFileData.nFileSizeHigh = (uint)(size >> 32);
            lpFindFileData.nFileSizeLow = (uint)size;
            lpFindFileData.cFileName = info.Name;
            return true;
        }

        public static bool Win32FindClose(IntPtr hFindFile)
        {
            if (Native)
                return FindClose(hFindFile);
            return Release(hFindFile);
        }

        public static EFileAttributes Win32GetFileAttributes(string lpFileName)
        {
            if (Native)
                return GetFileAttributes(lpFileName);
            FileSystemInfo info = Open(lpFileName);
            return info == null ? (EFileAttributes)0xFFFFFFFF : (EFileAttributes)info.Attributes;
        }

        public static bool Win32GetFileAttributesEx(string lpFileName, GET_FILEEX_INFO_LEVELS fInfoLevelId, ref WIN32_FILE_ATTRIBUTE_DATA lpFileInformation)
        {
            if (Native)
                return GetFileAttributesEx(lpFileName, fInfoLevelId, ref lpFileInformation);
            FileSystemInfo info = Open(lpFileName);
            if (info == null)
                return false;
            BY_HANDLE_FILE_INFORMATION data = ToInformation(info);
            lpFileInformation.dwFileAttributes = data.dwFileAttributes;
            lpFileInformation.ftCreationTime = data.ftCreationTime;
            lpFileInformation.ftLastAccessTime = data.ftLastAccessTime;
            lpFileInformation.ftLastWriteTime = data.ftLastWriteTime;
            lpFileInformation.nFileSizeHigh = data.nFileSizeHigh;
            lpFileInformation.nFileSizeLow = data.nFileSizeLow;
            return true;
        }

        public static bool Win32GetFileInformationByHandle(IntPtr hFile, out BY_HANDLE_FILE_INFORMATION lpFileInformation)
        {
            if (Native)
                return GetFileInformationByHandle(hFile, out lpFileInformation);
            FileSystemInfo info = Lookup(hFile) as FileSystemInfo;
            lpFileInformation = info == null ? new BY_HANDLE_FILE_INFORMATION() : ToInformation(info);
            return info != null;
        }

        public static bool Win32GetFileSizeEx(IntPtr hFile, out LARGE_INTEGER lpFileSize)
        {
            if (Native)
                return GetFileSizeEx(hFile, out lpFileSize);
            BY_HANDLE_FILE_INFORMATION data;
            bool ok = Win32GetFileInformationByHandle(hFile, out data);
            lpFileSize = new LARGE_INTEGER();
            lpFileSize.HighPart = (int)data.nFileSizeHigh;
            lpFileSize.LowPart = data.nFileSizeLow;
            return ok;
        }

        public static bool Win32GetFileTime(IntPtr hFile, out FileTime lpCreationTime, out FileTime lpLastAccessTime, out FileTime lpLastWriteTime)
        {
            if (Native)
                return GetFileTime(hFile, out lpCreationTime, out lpLastAccessTime, out lpLastWriteTime);
            BY_HANDLE_FILE_INFORMATION data;
            bool ok = Win32GetFileInformationByHandle(hFile, out data);
            lpCreationTime = data.ftCreationTime;
            lpLastAccessTime = data.ftLastAccessTime;
            lpLastWriteTime = data.ftLastWriteTime;
            return ok;
        }

        public static bool Win32FileTimeToSystemTime(ref FileTime lpFileTime, ref SystemTime lpSystemTime)
        {
            if (Native)
                return FileTimeToSystemTime(ref lpFileTime, ref lpSystemTime);
            DateTime time = DateTime.FromFileTimeUtc(((long)lpFileTime.dwHighDateTime << 32) | lpFileTime.dwLowDateTime);
            lpSystemTime.iYear = (ushort)time.Year;
            lpSystemTime.iMonth = (ushort)time.Month;
            lpSystemTime.iDayOfWeek = (ushort)time.DayOfWeek;
            lpSystemTime.iDay = (ushort)time.Day;
            lpSystemTime.iHour = (ushort)time.Hour;
            lpSystemTime.iMinute = (ushort)time.Minute;
            lpSystemTime.iSecond = (ushort)time.Second;
            lpSystemTime.iMilliseconds = (ushort)time.Millisecond;
            return true;
        }

        public static bool Win32CloseHandle(IntPtr hObject)
        {
            return CloseHandle(hObject);
        }

        public static IntPtr Win32LocalFree(IntPtr hMem)
        {
            return LocalFree(hMem);
        }

        public static IntPtr GetCurrentProcess()
        {
            if (Native)
                return Kernel32GetCurrentProcess();
            return System.Diagnostics.Process.GetCurrentProcess().Handle;
        }
        #endregion

        #region security
        /// <summary>Reads the owner, group, DACL and SACL of a file or folder (GetNamedSecurityInfo); 0 or a Win32 error.</summary>
        public static int Win32GetSecurityInfoByHandle(string objectName, SE_OBJECT_TYPE objectType, SecurityInformation securityInfo,
            out IntPtr pSidOwner, out IntPtr pSidGroup, out IntPtr pDacl, out IntPtr pSacl, out IntPtr pSecurityDescriptor)
        {
            return GetNamedSecurityInfo(objectName, objectType, securityInfo, out pSidOwner, out pSidGroup, out pDacl, out pSacl, out pSecurityDescriptor);
        }

        /// <summary>The text form of a SID, as ANSI characters in a BSTR (freed with Marshal.FreeBSTR).</summary>
        public static bool Win32ConvertSidToStringSid(IntPtr pSid, uint revision, uint flags, out IntPtr stringSid, out uint length)
        {
            byte[] text = Encoding.ASCII.GetBytes(new SecurityIdentifier(pSid).Value);
            length = (uint)text.Length;
            stringSid = SysAllocStringByteLen(text, length);
            return stringSid != IntPtr.Zero;
        }

        public static bool Win32OpenProcessToken(IntPtr processHandle, uint desiredAccess, out IntPtr tokenHandle)
        {
            return OpenProcessToken(processHandle, desiredAccess, out tokenHandle);
        }

        public static bool Win32LookupSecurityPrivilege(string systemName, string name, ref LUID luid)
        {
            return LookupPrivilegeValue(systemName, name, ref luid);
        }

        public static bool Win32AdjustTokenPrivileges(IntPtr tokenHandle, bool disableAllPrivileges, ref TOKEN_PRIVILEGES newState,
            uint bufferLength, IntPtr previousState, IntPtr returnLength)
        {
            return AdjustTokenPrivileges(tokenHandle, disableAllPrivileges, ref newState, bufferLength, previousState, returnLength);
        }
        #endregion

        #region System.IO answers
        static readonly Dictionary<long, object> handles = new Dictionary<long, object>();
        static long lastHandle = 0x1000;

        static string ToLocal(string path)
        {
            if (path.StartsWith(FileInfoU.LP_PREFIX_UNC))
                path = FileInfoU.PREFIX_UNC + path.Substring(FileInfoU.LP_PREFIX_UNC.Length);
            else if (path.StartsWith(FileInfoU.LP_PREFIX_LOCAL))
                path = path.Substring(FileInfoU.LP_PREFIX_LOCAL.Length);
            return path.Replace('\\', Path.DirectorySeparatorChar);
        }

        static FileSystemInfo Open(string path)
        {
            string local = ToLocal(path);
            if (Directory.Exists(local))
                return new DirectoryInfo(local);
            if (File.Exists(local))
                return new FileInfo(local);
            return null;
        }

        static FileTime ToFileTime(DateTime time)
        {
            long ft = time.ToFileTimeUtc();
            FileTime result = new FileTime();
            result.dwHighDateTime = (uint)(ft >> 32);
            result.dwLowDateTime = (uint)ft;
            return result;
        }

        static BY_HANDLE_FILE_INFORMATION ToInformation(FileSystemInfo info)
        {
            BY_HANDLE_FILE_INFORMATION data = new BY_HANDLE_FILE_INFORMATION();
            data.dwFileAttributes = info.Attributes;
            data.ftCreationTime = ToFileTime(info.CreationTimeUtc);
            data.ftLastAccessTime = ToFileTime(info.LastAccessTimeUtc);
            data.ftLastWriteTime = ToFileTime(info.LastWriteTimeUtc);
            long size = info is FileInfo ? ((FileInfo)info).Length : 0;
            data.nFileSizeHigh = (uint)(size >> 32);
            data.nFileSizeLow = (uint)size;
            data.nNumberOfLinks = 1;
            return data;
        }

        static IntPtr Register(object value)
        {
            lock (handles)
            {
                long h = ++lastHandle;
                handles[h] = value;
                return new IntPtr(h);
            }
        }

        static object Lookup(IntPtr handle)
        {
            lock (handles)
            {
                object value;
                handles.TryGetValue(handle.ToInt64(), out value);
                return value;
            }
        }

        static bool Release(IntPtr handle)
        {
            lock (handles)
            {
                return handles.Remove(handle.ToInt64());
            }
        }
        #endregion
    }
}
