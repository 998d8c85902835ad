using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
[DebuggerNonUserCode]
internal sealed class ResourceStrings {
    private static ResourceManager resourceMan;
    
    private static CultureInfo resourceCulture;

    internal static ResourceManager GetResourceManager() {
        if (object.ReferenceEquals(resourceMan, null)) {
            ResourceManager temp = new ResourceManager(ResourceStrings2.GetString(261875995), typeof(ResourceStrings).Assembly);
            resourceMan = temp;
        }
        return resourceMan;
    }
    
    internal static CultureInfo GetResourceCulture() {
        return resourceCulture;
    }

    internal static void SetResourceCulture(CultureInfo value) {
        resourceCulture = value;
    }

    internal static string GetFirstMessage() {
        return GetResourceManager().GetString(ResourceStrings2.GetString(261876014), resourceCulture);
    }

    internal static string GetSecondMessage() {
        return GetResourceManager().GetString(ResourceStrings2.GetString(261876175), resourceCulture);
    }

    internal static string GetThirdMessage() {
        return GetResourceManager().GetString(ResourceStrings2.GetString(261876184), resourceCulture);
    }

    internal static string GetLookupErrorFormat() {
        return GetResourceManager().GetString(ResourceStrings2.GetString(261876223), resourceCulture);
    }

    internal static string GetFourthMessage() {
        return GetResourceManager().GetString(ResourceStrings2.GetString(261876120), resourceCulture);
    }
}
