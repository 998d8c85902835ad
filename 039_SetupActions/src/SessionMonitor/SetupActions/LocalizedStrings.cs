using System.Resources;

/// <summary>The texts of the upgrade runner (LocalizedStrings.resx): per product its code, task-name pattern, profile path and folder, and the dialogs' texts.</summary>
internal static class LocalizedStrings
{
    private static readonly ResourceManager resources = new ResourceManager("LocalizedStrings", typeof(LocalizedStrings).Assembly);

    internal static string GetLocalizedString01() { return resources.GetString("GetLocalizedString01"); }
    internal static string GetLocalizedString02() { return resources.GetString("GetLocalizedString02"); }
    internal static string GetLocalizedString03() { return resources.GetString("GetLocalizedString03"); }
    internal static string GetLocalizedString04() { return resources.GetString("GetLocalizedString04"); }
    internal static string GetLocalizedString05() { return resources.GetString("GetLocalizedString05"); }
    internal static string GetLocalizedString06() { return resources.GetString("GetLocalizedString06"); }
    internal static string GetLocalizedString07() { return resources.GetString("GetLocalizedString07"); }
    internal static string GetLocalizedString08() { return resources.GetString("GetLocalizedString08"); }
    internal static string GetLocalizedString09() { return resources.GetString("GetLocalizedString09"); }
    internal static string GetLocalizedString10() { return resources.GetString("GetLocalizedString10"); }
    internal static string GetLocalizedString11() { return resources.GetString("GetLocalizedString11"); }
    internal static string GetLocalizedString12() { return resources.GetString("GetLocalizedString12"); }
    internal static string GetLocalizedString13() { return resources.GetString("GetLocalizedString13"); }
    internal static string GetLocalizedString14() { return resources.GetString("GetLocalizedString14"); }
    internal static string GetLocalizedString15() { return resources.GetString("GetLocalizedString15"); }
    internal static string GetLocalizedString16() { return resources.GetString("GetLocalizedString16"); }
    internal static string GetLocalizedString17() { return resources.GetString("GetLocalizedString17"); }
    internal static string GetLocalizedString18() { return resources.GetString("GetLocalizedString18"); }
    internal static string GetLocalizedString19() { return resources.GetString("GetLocalizedString19"); }
    internal static string GetLocalizedString20() { return resources.GetString("GetLocalizedString20"); }
    internal static string GetLocalizedString22() { return resources.GetString("GetLocalizedString22"); }
    internal static string GetLocalizedString23() { return resources.GetString("GetLocalizedString23"); }
    internal static string GetLocalizedString24() { return resources.GetString("GetLocalizedString24"); }
    internal static string GetLocalizedString25() { return resources.GetString("GetLocalizedString25"); }
    internal static string GetLocalizedString26() { return resources.GetString("GetLocalizedString26"); }
    internal static string GetLocalizedString27() { return resources.GetString("GetLocalizedString27"); }
    internal static string GetLocalizedString28() { return resources.GetString("GetLocalizedString28"); }
    internal static string GetLocalizedString29() { return resources.GetString("GetLocalizedString29"); }
    internal static string GetLocalizedString30() { return resources.GetString("GetLocalizedString30"); }
    internal static string GetLocalizedString31() { return resources.GetString("GetLocalizedString31"); }
    internal static string GetLocalizedString32() { return resources.GetString("GetLocalizedString32"); }
    internal static string GetLocalizedString33() { return resources.GetString("GetLocalizedString33"); }
    internal static string GetLocalizedString35() { return resources.GetString("GetLocalizedString35"); }
    internal static string GetLocalizedString36() { return resources.GetString("GetLocalizedString36"); }
    internal static string GetLocalizedString37() { return resources.GetString("GetLocalizedString37"); }
    internal static string GetLocalizedString38() { return resources.GetString("GetLocalizedString38"); }
    internal static string GetLocalizedString39() { return resources.GetString("GetLocalizedString39"); }
    internal static string GetLocalizedString40() { return resources.GetString("GetLocalizedString40"); }
    internal static string GetLocalizedString42() { return resources.GetString("GetLocalizedString42"); }
    internal static string GetLocalizedString44() { return resources.GetString("GetLocalizedString44"); }
    internal static string GetLocalizedString47() { return resources.GetString("GetLocalizedString47"); }
    internal static string GetLocalizedString54() { return resources.GetString("GetLocalizedString54"); }
}
