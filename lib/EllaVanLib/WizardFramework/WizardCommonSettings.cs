using System.Drawing;
using System.Windows.Forms;

namespace EllaVanLib.WizardFramework
{
    /// <summary>
    /// Fonts shared by the wizard sheets and pages.
    /// </summary>
    public static class WizardCommonSettings
    {
        public static void InitFontRegular(Control control)
        {
            control.Font = new Font(SystemFonts.MessageBoxFont.FontFamily, 8.25f, FontStyle.Regular);
        }
    }
}
