using System.Globalization;
using System.Resources;

[System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
[System.Diagnostics.DebuggerNonUserCode]
internal sealed class ResourceAccessor
{
    static System.Resources.ResourceManager resourceMan;
    static CultureInfo resourceCulture;

    internal static System.Resources.ResourceManager GetResourceManager()
    {
        if (object.ReferenceEquals(resourceMan, null))
            resourceMan = new System.Resources.ResourceManager(StringTable.GetString(419401556), typeof(ResourceAccessor).Assembly);
        return resourceMan;
    }

    internal static System.Globalization.CultureInfo GetResourceCulture()
    {
        return resourceCulture;
    }

    internal static void SetResourceCulture(System.Globalization.CultureInfo culture)
    {
        resourceCulture = culture;
    }
}
