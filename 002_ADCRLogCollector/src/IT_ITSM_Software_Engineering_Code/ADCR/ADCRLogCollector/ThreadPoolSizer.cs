/*
 * Caps the thread pool's worker threads, which run the snapshot jobs, at a limit read from the
 * registry, keeping the current completion-port maximum; exceptions are only traced.
 */
using System;
using System.Diagnostics;
using System.Threading;
using ADCRLib.EllaVanRegistry;

public sealed class ThreadPoolSizer
{
    public static void ApplyThreadLimit(string sManagedObject)
    {
        try
        {
            int workerThreads;
            int completionPortThreads;
            ThreadPool.GetMaxThreads(out workerThreads, out completionPortThreads);
            ThreadPool.SetMaxThreads(ReadThreadLimit(sManagedObject), completionPortThreads);
        }
        catch (Exception e)
        {
            Trace.TraceError(StringTable.cl(287029481), e.ToString());
        }
    }

    public static int ReadThreadLimit(string sManagedObject)
    {
        // 10 is returned when the registry value is empty or reading or parsing it fails, since
        // the assignment happens only after a successful conversion.
        int threadLimit = 10;
        try
        {
            RegistryMethods.GetEncodedManagedObjectName(sManagedObject);
            string value = RegistryMethods.GetRegistryKey(string.Empty, string.Empty, RegistryKeys.MaxThreadNumberForScripts.ToString());
            if (!string.IsNullOrEmpty(value))
            {
                threadLimit = Convert.ToInt32(value);
                Trace.TraceInformation(StringTable.cl(287029394), threadLimit);
            }
        }
        catch (Exception e)
        {
            Trace.TraceError(StringTable.cl(287029322), e.ToString());
        }
        return threadLimit;
    }
}
