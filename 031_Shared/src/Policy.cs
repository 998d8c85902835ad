/*
 * Supplies fixed wizard dimensions and four shared variants of the menu font that callers assign
 * to controls. The static constructor builds every font once from SystemFonts.MenuFont, so all
 * controls given the same style share one Font instance.
 */
using System.Drawing;
using System.Windows.Forms;

internal static class Policy
{
    private readonly static Font _popBold;

    private readonly static Font _popItalic;

    private readonly static Font _popRegular;

    private readonly static Font _popUnderline;

    private static Font _version;

    static Policy()
    {
        Policy._version = SystemFonts.MenuFont;
        Policy._popBold = new Font(SystemFonts.MenuFont, FontStyle.Bold);
        Policy._popItalic = new Font(SystemFonts.MenuFont, FontStyle.Italic);
        Policy._popRegular = new Font(SystemFonts.MenuFont, FontStyle.Regular);
        Policy._popUnderline = new Font(SystemFonts.MenuFont, FontStyle.Underline);
    }

    /// <summary>
    /// Fixed values of 500 for height and 300 for width, independent of screen or font.
    /// </summary>
    public static int WizardHeight()
    {
        return 500;
    }

    public static int WizardWidth()
    {
        return 300;
    }

    public static void SetBoldFont(Control c)
    {
        c.Font = Policy._popBold;
    }

    public static void SetItalicFont(Control c)
    {
        c.Font = Policy._popItalic;
    }

    public static void SetRegularFont(Control c)
    {
        c.Font = Policy._popRegular;
    }

    public static void SetUnderlineFont(Control c)
    {
        c.Font = Policy._popUnderline;
    }
}
