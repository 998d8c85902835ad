using EllaVan.Tests;

namespace FSCRLib.Tests
{
    /// <summary>
    /// The file server change reporter installed in a temporary folder: its product key names the folder, which holds
    /// the task profiles; the folder is removed and the key restored afterwards.
    /// </summary>
    internal sealed class FscrInstall : ProductInstall
    {
        public const string ProductKey = @"SOFTWARE\EllaVan\File Server Change Reporter";

        public FscrInstall() : base(ProductKey, "fscr", true)
        {
        }
    }
}
