using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
[DebuggerNonUserCode]
internal sealed class Resources2
{
    private static ResourceManager resourceMan;
    private static CultureInfo resourceCulture;

    internal static ResourceManager GetResourceManager()
    {
        if (object.ReferenceEquals(resourceMan, null))
        {
            ResourceManager temp = new ResourceManager(StringTable.cl(287031166), typeof(Resources2).Assembly);
            resourceMan = temp;
        }
        return resourceMan;
    }

    internal static CultureInfo GetCulture()
    {
        return resourceCulture;
    }

    internal static void SetCulture(CultureInfo value)
    {
        resourceCulture = value;
    }

    internal static string GetDefaultConfig()
    {
        return GetResourceManager().GetString(StringTable.cl(287031074), resourceCulture);
    }

    internal static string GetDumpFailedMessage()
    {
        return GetResourceManager().GetString(StringTable.cl(287030469), resourceCulture);
    }

    internal static string GetErrorFooter()
    {
        return GetResourceManager().GetString(StringTable.cl(287030488), resourceCulture);
    }

    internal static string GetErrorDetailFormat()
    {
        return GetResourceManager().GetString(StringTable.cl(287030518), resourceCulture);
    }

    internal static string GetErrorFormat()
    {
        return GetResourceManager().GetString(StringTable.cl(287030415), resourceCulture);
    }

    internal static string GetUserErrorFormat()
    {
        return GetResourceManager().GetString(StringTable.cl(287030439), resourceCulture);
    }

    internal static string GetWarningFormat()
    {
        return GetResourceManager().GetString(StringTable.cl(287030461), resourceCulture);
    }

    internal static string GetStartMessage()
    {
        return GetResourceManager().GetString(StringTable.cl(287030338), resourceCulture);
    }

    internal static string GetDoneMessage()
    {
        return GetResourceManager().GetString(StringTable.cl(287030369), resourceCulture);
    }

    internal static string GetDomainErrorFormat()
    {
        return GetResourceManager().GetString(StringTable.cl(287030393), resourceCulture);
    }
}
