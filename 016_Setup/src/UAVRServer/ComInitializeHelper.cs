using System;
using System.Runtime.InteropServices;


namespace UAVRServer
{
    public class ComInitializeHelper
    {
        [DllImport("ole32.dll")]
        static extern int CoInitializeSecurity(IntPtr pVoid, int cAuthSvc, IntPtr asAuthSvc, IntPtr pReserved1,
            RpcAuthLevel level, RpcImpLevel impers, IntPtr pAuthList, EoAuthnCap dwCapabilities, IntPtr pReserved3);

        public static void InitializeCOMSecurity()
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                return;
            int hr = CoInitializeSecurity(IntPtr.Zero, -1, IntPtr.Zero, IntPtr.Zero, RpcAuthLevel.Default,
                RpcImpLevel.Identify, IntPtr.Zero, EoAuthnCap.DynamicCloaking | EoAuthnCap.AppId, IntPtr.Zero);
            if (hr < 0)
                Marshal.ThrowExceptionForHR(hr);
        }

        private enum RpcAuthLevel
        {
            Default = 0,
            None = 1,
            Connect = 2,
            Call = 3,
            Packet = 4,
            PacketIntegrity = 5,
            PacketPrivacy = 6
        }

        private enum RpcImpLevel
        {
            Default = 0,
            Anonymous = 1,
            Identify = 2,
            Impersonate = 3,
            Delegate = 4
        }

        [Flags]
        private enum EoAuthnCap
        {
            None = 0x00,
            MutualAuth = 0x01,
            SecureRefs = 0x02,
            AccessControl = 0x04,
            AppId = 0x08,
            StaticCloaking = 0x20,
            DynamicCloaking = 0x40,
            AnyAuthority = 0x80,
            MakeFullSic = 0x100,
            Default = 0x800
        }
    }
}
