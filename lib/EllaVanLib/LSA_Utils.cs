using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace EllaVanLib
{
    /// <summary>
    /// A secret of this computer kept by the Local Security Authority (LSA private data) under a key name.
    /// </summary>
    public class LSA_Utils
    {
        private const uint POLICY_CREATE_SECRET = 0x20;
        private const uint POLICY_GET_PRIVATE_INFORMATION = 0x4;
        private const uint STATUS_OBJECT_NAME_NOT_FOUND = 0xC0000034;

        [StructLayout(LayoutKind.Sequential)]
        private struct LSA_UNICODE_STRING
        {
            public ushort Length;
            public ushort MaximumLength;
            public IntPtr Buffer;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct LSA_OBJECT_ATTRIBUTES
        {
            public int Length;
            public IntPtr RootDirectory;
            public IntPtr ObjectName;
            public uint Attributes;
            public IntPtr SecurityDescriptor;
            public IntPtr SecurityQualityOfService;
        }

        [DllImport("advapi32.dll", SetLastError = true, PreserveSig = true)]
        private static extern uint LsaOpenPolicy(IntPtr systemName, ref LSA_OBJECT_ATTRIBUTES objectAttributes, uint desiredAccess, out IntPtr policyHandle);

        [DllImport("advapi32.dll", SetLastError = true, PreserveSig = true)]
        private static extern uint LsaStorePrivateData(IntPtr policyHandle, ref LSA_UNICODE_STRING keyName, ref LSA_UNICODE_STRING privateData);

        [DllImport("advapi32.dll", SetLastError = true, PreserveSig = true)]
        private static extern uint LsaRetrievePrivateData(IntPtr policyHandle, ref LSA_UNICODE_STRING keyName, out IntPtr privateData);

        [DllImport("advapi32.dll", SetLastError = true, PreserveSig = true)]
        private static extern int LsaNtStatusToWinError(uint status);

        [DllImport("advapi32.dll", SetLastError = true, PreserveSig = true)]
        private static extern uint LsaClose(IntPtr policyHandle);

        [DllImport("advapi32.dll", SetLastError = true, PreserveSig = true)]
        private static extern uint LsaFreeMemory(IntPtr buffer);

        private readonly string key;

        public LSA_Utils(string key)
        {
            if (string.IsNullOrEmpty(key))
                throw new ArgumentException("The private data key is empty.", "key");
            this.key = key;
        }

        /// <summary>Stores the secret under the key.</summary>
        public void SavePrivateData(string value)
        {
            IntPtr policy = OpenPolicy(POLICY_CREATE_SECRET);
            LSA_UNICODE_STRING keyName = ToLsaString(key);
            LSA_UNICODE_STRING data = ToLsaString(value ?? string.Empty);
            try
            {
                Check(LsaStorePrivateData(policy, ref keyName, ref data));
            }
            finally
            {
                Marshal.FreeHGlobal(keyName.Buffer);
                Marshal.FreeHGlobal(data.Buffer);
                LsaClose(policy);
            }
        }

        /// <summary>Reads the secret; a key never stored reads as an empty string.</summary>
        public string ReadPrivateData()
        {
            IntPtr policy = OpenPolicy(POLICY_GET_PRIVATE_INFORMATION);
            LSA_UNICODE_STRING keyName = ToLsaString(key);
            IntPtr data = IntPtr.Zero;
            try
            {
                uint status = LsaRetrievePrivateData(policy, ref keyName, out data);
                if (status == STATUS_OBJECT_NAME_NOT_FOUND)
                    return string.Empty;
                Check(status);
                LSA_UNICODE_STRING secret = (LSA_UNICODE_STRING)Marshal.PtrToStructure(data, typeof(LSA_UNICODE_STRING));
                return Marshal.PtrToStringUni(secret.Buffer, secret.Length / 2);
            }
            finally
            {
                Marshal.FreeHGlobal(keyName.Buffer);
                if (data != IntPtr.Zero)
                    LsaFreeMemory(data);
                LsaClose(policy);
            }
        }

        private static IntPtr OpenPolicy(uint access)
        {
            LSA_OBJECT_ATTRIBUTES attributes = new LSA_OBJECT_ATTRIBUTES();
            attributes.Length = Marshal.SizeOf(typeof(LSA_OBJECT_ATTRIBUTES));
            IntPtr policy;
            Check(LsaOpenPolicy(IntPtr.Zero, ref attributes, access, out policy));
            return policy;
        }

        private static LSA_UNICODE_STRING ToLsaString(string text)
        {
            LSA_UNICODE_STRING result = new LSA_UNICODE_STRING();
            result.Buffer = Marshal.StringToHGlobalUni(text);
            result.Length = (ushort)(text.Length * 2);
            result.MaximumLength = (ushort)(result.Length + 2);
            return result;
        }

        private static void Check(uint status)
        {
            if (status != 0)
                throw new Win32Exception(LsaNtStatusToWinError(status));
        }
    }
}
