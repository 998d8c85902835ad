using System.Globalization;
using System.Resources;

[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
internal sealed class ResourceAccessor
{
    private static ResourceManager resourceMan;

    private static CultureInfo resourceCulture;

    internal static ResourceManager GetResourceManager()
    {
        if (object.ReferenceEquals(resourceMan, null))
        {
            ResourceManager temp = new ResourceManager("PEN2ConsoleSynchronization.Properties.Resources", typeof(ResourceAccessor).Assembly);
            resourceMan = temp;
        }
        return resourceMan;
    }

    internal static CultureInfo GetResourceCulture()
    {
        return resourceCulture;
    }

    internal static void SetResourceCulture(CultureInfo value)
    {
        resourceCulture = value;
    }

    internal static string too_many
    {
        get { return GetResourceManager().GetString("too_many", resourceCulture); }
    }

    internal static string EllaVanSecurityInfo
    {
        get { return GetResourceManager().GetString("EllaVanSecurityInfo", resourceCulture); }
    }

    internal static string AccountScriptsStorage
    {
        get { return GetResourceManager().GetString("AccountScriptsStorage", resourceCulture); }
    }

    internal static string SetCreds
    {
        get { return GetResourceManager().GetString("SetCreds", resourceCulture); }
    }

    internal static string Setup_mails_correct
    {
        get { return GetResourceManager().GetString("Setup_mails_correct", resourceCulture); }
    }

    internal static string CreateNewRoot
    {
        get { return GetResourceManager().GetString("CreateNewRoot", resourceCulture); }
    }

    internal static string Configuration_FIle_SAVED
    {
        get { return GetResourceManager().GetString("Configuration_FIle_SAVED", resourceCulture); }
    }

    internal static string RegCorrent
    {
        get { return GetResourceManager().GetString("RegCorrent", resourceCulture); }
    }

    internal static string RemoveMo
    {
        get { return GetResourceManager().GetString("RemoveMo", resourceCulture); }
    }

    internal static string RemovedManObj
    {
        get { return GetResourceManager().GetString("RemovedManObj", resourceCulture); }
    }
}
