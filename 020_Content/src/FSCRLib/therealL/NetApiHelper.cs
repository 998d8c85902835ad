using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using FSCRLib.ShareAnalysis;
using FSCRLib.therealL.complextypes;

namespace FSCRLib.therealL.complextypes
{
    /// <summary>SHARE_INFO_2 of netapi32 NetShareEnum.</summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct SHARE_INFO_2
    {
        public string shi_netname;
        public ShareType shi_type;
        public string shi_remark;
        public int shi_permissions;
        public int shi_max_uses;
        public int shi_current_uses;
        public string shi_path;
        public string shi_passwd;
    }

    /// <summary>SHARE_INFO_502 of netapi32 NetShareGetInfo.</summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct ShareInfo502
    {
        public string shi_netname;
        public ShareType shi_type;
        public string shi_remark;
        public int shi_permissions;
        public int shi_max_uses;
        public int shi_current_uses;
        public string shi_path;
        public string shi_passwd;
        public int shi_reserved;
        public IntPtr shi_security_descriptor;
    }
}

namespace FSCRLib.therealL
{
    /// <summary>
    /// The shares of a server through netapi32 (NetShareEnum, NetShareGetInfo).
    /// </summary>
    public class NetApiHelper
    {
        const int MAX_PREFERRED_LENGTH = -1;
        const int ERROR_MORE_DATA = 234;

        [DllImport("netapi32.dll", CharSet = CharSet.Unicode)]
        static extern int NetShareEnum(string serverName, int level, out IntPtr bufPtr, int prefMaxLen, out int entriesRead, out int totalEntries, ref int resumeHandle);

        [DllImport("netapi32.dll", CharSet = CharSet.Unicode)]
        static extern int NetShareGetInfo(string serverName, string netName, int level, out IntPtr bufPtr);

        [DllImport("netapi32.dll")]
        static extern int NetApiBufferFree(IntPtr buffer);

        public List<T> EnumerateShare<T>(string serverName) where T : struct
        {
            int level = typeof(T) == typeof(ShareInfo502) ? 502 : 2;
            List<T> result = new List<T>();
            int resume = 0;
            int status;
            do
            {
                IntPtr buffer;
                int read, total;
                status = NetShareEnum(serverName, level, out buffer, MAX_PREFERRED_LENGTH, out read, out total, ref resume);
                if (status != 0 && status != ERROR_MORE_DATA)
                    throw new Win32Exception(status);
                try
                {
                    int size = Marshal.SizeOf(typeof(T));
                    for (int i = 0; i < read; i++)
                        result.Add((T)Marshal.PtrToStructure(new IntPtr(buffer.ToInt64() + i * size), typeof(T)));
                }
                finally
                {
                    NetApiBufferFree(buffer);
                }
            } while (status == ERROR_MORE_DATA);
            return result;
        }

        public ShareInfo502 GetShareInfo(string serverName, string shareName)
        {
            IntPtr buffer;
            int status = NetShareGetInfo(serverName, shareName, 502, out buffer);
            if (status != 0)
                throw new Win32Exception(status);
            try
            {
                return (ShareInfo502)Marshal.PtrToStructure(buffer, typeof(ShareInfo502));
            }
            finally
            {
                NetApiBufferFree(buffer);
            }
        }
    }
}
