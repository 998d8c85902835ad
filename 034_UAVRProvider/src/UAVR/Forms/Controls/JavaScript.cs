/*
 * Exposes a Play method to COM callers and forwards it to a MediaPlayer. A call that arrives while
 * another Play holds the lock is dropped, not queued.
 */
using System.Runtime.InteropServices;

namespace EllaVan.UAVRProvider.Forms.Controls
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class JavaScriptHandler
    {
        MediaPlayer player;
        readonly object _playLock = new object();

        public JavaScriptHandler(MediaPlayer mediaPlayer)
        {
            this.player = mediaPlayer;
        }

        public void Play(string url, int pos)
        {            
            bool lockWasTaken = false;
            try
            {
                // TryEnter without a timeout returns at once. Monitor is reentrant, so a nested
                // call on the same thread still plays.
                System.Threading.Monitor.TryEnter(_playLock, ref lockWasTaken);
                if (lockWasTaken)
                    player.Play(url, pos);
            }
            finally
            {
                if (lockWasTaken) System.Threading.Monitor.Exit(_playLock);
            }
        }
    }  
}
