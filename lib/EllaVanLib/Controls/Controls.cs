using System;
using System.Windows.Forms;

namespace EllaVanLib.Controls
{
    /// <summary>Shows the wait cursor until disposed.</summary>
    public sealed class WaitCursor : IDisposable
    {
        private readonly Cursor previous = Cursor.Current;

        public WaitCursor()
        {
            Cursor.Current = Cursors.WaitCursor;
        }

        public void Dispose()
        {
            Cursor.Current = previous;
        }
    }
}

namespace EllaVanLib
{
    /// <summary>A horizontal separator line.</summary>
    public class HLine : Label
    {
        public HLine()
        {
            AutoSize = false;
            BorderStyle = BorderStyle.Fixed3D;
            Height = 2;
        }
    }

    /// <summary>A text box that takes digits only.</summary>
    public class CNumericTextBox : TextBox
    {
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (!char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar))
                e.Handled = true;
            base.OnKeyPress(e);
        }
    }
}
