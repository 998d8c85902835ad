using EllaVan.Tests;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ELMLib.Tests
{
    /// <summary>
    /// The event log manager installed in a temporary folder: its product key's InstallPath points there.
    /// </summary>
    internal sealed class ElmInstall : ProductInstall
    {
        public const string ProductKey = @"Software\EllaVan\Event Log Manager";

        public ElmInstall() : base(ProductKey, "elm")
        {
        }
    }
}
