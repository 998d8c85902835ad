/// <summary>
/// Strongly typed accessors for one embedded resource table. Each MessageNN method decodes its
/// entry name and reads that entry through a ResourceManager that is created on first use. The
/// lookup uses the culture passed to SetResourceCulture, or the thread's UI culture while that
/// value is null. All accessors share the same manager and culture field, so a culture change
/// affects every later call.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
internal sealed class LocalizedMessages {
    
    /// <summary>
    /// Built by the first call to GetResourceManager and reused after that. Concurrent first calls
    /// can each build an instance; whichever assignment happens last is kept.
    /// </summary>
    private static global::System.Resources.ResourceManager resourceMan;
    
    /// <summary>
    /// Null until SetResourceCulture stores a value. While it is null, ResourceManager chooses the
    /// culture from the calling thread at each lookup.
    /// </summary>
    private static global::System.Globalization.CultureInfo resourceCulture;
    
    [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    internal static global::System.Resources.ResourceManager GetResourceManager() {
        // The resource base name is itself a decoded string, so the first call also starts
        // StringDecoder. The resources are read from this class's own assembly.
        if (object.ReferenceEquals(resourceMan, null)) { global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(StringDecoder.DecodeString(1412869150), typeof(LocalizedMessages).Assembly); resourceMan = temp;}
        return resourceMan;
    }
    
    [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    internal static global::System.Globalization.CultureInfo GetResourceCulture() {
        // Returns the stored override unchanged, which is null until SetResourceCulture has been
        // called.
        return resourceCulture;
    }
    
    /// <summary>
    ///   Overrides the current thread's CurrentUICulture property for all
    ///   resource lookups using this strongly typed resource class.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    internal static void SetResourceCulture(global::System.Globalization.CultureInfo value) {
        resourceCulture = value;
    }

    /// <summary>
    /// Every accessor decodes its entry name on each call; StringDecoder caches the name after the
    /// first decode. If no culture in the fallback chain holds that entry, the result is null.
    /// </summary>
    internal static string Message01() {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412869234), resourceCulture);
    }

    internal static string Message02() {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412869187), resourceCulture);
    }

    internal static string Message03() {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412869201), resourceCulture);
    }

    internal static string Message04() {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412869050), resourceCulture);
    }

    internal static string Message05() {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412869021), resourceCulture);
    }

    internal static string Message06() {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412869099), resourceCulture);
    }

    internal static string Message07() {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412869110), resourceCulture);
    }

    internal static string Message08() {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412869056), resourceCulture);
    }

    internal static string Message09() {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412868904), resourceCulture);
    }

    internal static string Message10() {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412868914), resourceCulture);
    }

    internal static string Message11() {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412868883), resourceCulture);
    }

    internal static string Message12() {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412868980), resourceCulture);
    }

    internal static string Message13() {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412868952), resourceCulture);
    }

    internal static string Message14() {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412868799), resourceCulture);
    }

    internal static string Message15() {
        return GetResourceManager().GetString(StringDecoder.DecodeString(1412868743), resourceCulture);
    }
}
