using sessioninterfaces;

/// <summary>The repository of the management console (EMC), where the products keep their data after an upgrade.</summary>
internal static class Repository
{
    /// <summary>The Repository folder of the console's install folder; created when create is set.</summary>
    public static string GetConfigurationRepositaryFromEMC(bool create)
    {
        return Shared_Methods.GetConfigurationRepository(create);
    }
}
