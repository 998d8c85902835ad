using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace sessioninterfaces
{
    /// <summary>
    /// A spinning circle of dots that shows that work is going on.
    /// </summary>
    public class ProgressIndicator : Control
    {
        private const int CircleCount = 8;
        private readonly Timer timer = new Timer();
        private Color circleColor = Color.FromArgb(0, 51, 153);
        private bool autoStart;
        private int position;

        public ProgressIndicator()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            timer.Interval = 100;
            timer.Tick += (sender, e) =>
            {
                position = (position + 1) % CircleCount;
                Invalidate();
            };
        }

        /// <summary>Milliseconds between two steps of the animation.</summary>
        [DefaultValue(100)]
        public int AnimationSpeed
        {
            get { return timer.Interval; }
            set { timer.Interval = value; }
        }

        /// <summary>Whether the animation starts when the control is shown.</summary>
        [DefaultValue(false)]
        public bool AutoStart
        {
            get { return autoStart; }
            set
            {
                autoStart = value;
                if (autoStart && Visible && !DesignMode)
                    Start();
            }
        }

        public Color CircleColor
        {
            get { return circleColor; }
            set
            {
                circleColor = value;
                Invalidate();
            }
        }

        public bool IsRunning
        {
            get { return timer.Enabled; }
        }

        public void Start()
        {
            timer.Start();
        }

        public void Stop()
        {
            timer.Stop();
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            if (Visible && autoStart)
                Start();
            else if (!Visible)
                Stop();
            base.OnVisibleChanged(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            float size = Math.Min(Width, Height);
            float dot = size / 6f;
            float radius = size / 2f - dot;
            PointF center = new PointF(Width / 2f, Height / 2f);
            for (int i = 0; i < CircleCount; i++)
            {
                double angle = 2 * Math.PI * i / CircleCount;
                int alpha = 255 * (((i - position + CircleCount) % CircleCount) + 1) / CircleCount;
                using (SolidBrush brush = new SolidBrush(Color.FromArgb(alpha, circleColor)))
                {
                    e.Graphics.FillEllipse(brush, center.X + (float)(radius * Math.Cos(angle)) - dot / 2, center.Y + (float)(radius * Math.Sin(angle)) - dot / 2, dot, dot);
                }
            }
            base.OnPaint(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                timer.Dispose();
            base.Dispose(disposing);
        }
    }
}
