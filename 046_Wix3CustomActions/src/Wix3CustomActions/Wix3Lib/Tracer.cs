/*
 * Trace listener that sends every Trace message to the first installer Session passed to
 * InitTracing. Each message goes to the installer log and, unless turned off, also into the
 * ERROR_INFO_PROPERTY property, which therefore always holds the latest message. The session and
 * flag are static, so a single listener is registered per process and later sessions or flags are
 * ignored.
 */
using System;
using System.Diagnostics;
using Microsoft.Deployment.WindowsInstaller;

namespace Wix3Lib
{
    public class Tracer : TraceListener
    {
        private static readonly string s_errorPreperty = "ERROR_INFO_PROPERTY";
        private static Session s_session = null;
        private static bool s_useProperty = true;

        private Tracer()
            : base()
        { }

        public static void InitTracing(Session session)
        {
            InitTracing(session, true);
        }

        public static void InitTracing(Session session, bool useProperty)
        {
            if (null == session || null != s_session)
                return;

            s_useProperty = useProperty;

            // Checked again under the lock so that two callers racing past the first test can't
            // both add a listener.
            lock (typeof(TraceListener))
            {
                if (null == s_session)
                {
                    s_session = session;

                    Trace.Listeners.Add(new Tracer());
                }
            }
        }

        public override void Write(string message)
        {
            if (null != s_session)
            {
                try
                {
                    s_session.Log(message);

                    if (s_useProperty)
                        s_session[s_errorPreperty] = message;
                }
                catch { }
            }
        }

        public override void WriteLine(string message)
        {
            Write(message + Environment.NewLine);
        }
    }
}
