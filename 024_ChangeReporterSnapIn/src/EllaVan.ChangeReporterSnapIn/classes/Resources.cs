/// <summary>
/// Creates one ResourceManager for this assembly's embedded resources on first use and reads
/// strings from it in a culture that callers can override. The resource base name and the string
/// key both come from ResourceStrings.LookupString. GetString2 goes through GetResourceManager.
/// SetCulture takes effect only for lookups made after it is called.
/// </summary>
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
internal sealed class LocalizedText
{
    private static global::System.Resources.ResourceManager resourceMan;

    private static global::System.Globalization.CultureInfo resourceCulture;

    [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    internal static global::System.Resources.ResourceManager GetResourceManager()
    {
        // The check and the assignment are not locked, so two threads can each build a manager;
        // the one stored last is kept.
        if ((object.ReferenceEquals(resourceMan, null)))
        {
            global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(ResourceStrings.LookupString(2076754104), typeof(LocalizedText).Assembly);
            resourceMan = temp;
        }
        return resourceMan;
    }

    [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    internal static global::System.Globalization.CultureInfo GetCulture()
    {
        return resourceCulture;
    }

    internal static void SetCulture(global::System.Globalization.CultureInfo culture)
    {
        resourceCulture = culture;
    }

    internal static string GetString2()
    {
        // While resourceCulture is null, which it is until SetCulture runs, GetString uses the
        // current UI culture; it returns null when the key is absent.
        return GetResourceManager().GetString(ResourceStrings.LookupString(2076754298), resourceCulture);
    }
}
