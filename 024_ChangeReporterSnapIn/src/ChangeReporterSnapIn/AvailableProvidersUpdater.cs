/*
 * Refreshes the saved list of available providers without blocking the caller. Start hands
 * MakeDownload to a background worker, which downloads the provider XML. When any XML comes back,
 * the worker loads it into a providers configurator and saves it. Success and failure are only
 * traced, with a failure logging the exception message, and nothing is returned to the caller.
 */
using System;
using EllaVan.ChangeReporterConfigurator;
using System.Diagnostics;
using EllaVanLib.BackgroundWork;

class AvailableProvidersUpdater
{
    public void Start()
    {
        Download();
    }

    private void Download()
    {
        Trace.TraceInformation(ResourceStrings.LookupString(2076756067));

        // The worker is typed on this class so that DoWork can pass this instance back as the work
        // argument.
        var downloader = BackgroundWorkerCreator.Create<AvailableProvidersUpdater>();

        downloader.SuccessEvent += OnSuccessDownload;
        downloader.FailedEvent += delegate(IAsyncWorker<AvailableProvidersUpdater> src, BackgroundWorkerEventArg<AvailableProvidersUpdater> e)
        {
            Trace.TraceError(ResourceStrings.LookupString(2076756198), e.Exception.Message);
        };

        downloader.DoWork(delegate(AvailableProvidersUpdater c)
        {
            c.MakeDownload();
        }, this);
    }

    private void MakeDownload()
    {
        var availableProvidersDownloader = new AvailableProvidersDownloader();
        string xml = availableProvidersDownloader.Download();
        SaveAvailableProviders(xml);
    }

    private void SaveAvailableProviders(string xml)
    {
        // A null or empty download leaves the saved providers untouched.
        if (string.IsNullOrEmpty(xml))
            return;

        var providersConfig = new AvailableProvidersConfigurator();
        providersConfig.Load(xml);
        providersConfig.Save();
    }

    private void OnSuccessDownload(IAsyncWorker<AvailableProvidersUpdater> src, BackgroundWorkerEventArg<AvailableProvidersUpdater> e)
    {
        Trace.TraceInformation(ResourceStrings.LookupString(2076756021));
    }
}
