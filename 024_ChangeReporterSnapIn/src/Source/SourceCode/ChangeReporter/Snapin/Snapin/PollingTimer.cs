/*
 * Wraps a Windows Forms timer that calls a replaceable action every 10,000 ms. The timer is
 * created lazily on the first Start or Stop.
 */
using System;


/// <summary>
/// Timer that periodically calls the assigned tick action
/// </summary>
internal sealed class PollingTimer
{
    /// <summary>
    /// Milliseconds, so ticks arrive about every ten seconds.
    /// </summary>
    private static readonly int TimerInterval = 10000;
    private System.Windows.Forms.Timer timer;
    private Action tick;

    public void Start()
    {
        SetEnabled(true);
    }

    public void Stop()
    {
        SetEnabled(false);
    }

    public void Dispose2()
    {
        if (this.timer == null)
        {
            return;
        }

        this.timer.Dispose();
    }

    private void SetEnabled(bool enabled)
    {
        System.Windows.Forms.Timer currentTimer = GetTimer();
        currentTimer.Enabled = enabled;
    }

    private System.Windows.Forms.Timer GetTimer()
    {
        if (this.timer == null)
        {
            this.timer = new System.Windows.Forms.Timer();
            this.timer.Interval = TimerInterval;
            this.timer.Tick += (object sender, EventArgs e) =>
            {
                // The action is read on every tick, so SetTick can replace or clear it while the
                // timer runs; a null action makes the tick do nothing.
                if (GetTick() != null)
                {
                    GetTick().Invoke();
                }
            };
        }

        return this.timer;
    }

    public Action GetTick()
    {
        return this.tick;
    }

    public void SetTick(Action tick)
    {
        this.tick = tick;
    }
}
