using System.Windows.Forms;
using AxWMPLib;

namespace EllaVan.UAVRProvider.Forms.Controls
{
    /// <summary>
    /// The video preview: the Windows Media Player control, opened on a session's video at a position in seconds.
    /// </summary>
    public class MediaPlayer : UserControl
    {
        private readonly AxWindowsMediaPlayer player;

        public MediaPlayer()
        {
            player = new AxWindowsMediaPlayer();
            player.Dock = DockStyle.Fill;
            player.Name = "player";
            Controls.Add(player);
        }

        public string Url
        {
            get { return player.URL; }
        }

        public double Position
        {
            get { return player.Ctlcontrols.currentPosition; }
        }

        public WMPLib.WMPPlayState PlayState
        {
            get { return player.playState; }
        }

        public void Play(string url, int pos)
        {
            if (player.URL != url)
                player.URL = url;
            player.Ctlcontrols.currentPosition = pos;
            player.Ctlcontrols.play();
        }

        public void Stop()
        {
            player.Ctlcontrols.stop();
        }
    }
}
