using System.Drawing;

namespace sessioninterfaces
{
    /// <summary>
    /// Contains style parameters for user interface elements
    /// </summary>
    public static class UISettings
    {
        /// <summary>
        /// EllaVan UI Font
        /// </summary>
        public static Font Font
        {
            // Every access builds a new Font, so the caller owns it and must dispose it.
            get { return new Font("Tahoma", 9, FontStyle.Regular, GraphicsUnit.Point, 204);}
        }

        /// <summary>
        /// EllaVan UI bolt Font
        /// </summary>
        public static Font FontBold
        {
            get { return new Font("Tahoma", 9, FontStyle.Bold, GraphicsUnit.Point, 204); }
        }

        /// <summary>
        /// EllaVan UI Color
        /// </summary>
        public static Color Color
        {
            get { return Color.FromArgb(0, 102, 204); }
        }
    }
}
