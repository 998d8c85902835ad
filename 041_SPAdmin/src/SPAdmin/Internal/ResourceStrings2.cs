using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Resources;


[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0"), DebuggerNonUserCode]
internal sealed class ResourceStrings2
{

    private static ResourceManager resourceMan;

    private static CultureInfo resourceCulture;

    internal ResourceStrings2()
    {
    }

    internal static ResourceManager GetResourceManager()
    {
        if (object.ReferenceEquals(resourceMan, null))
        {
            var resourceManager = new ResourceManager("SPAdmin.Strings", typeof(ResourceStrings2).Assembly);
            resourceMan = resourceManager;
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

    internal static string GetLocalizedText01()
    {
        return GetResourceManager().GetString("CoDBSchemaChanged", resourceCulture);
    }

    internal static string GetLocalizedText02()
    {
        return GetResourceManager().GetString("CoEmptyFieldsError", resourceCulture);
    }
    internal static string GetLocalizedText03()
    {
        return GetResourceManager().GetString("CoExchangePropertyChanged", resourceCulture);
    }
    internal static string GetLocalizedText04()
    {
        return GetResourceManager().GetString("CoExchangeSchemaChanged", resourceCulture);
    }
    internal static string GetLocalizedText05()
    {
        return GetResourceManager().GetString("CoExchangeWrongVersion", resourceCulture);
    }
    internal static string GetLocalizedText06()
    {
        return GetResourceManager().GetString("CoIDBPropertyChanged", resourceCulture);
    }
    internal static string GetLocalizedText07()
    {
        return GetResourceManager().GetString("CoIDBSchemaChanged", resourceCulture);
    }
    internal static string GetLocalizedText08()
    {
        return GetResourceManager().GetString("CoSchemaChanged", resourceCulture);
    }
    internal static string GetLocalizedText09()
    {
        return GetResourceManager().GetString("CoSharepointPropertyChanged", resourceCulture);
    }
    internal static string GetLocalizedText10()
    {
        return GetResourceManager().GetString("CoSharepointSchemaChanged", resourceCulture);
    }

}
