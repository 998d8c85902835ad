/*
 * Collects one domain controller's snapshot on a thread-pool thread and feeds the log timestamps
 * it finds into a ProgressTracker shared with other jobs. Start queues RunCollection, which has
 * the dumper write events or timestamps into a temp file and parses that file through
 * CompressedFile. It then splits the dumper's text output into separate errors and signals a
 * ManualResetEvent. GetErrors blocks on that event, so Start must be called first, and the error
 * list is filled only by the worker before the signal.
 */
using System;
using System.Collections;
using System.Text;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using sessioninterfaces.ErrorProcessing;
using System.IO;
using ADCRLib;

public sealed class SnapshotJob
{
    /// <summary>
    /// The COM failure HRESULT, compared with the exception's code to decide whether an extra hint
    /// is appended.
    /// </summary>
    private const int E_FAIL = unchecked((int)0x80004005);

    public SnapshotJob(string sDC, string sDomain, ProgressTracker progress, bool bISourceDC)
    {
        m_sDC = sDC;
        m_sDomain = sDomain;
        m_progress = progress;
        m_bISourceDC = bISourceDC;
    }

    public SnapshotJob(string sDC, string sDomain, ProgressTracker progress, bool bISourceDC, bool bVerbose)
        : this(sDC, sDomain, progress, bISourceDC)
    {
        m_bVerbose = bVerbose;
    }

    public SnapshotJob(string sDC, string sDomain, ProgressTracker progress, bool bISourceDC, bool bVerbose, bool bSuppressed)
        : this(sDC, sDomain, progress, bISourceDC, bVerbose)
    {
        m_bSuppressed = bSuppressed;
    }

    public string GetTarget()
    {
        return m_sDC;
    }

    public bool IsSuppressed()
    {
        return m_bSuppressed;
    }

    /// <summary>
    /// Returns at once; without this call GetErrors would wait forever, because the event is set
    /// only at the end of RunCollection.
    /// </summary>
    public void Start()
    {
        ThreadPool.QueueUserWorkItem(new WaitCallback(this.RunCollection));
    }

    /// <summary>
    /// The event is manual-reset, so any later call returns immediately with the same list.
    /// </summary>
    public void GetErrors(out ArrayList ret)
    {
        m_oEvent.WaitOne(); // wait until job finished
        ret = m_liErrors;
    }

    private void ReportError()
    {
        m_oEvent.Set();
    }

    private void ReadCompressedFile(string sTmpFileName)
    {
        Trace.TraceInformation(StringTable.cl(287030714) + sTmpFileName);
        // The tracker is shared by all concurrent jobs, so timestamps are added under its lock,
        // which is released on both the success and the exception path.
        m_progress.Lock();

        if (m_bVerbose)
            Trace.TraceInformation(StringTable.cl(287030630));

        try
        {
            if (m_bVerbose)
                Trace.TraceInformation(StringTable.cl(287030654));

            CompressedFile psdCache = new CompressedFile(sTmpFileName);
            string sCachePath = psdCache.BeginUsing();

            if (m_bVerbose)
                Trace.TraceInformation(StringTable.cl(287030551));

            StreamReader sr = new StreamReader(sCachePath, System.Text.Encoding.ASCII);
            while (true)
            {
                string data = sr.ReadLine();
                if (data != null && data.Length > 0)
                {
                    // Each non-empty line is split at the first separator into a trimmed log name
                    // and a timestamp parsed with an exact invariant format; a line without the
                    // separator makes Substring throw, which unlocks and rethrows into
                    // RunCollection.
                    string logName = data.Substring(0, data.IndexOf(StringTable.cl(287030733))).Trim();
                    string strTimeStamp = data.Substring(data.IndexOf(StringTable.cl(287030733)) + 1).Trim();

                    DateTime tmt = DateTime.ParseExact(strTimeStamp, StringTable.cl(287030741), System.Globalization.DateTimeFormatInfo.InvariantInfo);

                    m_progress.AddTimeStamp(logName, tmt);
                }
                // EndOfStream is tested after reading, so an empty file reads one null line and
                // stops.
                if (sr.EndOfStream)
                    break;
            }
            if (m_bVerbose)
                Trace.TraceInformation(StringTable.cl(287030566));
            sr.Close();
            psdCache.StopUsing();
        }
        catch (Exception e)
        {
            Trace.TraceInformation(StringTable.cl(287030585) + e.Message);
            m_progress.Unlock();
            throw e;
        }

        if (m_bVerbose)
            Trace.TraceInformation(StringTable.cl(287029976));
        m_progress.Unlock();
    }

    private void RunCollection(Object stateInfo)
    {
        Trace.TraceInformation(StringTable.cl(287029901) + m_sDC);

        ADDUMPLib.IADDumper dumper = null;

        string sEventsGenerated = null;
        string sTmpFileName = null;

        try
        {
            string path = Path.GetTempFileName(); //creates 0 byte file in temp
            sTmpFileName = path;

            if (m_bVerbose)
                Trace.TraceInformation(StringTable.cl(287029934) + sTmpFileName);

            if (m_bVerbose)
                Trace.TraceInformation(StringTable.cl(287029946) + m_bISourceDC + StringTable.cl(287029850));

            dumper = ADSnapshot.CreateADDumper();

            Trace.TraceInformation(StringTable.cl(287029858));

            // A source DC gets the temp path here; otherwise null is passed and
            // RetrieveADTimeStamps fills the file next. Dumper messages come back through
            // sEventsGenerated.
            dumper.SaveEvents(m_sDC, m_sDomain, m_bISourceDC, m_bISourceDC ? sTmpFileName : null, ref sEventsGenerated);

            if (m_bISourceDC == false)
            {
                if (m_bVerbose)
                    Trace.TraceInformation(StringTable.cl(287029883));

                dumper.RetrieveADTimeStamps(m_sDC, sTmpFileName);
            }

            if (m_bVerbose)
                Trace.TraceInformation(StringTable.cl(287029794));

            ReadCompressedFile(sTmpFileName);
        }
        catch (Exception e)
        {
            string sError = string.Format(Resources2.GetErrorDetailFormat(), m_sDC, e.Message);
            // The exception's code is read by reflection through a named property; an E_FAIL whose
            // formatted message contains a specific text gets an extra hint appended.
            int hResult = (int)e.GetType().GetProperty(StringTable.cl(287030214), BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(e, null);
            if (hResult == E_FAIL && sError.Contains(StringTable.cl(287030228)))
                sError += StringTable.cl(287030257);
            m_liErrors.Add(sError);
            Trace.TraceError(StringTable.cl(287030114) + sError);
        }

        // Placed after the catch, so text the dumper returned before a later step failed is still
        // reported, one entry per split piece.
        if (!string.IsNullOrEmpty(sEventsGenerated))
        {
            ArrayList splitErrors = SplitErrors(sEventsGenerated);
            foreach (string error in splitErrors)
                if (!string.IsNullOrEmpty(error))
                    m_liErrors.Add(string.Format(Resources2.GetDomainErrorFormat(), m_sDC, error));
        }

        try
        {
            // The temp file is removed whatever happened above; a failed delete is only traced, so
            // the event is still set.
            if (!string.IsNullOrEmpty(sTmpFileName) && File.Exists(sTmpFileName))
            {
                if (m_bVerbose)
                    Trace.TraceInformation(StringTable.cl(287030139));
                File.Delete(sTmpFileName);
            }
        }
        catch (Exception e)
        {
            Trace.TraceWarning(StringTable.cl(287030040) + e.Message);
        }
        ReportError();
        Trace.TraceInformation(StringTable.cl(287030072));
    }

    /// <summary>
    /// Cuts the text at every position where an error-type key starts. With keys K1 and K2, "K1 aK2
    /// b" gives indices 0 and 4 and the pieces "K1 a" and "K2 b". Text with no key comes back
    /// whole, and repeated indices leave zero-length gaps that are skipped. Any exception falls
    /// back to one entry holding the full text.
    /// </summary>
    private ArrayList SplitErrors(string sEventsGenerated)
    {
        ArrayList ret = new ArrayList();
        try
        {
            ADErrorStringParser ep = new ADErrorStringParser();
            Array eta = Enum.GetValues(typeof(ErrorTypes));

            ArrayList idx = new ArrayList();
            foreach (ErrorTypes et in eta)
            {
                int start_idx = 0; // start index
                string szKey_et = ep.ErrorTypeToKey(et);
                if (string.IsNullOrEmpty(szKey_et))
                    continue;

                while ((start_idx = sEventsGenerated.IndexOf(szKey_et, start_idx)) != -1)
                {
                    idx.Add(start_idx);
                    // Advancing by one also finds overlapping occurrences.
                    start_idx += 1;
                }
            }

            idx.Sort();
            int iPrev = 0;
            foreach (int i in idx)
            {
                if (i - iPrev > 0) // erasing empty strings
                    ret.Add(sEventsGenerated.Substring(iPrev, i - iPrev));
                iPrev = i;
            }

            ret.Add(sEventsGenerated.Substring(iPrev, sEventsGenerated.Length - iPrev));
        }
        catch (Exception e)
        {
            Trace.WriteLine(StringTable.cl(287029458) + e);
            ret.Clear();
            ret.Add(sEventsGenerated);
        }
        return ret;
    }

    private bool m_bVerbose = false;
    private bool m_bSuppressed;

    private ArrayList m_liErrors = new ArrayList();
    ManualResetEvent m_oEvent = new ManualResetEvent(false);

    private string m_sDC;
    private string m_sDomain;
    private ProgressTracker m_progress;
    private bool m_bISourceDC;
}
