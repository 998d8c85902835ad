/*
 * Looks up localized message strings from one embedded resource set in this assembly.
 * GetResourceManager creates the ResourceManager on first use and keeps it in a static field.
 * Every getter then asks it for a fixed key in the culture last passed to SetResourceCulture.
 * Until a culture is set the field is null, and ResourceManager then uses the current UI culture.
 * The getters differ only in the key they request.
 */
using System.Text;

/// <summary>
/// DebuggerNonUserCode lets Just My Code stepping pass over these members.
/// </summary>
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
internal sealed class LocalizedMessages2
{
    /// <summary>
    /// Created lazily by GetResourceManager and shared by all getters for the rest of the program
    /// run.
    /// </summary>
    private static global::System.Resources.ResourceManager resourceMan;

    /// <summary>
    /// Culture override for every lookup; null means the current UI culture.
    /// </summary>
    private static global::System.Globalization.CultureInfo resourceCulture;

    internal static global::System.Resources.ResourceManager GetResourceManager()
    {
        // Built once and reused. It finds resources by base name in this class's assembly and in
        // any satellite assemblies for the requested culture.
        if ((object.ReferenceEquals(resourceMan, null)))
        {
            global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(StringDecoder.DecodeString(1412862267), typeof(LocalizedMessages2).Assembly);
            resourceMan = temp;
        }
        return resourceMan;
    }

    internal static global::System.Globalization.CultureInfo GetResourceCulture()
    {
        return resourceCulture;
    }

    /// <summary>
    /// Affects only lookups made after the call, because each getter reads the field when it runs.
    /// The field is static, so the change applies to every caller.
    /// </summary>
    internal static void SetResourceCulture(global::System.Globalization.CultureInfo value)
    {
        resourceCulture = value;
    }

    /// <summary>
    /// Pattern shared by every getter below: a fresh GetString call with this method's key.
    /// GetString falls back through parent cultures to the neutral resources and returns null when
    /// the key exists nowhere.
    /// </summary>
    internal static string GetMessageGd()
    {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412862230), resourceCulture);
    }

    internal static string GetMessageGe()
    {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412862335), resourceCulture);
    }

    internal static string GetMessageGf()
    {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412862286), resourceCulture);
    }

    internal static string GetMessageGg()
    {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412862273), resourceCulture);
    }

    internal static string GetMessageGh()
    {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412862289), resourceCulture);
    }

    internal static string GetMessageGi()
    {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412862113), resourceCulture);
    }

    internal static string GetMessageGj()
    {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412862129), resourceCulture);
    }

    internal static string GetMessageGk()
    {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412862081), resourceCulture);
    }

    internal static string GetMessageGl()
    {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412862097), resourceCulture);
    }

    internal static string GetMessageGm()
    {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412862177), resourceCulture);
    }

    internal static string GetMessageGn()
    {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412862193), resourceCulture);
    }

    internal static string GetMessageGo()
    {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412862145), resourceCulture);
    }

    /// <summary>
    /// If no resource set for the base name is embedded, this lookup, like every other, throws
    /// MissingManifestResourceException instead of returning null.
    /// </summary>
    internal static string GetMessageGp()
    {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412862160), resourceCulture);
    }

    internal static string GetMessageGq()
    {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412861984), resourceCulture);
    }

    internal static string GetMessageGr()
    {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412862005), resourceCulture);
    }

    internal static string GetMessageGs()
    {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412861959), resourceCulture);
    }

    internal static string GetMessageGt()
    {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412861977), resourceCulture);
    }

    internal static string GetMessageGu()
    {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412862058), resourceCulture);
    }

    internal static string GetMessageGv()
    {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412862076), resourceCulture);
    }

    internal static string GetMessageGw()
    {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412862018), resourceCulture);
    }

    internal static string GetMessageGx()
    {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412870049), resourceCulture);
    }

    internal static string GetMessageGy()
    {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412870016), resourceCulture);
    }

    internal static string GetMessageGz()
    {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412870112), resourceCulture);
    }

    /// <summary>
    /// Nothing is cached here. The ResourceManager keeps loaded resource sets per culture, so
    /// repeated calls do not reload the resources.
    /// </summary>
    internal static string GetMessageHa()
    {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412870087), resourceCulture);
    }

    internal static string GetMessageHb()
    {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412869925), resourceCulture);
    }

    internal static string GetMessageHc()
    {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412869890), resourceCulture);
    }

    internal static string GetMessageHd()
    {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412869990), resourceCulture);
    }

    internal static string GetMessageHe()
    {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412869955), resourceCulture);
    }

    internal static string GetMessageHf()
    {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412869821), resourceCulture);
    }

    internal static string GetMessageHg()
    {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412869784), resourceCulture);
    }

    internal static string GetMessageHh()
    {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412869884), resourceCulture);
    }

    internal static string GetMessageHi()
    {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412869850), resourceCulture);
    }

    internal static string GetMessageHj()
    {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412869687), resourceCulture);
    }

    internal static string GetMessageHk()
    {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412869661), resourceCulture);
    }

    /// <summary>
    /// The key comes from a StringDecoder.DecodeString call made on every invocation, before the
    /// lookup.
    /// </summary>
    internal static string GetMessageHl()
    {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412869759), resourceCulture);
    }

    internal static string GetMessageHm()
    {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412869722), resourceCulture);
    }

    internal static string GetMessageHn()
    {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412869558), resourceCulture);
    }

    internal static string GetMessageHo()
    {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412869527), resourceCulture);
    }

    internal static string GetMessageHp()
    {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412869631), resourceCulture);
    }

    internal static string GetMessageHq()
    {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412869575), resourceCulture);
    }

    internal static string GetMessageHr()
    {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412869414), resourceCulture);
    }

    internal static string GetMessageHs()
    {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412869385), resourceCulture);
    }

    internal static string GetMessageHt()
    {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412869483), resourceCulture);
    }

    internal static string GetMessageHu()
    {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412869443), resourceCulture);
    }

    /// <summary>
    /// To get one message in a particular culture, a caller must change the shared culture first,
    /// and that change also applies to other callers.
    /// </summary>
    internal static string GetMessageHv()
    {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412869283), resourceCulture);
    }
}
