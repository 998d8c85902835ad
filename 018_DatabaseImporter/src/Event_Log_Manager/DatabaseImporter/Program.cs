/*
 * Runs one import pass. A named mutex ensures that a second concurrent instance returns at once,
 * and any error is traced before the mutex is released.
 */
using System;

using System.Diagnostics;
using System.Threading;
using System.Data.SqlClient;
using EllaVanLib;

using ELMLib;


namespace EventManager
{
    class Program
    {
        static Mutex mutex;
        static void Main(string[] args)
        {
            bool createdNew;

            mutex = elm_lib.CreateMutex(true, "RecordSynchronizationDataBase", out createdNew);
            // createdNew is false when another process already owns the mutex.
            if (!createdNew)
                return;

            TraceHelper.InitTracingForMO("DB");

            try
            {
                DatabaseImporter importer = new DatabaseImporter();
                importer.ImportEvents();
            }
            catch (Exception e)
            {
                Trace.TraceError(@"Internal error in DatabaseImporter: {0}", e);

            }
            finally
            {
                // Released even when the import throws.
                mutex.ReleaseMutex();
            }

        }
    } // class Program
} // namespace EventManager
