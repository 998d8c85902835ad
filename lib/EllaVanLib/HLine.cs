using System.Windows.Forms;

namespace EllaVanLib
{
    /// <summary>An etched horizontal line that separates the groups of a form.</summary>
    public class HLine : Control
    {
        public HLine()
        {
            SetStyle(ControlStyles.Selectable, false);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            ControlPaint.DrawBorder3D(e.Graphics, 0, 0, Width, 2, Border3DStyle.Etched, Border3DSide.Top);
            base.OnPaint(e);
        }
    }
}
