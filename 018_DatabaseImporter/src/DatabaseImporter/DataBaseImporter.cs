/*
 * Runs one import pass into the SQL reporting database. It stops early if the watchdog space check
 * fails or the startup checks throw. It then takes a GUID-named mutex and exits unless that mutex
 * was newly created. Finally it sets up tracing, runs LogImporter and releases the mutex.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using EventManager;
using ELMLib;
using ELMLib.Configuration;
using ELMLib.Helpers;
using ELMLib.Impersonation;
using ELMLib.Logging;
using ELMLib.SqlReportLog;
using EllaVanLib;
using IOFile = System.IO.File;

internal sealed class Program
{
    #region Variables

    #region Private Members

    /// <summary>
    /// Held for the whole import pass and released in the finally block of Main.
    /// </summary>
    private static Mutex _repMutex;

    #endregion

    #endregion

    #region Main Method

    /// <summary>
    /// The main entry point for the application.
    /// </summary>
    /// <param name="args">The arguments string.</param>
    /// <remarks>Main method. Initializes database and other objects and performs import of all new reports.</remarks>
    private static void Main(string[] args)
    {
        try
        {
            // Both failure paths here return before the mutex is created, so there is nothing to
            // release.
            if (ConfigurationManager.IsSpaceAvailableByWatchDog())
            {
                ConfigurationManager.CheckNaRoot();
            }
            else
            {
                Trace.TraceError(Constants.MessageCantStartNotEnoughSpace);
                return;
            }
        }
        catch (Exception ex)
        {
            Trace.TraceError(string.Format(Constants.MessageCantStartImportProcess, ex));
            return;
        }

        bool createdNew = false;
        _repMutex = RegistryHelper.CreateMutex(true, Constants.ImportToDbMutexGuid, ref createdNew);

        // When createdNew comes back false, the process exits without importing and never reaches
        // the ReleaseMutex call below.
        if(!createdNew)
            return;

        try
        {
            TraceHelper.InitTracing(ProductInfo.GetProductInfo().TraceLogDir);
            Tracer.InitFromRegistry();

            LogImporter updater = new LogImporter();

            updater.RunImport();
        }
        catch (Exception ex)
        {
            Trace.TraceError(Constants.MessageImportToDbProcessFailed, ex);
        }
        finally
        {
            // Reached after both a finished and a failed import.
            _repMutex.ReleaseMutex();
        }
    }

    #endregion
}
