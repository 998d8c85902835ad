/*
 * Lists the computers on the network that match a server-type filter. NetServerEnum is called at
 * information level 101, each returned record is copied into a managed SERVER_INFO_101, and the
 * native buffer is freed after every call. GetServerNames reduces the records to their name field.
 * An unaccepted return code raises a Win32Exception.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal sealed partial class NetServerLister {
    [DllImport("netapi32.dll", EntryPoint = "NetServerEnum")]
    internal static extern int NetServerEnum([MarshalAs(UnmanagedType.LPWStr)] string serverName, int level, out IntPtr buffer, int preferredMaxLength, ref int entriesRead, ref int totalEntries, ServerTypeFilter serverType, [MarshalAs(UnmanagedType.LPWStr)] string domain, IntPtr resumeHandle);
    [DllImport("netapi32.dll", EntryPoint = "NetApiBufferFree")]
    internal static extern int NetApiBufferFree(IntPtr buffer);
    public List<FSCRLib.ClusterManagement.SERVER_INFO_101> EnumerateServers(ServerTypeFilter serverType) {
        int entriesread = 0;
        int totalentries = 0;
        List<FSCRLib.ClusterManagement.SERVER_INFO_101> servers = new List<FSCRLib.ClusterManagement.SERVER_INFO_101>();
        // The resume handle lives in unmanaged memory, starting at zero, so each call continues
        // where the previous one stopped. The outer finally frees it even when a call throws.
        IntPtr resumeHandle = Marshal.AllocHGlobal(sizeof(int));
        Marshal.WriteInt32(resumeHandle, 0);

        try {
        do {
            IntPtr pointer = default(IntPtr);
            FSCRLib.ClusterManagement.SERVER_INFO_101 serverInformation;

            // A preferred maximum length of -1 lets the API allocate whatever size the data needs.
            // entriesread and totalentries are overwritten on each call.
            int result = NetServerEnum(null, 101, out pointer, -1, ref entriesread, ref totalentries, serverType, null, resumeHandle);

            // Besides 0, the return code 234 is accepted, and any call that reported entries is
            // read regardless of its code.
            if ((long)result == 0 || (result == 234) || (entriesread > 0)) {
                var ptr = pointer;

                try {
                    for (int i = 0; i < entriesread; i++) {
                        serverInformation = (FSCRLib.ClusterManagement.SERVER_INFO_101)Marshal.PtrToStructure(ptr, typeof(FSCRLib.ClusterManagement.SERVER_INFO_101));
                        // Records are laid out back to back, so the pointer advances by the
                        // managed size of one structure for each record.
                        ptr = new IntPtr((long)ptr + Marshal.SizeOf(serverInformation));

                        servers.Add(serverInformation);
                    }
                }
                catch (Exception ex) {
                    throw ex;
                }
                finally {
                    NetApiBufferFree(pointer);
                }
            }
            else {
                throw new System.ComponentModel.Win32Exception(result);
            }
        } while (entriesread < totalentries && (entriesread != 0));
        }
        finally {
            Marshal.FreeHGlobal(resumeHandle);
        }

        return servers;
    }
    public List<string> GetServerNames(ServerTypeFilter serverType) {
        List<string> resultServers = new List<string>();
        List<FSCRLib.ClusterManagement.SERVER_INFO_101> servers = EnumerateServers(serverType);

        foreach (FSCRLib.ClusterManagement.SERVER_INFO_101 serverInformation in servers) {
            resultServers.Add(serverInformation.sv101_name);
        }

        return resultServers;
    }
}
