/*
 * Holds registry key paths for the server and the agent. The agent path depends on whether the
 * process is 64-bit, which is judged by an 8-byte pointer size.
 */
using System;

namespace UAVR.Common.Helpers
{
    public static class RegistryPaths
    {
        public static bool is64BitProcess = (IntPtr.Size == 8);

        public static readonly string ServerKey = @"SOFTWARE\nd";        

        public static string AgentKey
        {
            get
            {
                if (!is64BitProcess)
                    return @"SYSTEM\CurrentControlSet\Services\agent";

                return @"SOFTWARE\nd\agent";
            }
        }
    }
}
