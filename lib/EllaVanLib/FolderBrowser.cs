using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace EllaVanLib
{
    /// <summary>
    /// Shell special folders the browse dialog can start at (CSIDL values).
    /// </summary>
    public enum CsIdl
    {
        Desktop = 0x0000,
        Network = 0x0012,
        CSIDL_NETWORK = Network
    }

    /// <summary>
    /// Options of the shell browse dialog (BIF_ values).
    /// </summary>
    [Flags]
    public enum BrowseFlags
    {
        ReturnOnlyFSDirs = 0x0001,
        EditBox = 0x0010,
        ShowStatusText = 0x0004,
        NewDialogStyle = 0x0040,
        UseNewUI = NewDialogStyle | EditBox,
        BrowseForComputer = 0x1000,
        BIF_STATUSTEXT = ShowStatusText,
        BIF_EDITBOX = EditBox,
        BIF_NEWDIALOGSTYLE = NewDialogStyle,
        BIF_BROWSEFORCOMPUTER = BrowseForComputer
    }

    /// <summary>
    /// The Windows shell folder/computer browse dialog (SHBrowseForFolder).
    /// </summary>
    public class FolderBrowser
    {
        private string title = string.Empty;
        private string directoryPath = string.Empty;
        private string displayName = string.Empty;
        private BrowseFlags flags = BrowseFlags.ReturnOnlyFSDirs;

        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        public BrowseFlags Flags
        {
            get { return flags; }
            set { flags = value; }
        }

        /// <summary>File system path of the selection; empty for a selection outside the file system (a computer).</summary>
        public string DirectoryPath
        {
            get { return directoryPath; }
        }

        /// <summary>Display name of the selection (the computer name when browsing for computers).</summary>
        public string DisplayName
        {
            get { return displayName; }
        }

        public DialogResult ShowDialog(IWin32Window owner)
        {
            return ShowDialog(owner, CsIdl.Desktop);
        }

        public DialogResult ShowDialog(IWin32Window owner, CsIdl root)
        {
            IntPtr rootPidl = IntPtr.Zero;
            SHGetSpecialFolderLocation(owner == null ? IntPtr.Zero : owner.Handle, (int)root, out rootPidl);

            IntPtr name = Marshal.AllocHGlobal(260 * 2);
            BROWSEINFO bi = new BROWSEINFO();
            bi.hwndOwner = owner == null ? IntPtr.Zero : owner.Handle;
            bi.pidlRoot = rootPidl;
            bi.pszDisplayName = name;
            bi.lpszTitle = title;
            bi.ulFlags = (uint)flags;

            IntPtr pidl = SHBrowseForFolder(ref bi);
            try
            {
                if (pidl == IntPtr.Zero)
                    return DialogResult.Cancel;

                StringBuilder path = new StringBuilder(260);
                directoryPath = SHGetPathFromIDList(pidl, path) ? path.ToString() : string.Empty;
                displayName = Marshal.PtrToStringUni(name);
                return DialogResult.OK;
            }
            finally
            {
                if (pidl != IntPtr.Zero)
                    Marshal.FreeCoTaskMem(pidl);
                if (rootPidl != IntPtr.Zero)
                    Marshal.FreeCoTaskMem(rootPidl);
                Marshal.FreeHGlobal(name);
            }
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct BROWSEINFO
        {
            public IntPtr hwndOwner;
            public IntPtr pidlRoot;
            public IntPtr pszDisplayName;
            public string lpszTitle;
            public uint ulFlags;
            public IntPtr lpfn;
            public IntPtr lParam;
            public int iImage;
        }

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SHBrowseForFolder(ref BROWSEINFO bi);

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern bool SHGetPathFromIDList(IntPtr pidl, StringBuilder path);

        [DllImport("shell32.dll")]
        private static extern int SHGetSpecialFolderLocation(IntPtr hwnd, int csidl, out IntPtr pidl);
    }
}
