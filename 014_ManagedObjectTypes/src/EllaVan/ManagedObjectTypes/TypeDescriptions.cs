/// <summary>
/// The descriptions of the managed object types.
/// </summary>
internal static class TypeDescriptions
{
    /// <summary>The domain type.</summary>
    public static string g()
    {
        return "Active Directory domain";
    }

    /// <summary>The organizational unit type.</summary>
    public static string h()
    {
        return "AD nested container of AD objects";
    }

    /// <summary>The computer collection type.</summary>
    public static string x()
    {
        return "Collection of AD computer objectss";
    }

    /// <summary>The virtual server type.</summary>
    public static string i()
    {
        return "Virtualization engine";
    }
}
