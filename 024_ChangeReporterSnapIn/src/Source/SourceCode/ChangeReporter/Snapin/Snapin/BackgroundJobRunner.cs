/*
 * Runs one delegate against a configuration host on a background worker and turns its outcome into
 * a console status, a caller callback and node notifications. Start stores the inputs, marks the
 * status for manual completion, attaches the notifier to the host and launches the worker.
 * Whichever of the success or failure events fires goes through OnBackgroundWorker. That method
 * records the outcome, completes the status, unsubscribes both handlers, calls the callback and
 * then notifies the node.
 */
using System;
using Microsoft.ManagementConsole;
using EllaVan.SnapInLib;
using EllaVanLib.BackgroundWork;

/// <summary>
/// Runs work for a configuration host in the background and reports the outcome to the console
/// </summary>
internal sealed partial class BackgroundJobRunner
{
    private CompletionCallback completionCallback;
    private System.Action<IConfigurationHost> work;
    private AsyncStatus status;
    private IConfigurationHost host;
    /// <summary>
    /// Holds the default WorkOutcome value until a worker event fires; it is set before the
    /// callback runs, so GetResult is already current inside the callback.
    /// </summary>
    private WorkOutcome outcome;
    private FormNotifier notifier = new FormNotifier();

    public delegate void CompletionCallback(bool isSuccessful, BackgroundWorkerEventArg<IConfigurationHost> e);

    /// <summary>
    /// Starts the work in the background.
    /// </summary>
    public void Start(IConfigurationHost host, System.Action<IConfigurationHost> work, CompletionCallback completionCallback, AsyncStatus status)
    {
        this.host = host;
        this.work = work;
        this.completionCallback = completionCallback;
        this.status = status;

        // Mark the status as asynchronously manually completed.
        this.status.EnableManualCompletion();

        this.notifier.Attach(host as BaseScopeNode);
        RunWork();
    }

    public WorkOutcome GetResult()
    {
        return this.outcome;
    }

    private void RunWork()
    {
        // A new worker is created for each run, and both handlers are attached before DoWork so
        // either outcome reaches OnBackgroundWorker.
        IBackgroundWorker<IConfigurationHost> backgroundWorker = BackgroundWorkerCreator.Create<IConfigurationHost>();
        backgroundWorker.SuccessEvent += this.BackgroundWorker_SuccessEvent;
        backgroundWorker.FailedEvent += this.BackgroundWorker_FailedEvent;

        backgroundWorker.DoWork(this.work, this.host);
    }

    void BackgroundWorker_SuccessEvent(IAsyncWorker<IConfigurationHost> asyncWorker, BackgroundWorkerEventArg<IConfigurationHost> e)
    {
        OnBackgroundWorker(asyncWorker, e, true);
    }

    private void OnBackgroundWorker(IAsyncWorker<IConfigurationHost> asyncWorker, BackgroundWorkerEventArg<IConfigurationHost> e, bool isSuccessful)
    {
        this.outcome = isSuccessful ? WorkOutcome.Succeeded : WorkOutcome.Failed;
        this.status.Complete(string.Empty, isSuccessful);
        // Removes both handlers from the worker that raised the event, so that worker no longer
        // holds delegates pointing at this runner.
        ClearSubscribers(asyncWorker);

        this.completionCallback(isSuccessful, e);

        // The node gets an update notification in both cases; a failed run also sends a delete
        // notification after it.
        this.notifier.NotifyUpdated();
        if (GetResult() == WorkOutcome.Failed)
        {
            this.notifier.NotifyDeleted();
        }
    }

    void BackgroundWorker_FailedEvent(IAsyncWorker<IConfigurationHost> asyncWorker, BackgroundWorkerEventArg<IConfigurationHost> e)
    {
        OnBackgroundWorker(asyncWorker, e, false);
    }

    /// <summary>
    /// Unsubscribe events that handled BackgroundWorkerEvents
    /// </summary>
    /// <param name="asyncWorker"></param>
    private void ClearSubscribers(IAsyncWorker<IConfigurationHost> asyncWorker)
    {
        var backgroundWorker = asyncWorker;

        backgroundWorker.FailedEvent -= this.BackgroundWorker_FailedEvent;
        backgroundWorker.SuccessEvent -= this.BackgroundWorker_SuccessEvent;
    }

}
