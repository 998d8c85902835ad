/*
 * Windows service that takes its name from ResourceDecoder and hands start and stop requests to a
 * ServiceWorker, which owns the agent thread.
 */
using System.ComponentModel;
using System.ServiceProcess;
using System.Threading;


public sealed class WindowsService : ServiceBase
{
    private IContainer components = null;
    private ServiceWorker worker = new ServiceWorker();

    public WindowsService()
    {
      this.InitializeComponent();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
        this.components.Dispose();
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.components = new Container();
      this.ServiceName = ResourceDecoder.GetString(280906122);
    }

    protected override void OnStart(string[] args)
    {
      // A new thread runs the delayed start, so OnStart returns to the service controller without
      // waiting for the agent.
      new Thread(new ThreadStart(this.worker.StartAfterDelay)).Start();
    }

    protected override void OnStop()
    {
      this.worker.StopAgent();
    }
}
