/*
 * Thin static wrappers that forward tracing setup, global or per managed object, to TraceHelper.
 */
using EllaVanLib;

public sealed class TraceSetup
{
    public static void InitTraceForPath(string sManagedObject)
    {
        TraceHelper.InitTracingForMO(sManagedObject);
    }

    public static void InitTracing()
    {
        TraceHelper.InitTracing();
    }
}
