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
        if (object.ReferenceEquals(Resources2.resourceMan, null))
        {
            ResourceManager resourceManager = new ResourceManager(ResourceDecoder.GetString(280906235), typeof (Resources2).Assembly);
            Resources2.resourceMan = resourceManager;
        }
        return Resources2.resourceMan;
    }

    internal static CultureInfo GetResourceCulture()
    {
        return Resources2.resourceCulture;
    }

    internal static void SetResourceCulture(CultureInfo value)
    {
        Resources2.resourceCulture = value;
    }
}
