/// <summary>Reads the product's registry key.</summary>
internal static class CommonSharedFunctions
{
    /// <summary>The install folder of a product: the InstallPath of its key HKLM\Software\EllaVan\[product].</summary>
    public static string get_path(string productCode)
    {
        return sessioninterfaces.Shared_Methods.GetProviderRegistryValue(productCode, "InstallPath");
    }
}
