/*
 * Looks up localized strings and an icon in the embedded resource set through one lazily created
 * ResourceManager and one shared culture setting. GetResourceManager builds the manager on first
 * use and every accessor goes through it, while SetCulture changes the culture that all later
 * lookups pass in. Apart from GetResourceText01 and GetIcon, which use literal names, each
 * accessor first gets its resource name from ResourceStrings.GetString with a fixed integer and
 * then asks the manager for that string. No result is cached, so each call repeats both lookups.
 */
using System.Resources;
using System.Globalization;

[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0"), global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
internal sealed class Resources2
{
    /// <summary>
    /// Null until the first GetResourceManager call, then reused for the rest of the process.
    /// </summary>
    private static System.Resources.ResourceManager resourceMan;

    /// <summary>
    /// Null until SetCulture is called; a null culture makes ResourceManager use the current
    /// thread's CurrentUICulture on every lookup.
    /// </summary>
    private static System.Globalization.CultureInfo resourceCulture;

    /// <summary>
    /// The base name must match an embedded .resources name in this class's assembly, otherwise
    /// later lookups throw MissingManifestResourceException.
    /// </summary>
    internal static System.Resources.ResourceManager GetResourceManager()
    {
        // The check and assignment are not locked, so concurrent first calls may each build a
        // manager; the one assigned last is the one kept.
        if ((object.ReferenceEquals(resourceMan, null) == true))
        {
            System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SCBench.Properties.Resources", typeof(Resources2).Assembly);
            resourceMan = temp;
        }
        return resourceMan;
    }
    /// <summary>
    /// Returns whatever SetCulture last stored, or null if it was never called.
    /// </summary>
    internal static global::System.Globalization.CultureInfo GetCulture()
    {
        return resourceCulture;
    }
    /// <summary>
    /// The value lives in a static field, so it applies to every thread and to every later lookup
    /// here, including GetIcon.
    /// </summary>
    internal static void SetCulture(global::System.Globalization.CultureInfo value)
    {
        resourceCulture = value;
    }
    /// <summary>
    /// Unlike the numbered accessors below, the resource name here is a literal and is not resolved
    /// through ResourceStrings.
    /// </summary>
    internal static string GetResourceText01()
    {
        return GetResourceManager().GetString("appicon.ico", resourceCulture);
    }
    /// <summary>
    /// Returns null if the resource is absent; the cast throws InvalidCastException if the stored
    /// object is not an Icon.
    /// </summary>
    internal static global::System.Drawing.Icon GetIcon()
    {
        object obj = GetResourceManager().GetObject("di-collector-app-icon", resourceCulture);
        return ((global::System.Drawing.Icon)(obj));
    }
    /// <summary>
    /// Two-step lookup shared by GetResourceText02 to GetResourceText86: ResourceStrings maps the
    /// integer to a resource name, then the manager returns that string for resourceCulture.
    /// </summary>
    internal static string GetResourceText02()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044466680), resourceCulture);
    }
    /// <summary>
    /// Because nothing is cached, each call repeats both lookups and picks up any culture set since
    /// the previous call.
    /// </summary>
    internal static string GetResourceText03()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044466178), resourceCulture);
    }
    internal static string GetResourceText04()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044466215), resourceCulture);
    }
    /// <summary>
    /// If ResourceStrings returned null for this integer, GetString would throw
    /// ArgumentNullException instead of returning a value.
    /// </summary>
    internal static string GetResourceText05()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044466252), resourceCulture);
    }
    internal static string GetResourceText06()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044466267), resourceCulture);
    }
    internal static string GetResourceText07()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044466279), resourceCulture);
    }
    internal static string GetResourceText08()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044466291), resourceCulture);
    }
    internal static string GetResourceText09()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044466305), resourceCulture);
    }
    /// <summary>
    /// When the resource set exists but holds no entry with this name, GetString returns null, and
    /// callers receive that null directly.
    /// </summary>
    internal static string GetResourceText10()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044466366), resourceCulture);
    }
    internal static string GetResourceText11()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044466398), resourceCulture);
    }
    internal static string GetResourceText12()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044466415), resourceCulture);
    }
    internal static string GetResourceText13()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044466428), resourceCulture);
    }
    internal static string GetResourceText14()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044469024), resourceCulture);
    }
    /// <summary>
    /// If no resource set can be found for the culture or any fallback, GetString throws
    /// MissingManifestResourceException rather than returning null.
    /// </summary>
    internal static string GetResourceText15()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044469034), resourceCulture);
    }
    internal static string GetResourceText16()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044469045), resourceCulture);
    }
    internal static string GetResourceText17()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044469084), resourceCulture);
    }
    internal static string GetResourceText18()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044469095), resourceCulture);
    }
    internal static string GetResourceText19()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044469125), resourceCulture);
    }
    /// <summary>
    /// resourceCulture is read at call time, so a SetCulture between two calls can make them return
    /// different translations.
    /// </summary>
    internal static string GetResourceText20()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044469166), resourceCulture);
    }
    internal static string GetResourceText21()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044469169), resourceCulture);
    }
    internal static string GetResourceText22()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044469227), resourceCulture);
    }
    internal static string GetResourceText23()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044469236), resourceCulture);
    }
    internal static string GetResourceText24()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044468758), resourceCulture);
    }
    /// <summary>
    /// For a specific culture, ResourceManager falls back through its parent cultures to the
    /// neutral resources when an entry is missing.
    /// </summary>
    internal static string GetResourceText25()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044468786), resourceCulture);
    }
    internal static string GetResourceText26()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044468824), resourceCulture);
    }
    internal static string GetResourceText27()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044468855), resourceCulture);
    }
    /// <summary>
    /// PortTextBox shows this text as the body of its error box when its content does not parse as
    /// an int.
    /// </summary>
    internal static string GetResourceText28()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044468912), resourceCulture);
    }
    internal static string GetResourceText29()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044468916), resourceCulture);
    }
    internal static string GetResourceText30()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044468958), resourceCulture);
    }
    internal static string GetResourceText31()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044468991), resourceCulture);
    }
    internal static string GetResourceText32()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044469536), resourceCulture);
    }
    internal static string GetResourceText33()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044469545), resourceCulture);
    }
    internal static string GetResourceText34()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044469556), resourceCulture);
    }
    /// <summary>
    /// PortTextBox uses this text as the caption of that same error box, alongside
    /// GetResourceText28's message.
    /// </summary>
    internal static string GetResourceText35()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044469596), resourceCulture);
    }
    internal static string GetResourceText36()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044469607), resourceCulture);
    }
    internal static string GetResourceText37()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044469647), resourceCulture);
    }
    internal static string GetResourceText38()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044469660), resourceCulture);
    }
    internal static string GetResourceText39()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044469666), resourceCulture);
    }
    /// <summary>
    /// Changing the name that ResourceStrings returns for this integer changes which resource is
    /// read, without any edit here.
    /// </summary>
    internal static string GetResourceText40()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044469706), resourceCulture);
    }
    internal static string GetResourceText41()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044469714), resourceCulture);
    }
    internal static string GetResourceText42()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044469758), resourceCulture);
    }
    internal static string GetResourceText43()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044469255), resourceCulture);
    }
    internal static string GetResourceText44()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044469290), resourceCulture);
    }
    /// <summary>
    /// GetString throws InvalidOperationException if the entry found under this name is not a
    /// string.
    /// </summary>
    internal static string GetResourceText45()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044469328), resourceCulture);
    }
    internal static string GetResourceText46()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044469332), resourceCulture);
    }
    internal static string GetResourceText47()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044469363), resourceCulture);
    }
    internal static string GetResourceText48()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044469403), resourceCulture);
    }
    internal static string GetResourceText49()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044469409), resourceCulture);
    }
    /// <summary>
    /// Whichever accessor is called first triggers creation of the shared manager through
    /// GetResourceManager.
    /// </summary>
    internal static string GetResourceText50()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044469444), resourceCulture);
    }
    internal static string GetResourceText51()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044469503), resourceCulture);
    }
    internal static string GetResourceText52()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044467969), resourceCulture);
    }
    internal static string GetResourceText53()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044468005), resourceCulture);
    }
    internal static string GetResourceText54()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044468039), resourceCulture);
    }
    /// <summary>
    /// ResourceManager matches names case-sensitively by default, so the name from ResourceStrings
    /// must match the resource's exact casing.
    /// </summary>
    internal static string GetResourceText55()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044468078), resourceCulture);
    }
    internal static string GetResourceText56()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044468085), resourceCulture);
    }
    internal static string GetResourceText57()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044468121), resourceCulture);
    }
    internal static string GetResourceText58()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044468155), resourceCulture);
    }
    internal static string GetResourceText59()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044468161), resourceCulture);
    }
    /// <summary>
    /// Static like its siblings, so it needs no instance and reads only the shared resourceMan and
    /// resourceCulture fields.
    /// </summary>
    internal static string GetResourceText60()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044468195), resourceCulture);
    }
    internal static string GetResourceText61()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044467722), resourceCulture);
    }
    internal static string GetResourceText62()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044467730), resourceCulture);
    }
    internal static string GetResourceText63()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044467766), resourceCulture);
    }
    internal static string GetResourceText64()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044467806), resourceCulture);
    }
    /// <summary>
    /// Both ResourceStrings and the manager are consulted on every call, so keep the result when it
    /// is needed more than once.
    /// </summary>
    internal static string GetResourceText65()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044467814), resourceCulture);
    }
    internal static string GetResourceText66()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044467851), resourceCulture);
    }
    internal static string GetResourceText67()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044467884), resourceCulture);
    }
    internal static string GetResourceText68()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044467917), resourceCulture);
    }
    internal static string GetResourceText69()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044467927), resourceCulture);
    }
    /// <summary>
    /// The integer only means something to ResourceStrings.GetString, so change it only together
    /// with that table.
    /// </summary>
    internal static string GetResourceText70()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044467964), resourceCulture);
    }
    internal static string GetResourceText71()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044468482), resourceCulture);
    }
    internal static string GetResourceText72()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044468520), resourceCulture);
    }
    internal static string GetResourceText73()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044468560), resourceCulture);
    }
    internal static string GetResourceText74()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044468567), resourceCulture);
    }
    /// <summary>
    /// With the culture left null, the answer follows the calling thread's UI culture, which can
    /// differ between threads.
    /// </summary>
    internal static string GetResourceText75()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044468605), resourceCulture);
    }
    internal static string GetResourceText76()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044468637), resourceCulture);
    }
    internal static string GetResourceText77()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044468649), resourceCulture);
    }
    internal static string GetResourceText78()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044468687), resourceCulture);
    }
    internal static string GetResourceText79()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044468694), resourceCulture);
    }
    /// <summary>
    /// Result is null when the entry is missing, as with every GetString-based accessor in this
    /// class.
    /// </summary>
    internal static string GetResourceText80()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044468735), resourceCulture);
    }
    internal static string GetResourceText81()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044468227), resourceCulture);
    }
    internal static string GetResourceText82()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044468264), resourceCulture);
    }
    /// <summary>
    /// Uses the same two-step lookup as GetResourceText02, with its own integer passed to
    /// ResourceStrings.
    /// </summary>
    internal static string GetResourceText83()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044468297), resourceCulture);
    }
    internal static string GetResourceText84()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044468326), resourceCulture);
    }
    internal static string GetResourceText85()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044468367), resourceCulture);
    }
    /// <summary>
    /// New string accessors follow the same shape: a ResourceStrings name resolved at call time,
    /// looked up with resourceCulture.
    /// </summary>
    internal static string GetResourceText86()
    {
        return GetResourceManager().GetString(ResourceStrings.GetString(-1044468380), resourceCulture);
    }
}
