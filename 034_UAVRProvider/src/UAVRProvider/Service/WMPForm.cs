/*
 * Top-most preview window that fills itself with a MediaPlayer control, plays a given URL from a
 * position and stops playback when the form closes.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace EllaVan.UAVRProvider
{
    public class WMPForm : System.Windows.Forms.Form
    {
        System.ComponentModel.IContainer components;

        private EllaVan.UAVRProvider.Forms.Controls.MediaPlayer mediaPlayer;

        public WMPForm()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// The player docks to fill the fixed 632x440 client area. KeyPreview makes the form
        /// receive key events before its controls do.
        /// </summary>
        void InitializeComponent()
        {
            this.mediaPlayer = new EllaVan.UAVRProvider.Forms.Controls.MediaPlayer();
            this.SuspendLayout();
            // 
            // mediaPlayer
            // 
            this.mediaPlayer.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.mediaPlayer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mediaPlayer.Location = new System.Drawing.Point(0, 0);
            this.mediaPlayer.Name = "mediaPlayer";
            this.mediaPlayer.Size = new System.Drawing.Size(632, 440);
            this.mediaPlayer.TabIndex = 0;
            // 
            // WMPForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(632, 440);
            this.Controls.Add(this.mediaPlayer);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WMPForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Preview";
            this.TopMost = true;
            this.FormClosing += this.WMPForm_FormClosing;
            this.ResumeLayout(false);

        }

        public void SetVideo(string url, int pos)
        {
            // TryEnter returns at once instead of waiting, so a call made while another caller
            // holds the player's lock is dropped rather than queued.
            if (!System.Threading.Monitor.TryEnter(mediaPlayer))
                return;
            try
            {
                mediaPlayer.Play(url, pos);
            }
            finally
            {
                System.Threading.Monitor.Exit(mediaPlayer);
            }
        }

        void WMPForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            mediaPlayer.Stop();
        }
    }
}
