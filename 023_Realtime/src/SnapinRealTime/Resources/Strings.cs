using System.Drawing;
using System.Globalization;
using System.Resources;

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
internal sealed class Resources2 {
    static System.Resources.ResourceManager resourceMan;
    static System.Globalization.CultureInfo resourceCulture;

    internal static System.Resources.ResourceManager GetResourceManager() {
        if (object.ReferenceEquals(Resources2.resourceMan, null)) {
            global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("EllaVan.ChangeReporterRealTime.Resources.Strings", typeof(Resources2).Assembly);
            Resources2.resourceMan = temp;
        }
        return Resources2.resourceMan;
    }

    internal static CultureInfo GetCulture() {
        return Resources2.resourceCulture;
    }

    internal static void SetCulture(CultureInfo value) {
        Resources2.resourceCulture = value;
    }

    internal static string GetText01() {
        return Resources2.GetResourceManager().GetString("Text01", Resources2.resourceCulture);
    }

    internal static string GetText02() {
        return Resources2.GetResourceManager().GetString("ShortDescription", Resources2.resourceCulture);
    }

    internal static string GetText03() {
        return Resources2.GetResourceManager().GetString("Text03", Resources2.resourceCulture);
    }

    internal static string GetText04() {
        return Resources2.GetResourceManager().GetString("Text04", Resources2.resourceCulture);
    }

    internal static string GetText05() {
        return Resources2.GetResourceManager().GetString("Text05", Resources2.resourceCulture);
    }

    internal static string GetText06() {
        return Resources2.GetResourceManager().GetString("Cancel", Resources2.resourceCulture);
    }

    internal static string GetText07() {
        return Resources2.GetResourceManager().GetString("Text07", Resources2.resourceCulture);
    }

    internal static string GetText08() {
        return Resources2.GetResourceManager().GetString("Text08", Resources2.resourceCulture);
    }

    internal static string GetText09() {
        return Resources2.GetResourceManager().GetString("Text09", Resources2.resourceCulture);
    }

    internal static string GetText10() {
        return Resources2.GetResourceManager().GetString("Text10", Resources2.resourceCulture);
    }

    internal static Bitmap GetBitmap01() {
        object obj = Resources2.GetResourceManager().GetObject("Bitmap01", Resources2.resourceCulture);
        return (Bitmap)obj;
    }

    internal static string GetText11() {
        return Resources2.GetResourceManager().GetString("MonitoringDisabled", Resources2.resourceCulture);
    }

    internal static string GetText12() {
        return Resources2.GetResourceManager().GetString("Text12", Resources2.resourceCulture);
    }

    internal static Bitmap GetBitmap02() {
        object obj = Resources2.GetResourceManager().GetObject("Bitmap02", Resources2.resourceCulture);
        return (Bitmap)obj;
    }

    internal static string GetText13() {
        return Resources2.GetResourceManager().GetString("DescriptionEditor", Resources2.resourceCulture);
    }

    internal static string GetText14() {
        return Resources2.GetResourceManager().GetString("Text14", Resources2.resourceCulture);
    }

    internal static string GetText15() {
        return Resources2.GetResourceManager().GetString("Text15", Resources2.resourceCulture);
    }

    internal static string GetText16() {
        return Resources2.GetResourceManager().GetString("MonitoringEnabled", Resources2.resourceCulture);
    }

    internal static string GetText17() {
        return Resources2.GetResourceManager().GetString("Text17", Resources2.resourceCulture);
    }

    internal static string GetText18() {
        return Resources2.GetResourceManager().GetString("Text18", Resources2.resourceCulture);
    }

    internal static string GetText19() {
        return Resources2.GetResourceManager().GetString("Text19", Resources2.resourceCulture);
    }

    internal static Bitmap GetBitmap03() {
        object obj = Resources2.GetResourceManager().GetObject("Bitmap03", Resources2.resourceCulture);
        return (Bitmap)obj;
    }

    internal static Bitmap GetBitmap04() {
        object obj = Resources2.GetResourceManager().GetObject("Bitmap04", Resources2.resourceCulture);
        return (Bitmap)obj;
    }

    internal static string GetText20() {
        return Resources2.GetResourceManager().GetString("Text20", Resources2.resourceCulture);
    }

    internal static string GetText21() {
        return Resources2.GetResourceManager().GetString("Text21", Resources2.resourceCulture);
    }

    internal static string GetText22() {
        return Resources2.GetResourceManager().GetString("Text22", Resources2.resourceCulture);
    }

    internal static Icon GetIcon01() {
        object obj = Resources2.GetResourceManager().GetObject("Icon01", Resources2.resourceCulture);
        return (Icon)obj;
    }

    internal static Icon GetIcon02() {
        object obj = Resources2.GetResourceManager().GetObject("Icon02", Resources2.resourceCulture);
        return (Icon)obj;
    }

    internal static Icon GetIcon03() {
        object obj = Resources2.GetResourceManager().GetObject("Icon03", Resources2.resourceCulture);
        return (Icon)obj;
    }

    internal static Icon GetIcon04() {
        object obj = Resources2.GetResourceManager().GetObject("Icon04", Resources2.resourceCulture);
        return (Icon)obj;
    }

    internal static Bitmap GetBitmap05() {
        object obj = Resources2.GetResourceManager().GetObject("Bitmap05", Resources2.resourceCulture);
        return (Bitmap)obj;
    }

    internal static string GetText23() {
        return Resources2.GetResourceManager().GetString("Text23", Resources2.resourceCulture);
    }

    internal static string GetText24() {
        return Resources2.GetResourceManager().GetString("Text24", Resources2.resourceCulture);
    }

    internal static Icon GetIcon05() {
        object obj = Resources2.GetResourceManager().GetObject("Icon05", Resources2.resourceCulture);
        return (Icon)obj;
    }

    internal static string GetText25() {
        return Resources2.GetResourceManager().GetString("CreateRule", Resources2.resourceCulture);
    }

    internal static string GetText26() {
        return Resources2.GetResourceManager().GetString("Text26", Resources2.resourceCulture);
    }

    internal static string GetText27() {
        return Resources2.GetResourceManager().GetString("Text27", Resources2.resourceCulture);
    }

    internal static string GetText28() {
        return Resources2.GetResourceManager().GetString("Text28", Resources2.resourceCulture);
    }

    internal static string GetText29() {
        return Resources2.GetResourceManager().GetString("Text29", Resources2.resourceCulture);
    }

    internal static string GetText30() {
        return Resources2.GetResourceManager().GetString("Text30", Resources2.resourceCulture);
    }

    internal static string GetText31() {
        return Resources2.GetResourceManager().GetString("Text31", Resources2.resourceCulture);
    }

    internal static string GetText32() {
        return Resources2.GetResourceManager().GetString("Text32", Resources2.resourceCulture);
    }

    internal static string GetText33() {
        return Resources2.GetResourceManager().GetString("Text33", Resources2.resourceCulture);
    }

    internal static string GetText34() {
        return Resources2.GetResourceManager().GetString("OK", Resources2.resourceCulture);
    }

    internal static string GetText35() {
        return Resources2.GetResourceManager().GetString("Text35", Resources2.resourceCulture);
    }

    internal static string GetText36() {
        return Resources2.GetResourceManager().GetString("Text36", Resources2.resourceCulture);
    }

    internal static Icon GetIcon06() {
        object obj = Resources2.GetResourceManager().GetObject("Icon06", Resources2.resourceCulture);
        return (Icon)obj;
    }

    internal static Icon GetIcon07() {
        object obj = Resources2.GetResourceManager().GetObject("Icon07", Resources2.resourceCulture);
        return (Icon)obj;
    }

    internal static Icon GetIcon08() {
        object obj = Resources2.GetResourceManager().GetObject("Icon08", Resources2.resourceCulture);
        return (Icon)obj;
    }

    internal static Bitmap GetBitmap06() {
        object obj = Resources2.GetResourceManager().GetObject("Bitmap06", Resources2.resourceCulture);
        return (Bitmap)obj;
    }

    internal static Bitmap GetBitmap07() {
        object obj = Resources2.GetResourceManager().GetObject("Bitmap07", Resources2.resourceCulture);
        return (Bitmap)obj;
    }

    internal static string GetText37() {
        return Resources2.GetResourceManager().GetString("Text37", Resources2.resourceCulture);
    }

    internal static string GetText38() {
        return Resources2.GetResourceManager().GetString("Text38", Resources2.resourceCulture);
    }

    internal static string GetText39() {
        return Resources2.GetResourceManager().GetString("Description", Resources2.resourceCulture);
    }

    internal static string GetText40() {
        return Resources2.GetResourceManager().GetString("Text40", Resources2.resourceCulture);
    }

    internal static string GetText41() {
        return Resources2.GetResourceManager().GetString("Text41", Resources2.resourceCulture);
    }

    internal static string GetText42() {
        return Resources2.GetResourceManager().GetString("Text42", Resources2.resourceCulture);
    }

    internal static string GetText43() {
        return Resources2.GetResourceManager().GetString("Text43", Resources2.resourceCulture);
    }

    internal static string GetText44() {
        return Resources2.GetResourceManager().GetString("Text44", Resources2.resourceCulture);
    }

    internal static string GetText45() {
        return Resources2.GetResourceManager().GetString("Text45", Resources2.resourceCulture);
    }

    internal static string GetText46() {
        return Resources2.GetResourceManager().GetString("Text46", Resources2.resourceCulture);
    }

    internal static string GetText47() {
        return Resources2.GetResourceManager().GetString("Text47", Resources2.resourceCulture);
    }

    internal static Icon GetIcon09() {
        object obj = Resources2.GetResourceManager().GetObject("Icon09", Resources2.resourceCulture);
        return (Icon)obj;
    }

    internal static string GetText48() {
        return Resources2.GetResourceManager().GetString("Text48", Resources2.resourceCulture);
    }

    internal static string GetText49() {
        return Resources2.GetResourceManager().GetString("Text49", Resources2.resourceCulture);
    }

    internal static Bitmap GetBitmap08() {
        object obj = Resources2.GetResourceManager().GetObject("Bitmap08", Resources2.resourceCulture);
        return (Bitmap)obj;
    }

    internal static string GetText50() {
        return Resources2.GetResourceManager().GetString("Text50", Resources2.resourceCulture);
    }

    internal static string GetText51() {
        return Resources2.GetResourceManager().GetString("Text51", Resources2.resourceCulture);
    }

    internal static string GetText52() {
        return Resources2.GetResourceManager().GetString("Text52", Resources2.resourceCulture);
    }

    internal static string GetText53() {
        return Resources2.GetResourceManager().GetString("Text53", Resources2.resourceCulture);
    }

    internal static string GetText54() {
        return Resources2.GetResourceManager().GetString("Text54", Resources2.resourceCulture);
    }

    internal static string GetText55() {
        return Resources2.GetResourceManager().GetString("Text55", Resources2.resourceCulture);
    }

    internal static string GetText56() {
        return Resources2.GetResourceManager().GetString("Text56", Resources2.resourceCulture);
    }

    internal static string GetText57() {
        return Resources2.GetResourceManager().GetString("Text57", Resources2.resourceCulture);
    }

    internal static string GetText58() {
        return Resources2.GetResourceManager().GetString("Text58", Resources2.resourceCulture);
    }

    internal static string GetText59() {
        return Resources2.GetResourceManager().GetString("Text59", Resources2.resourceCulture);
    }

    internal static string GetText60() {
        return Resources2.GetResourceManager().GetString("Text60", Resources2.resourceCulture);
    }
}
