/// <summary>
/// Strongly typed accessors for a second embedded resource table, built the same way as
/// LocalizedMessages. Each ResourceStringNN method decodes its entry name through StringDecoder and
/// reads that string from a shared ResourceManager. The manager is created on first use. The
/// culture comes from a static field set by SetResourceCulture; while that field is null, the
/// current thread's UI culture applies. Neither entry names nor the base name appear as literals,
/// so finding which accessor returns which text means tracing the decoded ids.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
internal sealed class LocalizedStrings {
    
    /// <summary>
    /// Held for the whole process once GetResourceManager has built it. Every accessor in this
    /// class goes through this single instance and the resource sets it has already loaded.
    /// </summary>
    private static global::System.Resources.ResourceManager resourceMan;
    
    /// <summary>
    /// Shared by every lookup in this class. Because it is static, a value set from one thread also
    /// applies to lookups made on all other threads.
    /// </summary>
    private static global::System.Globalization.CultureInfo resourceCulture;

    internal static global::System.Resources.ResourceManager GetResourceManager() {
        // The field is tested and assigned without a lock. Concurrent first calls may each build a
        // manager; both read the same embedded resource, and the last assignment is the one kept.
        if (object.ReferenceEquals(resourceMan, null)) {
            // Resolved against the assembly that declares this class, so the named resources must
            // be embedded in that same assembly.
            global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(StringDecoder.DecodeString(1412868757), typeof(LocalizedStrings).Assembly);
            resourceMan = temp;
        }
        return resourceMan;
    }

    /// <summary>
    /// Returns whatever SetResourceCulture last stored, or null if it was never called.
    /// </summary>
    internal static global::System.Globalization.CultureInfo GetResourceCulture() {
        return resourceCulture;
    }

    /// <summary>
    /// Only lookups made after this call see the new culture; strings already returned keep their
    /// old text.
    /// </summary>
    internal static void SetResourceCulture(global::System.Globalization.CultureInfo value) {
        resourceCulture = value;
    }

    /// <summary>
    /// Like every accessor below it, decodes one entry name and reads that entry. If the requested
    /// culture lacks the entry, the lookup falls back through parent cultures to the neutral
    /// resources. If none of them has it, the result is null.
    /// </summary>
    internal static string ResourceString01() {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412868806), resourceCulture);
    }

    internal static string ResourceString02() {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412868498), resourceCulture);
    }

    internal static string ResourceString03() {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412868545), resourceCulture);
    }

    internal static string ResourceString04() {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412868384), resourceCulture);
    }

    internal static string ResourceString05() {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412868379), resourceCulture);
    }

    internal static string ResourceString06() {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412868429), resourceCulture);
    }

    internal static string ResourceString07() {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412868262), resourceCulture);
    }

    internal static string ResourceString08() {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412868225), resourceCulture);
    }

    internal static string ResourceString09() {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412868336), resourceCulture);
    }

    /// <summary>
    /// The decoded ids decrease from one accessor to the next but are not evenly spaced, so each
    /// accessor can only be matched to its text by its own id.
    /// </summary>
    internal static string ResourceString10() {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412868137), resourceCulture);
    }

    internal static string ResourceString11() {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412868127), resourceCulture);
    }

    internal static string ResourceString12() {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412868210), resourceCulture);
    }

    internal static string ResourceString13() {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412868024), resourceCulture);
    }

    internal static string ResourceString14() {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412868076), resourceCulture);
    }

    internal static string ResourceString15() {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412868084), resourceCulture);
    }

    internal static string ResourceString16() {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412867844), resourceCulture);
    }

    internal static string ResourceString17() {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412867921), resourceCulture);
    }

    internal static string ResourceString18() {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412867724), resourceCulture);
    }

    internal static string ResourceString19() {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412867815), resourceCulture);
    }

    internal static string ResourceString20() {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412867824), resourceCulture);
    }

    internal static string ResourceString21() {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412867622), resourceCulture);
    }

    internal static string ResourceString22() {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412867590), resourceCulture);
    }

    internal static string ResourceString23() {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412867687), resourceCulture);
    }

    internal static string ResourceString24() {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412867672), resourceCulture);
    }

    internal static string ResourceString25() {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412867499), resourceCulture);
    }

    internal static string ResourceString26() {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412867481), resourceCulture);
    }

    internal static string ResourceString27() {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412867535), resourceCulture);
    }

    internal static string ResourceString28() {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412867538), resourceCulture);
    }

    internal static string ResourceString29() {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412867338), resourceCulture);
    }

    internal static string ResourceString30() {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412867432), resourceCulture);
    }

    internal static string ResourceString31() {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412867445), resourceCulture);
    }

    /// <summary>
    /// The final accessor follows the same pattern. A new entry needs its own method that decodes
    /// its name in the same way, because names are not stored as literals in this class.
    /// </summary>
    internal static string ResourceString32() {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412867395), resourceCulture);
    }
}
