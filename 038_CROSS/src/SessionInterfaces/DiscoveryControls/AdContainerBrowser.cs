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

        /// <summary>Shows the picker; the chosen container's distinguished name goes to <paramref name="path"/>.</summary>
        public static int Browse(IntPtr owner, string title, string caption, ref string path)
        {
            return EllaVanLib.DsBrowseForContainer.ShowDialog(owner, title, caption, ref path);
        }

        public static BrowseResult ToBrowseResult(int result)
        {
            if (result == IDOK)
                return BrowseResult.Ok;
            if (result == IDCANCEL)
                return BrowseResult.Cancel;
            return BrowseResult.Error;
        }
    }
}
