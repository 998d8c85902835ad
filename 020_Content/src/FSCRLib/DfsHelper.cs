using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using FSCRLib.ShareAnalysis;

namespace FSCRLib
{
    /// <summary>
    /// Reads the DFS links below a share (netapi32 NetDfsEnum, level 3): each link with the shares it points to.
    /// </summary>
    public class DfsHelper
    {
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        struct DFS_INFO_3
        {
            public string EntryPath;
            public string Comment;
            public uint State;
            public uint NumberOfStorages;
            public IntPtr Storage;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        struct DFS_STORAGE_INFO
        {
            public uint State;
            public string ServerName;
            public string ShareName;
        }

        const uint DFS_STORAGE_STATE_ACTIVE = 4;
        const int ERROR_NO_MORE_ITEMS = 259;

        [DllImport("netapi32.dll", CharSet = CharSet.Unicode)]
        static extern int NetDfsEnum(string DfsName, int Level, int PrefMaxLen, out IntPtr Buffer, out int EntriesRead, ref int ResumeHandle);

        [DllImport("netapi32.dll")]
        static extern int NetApiBufferFree(IntPtr Buffer);

        public List<ShareLink> EnumerateDfsLinks(ShareInfo share)
        {
            List<ShareLink> links = new List<ShareLink>();
            string root = share.GetShareUncPath();
            IntPtr buffer;
            int read;
            int resume = 0;
            int result = NetDfsEnum(root, 3, -1, out buffer, out read, ref resume);
            if (result == ERROR_NO_MORE_ITEMS)
                return links;
            if (result != 0)
                throw new Win32Exception(result);
            try
            {
                int size = Marshal.SizeOf(typeof(DFS_INFO_3));
                for (int i = 0; i < read; i++)
                {
                    DFS_INFO_3 info = (DFS_INFO_3)Marshal.PtrToStructure(new IntPtr(buffer.ToInt64() + i * size), typeof(DFS_INFO_3));
                    ShareLink link = new ShareLink();
                    link.SharePath = ToSharePath(info.EntryPath);
                    if (link.SharePath.Equals(new SharePath { Share = share }))
                        continue; // the root itself
                    int storageSize = Marshal.SizeOf(typeof(DFS_STORAGE_INFO));
                    for (int j = 0; j < info.NumberOfStorages; j++)
                    {
                        DFS_STORAGE_INFO storage = (DFS_STORAGE_INFO)Marshal.PtrToStructure(new IntPtr(info.Storage.ToInt64() + j * storageSize), typeof(DFS_STORAGE_INFO));
                        SharePath target = ToSharePath(Funcs.Combine(@"\\" + storage.ServerName, storage.ShareName));
                        link.PossibleTargets.Add(target);
                        if ((storage.State & DFS_STORAGE_STATE_ACTIVE) != 0)
                            link.CurrentTarget = target;
                    }
                    links.Add(link);
                }
            }
            finally
            {
                NetApiBufferFree(buffer);
            }
            return links;
        }

        static SharePath ToSharePath(string uncPath)
        {
            ShareHelper helper = new ShareHelper();
            SharePath path = new SharePath();
            path.Share.ServerName = helper.GetServerPart(uncPath);
            path.Share.ShareName = helper.GetSharePart(uncPath);
            path.PathOnShare = helper.GetPathPart(uncPath);
            return path;
        }
    }
}
