/*
 * Exports events that carry a user name from the virtual infrastructure server into text files,
 * and keeps its progress in the file names themselves. ExportEvents asks GetMaxFileEvent for the
 * highest key and creation ticks found in marker file names in the parent folder of the given path
 * prefix. On a first run it only writes an empty marker for the newest server event. Otherwise it
 * pages through an event collector from the recorded time, serializes each new event with a user
 * name through GetEventSerializeInfo and the recursive GetOneObject, and renames the temporary
 * file so its name carries the new maximum ticks and key. ParseFileTime reads the ticks back out
 * of such a name.
 */
using System;
using System.Text;
using System.Reflection;
using System.IO;
using EllaVanLib;
using EllaVanLib.DataBase.CRVM;
using System.Diagnostics;

internal sealed class VimEventExporter
{
    /// <summary>
    /// Callers pass a path prefix, not a folder: file names are built by appending to sVMEventDir,
    /// while GetMaxFileEvent scans its parent folder. tsEvents is assigned only when the last
    /// tracked event is newer than the start time; on every other path it keeps the caller's value.
    /// </summary>
    public static void ExportEvents(string sVMEventDir, VimApi.VimService serviceVim, VimApi.ServiceContent service, PermissionExporter serverInfo, ref string tsEvents)
    {
        int nEventKey = 0;
        DateTime dtUTCCreatedTime = DateTime.MinValue;

        //Find time of last event
        GetMaxFileEvent(sVMEventDir, ref nEventKey, ref dtUTCCreatedTime);

        VimApi.Event latestEvent;

        // MinValue means no marker file gave a usable time, so this is a first run: the newest
        // server event becomes the starting point and nothing is exported. If the server returns
        // no event at all, control falls through and export starts from MinValue.
        if (dtUTCCreatedTime == DateTime.MinValue)
        {
            //Get the latest event in the system.
            latestEvent = GetLatestEvent(serviceVim, service, serverInfo);
            if (latestEvent != null)
            {
                dtUTCCreatedTime = latestEvent.createdTime;
                nEventKey = latestEvent.key;

                //Create a file marking the latest event so that next time only newer events are processed.
                string sCompleteFilename1 = string.Concat(sVMEventDir, ResourceStrings.GetString(-1044464908), dtUTCCreatedTime.Ticks, ResourceStrings.GetString(-1044464908), nEventKey.ToString(), ResourceStrings.GetString(-1044464900));
                // The empty marker's name alone carries the state: with key 500 and ticks T it
                // reads sVMEventDir, separator, T, separator, 500, suffix, the shape
                // GetMaxFileEvent later splits. Close releases the handle that File.Create
                // returns.
                File.Create(sCompleteFilename1).Close();
                return;
            }
        }

        string sTempAuditFile = sVMEventDir + ResourceStrings.GetString(-1044464900);

        //Add empty file. The "real" file will be created when we have all events.
        StreamWriter auditFile = new StreamWriter(sTempAuditFile, false, Encoding.UTF8);

        const int MAXREADEVENTS = 1000;

        VimApi.EventFilterSpec filter = new VimApi.EventFilterSpec();

        // The time filter starts at the last recorded creation time; whatever it returns at that
        // boundary, the key check in the loop drops events already exported.
        filter.time = new VimApi.EventFilterSpecByTime();
        filter.time.beginTimeSpecified = true;
        filter.time.beginTime = dtUTCCreatedTime;

        //Get event manager.
        VimApi.ManagedObjectReference vmObjMgr = service.eventManager;

        VimApi.ManagedObjectReference collctrRef = serviceVim.CreateCollectorForEvents(vmObjMgr, filter);
        serviceVim.RewindCollector(collctrRef);

        VimApi.Event[] events = serviceVim.ReadNextEvents(collctrRef, MAXREADEVENTS);

        DateTime maxCreatedTime;
        // maxEvent starts as a blank event carrying the start time, so if nothing is read
        // IsEmptyEvent compares equal times and returns false.
        VimApi.Event maxEvent = new VimApi.Event();
        maxEvent.createdTime = dtUTCCreatedTime;

        if (events.Length > 0)
            maxEvent = events[0];

        int maxKey = nEventKey;
        maxCreatedTime = dtUTCCreatedTime;

        while (events.Length > 0)
        {
            // Per page, maxEvent becomes the page's last event when that event's ticks are not
            // above maxEvent's, and stays otherwise: with maxEvent at 100 ticks, a last event at
            // 90 replaces it and one at 120 does not.
            maxEvent = maxEvent.createdTime.Ticks >= events[events.Length - 1].createdTime.Ticks ? events[events.Length - 1] : maxEvent;

            foreach (VimApi.Event ev in events)
            {
                // Keys act as a high-water mark: with maxKey 500 and a page holding keys 499, 500
                // and 501, only 501 is processed and maxKey becomes 501.
                if (ev.key <= maxKey) continue;

                if (ev.key > maxKey)
                    maxKey = ev.key;

                // Key and time advance for every new event, reportable or not, so the next run
                // resumes past events that were filtered out.
                if (ev.createdTime > maxCreatedTime)
                    maxCreatedTime = ev.createdTime;

                if (isEventReportable(ev))
                {
                    string sEventInfo = GetEventSerializeInfo(ev);
                    auditFile.WriteLine(sEventInfo); //Write events to temporary file.
                }
            }

            events = serviceVim.ReadNextEvents(collctrRef, MAXREADEVENTS);
        }//while(events.Length > 0)

        if (IsEmptyEvent(maxEvent, dtUTCCreatedTime))
            tsEvents = Resources2.GetResourceText62();
        serviceVim.DestroyCollector(collctrRef);
        auditFile.Close();

        string sCompleteFilename = string.Concat(sVMEventDir, ResourceStrings.GetString(-1044464908), maxCreatedTime.Ticks, ResourceStrings.GetString(-1044464908), maxKey.ToString(), ResourceStrings.GetString(-1044464900));
        // The rename publishes the batch under the new maximum ticks and key; with no new events
        // both equal the values read at the start, so the name matches the previous marker.
        File.Move(sTempAuditFile, sCompleteFilename);
    }

    /// <summary>
    /// Opens an unfiltered collector, reads 1000-event pages until one comes back empty or null,
    /// and returns the first event of the last non-empty page, or null when the first read yields
    /// nothing. The collector is destroyed before returning.
    /// </summary>
    private static VimApi.Event GetLatestEvent(VimApi.VimService serviceVim, VimApi.ServiceContent service, PermissionExporter serverInfo)
    {
        //Get event manager.
        VimApi.ManagedObjectReference vmObjMgr = service.eventManager;
        VimApi.ManagedObjectReference collctrRef = serviceVim.CreateCollectorForEvents(vmObjMgr, new VimApi.EventFilterSpec());
        int nTimeout = serviceVim.Timeout;

        VimApi.Event[] events = null;
        VimApi.Event latestEvent = null;
        do
        {
            events = serviceVim.ReadNextEvents(collctrRef, 1000);
            if (events != null && events.Length > 0)
            {
                latestEvent = events[0];
            }
        } while (events != null && events.Length > 0);

        serviceVim.DestroyCollector(collctrRef);

        return latestEvent;
    }//private static VimApi.Event GetLatestEvent

    private static bool IsEmptyEvent(VimApi.Event ev, DateTime dtMinDate)
    {
        bool ret = ev.createdTime.Ticks > dtMinDate.Ticks;
        return ret;
    }

    private static string GetEventSerializeInfo(VimApi.Event ev)
    {
        StringBuilder sb = new StringBuilder();
        sb.Append(ResourceStrings.GetString(-1044464918) + ev.GetType().Name + ResourceStrings.GetString(-1044464938));
        sb.Append(GetOneObject(ev, string.Empty));

        string ret = sb.ToString();
        return ret;
    }

    /// <summary>
    /// Flattens an object's public properties into one line. A nested name is the parent name, a
    /// separator and the property name, so property name of a nested object vm becomes vm,
    /// separator, name. DateTime values go through SnapshotRepository.GetString, class values other
    /// than string recurse, and the rest are escaped by AD_Utils.EscapeString.
    /// </summary>
    private static string GetOneObject(object ev, string tab)
    {
        StringBuilder sb = new StringBuilder();

        PropertyInfo[] properties = ev.GetType().GetProperties();
        foreach (PropertyInfo property in properties)
        {
            string name;
            name = property.Name;
            if (!string.IsNullOrEmpty(tab))
            {
                name = tab + ResourceStrings.GetString(-1044464908) + name;
            }

            object value = null;

            try
            {
                // A getter that throws is traced and treated as null, so the property still
                // appears with an empty value.
                value = ev.GetType().InvokeMember(property.Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetProperty, null, ev, null);
            }
            catch (Exception ex)
            {
                string sMsg = string.Format(ResourceStrings.GetString(-1044464930), name, ev.GetType().Name);
                Trace.TraceInformation(sMsg);
            }

            string str = string.Empty;
            // The reference check keeps a property that returns its own owner from recursing into
            // the same object.
            if ((value != null) && (value != ev))
            {
                if (value.GetType() == typeof(DateTime))
                {
                    str = name + ResourceStrings.GetString(-1044465002) + SnapshotRepository.GetString((DateTime)value);
                }
                else if (value.GetType().IsClass && value.GetType() != typeof(string))
                {
                    // Arrays are classes too, so an array property writes the array's own public
                    // properties, such as Length, rather than its elements.
                    str = GetOneObject(value, name);
                }
                else
                {
                    str = name + ResourceStrings.GetString(-1044465002) + AD_Utils.EscapeString(value.ToString());
                }
            }
            else
            {
                str = name + ResourceStrings.GetString(-1044465002);
            }

            if (sb.Length != 0)
                sb.Append(ResourceStrings.GetString(-1044464938));

            sb.Append(str);
        }


        string ret = sb.ToString();
        return ret;
    }

    private static bool isEventReportable(VimApi.Event ev)
    {
        // Events without a user name are still counted by the caller but never written.
        bool bRet = !string.IsNullOrEmpty(ev.userName);
        return bRet;
    }

    /// <summary>
    /// Gets the max event key and the max creation time of event files from the parent directory.
    /// </summary>
    /// <param name="nEventKey"> Contain max event key.</param>
    /// <param name="dtUTCCreatedTime"> Contain max creation time.</param>
    private static void GetMaxFileEvent(string sDirectory, ref int nEventKey, ref DateTime dtUTCCreatedTime)
    {
        nEventKey = 0;
        dtUTCCreatedTime = DateTime.MinValue;

        string sVMEventsParentDir = Directory.GetParent(sDirectory).FullName;
        string[] sPaths = Directory.GetFiles(sVMEventsParentDir, ResourceStrings.GetString(-1044464994), SearchOption.TopDirectoryOnly);
        foreach (string sPath in sPaths)
        {
            // The name is parsed from the right: once the suffix is removed, the text after the
            // last separator is the key and the segment before it is the tick count.
            string sValidPath = sPath.Replace(ResourceStrings.GetString(-1044464900), string.Empty);
            int nDigitsPos = sValidPath.LastIndexOf(ResourceStrings.GetString(-1044464908)) + 1;
            if (nDigitsPos >= sValidPath.Length) continue;

            
            string sLeftPath = sValidPath.Substring(0, nDigitsPos - 1);
            int nDigitsPos1 = sLeftPath.LastIndexOf(ResourceStrings.GetString(-1044464908)) + 1;
            if (nDigitsPos1 >= sLeftPath.Length) continue;

            int nKey = 0;
            DateTime dtCreatedTime = DateTime.MinValue;
            // A name that fails to parse is traced; a value parsed before the failure still
            // counts, and the other stays at 0 or MinValue, which cannot raise the maxima.
            try
            {
                nKey =
                    Convert.ToInt32(sValidPath.Substring(nDigitsPos));
                dtCreatedTime = new DateTime(Convert.ToInt64(sLeftPath.Substring(nDigitsPos1)));
            }
            catch
            {
                Trace.TraceWarning(ResourceStrings.GetString(-1044465011) + sValidPath);
            }

            // Key and time maxima are kept independently, so they may come from different files.
            if (nEventKey < nKey)
            {
                nEventKey = nKey;
            }

            if (dtUTCCreatedTime < dtCreatedTime)
            {
                dtUTCCreatedTime = dtCreatedTime;
            }
        }
    }//private static void GetMaxFileEvent(string sDirectory, ref int nEventKey, ref DateTime dtUTCCreatedTime)

    /// <summary>
    /// Reads only the tick segment, with the same right-to-left split as GetMaxFileEvent. Returns
    /// MinValue when the name has no key or tick segment, when the ticks do not parse, or when they
    /// parse as 0.
    /// </summary>
    public static DateTime ParseFileTime(string sFileName)
    {
        string sShortFilename = sFileName.Replace(ResourceStrings.GetString(-1044464900), string.Empty);
        int nDigitsPos = sShortFilename.LastIndexOf(ResourceStrings.GetString(-1044464908)) + 1;
        if (nDigitsPos >= sShortFilename.Length) return DateTime.MinValue;

        string sLeftPath = sShortFilename.Substring(0, nDigitsPos - 1);
        int nDigitsPos1 = sLeftPath.LastIndexOf(ResourceStrings.GetString(-1044464908)) + 1;
        if (nDigitsPos1 >= sLeftPath.Length) return DateTime.MinValue;

        long createdTicket = 0;
        try
        {
            createdTicket = Convert.ToInt64(sLeftPath.Substring(nDigitsPos1));
        }
        catch
        {
            createdTicket = 0;
        }

        if (createdTicket == 0) return DateTime.MinValue;

        return new DateTime(createdTicket);
    }//public static DateTime ParseFileTime(string sFileName)
}//VimEventExporter class
