namespace EllaVan.AssemblyInfo
{
    /// <summary>
    /// Constants are copied into referencing assemblies, so a change reaches them only when they
    /// are rebuilt.
    /// </summary>
    public static class Information
    {
        public const string AssemblyCompany = "Ellavan Corporation";
        public const string AssemblyCopyright = "Copyright © 2014 Ellavan Corporation";
    }
}
