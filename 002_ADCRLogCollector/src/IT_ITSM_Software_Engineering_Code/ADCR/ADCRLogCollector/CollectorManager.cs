/*
 * Collects event snapshots from every domain controller of one domain while holding a named mutex
 * for that domain. Run takes the lock, builds one DomainEntry per controller with its loaded
 * settings and passes them to RunSnapshots. RunSnapshots starts a SnapshotJob for each controller
 * that is not skipped, then waits for every one of them. Only after that does Run save the shared
 * ProgressTracker. Messages from jobs, skipped controllers and the tracker go into the caller's
 * ErrorCollector, filtered by a registry-driven suppression flag, and the mutex is released in a
 * finally block whatever happens.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.Threading;
using System.Diagnostics;
using sessioninterfaces;
using sessioninterfaces.Common;

using ADCRLib.Configurations.DomainConfiguration.MethodsProviders;

public sealed class DomainCollector
{
    public DomainCollector(string domain, string sDomainName, string sRemoteCollectorLocation, string sBackupLocation)
    {
        // Trimmed and lower-cased so the mutex name built from it is the same for any spelling,
        // e.g. " Example.COM " and "example.com" share one lock.
        m_sDomainDNS = domain.Trim().ToLower();
        m_sRemoteCollectorLocation = sRemoteCollectorLocation;
        m_sDomainName = sDomainName;
        m_sBackupLocation = sBackupLocation;
    }

    /// <summary>
    /// Any exception from locking, job creation, snapshots or saving is traced in full and becomes
    /// one user-facing message naming the domain; messages already added by RunSnapshots stay in
    /// errorManager.
    /// </summary>
    public void Run(bool readonlymode, ErrorCollector errorManager)
    {
        Trace.TraceInformation(StringTable.cl(287029696), m_sDomainDNS);
        try
        {
            if (LockDomain())
            {
                ProgressTracker dc = new ProgressTracker(true);
                List<DomainEntry> listJobs = CreateJobs(readonlymode);
                // RunSnapshots returns only after waiting on every job it started, so Save writes
                // a tracker holding all collected timestamps.
                RunSnapshots(listJobs, m_sDomainName, dc, errorManager);
                Trace.TraceInformation(StringTable.cl(287029739));
                Trace.TraceInformation(StringTable.cl(287029649));
                dc.Save(m_sRemoteCollectorLocation);
                Trace.TraceInformation(StringTable.cl(287029674) + dc.GetErrors().Count);
                errorManager.AddMessages(dc.GetErrors());
            }
            else
            {
                Trace.TraceInformation(StringTable.cl(287029599), m_sDomainDNS);
            }
        }
        catch (Exception e)
        {
            Trace.TraceError(Resources2.GetErrorFormat(), e.ToString());
            errorManager.AddMessage(string.Format(Resources2.GetUserErrorFormat(), m_sDomainDNS));
        }
        finally
        {
            UnlockDomain();
        }
        Trace.TraceInformation(StringTable.cl(287029567));
    }

    /// <summary>
    /// Jobs are started inside the first loop so they run concurrently; the second loop then blocks
    /// on each job in start order through GetErrors. A null or empty list starts nothing and
    /// reports nothing.
    /// </summary>
    public void RunSnapshots(List<DomainEntry> listJobs, string sDomainName, ProgressTracker dc, ErrorCollector errorManager)
    {
        Trace.TraceInformation(StringTable.cl(287028951));
        StringBuilder skipped = new StringBuilder();
        List<SnapshotJob> jobs = new List<SnapshotJob>();
        if (listJobs != null)
        {
            foreach (DomainEntry entry in listJobs)
            {
                Trace.TraceInformation(StringTable.cl(287028981) + entry.GetName());
                // asSkip controllers are gathered into one joined list reported in a single
                // message, e.g. skipping B and C gives "B", separator, "C"; asSkipSilent ones are
                // only traced.
                if (entry.GetOptions().GetMode() == CollectionMode.asSkip)
                {
                    Trace.TraceInformation(StringTable.cl(287028877));
                    if (skipped.Length != 0)
                        skipped.Append(StringTable.cl(287028915));
                    skipped.Append(entry.GetName());
                    continue;
                }
                if (entry.GetOptions().GetMode() == CollectionMode.asSkipSilent)
                {
                    Trace.TraceInformation(StringTable.cl(287028923));
                    continue;
                }
                Trace.TraceInformation(StringTable.cl(287028739));
                // Agent mode becomes the job's source-DC flag, verbose tracing is always on, and
                // the entry's suppressed option is kept so this job's errors can be hidden later.
                SnapshotJob job = new SnapshotJob(entry.GetName(), sDomainName, dc, CollectionMode.asAgent == entry.GetOptions().GetMode(), true, entry.GetOptions().IsSuppressed());
                jobs.Add(job);
                job.Start();
            }
        }
        Trace.TraceInformation(StringTable.cl(287028783));
        foreach (SnapshotJob job in jobs)
        {
            ArrayList errors;
            Trace.TraceInformation(StringTable.cl(287029199) + job.GetTarget());
            job.GetErrors(out errors);
            // The wait inside GetErrors happens for every job, but its errors are dropped when the
            // registry flag or the job's own suppressed option is set.
            if ((errors != null) && (errors.Count != 0) && (!m_bSuppressErrors) && (!job.IsSuppressed()))
                foreach (string s in errors)
                    errorManager.AddMessage(string.Format(Resources2.GetErrorFormat(), s));
        }
        if ((skipped.Length != 0) && (!m_bSuppressErrors))
            errorManager.AddMessage(StringTable.cl(287029218) + skipped.ToString() + StringTable.cl(287029123) + Resources2.GetErrorFooter());
    }

    private List<DomainEntry> CreateJobs(bool readonlymode)
    {
        List<DomainEntry> listJobs = new List<DomainEntry>();
        string domainDns = Singleton<ADCRLib.Configurations.DomainConfiguration.DomainConfiguration>.Instance.GetDomainDNS(m_sDomainDNS);
        foreach (string dcName in DCHelper.GetDomainControllersSuperMethod(domainDns))
        {
            DomainEntry entry = new DomainEntry();
            entry.SetName(dcName);
            entry.SetOptions(SettingsLoader.LoadDomainSettings(dcName, readonlymode));
            listJobs.Add(entry);
        }
        return listJobs;
    }

    /// <summary>
    /// WaitOne has no timeout, so a second collector using the same mutex name blocks here until
    /// the first releases it.
    /// </summary>
    private bool LockDomain()
    {
        Trace.TraceInformation(StringTable.cl(287029146));
        m_oMutex = new Mutex(false, StringTable.cl(287029060) + m_sDomainDNS);
        return m_oMutex.WaitOne();
    }

    /// <summary>
    /// ReleaseMutex throws when the current thread does not own the mutex; that is only traced, so
    /// the finally block in Run does not raise.
    /// </summary>
    private void UnlockDomain()
    {
        if (m_oMutex != null)
        {
            try
            {
                Trace.TraceInformation(StringTable.cl(287029097));
                m_oMutex.ReleaseMutex();
                Trace.TraceInformation(StringTable.cl(287029013));
            }
            catch (Exception e)
            {
                Trace.TraceWarning(StringTable.cl(287029043), m_sDomainDNS, e.ToString());
            }
        }
    }

    private Mutex m_oMutex = null;
    private string m_sDomainDNS = string.Empty;
    private string m_sRemoteCollectorLocation = string.Empty;
    private string m_sDomainName = string.Empty;
    private string m_sBackupLocation = string.Empty;
    /// <summary>
    /// Read once, when the instance is created: errors are suppressed only when the provider
    /// registry value equals one specific string.
    /// </summary>
    private bool m_bSuppressErrors = Shared_Methods.GetProviderRegistryValue(
        Shared_Methods.GetProviderProductCode(eSessionProvider.ActiveDirectory),
        StringTable.cl(287029258), StringTable.cl(287029300)) == StringTable.cl(287029304);
}
