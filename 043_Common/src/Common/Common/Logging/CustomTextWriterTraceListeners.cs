/*
 * A trace listener that writes to a size-limited, rotating file and prefixes each WriteLine with
 * the thread ID and the local time. The init string has its variables expanded and is then handed
 * to LimitedFileStream.InitFromConfig, so it takes the form path;maxFileKB;maxTotalKB.
 */
using System;
using System.Diagnostics;
using System.Threading;


namespace UAVR.Common
{
    public class CustomTextWriterTraceListener : TextWriterTraceListener
    {
        public CustomTextWriterTraceListener(string init) : base(LimitedFileStream.InitFromConfig(PathExpand(init)))
        {            
        }

        public override void WriteLine(string message)
        {
            // Only WriteLine is overridden, so text sent through Write gets no prefix.
            string s = "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " | " + "Time: " + DateTime.Now + " | " + "Message: " + message;
            base.WriteLine(s);
        }


        private static string PathExpand(string a)
        {
            // Environment variables are expanded first. Names that cannot be resolved stay as
            // written, which lets the two placeholders below be replaced afterwards.
            a = Environment.ExpandEnvironmentVariables(a);
            string localpath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            string datapath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            a = a.Replace("%UAVROBS_LOCAL%", localpath);
            a = a.Replace("%UAVROBS_COMMON%", datapath);
            return a;
        }
    }
}
