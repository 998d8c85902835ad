using System.Windows.Forms;

namespace EllaVanLib.Controls
{
    /// <summary>A small help picture beside a setting: pointing at it shows its tool tip.</summary>
    public class HelpIcon : PictureBox
    {
        private readonly ToolTip toolTip = new ToolTip();
        private string toolTipText = string.Empty;

        public HelpIcon()
        {
            SizeMode = PictureBoxSizeMode.CenterImage;
        }

        public string ToolTipText
        {
            get { return toolTipText; }
            set
            {
                toolTipText = value;
                toolTip.SetToolTip(this, value);
            }
        }
    }
}
