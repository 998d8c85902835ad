/*
 * Runs a host's task under a new progress bar, assigned to its cp first.
 */
using EllaVanLib;

static class LongTaskLauncher
{
    internal static void RunWithProgress(ProgressHost mobilec)
    {
        var pr = new ProgressBarF();
        mobilec.cp = pr;
        pr.Do(new ProgressAwareTask(pr, mobilec));
    }
}
