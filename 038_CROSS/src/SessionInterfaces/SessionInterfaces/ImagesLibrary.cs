using System;
using System.Collections;

namespace sessioninterfaces
{
    /// <summary>
    /// This class is designed as a container to hold all images used in our GUI.
    /// </summary>
    public class ImagesLibrary
    {
        #region Class members
        /// <summary>
        /// One static table is shared by the whole process. Entries stay until removed from it
        /// directly.
        /// </summary>
        public static Hashtable icons = new Hashtable();
        #endregion Class members

        /// <summary>
        ///Add an   item to the image container with a specified key and value.
        /// </summary>
        /// <param name="key"></param> Key 
        /// <param name="value"></param> Value 
        public static void Add(object key, object value)
        {
            // Hashtable.Add throws ArgumentException on a duplicate key and ArgumentNullException
            // on a null key.
            icons.Add(key, value);
        }

        /// <summary>
        /// Determines whether the container contains the specified key.
        /// </summary>
        /// <param name="key"></param> Key
        public static bool ContainsKey(object key)
        {
            // A null key throws ArgumentNullException.
            return icons.ContainsKey(key);
        }

        /// <summary>
        /// Gets the value for the specified key, or null if the key is absent.
        /// </summary>
        /// <param name="key"></param> Key
        public static object GetValue(object key)
        {
            object value = null;
            // A stored null value cannot be told apart from an absent key.
            if (!icons.ContainsKey(key))
            {
                return value;
            }
            value = icons[key];
            return value;
        }
    }

    /// <summary>
    /// Represents a windows control that contain Image and Text Label 
    /// </summary>
    public class LabelLinkView : System.Windows.Forms.LinkLabel
    {
        /// <summary>
        /// There is an option for the control to change cursor. 
        /// This means that you can add a  custom cursor to it. 
        ///We use LabelHoverStyle values to specify what cursor is used on mouse event.
        /// </summary>
        public enum LabelHoverStyle
        {
            /// <summary>
            /// System Default style
            /// </summary>
            Default = 0,


            /// <summary>
            /// Text Lable Hover 
            /// </summary>
            LabelStyle = 1,


            /// <summary>
            /// Custom
            /// </summary>
            Custom = 2
        }

        #region Class members
        private System.ComponentModel.IContainer components = null;


        /// <summary>
        /// Hover Cursor
        /// </summary>
        private System.Windows.Forms.Cursor m_hoverCursor;


        /// <summary>
        /// Label Hover Style
        /// </summary>
        private LabelHoverStyle m_hoverStyle = LabelHoverStyle.LabelStyle;
        #endregion Class members

        /// <summary>
        /// Creates a new instance of LabelLinkView control
        /// </summary>
        public LabelLinkView()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        /// <summary>
        /// Disposes some resourses when control is disposed
        /// </summary>
        /// <param name="disposing"></param> 'true' if resourses shuold be disposed 'false' otherwise
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }



        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion Component Designer generated code

        /// <summary>
        /// Handles the System.Windows.Forms.Control.MouseMove event
        /// </summary>
        /// <param name="e"></param> Event data (Can be empty)
        protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
        {
            // The base runs first so that the cursor set below replaces whatever LinkLabel chose
            // for this move.
            base.OnMouseMove(e);

            // With Default, LinkLabel's own cursor handling is left untouched.
            if (m_hoverStyle != LabelHoverStyle.Default)
            {
                // Under Custom this is whatever HoverCursor holds. If it was never set, it is
                // null.
                this.OverrideCursor = m_hoverCursor;
            }
        }

        /// <summary>
        /// Handles the MouseEnter event
        /// </summary>
        /// <param name="e"></param> Event data (Can be empty)
        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);

            // In LabelStyle, the cursor showing when the pointer enters is captured. Later moves
            // keep that cursor instead of switching to a link cursor.
            if (m_hoverStyle == LabelHoverStyle.LabelStyle)
            {
                // This overwrites any HoverCursor the caller set, so a caller's cursor only lasts
                // under Custom.
                m_hoverCursor = System.Windows.Forms.Cursor.Current;
            }
        }


        /// <summary>
        /// Gets or sets the hover cursor style
        /// </summary>
        public LabelHoverStyle Style
        {
            get
            {
                return m_hoverStyle;
            }
            set
            {
                // Nothing is reset here. The new style applies from the next mouse enter or move.
                m_hoverStyle = value;
            }
        }

        /// <summary>
        /// Gets or sets the hover cursor
        /// </summary>
        public System.Windows.Forms.Cursor HoverCursor
        {
            get
            {
                return m_hoverCursor;
            }
            set
            {
                m_hoverCursor = value;
            }
        }
    }
}
