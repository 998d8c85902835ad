using System.Drawing;

/// <summary>
/// The provider's names, product codes and pictures as the console shows them.
/// </summary>
internal static class DisplayResources
{
    /// <summary>The managed object type the provider audits.</summary>
    internal static string DisplayText01() { return "Computer Collection"; }

    /// <summary>The tooltip of the console features the provider has no data for.</summary>
    internal static string DisplayText03() { return "User Activity Video Reporter records sessions as video: it has no change history or subscriptions."; }

    internal static string DisplayText04() { return "User Activity Video Reporter"; }

    /// <summary>The product code and registry name (HKLM\SOFTWARE\EllaVan\[name]).</summary>
    internal static string DisplayText05() { return "User Activity Video Reporter"; }

    internal static string DisplayText06() { return "Records the sessions of the users of the monitored computers as video, with the applications and windows they work in."; }

    /// <summary>The provider's name and display name.</summary>
    internal static string DisplayText07() { return "User Activity Video Reporter"; }

    internal static string DisplayText08() { return "User Activity Video Reporter,UAVR"; }

    internal static Icon GetIconResource() { return EllaVan.UAVRProvider.Properties.Resources.UAVR; }

    internal static Bitmap GetBitmapResource() { return EllaVan.UAVRProvider.Properties.Resources.header; }
}

/// <summary>The provider's images.</summary>
internal static class ImageResources
{
    /// <summary>The UAVR server's state picture of the agents view.</summary>
    internal static Image ax() { return EllaVan.UAVRProvider.Properties.Resources.advice1; }

    /// <summary>The header picture of the activity records view.</summary>
    internal static Image at() { return EllaVan.UAVRProvider.Properties.Resources.header; }

    internal static Icon GetUAVR16Icon() { return EllaVan.UAVRProvider.Properties.Resources.UAVR; }
}
