// Windows Media Player control stand-in: it keeps the file (URL), the position and the play state, and draws them.
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace WMPLib
{
    public enum WMPPlayState
    {
        wmppsUndefined = 0,
        wmppsStopped = 1,
        wmppsPlaying = 3,
        wmppsMediaEnded = 8
    }

    public interface IWMPControls
    {
        double currentPosition { get; set; }
        void play();
        void stop();
    }
}

namespace AxWMPLib
{
    using WMPLib;

    public class AxWindowsMediaPlayer : Control
    {
        private readonly Controls _controls;
        private string _url = string.Empty;

        public AxWindowsMediaPlayer()
        {
            _controls = new Controls(this);
            BackColor = Color.Black;
            ForeColor = Color.White;
        }

        /// <summary>The media file; setting it opens the file from the start (autoStart plays it).</summary>
        public string URL
        {
            get { return _url; }
            set
            {
                _url = value ?? string.Empty;
                _controls.position = 0;
                playState = WMPPlayState.wmppsStopped;
                if (_url.Length > 0 && !File.Exists(_url))
                    throw new FileNotFoundException("The media file does not exist.", _url);
                if (autoStart && _url.Length > 0)
                    _controls.play();
                Invalidate();
            }
        }

        public bool autoStart { get; set; } = true;

        public string uiMode { get; set; } = "full";

        public WMPPlayState playState { get; private set; }

        public IWMPControls Ctlcontrols
        {
            get { return _controls; }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            string text = _url.Length == 0 ? "(no media)" :
                string.Format("{0}\n{1} at {2:0.#} s", Path.GetFileName(_url), playState == WMPPlayState.wmppsPlaying ? "Playing" : "Stopped", _controls.position);
            TextRenderer.DrawText(e.Graphics, text, Font, ClientRectangle, ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak);
        }

        private class Controls : IWMPControls
        {
            private readonly AxWindowsMediaPlayer _owner;
            internal double position;

            public Controls(AxWindowsMediaPlayer owner)
            {
                _owner = owner;
            }

            public double currentPosition
            {
                get { return position; }
                set { position = Math.Max(0, value); _owner.Invalidate(); }
            }

            public void play()
            {
                if (_owner._url.Length == 0)
                    return;
                _owner.playState = WMPPlayState.wmppsPlaying;
                _owner.Invalidate();
            }

            public void stop()
            {
                _owner.playState = WMPPlayState.wmppsStopped;
                position = 0;
                _owner.Invalidate();
            }
        }
    }
}
