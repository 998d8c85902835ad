using System;
using System.Runtime.InteropServices;

namespace sessioninterfaces.DiscoveryControls
{
    public enum BrowseResult
    {
        Ok,
        Cancel,
        Error
    }

    /// <summary>
    /// The Active Directory container picker of Windows (DsBrowseForContainer).
    /// </summary>
    public static class AdContainerBrowser
    {
        private const int IDOK = 1;
        private const int IDCANCEL = 2;
        private const int DSBI_ENTIREDIRECTORY = 0x00090000;
        private const int DSBI_RETURN_FORMAT = 0x00000100;
        private const int ADS_FORMAT_X500_DN = 7;
        private const int MaxPath = 1024;

        /// <summary>Shows the picker; the chosen container's distinguished name goes to <paramref name="path"/>.</summary>
        public static int Browse(IntPtr owner, string title, string caption, ref string path)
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
                info.dwFlags = DSBI_ENTIREDIRECTORY | DSBI_RETURN_FORMAT;
                info.dwReturnFormat = ADS_FORMAT_X500_DN;
                int result = DsBrowseForContainer(ref info);
                if (result == IDOK)
                {
                    path = Marshal.PtrToStringUni(buffer);
                    if (path.StartsWith("LDAP://", StringComparison.OrdinalIgnoreCase))
                        path = path.Substring(7);
                }
                return result;
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        public static BrowseResult ToBrowseResult(int result)
        {
            if (result == IDOK)
                return BrowseResult.Ok;
            if (result == IDCANCEL)
                return BrowseResult.Cancel;
            return BrowseResult.Error;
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

        [DllImport("dsuiext.dll", CharSet = CharSet.Unicode, EntryPoint = "DsBrowseForContainerW")]
        private static extern int DsBrowseForContainer(ref DSBROWSEINFO info);
    }
}
