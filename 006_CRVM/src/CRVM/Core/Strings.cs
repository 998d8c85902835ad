using System.Text;
using System.Resources;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;

[GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0"), DebuggerNonUserCodeAttribute()]
internal sealed class LocalizedMessages
{
    private static ResourceManager resourceMan;
    private static CultureInfo resourceCulture;

    internal static global::System.Resources.ResourceManager GetResourceManager()
    {
        ResourceManager manager;

        if ((object.ReferenceEquals(resourceMan, null)))
        {
            manager = new ResourceManager(ResourceStrings.GetString(-1044465079), typeof(LocalizedMessages).Assembly);
            resourceMan = manager;
        }
        return resourceMan;
    }

    internal static CultureInfo GetResourceCulture()
    {
        CultureInfo culture = resourceCulture;
        return culture;
    }

    internal static void SetResourceCulture(CultureInfo culture)
    {
        resourceCulture = culture;
    }

    internal static string GetMessage01()
    {
        string message = GetResourceManager().GetString(ResourceStrings.GetString(-1044465133), resourceCulture);
        return message;
    }

    internal static string GetMessage02()
    {
        string message = GetResourceManager().GetString(ResourceStrings.GetString(-1044464720), resourceCulture);
        return message;
    }

    internal static string GetMessage03()
    {
        string message = GetResourceManager().GetString(ResourceStrings.GetString(-1044464722), resourceCulture);
        return message;
    }

    internal static string GetMessage04()
    {
        string message = GetResourceManager().GetString(ResourceStrings.GetString(-1044464782), resourceCulture);
        return message;
    }

    internal static string GetMessage05()
    {
        string message = GetResourceManager().GetString(ResourceStrings.GetString(-1044464885), resourceCulture);
        return message;
    }

    internal static string GetMessage06()
    {
        string message = GetResourceManager().GetString(ResourceStrings.GetString(-1044465518), resourceCulture);
        return message;
    }

    internal static string GetMessage07()
    {
        string message = GetResourceManager().GetString(ResourceStrings.GetString(-1044465530), resourceCulture);
        return message;
    }

    internal static string GetMessage08()
    {
        string message = GetResourceManager().GetString(ResourceStrings.GetString(-1044465547), resourceCulture);
        return message;
    }

    internal static string GetMessage09()
    {
        string message = GetResourceManager().GetString(ResourceStrings.GetString(-1044465571), resourceCulture);
        return message;
    }

    internal static string GetMessage10()
    {
        string message = GetResourceManager().GetString(ResourceStrings.GetString(-1044465618), resourceCulture);
        return message;
    }

    internal static string GetMessage11()
    {
        string message = GetResourceManager().GetString(ResourceStrings.GetString(-1044465650), resourceCulture);
        return message;
    }

    internal static string GetMessage12()
    {
        string message = GetResourceManager().GetString(ResourceStrings.GetString(-1044465190), resourceCulture);
        return message;
    }

    internal static string GetMessage13()
    {
        string message = GetResourceManager().GetString(ResourceStrings.GetString(-1044465222), resourceCulture);
        return message;
    }

    internal static string GetMessage14()
    {
        string message = GetResourceManager().GetString(ResourceStrings.GetString(-1044465242), resourceCulture);
        return message;
    }

    internal static string GetMessage15()
    {
        string message = GetResourceManager().GetString(ResourceStrings.GetString(-1044465278), resourceCulture);
        return message;
    }

    internal static string GetMessage16()
    {
        string message = GetResourceManager().GetString(ResourceStrings.GetString(-1044465298), resourceCulture);
        return message;
    }

    internal static string GetMessage17()
    {
        string message = GetResourceManager().GetString(ResourceStrings.GetString(-1044465354), resourceCulture);
        return message;
    }

    internal static string GetMessage18()
    {
        string message = GetResourceManager().GetString(ResourceStrings.GetString(-1044465398), resourceCulture);
        return message;
    }

    internal static string GetMessage19()
    {
        string message = GetResourceManager().GetString(ResourceStrings.GetString(-1044463905), resourceCulture);
        return message;
    }

    internal static string GetMessage20()
    {
        string message = GetResourceManager().GetString(ResourceStrings.GetString(-1044463963), resourceCulture);
        return message;
    }

    internal static string GetMessage21()
    {
        string message = GetResourceManager().GetString(ResourceStrings.GetString(-1044463997), resourceCulture);
        return message;
    }

    internal static string GetMessage22()
    {
        string message = GetResourceManager().GetString(ResourceStrings.GetString(-1044464026), resourceCulture);
        return message;
    }

    internal static string GetMessage23()
    {
        string message = GetResourceManager().GetString(ResourceStrings.GetString(-1044464060), resourceCulture);
        return message;
    }

    internal static string GetMessage24()
    {
        string message = GetResourceManager().GetString(ResourceStrings.GetString(-1044464080), resourceCulture);
        return message;
    }

    internal static string GetMessage25()
    {
        string message = GetResourceManager().GetString(ResourceStrings.GetString(-1044464093), resourceCulture);
        return message;
    }

    internal static string GetMessage26()
    {
        string message = GetResourceManager().GetString(ResourceStrings.GetString(-1044464108), resourceCulture);
        return message;
    }

    internal static string GetMessage27()
    {
        string message = GetResourceManager().GetString(ResourceStrings.GetString(-1044463629), resourceCulture);
        return message;
    }

    internal static string GetMessage28()
    {
        string message = GetResourceManager().GetString(ResourceStrings.GetString(-1044463618), resourceCulture);
        return message;
    }

    internal static string GetMessage29()
    {
        string message = GetResourceManager().GetString(ResourceStrings.GetString(-1044463661), resourceCulture);
        return message;
    }

    internal static string GetMessage30()
    {
        string message = GetResourceManager().GetString(ResourceStrings.GetString(-1044463673), resourceCulture);
        return message;
    }

    internal static string GetMessage31()
    {
        string message = GetResourceManager().GetString(ResourceStrings.GetString(-1044463721), resourceCulture);
        return message;
    }

    internal static string GetMessage32()
    {
        string message = GetResourceManager().GetString(ResourceStrings.GetString(-1044463740), resourceCulture);
        return message;
    }

    internal static string GetMessage33()
    {
        string message = GetResourceManager().GetString(ResourceStrings.GetString(-1044463746), resourceCulture);
        return message;
    }

    internal static string GetMessage34()
    {
        string message = GetResourceManager().GetString(ResourceStrings.GetString(-1044463785), resourceCulture);
        return message;
    }

    internal static string GetMessage35()
    {
        string message = GetResourceManager().GetString(ResourceStrings.GetString(-1044463804), resourceCulture);
        return message;
    }

    internal static string GetMessage36()
    {
        string message = GetResourceManager().GetString(ResourceStrings.GetString(-1044464434), resourceCulture);
        return message;
    }

    internal static string GetMessage37()
    {
        string message = GetResourceManager().GetString(ResourceStrings.GetString(-1044464524), resourceCulture);
        return message;
    }

    internal static string GetMessage38()
    {
        string message = GetResourceManager().GetString(ResourceStrings.GetString(-1044464580), resourceCulture);
        return message;
    }

    internal static string GetMessage39()
    {
        string message = GetResourceManager().GetString(ResourceStrings.GetString(-1044464158), resourceCulture);
        return message;
    }

    internal static string GetMessage40()
    {
        string message = GetResourceManager().GetString(ResourceStrings.GetString(-1044464221), resourceCulture);
        return message;
    }

    internal static string GetMessage41()
    {
        string message = GetResourceManager().GetString(ResourceStrings.GetString(-1044464253), resourceCulture);
        return message;
    }

    internal static string GetMessage42()
    {
        string message = GetResourceManager().GetString(ResourceStrings.GetString(-1044464263), resourceCulture);
        return message;
    }

    internal static string GetMessage43()
    {
        string message = GetResourceManager().GetString(ResourceStrings.GetString(-1044464281), resourceCulture);
        return message;
    }

    internal static string GetMessage44()
    {
        string message = GetResourceManager().GetString(ResourceStrings.GetString(-1044464292), resourceCulture);
        return message;
    }
}
