/*
 * Exposes the default alert body and subject as static read-only properties that fetch their texts
 * from Resources2 on every read.
 */
using System;
using System.Linq;

namespace EllaVan.ChangeReporterRealTime
{
    //public, available from other namespaces
    public static class RealTimeResourcesEx
    {
        public static String DefaultAlertBody
        {
            get { return Resources2.GetText09(); }
        }
        public static String DefaultAlertSubject
        {
            get { return Resources2.GetText10(); }
        }
    }
}
