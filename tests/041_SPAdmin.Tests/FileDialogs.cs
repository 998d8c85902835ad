using System.Collections.Generic;
using System.Windows.Forms;

namespace SPAdmin.Tests
{
    /// <summary>Answers Mono's file dialog (a form of its own): types the file name and presses Open.</summary>
    internal static class FileDialogs
    {
        public static void Answer(Form dialog, string fileName)
        {
            ComboBox name = null;
            Button open = null;
            foreach (Control c in All(dialog))
            {
                if (c is ComboBox && ((ComboBox)c).DropDownStyle == ComboBoxStyle.DropDown)
                    name = (ComboBox)c;
                if (c is Button && c.Text.Replace("&", string.Empty) == "Open")
                    open = (Button)c;
            }
            if (name == null || open == null)
                return;
            name.Text = fileName;
            open.PerformClick();
        }

        private static IEnumerable<Control> All(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control d in All(c))
                    yield return d;
            }
        }
    }
}
