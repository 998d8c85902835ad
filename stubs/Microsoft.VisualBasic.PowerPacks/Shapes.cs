// Visual Basic Power Packs stand-in: a control that holds shapes and draws them, and the line shape.
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Microsoft.VisualBasic.PowerPacks
{
    /// <summary>A shape drawn by its ShapeContainer.</summary>
    public abstract class Shape : Component
    {
        public string Name { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
        public AnchorStyles Anchor { get; set; } = AnchorStyles.Top | AnchorStyles.Left;
        public Color BorderColor { get; set; } = SystemColors.WindowText;
        public DashStyle BorderStyle { get; set; } = DashStyle.Solid;
        public int BorderWidth { get; set; } = 1;
        public ShapeContainer Parent { get; internal set; }

        internal abstract void Draw(Graphics graphics);
    }

    /// <summary>A line from (X1, Y1) to (X2, Y2) in its container's coordinates.</summary>
    public class LineShape : Shape
    {
        public int X1 { get; set; }
        public int Y1 { get; set; }
        public int X2 { get; set; }
        public int Y2 { get; set; }

        public LineShape()
        {
        }

        public LineShape(int x1, int y1, int x2, int y2)
        {
            X1 = x1; Y1 = y1; X2 = x2; Y2 = y2;
        }

        internal override void Draw(Graphics graphics)
        {
            using (var pen = new Pen(BorderColor, BorderWidth) { DashStyle = BorderStyle })
                graphics.DrawLine(pen, X1, Y1, X2, Y2);
        }
    }

    /// <summary>The control that holds a form's shapes: it fills its parent and draws them behind the other controls.</summary>
    public class ShapeContainer : UserControl
    {
        public ShapeContainer()
        {
            Shapes = new ShapeCollection(this);
            Dock = DockStyle.Fill;
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            BackColor = Color.Transparent;
        }

        public ShapeCollection Shapes { get; private set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            foreach (Shape shape in Shapes)
                if (shape.Visible)
                    shape.Draw(e.Graphics);
        }
    }

    public class ShapeCollection : List<Shape>
    {
        private readonly ShapeContainer _owner;

        public ShapeCollection(ShapeContainer owner)
        {
            _owner = owner;
        }

        public new void AddRange(IEnumerable<Shape> shapes)
        {
            foreach (Shape shape in shapes)
            {
                shape.Parent = _owner;
                Add(shape);
            }
            _owner.Invalidate();
        }
    }
}
