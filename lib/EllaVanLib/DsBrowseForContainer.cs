using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace EllaVanLib
{
    /// <summary>
    /// The Active Directory container picker of Windows (DsBrowseForContainer, dsuiext.dll).
    /// </summary>
    public static class DsBrowseForContainer
    {
        private const int IDOK = 1;
        private const int DSBI_ENTIREDIRECTORY = 0x00090000;
        private const int DSBI_RETURN_FORMAT = 0x00000100;
        private const int ADS_FORMAT_X500_DN = 7;
        private const int MaxPath = 1024;

        /// <summary>Shows the picker; the chosen container's ADsPath (LDAP://...) goes to <paramref name="path"/>.</summary>
        public static int ShowDialog(IWin32Window owner, ref string path)
        {
            return Browse(owner == null ? IntPtr.Zero : owner.Handle, null, null, DSBI_ENTIREDIRECTORY, 0, ref path);
        }

        /// <summary>Shows the picker with a title and caption; the chosen container's distinguished name goes to <paramref name="path"/>.</summary>
        public static int ShowDialog(IntPtr owner, string title, string caption, ref string path)
        {
            int result = Browse(owner, title, caption, DSBI_ENTIREDIRECTORY | DSBI_RETURN_FORMAT, ADS_FORMAT_X500_DN, ref path);
            if (result == IDOK && path.StartsWith("LDAP://", StringComparison.OrdinalIgnoreCase))
                path = path.Substring(7);
            return result;
        }

        private static int Browse(IntPtr owner, string title, string caption, int flags, int returnFormat, ref string path)
        {
            IntPtr buffer = Marshal.AllocHGlobal(MaxPath * 2);
            try
            {
                DSBROWSEINFO info = new DSBROWSEINFO();
                info.cbStruct = Marshal.SizeOf(typeof(DSBROWSEINFO));
                info.hwndOwner = owner;
                info.pszCaption = title;
                info.pszTitle = caption;
                info.pszPath = buffer;
                info.cchPath = MaxPath;
                info.dwFlags = flags;
                info.dwReturnFormat = returnFormat;
                int result = DsBrowseForContainerW(ref info);
                if (result == IDOK)
                    path = Marshal.PtrToStringUni(buffer);
                return result;
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct DSBROWSEINFO
        {
            public int cbStruct;
            public IntPtr hwndOwner;
            public string pszCaption;
            public string pszTitle;
            public string pszRoot;
            public IntPtr pszPath;
            public int cchPath;
            public int dwFlags;
            public IntPtr pfnCallback;
            public IntPtr lParam;
            public int dwReturnFormat;
            public string pUserName;
            public string pPassword;
            public string pszObjectClass;
            public int cchObjectClass;
        }

        [DllImport("dsuiext.dll", CharSet = CharSet.Unicode)]
        private static extern int DsBrowseForContainerW(ref DSBROWSEINFO info);
    }
}
