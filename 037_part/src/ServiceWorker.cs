/*
 * Runs the agent thread for the service: it starts after a fixed delay and is stopped
 * cooperatively, then aborted if it does not finish in time, with each step traced.
 */
#define TRACE
using SCMLib.Agent.Impl;
using System;
using System.Diagnostics;
using System.Threading;


#nullable disable
internal sealed class ServiceWorker
{
    private AgentMainThread agentThread = new AgentMainThread();

    public void StartAfterDelay()
    {
      // This runs on its own thread, so the three-second wait does not hold up the service's start
      // callback.
      Thread.Sleep(3000);
      this.StartAgent();
    }

    private void StartAgent()
    {
      EllaVanLib.TraceHelper.InitTracing();
      this.agentThread.Start();
    }

    public void StopAgent()
    {
      Trace.TraceInformation(ResourceDecoder.GetString(280906176));
      // If the thread is not alive the method returns at once, and the trace listeners are not
      // closed.
      if (this.agentThread.IsAlive)
      {
        this.agentThread.Stop();
        // Waits at most 20 seconds for the agent to finish after the stop request.
        this.agentThread.Join(20000);
      }
      else
        return;
      if (!this.agentThread.IsStopped)
      {
        Trace.TraceInformation(ResourceDecoder.GetString(280906041));
        try
        {
          this.agentThread.Abort();
        }
        catch (Exception ex)
        {
          Trace.TraceWarning(ResourceDecoder.GetString(280906002) + ex.ToString());
        }
      }
      // The listeners are closed last, so the messages above are written first.
      Trace.Close();
    }
}
