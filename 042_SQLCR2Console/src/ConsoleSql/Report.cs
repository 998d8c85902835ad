/*
 * Builds one change report for a monitored object by comparing snapshot files from consecutive
 * server sessions and rendering the changes as HTML fragments or as rows in a shared CSV builder.
 * BuildReport runs the whole flow: header and footer text, then either snapshot comparison
 * (ShowChanges per pair, IncrementalReport from trace files, date filtering and sorting) or
 * loading of collected DML audit data, then counting and FormatReportOutput. Callers read the
 * result through the Get accessors or BuildReportText after BuildReport returns. The static totals
 * are shared by all instances, and cancellation is an ApplicationException carrying AbortMessage
 * that BuildReport catches. Defining TRACE keeps the System.Diagnostics.Trace calls in this file
 * compiled in.
 */
#define TRACE

using EllaVanLib;
using EllaVanLib.DataBase;
using EllaVanLib.DataBase.SQLCR;
using SQLCRLib;
using SQLCRLib.SQLSnapshot;
using SQLCRLib.SQLTrace;
using SQLCRLib.ServerSessions;
using SQLCRLib.ServerSessions.Version1;
using SQLCRLib.ReportBuilding;
using SQLCRLib.SQLHistory;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Net;
using System.Diagnostics;
using SQLCRLib.DMLAudit;

/// <summary>
/// Use a new instance for each report: BuildReport appends to the text builders and lists without
/// clearing them, so calling it twice on one instance would repeat header, filter and rows.
/// </summary>
internal sealed class ChangeReportBuilder {
  /// <summary>
  /// Replaced by each ShowChanges call with the comparer's result, so after the session loop it
  /// holds the last pair's SQLChanges, with its changes refilled from list_with_first_OI_object;
  /// CountObjectsMetaInfo adds to its counters.
  /// </summary>
  private SQLChanges report;
  /// <summary>
  /// Chooses how IncrementalReport locates trace files: one per updated dump when true, a single
  /// file beside lastSnapshot when false; when true it also keeps FillEvalInfo from writing to
  /// evalInfo.
  /// </summary>
  private bool usesTraceFiles;
  /// <summary>
  /// Derived from the lastSnapshot path in the constructor; appears in the header's report info
  /// line.
  /// </summary>
  private string monitorObjectName;
  public ProgressBarF ProgressBar;
  /// <summary>
  /// The final change list: filled per snapshot pair, extended with trace events, filtered by date,
  /// sorted, counted and rendered row by row.
  /// </summary>
  private List<SQLChangeElem> list = new List<SQLChangeElem>();
  /// <summary>
  /// Collects HandleList output of every pair before comparer.FilterChanges runs on it;
  /// report.changes is refilled from this list after each pair, so it can differ from list.
  /// </summary>
  private List<SQLChangeElem> list_with_first_OI_object = new List<SQLChangeElem>();

  /// <summary>
  /// Each builder holds one section of the output; BuildReportText joins them in a fixed order, and
  /// the catch in BuildReport empties rows, notice and columns on failure.
  /// </summary>
  private StringBuilder header = new StringBuilder();
  private StringBuilder filter = new StringBuilder();
  private StringBuilder summary = new StringBuilder();
  private StringBuilder status = new StringBuilder();
  private StringBuilder notice = new StringBuilder();
  private StringBuilder columns = new StringBuilder();
  private StringBuilder rows = new StringBuilder();
  private StringBuilder warning = new StringBuilder();
  private StringBuilder totals = new StringBuilder();
  private StringBuilder evalInfo = new StringBuilder();

  /// <summary>
  /// Error messages for the caller; BuildReport adds its generic message only when this is still
  /// empty, so messages added earlier by ShowChanges or FormatReportOutput take precedence.
  /// </summary>
  private List<string> errors = new List<string>();
  /// <summary>
  /// Set true at the start of BuildReport and cleared only when FormatReportOutput finds a
  /// non-empty list; BuildReportText then shows the warning text instead of totals.
  /// </summary>
  private bool nochanges = false;
  private ReportResultState resultState = ReportResultState.None;
  /// <summary>
  /// When true, CountTotals adds to the static totals instead of writing this report's totals line.
  /// </summary>
  private bool accumulateTotals = false;
  private string prevSnapshot = string.Empty;
  private string lastSnapshot = string.Empty;
  /// <summary>
  /// When lastSnapshot does not exist, a single session produces a no-changes report instead of an
  /// exception.
  /// </summary>
  private bool singleSession = false;
  /// <summary>
  /// Also overwritten while rendering rows with the part of an object path before its first ':', so
  /// later rows and error messages use the last server name seen.
  /// </summary>
  private string serverName = string.Empty;
  /// <summary>
  /// Read only by CheckCancel, which checks it only when ProgressBar is set.
  /// </summary>
  private bool stopped = false;

  /// <summary>
  /// Message of the exception CheckCancel throws; BuildReport compares ex.Message to it to log a
  /// cancel as information instead of as an error.
  /// </summary>
  public string AbortMessage = LocalizedStrings.LocalizedText26();
  /// <summary>
  /// the number of currently processed monitor object
  /// </summary>
  public int CurrentStep = 1;
  /// <summary>
  /// the number of all monitor objects
  /// </summary>
  public int TotalSteps = 1;
  /// <summary>
  /// the datetime of the earliest change to include to the report
  /// </summary>
  public DateTime FromDate = DateTime.MinValue;
  /// <summary>
  /// the datetime of the lately change to include to report
  /// </summary>
  public DateTime ToDate = DateTime.MaxValue;
  /// <summary>
  /// The default value selects the schema comparison report; any other value makes BuildReport load
  /// DML audit data and drops the object type column in both HTML and CSV rows.
  /// </summary>
  public ReportContentType ContentType = default(ReportContentType);
  /// <summary>
  /// the common instance of csv builder, that is created for csv report
  /// </summary>
  public CsvBuilder CsvWriter = null;

  /// <summary>
  /// Both arguments are snapshot file paths; the baseline may be empty, which FormatReportOutput
  /// treats as "no baseline" and which skips the totals.
  /// </summary>
  public ChangeReportBuilder(string prevSnapshot, string lastSnapshot) {
    this.prevSnapshot = prevSnapshot;
    this.lastSnapshot = lastSnapshot;

    this.monitorObjectName = Funcs.GetMONameByDump(lastSnapshot);
  }

  /// <summary>
  /// The common count of added objects, shared by every instance like TotalRemoved and
  /// TotalModified; only CountTotals (while accumulating) and ResetTotals change these values.
  /// </summary>
  public static long TotalAdded = 0;
  /// <summary>
  /// the common count of removed objects. 
  /// This value is used to provide total report values when viewed whole new snapshot
  /// </summary>
  public static long TotalRemoved = 0;
  /// <summary>
  /// the common count of modified objects. 
  /// This value is used to provide total report values when viewed whole new snapshot
  /// </summary>
  public static long TotalModified = 0;

  public string GetHeaderText() {
    return this.header.ToString();
  }

  public string GetFilterText() {
    return this.filter.ToString();
  }

  public string GetSummaryText() {
    return this.summary.ToString();
  }

  public string GetStatusText() {
    return this.status.ToString();
  }

  public string GetNoticeText() {
    return this.notice.ToString();
  }

  public string GetColumnText() {
    return this.columns.ToString();
  }

  public string GetRowsText() {
    return this.rows.ToString();
  }

  public string GetWarningText() {
    return this.warning.ToString();
  }

  public string GetTotalsText() {
    return this.totals.ToString();
  }

  public string GetEvalText() {
    return this.evalInfo.ToString();
  }

  public List<string> GetErrors() {
    return this.errors;
  }

  /// <summary>
  /// Returns true unless FormatReportOutput found a non-empty change list, so a failed build also
  /// reads as incomplete.
  /// </summary>
  public bool IsIncomplete() {
    return this.nochanges;
  }

  public ReportResultState GetResultState() {
    return this.resultState;
  }

  public bool IsAccumulatingTotals() {
    return this.accumulateTotals;
  }

  public void SetAccumulateTotals(bool value) {
    this.accumulateTotals = value;
  }

  public string GetBaselineFile() {
    return this.prevSnapshot;
  }

  public string GetReportFile() {
    return this.lastSnapshot;
  }

  /// <summary>
  /// Null before BuildReport, and stays null if the build throws before a comparison or audit load
  /// assigns it.
  /// </summary>
  public SQLChanges GetCurrentChanges() {
    return this.report;
  }

  public bool UsesTraceFiles() {
    return this.usesTraceFiles;
  }

  public void SetUsesTraceFiles(bool value) {
    this.usesTraceFiles = value;
  }

  public bool IsSingleSession() {
    return this.singleSession;
  }

  public void SetSingleSession(bool value) {
    this.singleSession = value;
  }

  public string GetServerName() {
    return this.serverName;
  }

  public void SetServerName(string value) {
    this.serverName = value;
  }

  public bool IsStopped() {
    return this.stopped;
  }

  public void SetStopped(bool value) {
    this.stopped = value;
  }

  /// <summary>
  /// Order matters: ReportHeader runs before resultState and errors are reset, so its result line
  /// reflects the state at entry. Every failure after the header is caught here and turned into an
  /// entry in errors, so the method itself does not throw.
  /// </summary>
  public void BuildReport(List<ServerSession> sessions) {
    try {
      ReportHeader();
    } catch (Exception ex) {
      GetErrors().Add(StringTable.LookupString(484530867) + GetServerName() + StringTable.LookupString(484530927) + ex.Message);
    }
    try {
      this.resultState = ReportResultState.None;
      // Starts as "no changes" so every early return and failure path reports the result as
      // incomplete.
      this.nochanges = true;
      FillNotice();
      ReportFullHeader();

      // With no last snapshot there is nothing to compare; only the single-session case gets a
      // no-changes report instead of an exception.
      if (!File.Exists(lastSnapshot)) {
        // The exception is caught below, which records it in errors and clears rows, notice and
        // columns.
        if (!IsSingleSession())
          throw new Exception(StringTable.LookupString(484530917) + lastSnapshot + StringTable.LookupString(484530945));
        // Adds the first-snapshot summary and status only when the directory holds fewer than two
        // dump files.
        if (CheckIsOneSnapshotOnlyExists(lastSnapshot)) {
          ReportFirstSnapshotSummary();
          ReportFirstSnapshotStatus();
        }
        ReportNoChanges();
        return;
      }

      ShowProgressBarTitle();
      if (ContentType == default(ReportContentType)) {
        // Compares each pair of adjacent sessions, earlier one passed first; for sessions s0, s1,
        // s2 the pairs are (s0, s1) and (s1, s2). With fewer than two sessions nothing is
        // compared.
        for (int i = 1; i < sessions.Count; i++) {
          List<string> snapshots = GetListOfPrevSnapshotsByCurrentLabel(sessions[i - 1], sessions[i]);
          // Adjacent snapshots are compared in order: for snapshots a, b, c the calls are (a, b)
          // then (b, c); a single snapshot gives no comparison. The omit rules come from the later
          // session.
          if (snapshots.Count >= 2) {
            for (int k = 0; k < snapshots.Count - 1; k++) {
              ShowChanges(snapshots[k], snapshots[k + 1], sessions[i].NewTypesToFirstOmit);
            }
          }
        }
        // Trace events are merged into list before date filtering, so they are filtered too.
        IncrementalReport();
        OmitCollectedBetweenDatesChanges();
        // Sorting happens after all pairs and trace events are merged, giving the row order of the
        // rendered report.
        list.Sort(new SQLChangeCompareToReport());
        // No pair was compared, so an empty SQLChanges is created for CountObjectsMetaInfo to
        // count into.
        if (this.report == null)
          this.report = new SQLChanges();
      } else {
        this.report = new SQLChanges();
        for (int i = 1; i < sessions.Count; i++) {
          // Audit data is read for every session after the first, from the directory holding
          // lastSnapshot.
          list.AddRange(DMLAuditManager.LoadCollectedInfo(sessions[i], Path.GetDirectoryName(lastSnapshot)));
          this.report.changes.AddRange(list);
        }
      }
      // Counts the filtered and rendered list, not report.changes.
      CountObjectsMetaInfo(list);
      FormatReportOutput();
    } catch (Exception ex) {
      // Drops partly built rows, notice and columns so a failed report shows no half-finished
      // table; header, summary and filter stay.
      this.rows = new StringBuilder();
      this.notice = new StringBuilder();
      this.columns = new StringBuilder();
      // Adds the generic message only when no earlier step recorded a more specific one.
      if (GetErrors().Count == 0) {
        string strMsg = string.Format(Messages.ReportErrorFormat(), GetServerName(), ex.Message);
        GetErrors().Add(strMsg);
        Trace.TraceError(strMsg);
      }
      // A user cancel is logged as information; any other failure is logged as an error with its
      // stack trace.
      if (ex.Message == AbortMessage)
        Trace.TraceInformation(StringTable.LookupString(484530980) + ex.Message);
      else
        Trace.TraceError(StringTable.LookupString(484531017) + ex.Message + StringTable.LookupString(484531029) + ex.StackTrace);
    }
  }

  /// <summary>
  /// Resolves the snapshot file names between two sessions into full paths in the directory of
  /// lastSnapshot; the list returned by ServerSessionFunctions is rewritten in place and returned.
  /// </summary>
  private List<string> GetListOfPrevSnapshotsByCurrentLabel(ServerSession cur, ServerSession prev) {
    List<string> snapshots = ServerSessionFunctions.GetSnapshotsBySessions(cur, prev);

    string dir = Path.GetDirectoryName(lastSnapshot);
    for (int i = 0; i < snapshots.Count; i++) {
      snapshots[i] = Path.Combine(dir, snapshots[i]);
    }

    return snapshots;
  }

  /// <summary>
  /// Fills each element's when from its WhenChanged text; elements with empty text or text that
  /// fails to parse keep their current when. A non-SQLChangeElem entry throws an
  /// InvalidCastException.
  /// </summary>
  private void FixStr2WhenByArr(ArrayList arrObjects) {
    foreach (var change in arrObjects) {
      var elem = (SQLChangeElem)change;
      if (!(string.IsNullOrEmpty(elem.WhenChanged))) {
        try {
          elem.when = Repository_Utils.ParseDateTime(elem.WhenChanged);
        } catch (Exception) {}
      }
    }
  }

  /// <summary>
  /// Removes changes whose time falls outside FromDate to ToDate, comparing in local time; does
  /// nothing while both bounds keep their defaults.
  /// </summary>
  private void OmitCollectedBetweenDatesChanges() {
    if (FromDate == DateTime.MinValue && ToDate == DateTime.MaxValue)
      return;

    for (int i = 0; i < list.Count; i++) {
      SQLChangeElem elem = list[i];
      DateTime elem_datetime = DateTime.MinValue;
      // The parsed when value takes precedence over the WhenChanged text.
      if (elem.when != DateTime.MinValue) {
        elem_datetime = elem.when.ToLocalTime();
      } else if (!string.IsNullOrEmpty(elem.WhenChanged)) {
        try {
          elem_datetime = Repository_Utils.ParseDateTime(elem.WhenChanged).ToLocalTime();
        } catch (Exception) {}
      }

      // Changes with no known time are kept, not filtered out.
      if (elem_datetime == DateTime.MinValue) {
        continue;
      }

      // Both bounds are inclusive. After RemoveAt the index steps back, so with [a, b, c] and b
      // removed at i = 1, the loop next examines c at index 1.
      if (elem_datetime < FromDate.ToLocalTime() || elem_datetime > ToDate.ToLocalTime()) {
        list.RemoveAt(i);
        i--;
      }
    }
  }

  /// <summary>
  /// Adds trace-file events to list through TraceCollector.CompareEvent. Each trace file name is
  /// built by cutting a dump path at the last occurrence of a marker and appending a suffix; if the
  /// marker is absent, LastIndexOf returns -1 and String.Remove throws an
  /// ArgumentOutOfRangeException, which reaches BuildReport's catch.
  /// </summary>
  private void IncrementalReport() {
    if (UsesTraceFiles()) {
      TraceCollector tc = new TraceCollector();
      List<string> updatedSnaphots = SqlSnapshotFunction.GetDumpsList(lastSnapshot, prevSnapshot, GetServerName());

      for (int i = 0; i < updatedSnaphots.Count; i++) {
        string snap = updatedSnaphots[i];
        tc.TraceListFile.Add(snap.Remove(snap.LastIndexOf(StringTable.LookupString(484539374))) + StringTable.LookupString(484531070));
      }

      tc.CompareEvent(ref list);
    } else {
      TraceCollector tc = new TraceCollector();
      tc.TraceFileName = lastSnapshot.Remove(lastSnapshot.LastIndexOf(StringTable.LookupString(484539374))) + StringTable.LookupString(484531070);
      tc.CompareEvent(ref list);
    }
  }

  /// <summary>
  /// Returns true when the snapshot's directory holds fewer than two files matching the dump file
  /// pattern, meaning there is no baseline to compare against. Directory.GetFiles throws when that
  /// directory does not exist.
  /// </summary>
  private bool CheckIsOneSnapshotOnlyExists(string lastSnapshot) {
    string strLastSnapshotDir = Path.GetDirectoryName(lastSnapshot);
    string[] files = Directory.GetFiles(strLastSnapshotDir, StringTable.LookupString(484531086) + Globals.DumpFileExt() + StringTable.LookupString(484531078));
    return (files.Length < 2);
  }

  /// <summary>
  /// Sets the title, adding a step counter from CurrentStep and TotalSteps only when TotalSteps
  /// exceeds 1, and resets the bar to 0.
  /// </summary>
  private void ShowProgressBarTitle() {
    if (this.ProgressBar != null) {
      string sub_title = string.Empty;
      if (TotalSteps > 1) {
        sub_title = StringTable.LookupString(484537942) + string.Format(Messages.StepCountFormat(), this.CurrentStep.ToString(), this.TotalSteps.ToString());
      }
      if (string.IsNullOrEmpty(ProgressBar.title)) {
        ProgressBar.title = Messages.ProgressTitle();
      }
      ProgressBar.ShowTitle(ProgressBar.title + sub_title);
      ProgressBar.ShowProgress(0, string.Empty);
    }
  }

  /// <summary>
  /// Compares one snapshot pair: the comparer result becomes report, history changes are appended,
  /// omit rules drop objects, HandleList removes child entries, and the pair's changes are added to
  /// both accumulating lists. Any failure adds a compare error and is rethrown, so BuildReport does
  /// not add its generic message.
  /// </summary>
  private void ShowChanges(string prevSnapshot, string lastSnapshot, List<NewTypesToFirstOmit> omitTypeArr) {
    List<SQLChangeElem> changes = new List<SQLChangeElem>();
    DirectoryChangeComparer comparer = new DirectoryChangeComparer();
    try {
      // An empty last snapshot adds nothing and leaves report unchanged.
      if (string.IsNullOrEmpty(lastSnapshot)) {
        return;
      }

      if (ProgressBar != null) {
        comparer.ProgressBar = ProgressBar;
      }

      // The comparer takes the last snapshot first and the baseline second.
      this.report = comparer.CompareFiles(lastSnapshot, prevSnapshot);
      // Cancellation is checked between stages, so a cancel stops before the next stage starts.
      CheckCancel();
      report.changes.AddRange(ShowChange(prevSnapshot, lastSnapshot));
      CheckCancel();
      // OmitFirstOIObjects returns a new list, or the unfiltered one if filtering failed.
      report.changes = OmitFirstOIObjects(report.changes, omitTypeArr);
      CheckCancel();

      foreach (SQLChangeElem elem in report.changes) {
        changes.Add(elem);
      }

      // Step is a third of the bar's remaining range, so the three advances below fill it: max 100
      // and current 40 give step 20 and positions 60, 80, 100. A full bar is reset first (max 100
      // gives step 33, ending at 99); the step is never below 1.
      int step = 1;
      if (ProgressBar != null) {
        if (ProgressBar.current >= ProgressBar.max) {
          ProgressBar.current = 0;
        }
        step = (ProgressBar.max - ProgressBar.current) / 3;
        if (step < 1) {
          step = 1;
        }
        Trace.TraceInformation(StringTable.LookupString(484531092) + ProgressBar.max + StringTable.LookupString(484531109) + ProgressBar.current + StringTable.LookupString(484531145) + step);
        ProgressBar.ShowProgress(ProgressBar.current, string.Format(Messages.CompareProgressFormat(), string.Empty));
      }

      changes = HandleList(changes);
      list_with_first_OI_object.AddRange(changes);
      // report.changes ends up holding every pair processed so far, taken before FilterChanges
      // runs on this pair's list.
      report.changes.Clear();
      report.changes.AddRange(list_with_first_OI_object);
      comparer.FilterChanges(changes);
      list.AddRange(changes);

      if (ProgressBar != null) {
        CheckCancel();
        ProgressBar.ShowProgress(ProgressBar.current + step);
      }
      if (ProgressBar != null) {
        CheckCancel();
        ProgressBar.ShowProgress(ProgressBar.current + step);
      }
      if (ProgressBar != null) {
        CheckCancel();
        ProgressBar.ShowProgress(ProgressBar.current + step);
      }
    } catch (Exception ex) {
      // Added before rethrowing so the specific message takes the place of BuildReport's generic
      // one.
      this.errors.Add(string.Format(Messages.CompareErrorFormat(), GetServerName(), ex.Message));

      throw;
    }
  }

  /// <summary>
  /// Keeps the changes that match no omit rule. On any exception, such as a null rule list or an
  /// entry that is not a SQLChangeElem, it logs and returns the original unfiltered list.
  /// </summary>
  private ArrayList OmitFirstOIObjects(ArrayList changes, List<NewTypesToFirstOmit> omitTypeArr) {
    try {
      ArrayList result = new ArrayList();
      for (int i = 0; i < changes.Count; i++) {
        if (!IsFirstOmitObject((SQLChangeElem)changes[i], omitTypeArr)) {
          result.Add(changes[i]);
        }
      }
      return result;
    } catch (Exception ex) {
      Trace.TraceInformation(StringTable.LookupString(484531165) + GetServerName() + StringTable.LookupString(484531174) + ex.ToString());
    }
    return changes;
  }

  /// <summary>
  /// A rule matches an element whose object type equals the rule's type, ignoring case. A rule
  /// whose property equals a fixed lookup string (compared case-sensitively) omits the whole type;
  /// otherwise the element is omitted only when some detail has that property name. An element with
  /// no details is never omitted by a property rule.
  /// </summary>
  private bool IsFirstOmitObject(SQLChangeElem elem, List<NewTypesToFirstOmit> omitTypeArr) {
    foreach (NewTypesToFirstOmit omitType in omitTypeArr) {
      if (elem.strObjectType.Equals(omitType.Type, StringComparison.OrdinalIgnoreCase)) {
        if (omitType.Property.Equals(StringTable.LookupString(484531086))) {
          return true;
        }
        foreach (SQLChangeDetails details in elem.arrDetails) {
          if (details.strPropName.Equals(omitType.Property, StringComparison.OrdinalIgnoreCase)) {
            return true;
          }
        }
      }
    }
    return false;
  }

  /// <summary>
  /// After sorting, walks runs of equal change type and removes Added or Deleted elements whose
  /// GUID starts with the GUID of the run's current prefix element. Example, a run of Added GUIDs
  /// A, A1, B: A becomes the prefix, A1 starts with A and is removed, B does not and becomes the
  /// new prefix. Modified elements under a prefix are kept.
  /// </summary>
  private List<SQLChangeElem> HandleList(List<SQLChangeElem> changes) {
    changes.Sort(new SQLChangeCompare());
    string strPreviousGuid = StringTable.LookupString(484531198);
    ChangeType lastType = default(ChangeType);
    bool skip = false;
    int len = changes.Count;
    for (int i = 0; i < len; i++) {
      SQLChangeElem elem = changes[i];
      string tmpGuid = string.Empty;

      var changeType = elem.ctChangeType;
      // A change of type starts a new run; its first element is kept and becomes the prefix.
      if (lastType != changeType) {
        strPreviousGuid = elem.strObjectGuid;
        lastType = changeType;
        continue;
      }

      try {
        bool isTracked = elem.ctChangeType == ChangeType.Added || elem.ctChangeType == ChangeType.Deleted || elem.ctChangeType == ChangeType.Modified;
        // A GUID that contains the prefix without starting with it is kept but does not become the
        // new prefix.
        if (isTracked && !elem.strObjectGuid.StartsWith(strPreviousGuid)) {
          if (!elem.strObjectGuid.Contains(strPreviousGuid)) {
            strPreviousGuid = elem.strObjectGuid;
            lastType = changeType;
          }
        } else {
          tmpGuid = elem.strObjectGuid;
          if (elem.ctChangeType == ChangeType.Added || elem.ctChangeType == ChangeType.Deleted) {
            if (tmpGuid.StartsWith(strPreviousGuid) && (lastType == changeType)) {
              skip = true;
            }
          }
        }

        // After RemoveAt the index steps back and len is refreshed so the next element, now at
        // this index, is not skipped.
        if (skip) {
          changes.RemoveAt(i);
          i--;
          len = changes.Count;
          skip = false;
        }
      } catch (Exception ex) {
        Trace.TraceInformation(ex.ToString());
      }
    }
    return changes;
  }

  /// <summary>
  /// Add changes to result table
  /// </summary>
  /// <param name="prevSnapshot"></param>
  /// <param name="lastSnapshot"></param>
  private List<SQLChangeElem> ShowChange(string prevSnapshot, string lastSnapshot) {
    // Shadows the list field; only this local list is returned.
    List<SQLChangeElem> list = new List<SQLChangeElem>();
    if (string.IsNullOrEmpty(prevSnapshot) || string.IsNullOrEmpty(lastSnapshot)) {
      return list;
    }

    try {
      // Each dump between the two snapshots names a history file, taken from the dump path cut at
      // the last occurrence of the marker; a dump that fails to load is logged as a warning and
      // skipped.
      List<string> updatedSnaphots = SqlSnapshotFunction.GetDumpsList(lastSnapshot, prevSnapshot, GetServerName(), false);
      for (int i = 0; i < updatedSnaphots.Count; i++) {
        string snap = updatedSnaphots[i];
        try {
          list.AddRange(SQLHistoryChanges.GetHistoryChanges(snap.Remove(snap.LastIndexOf(StringTable.LookupString(484539374)))).sql_changes);
        } catch (Exception ex) {
          Trace.TraceWarning(StringTable.LookupString(484531188) + GetServerName() + StringTable.LookupString(484535756) + snap + StringTable.LookupString(484535756) + ex.ToString());
        }
      }
    } catch (Exception ex) {
      // A failure of the dump listing itself returns whatever was collected so far.
      Trace.TraceWarning(StringTable.LookupString(484531188) + GetServerName() + StringTable.LookupString(484535756) + ex.ToString());
    }
    return list;
  }

  /// <summary>
  /// Calculate Added, Removed and Modified objects
  /// </summary>
  /// <param name="changesEnum">Type of collection in which objects were caught. For casting to IEnumerable</param>
  private void CountObjectsMetaInfo(IEnumerable changesEnum) {
    // Adds to the report's existing counters instead of resetting them; change types other than
    // Added, Deleted and Modified are not counted.
    foreach (SQLChangeElem change in changesEnum) {
      if (change.ctChangeType == ChangeType.Added) {
        this.report.added++;
      } else if (change.ctChangeType == ChangeType.Deleted) {
        this.report.removed++;
      } else if (change.ctChangeType == ChangeType.Modified) {
        this.report.modified++;
      }
    }
  }

  /// <summary>
  /// Written into filter, which BuildReportText appends last.
  /// </summary>
  private void ReportFullHeader() {
    filter.Append(string.Format(Messages.GeneratedOnFormat(), AD_Utils.GetServerWhereGeneratedString()));
    filter.Append(Messages.FilterEnd());
  }

  /// <summary>
  /// Both this and ReportFirstSnapshotStatus set the same result state, so their call order does
  /// not change it.
  /// </summary>
  private void ReportFirstSnapshotSummary() {
    if (IsSingleSession()) {
      this.resultState = ReportResultState.NoBaselineSession;
      summary.Append(Messages.SingleSessionSummary());
    } else {
      this.resultState = ReportResultState.NoBaseline;
      summary.Append(Messages.FirstSnapshotSummary());
    }
    summary.Append(StringTable.LookupString(484537942) + Messages.FirstSnapshotSummaryNote());
  }

  private void ReportFirstSnapshotStatus() {
    if (IsSingleSession()) {
      this.resultState = ReportResultState.NoBaselineSession;
      status.Append(Messages.SingleSessionStatus());
    } else {
      this.resultState = ReportResultState.NoBaseline;
      status.Append(Messages.FirstSnapshotStatus());
    }
    status.Append(StringTable.LookupString(484537942) + Messages.FirstSnapshotStatusNote());
  }

  /// <summary>
  /// The result line is written only while resultState is None, and it shows success or failure
  /// depending on whether errors holds anything at the time of the call.
  /// </summary>
  private void ReportHeader() {
    header.Append(Messages.ReportStart());
    string updateInfo = Updater.GenerateUpdateInfo(About.title, About.productCode, About.version, Launcher.ProductName);
    if (!string.IsNullOrEmpty(updateInfo)) {
      header.Append(updateInfo);
      header.Append(StringTable.LookupString(484538725));
    }
    FillEvalInfo();
    FillSupportExpireInfo();
    FillSupportExpireWarningInfo();
    if (resultState == ReportResultState.None) {
      if (IsSingleSession()) {
        header.Append(Messages.SingleSessionResult() + StringTable.LookupString(484538725));
      } else if (GetErrors().Count == 0) {
        header.Append(Messages.SuccessResult() + StringTable.LookupString(484538725));
      } else {
        header.Append(Messages.FailureResult() + StringTable.LookupString(484538725));
      }
      header.Append(StringTable.LookupString(484538725));
      // The report info label joins the job name and the monitor object name.
      header.Append(DB_Utils.GetReportsInfo2(Globals.m_bFullVersion, Launcher.JobName + StringTable.LookupString(484538820) + monitorObjectName, Messages.FullVersion(), string.Empty, sessioninterfaces.Shared_Methods.ConvertEncodedManObjNameToNormal(monitorObjectName)));
    }
  }

  /// <summary>
  /// evalInfo always gets the report start text unless trace files are used; the evaluation text
  /// (formatted with the licence's days left) goes to the header, and also to evalInfo, only for a
  /// full version running on an evaluation licence.
  /// </summary>
  private void FillEvalInfo() {
    string evalText = LocalizedStrings.LocalizedText29();
    int daysLeft = Launcher.License.GetDaysLeft();
    evalText = string.Format(evalText, daysLeft);
    if (!UsesTraceFiles()) {
      evalInfo.Append(Messages.ReportStart());
    }
    if (Globals.m_bFullVersion && Launcher.License.IsEval()) {
      header.Append(evalText);
      if (!UsesTraceFiles()) {
        evalInfo.Append(evalText);
      }
    }
  }

  /// <summary>
  /// Runs only when there is a baseline. Either adds this report's counters to the static totals,
  /// or writes them as this report's own totals line.
  /// </summary>
  private void CountTotals() {
    if (IsAccumulatingTotals()) {
      TotalAdded += report.added;
      TotalRemoved += report.removed;
      TotalModified += report.modified;
    } else {
      string added = report.added.ToString();
      string removed = report.removed.ToString();
      string modified = report.modified.ToString();
      totals.Append(string.Format(LocalizedStrings.LocalizedText23(), added, removed, modified));
    }
  }

  /// <summary>
  /// Clears the static totals shared by all builders, before a run whose builders accumulate into
  /// them.
  /// </summary>
  internal static void ResetTotals() {
    TotalAdded = 0;
    TotalRemoved = 0;
    TotalModified = 0;
  }

  /// <summary>
  /// Writes the static totals into this builder's totals with the same format CountTotals uses for
  /// a single report.
  /// </summary>
  internal void AppendGrandTotals() {
    this.totals.Append(string.Format(LocalizedStrings.LocalizedText23(), TotalAdded, TotalRemoved, TotalModified));
  }

  /// <summary>
  /// Picks the summary text by version, by HTML or CSV output, and by content type; the free
  /// version uses one text for all cases.
  /// </summary>
  private void FillSummary() {
    if (Globals.m_bFullVersion) {
      if (CsvWriter == null) {
        summary.Append(string.Format(ContentType == default(ReportContentType) ? Messages.FullSchemaSummary() : Messages.FullDataSummary()) + StringTable.LookupString(484538425));
      } else {
        summary.Append(string.Format(ContentType == default(ReportContentType) ? Messages.FullSchemaCsvSummary() : Messages.FullDataCsvSummary()) + StringTable.LookupString(484538725));
      }
    } else {
      summary.Append(string.Format(Messages.FreeSummary()) + StringTable.LookupString(484538425));
    }
  }

  /// <summary>
  /// For CSV, writes the header row only once per shared CsvWriter, using isHeaderAdded, so several
  /// builders sharing one writer produce one header. The schema header has 8 columns and the data
  /// header 7, matching the values AppendCsvChange writes per row.
  /// </summary>
  private void FillColumns() {
    if (CsvWriter == null) {
      columns.Append(ContentType == default(ReportContentType) ? LocalizedStrings.LocalizedText25() : LocalizedStrings.LocalizedText24());
    } else if (!CsvWriter.isHeaderAdded) {
      if (ContentType == default(ReportContentType)) {
        CsvWriter.AppendValue(StringTable.LookupString(484530194));
        CsvWriter.AppendValue(StringTable.LookupString(484530208));
        CsvWriter.AppendValue(StringTable.LookupString(484530228));
        CsvWriter.AppendValue(StringTable.LookupString(484530267));
        CsvWriter.AppendValue(StringTable.LookupString(484530281));
        CsvWriter.AppendValue(StringTable.LookupString(484530303));
        CsvWriter.AppendValue(StringTable.LookupString(484530312));
        CsvWriter.AppendValue(StringTable.LookupString(484530332));
      } else {
        CsvWriter.AppendValue(StringTable.LookupString(484530194));
        CsvWriter.AppendValue(StringTable.LookupString(484530228));
        CsvWriter.AppendValue(StringTable.LookupString(484530267));
        CsvWriter.AppendValue(StringTable.LookupString(484530281));
        CsvWriter.AppendValue(StringTable.LookupString(484530303));
        CsvWriter.AppendValue(StringTable.LookupString(484530312));
        CsvWriter.AppendValue(StringTable.LookupString(484530332));
      }
      CsvWriter.InsertNewLine();
      CsvWriter.isHeaderAdded = true;
    }
  }

  /// <summary>
  /// Chooses HTML or CSV output by whether a CsvWriter was given.
  /// </summary>
  private void AppendChange(SQLChangeElem elem, long index) {
    if (CsvWriter == null) {
      AppendHtmlChange(elem, index);
    } else {
      AppendCsvChange(elem, index);
    }
  }

  /// <summary>
  /// Appends one HTML table row whose class alternates with the parity of index. It also writes
  /// into shared state: an object path prefix before ':' becomes the builder's server name, a
  /// parsed time is cached in elem.when, an empty workstation is set on elem, and detail values are
  /// trimmed and reformatted in place.
  /// </summary>
  private void AppendHtmlChange(SQLChangeElem elem, long index) {
    string rowClass = index % 2L == 0L ? StringTable.LookupString(484530340) : StringTable.LookupString(484530350);
    rows.Append(StringTable.LookupString(484530354) + rowClass + StringTable.LookupString(484530375));
    switch (elem.ctChangeType) {
      case ChangeType.Added:
        rows.Append(LocalizedStrings.LocalizedText10());
        break;
      case ChangeType.Deleted:
        rows.Append(LocalizedStrings.LocalizedText12());
        break;
      case ChangeType.Modified:
        rows.Append(LocalizedStrings.LocalizedText11());
        break;
    }

    string who = Messages.NotAvailableHtml();
    string when = Messages.NotAvailableHtml();
    string workstation = Messages.NotAvailableHtml();
    // The free version shows who, when and workstation as not available, and servers excluded from
    // tracing show them as not audited.
    if (Globals.m_bFullVersion) {
      if (SqlSnapshotFunction.IsOmitTraceServer(GetServerName())) {
        who = Messages.NotAudited();
        when = Messages.NotAudited();
        workstation = Messages.NotAudited();
      } else {
        who = string.IsNullOrEmpty(elem.who) ? StringTable.LookupString(484530411) : WebUtility.HtmlEncode(elem.who);
        if (elem.when != DateTime.MinValue) {
          when = elem.when.ToLocalTime().ToString();
        } else if (!string.IsNullOrEmpty(elem.WhenChanged)) {
          try {
            elem.when = Repository_Utils.ParseDateTime(elem.WhenChanged);
            when = elem.when.ToLocalTime().ToString();
          } catch {
            when = GetSnapshotsPeriod();
          }
        } else {
          when = GetSnapshotsPeriod();
        }
        workstation = WebUtility.HtmlEncode(elem.Workstation);
      }
    }

    string objectType = WebUtility.HtmlEncode(AD_Utils.UnescapeString(elem.strObjectType));
    if (string.IsNullOrEmpty(objectType)) {
      objectType = StringTable.LookupString(484530404);
    }
    string objectPath = AD_Utils.UnescapeString(elem.strObjectPath);
    // Text before the first ':' is taken as the server name for this and later rows; the rest is
    // the object path.
    int separator = objectPath.IndexOf(':');
    if (separator > -1) {
      SetServerName(objectPath.Substring(0, separator));
      objectPath = objectPath.Substring(separator + 1);
    }
    objectPath = WebUtility.HtmlEncode(objectPath);
    if (string.IsNullOrEmpty(objectPath)) {
      objectPath = StringTable.LookupString(484530404);
    }
    string serverName = WebUtility.HtmlEncode(GetServerName());
    // A missing workstation is shown as the server name and written back to the element.
    if (string.IsNullOrEmpty(workstation)) {
      workstation = serverName;
      elem.Workstation = GetServerName();
    }

    string cell = StringTable.LookupString(484530422) + rowClass + StringTable.LookupString(484530375);
    // The schema report has an object type column; the data report leaves it out.
    if (ContentType == default(ReportContentType)) {
      rows.Append(cell + objectType + cell + when + cell + who + cell + workstation + cell + serverName + cell + objectPath + cell);
    } else {
      rows.Append(cell + when + cell + who + cell + workstation + cell + serverName + cell + objectPath + cell);
    }

    if (elem.arrDetails.Count > 0) {
      foreach (SQLChangeDetails details in elem.arrDetails) {
        details.strOldVal = details.strOldVal.Trim();
        details.strNewVal = details.strNewVal.Trim();
        // Properties whose lower-case name contains one of two lookup substrings are parsed as
        // dates and reformatted; values that do not parse stay as they are.
        if (details.strPropName.ToLower().IndexOf(StringTable.LookupString(484530456)) > -1 || details.strPropName.ToLower().IndexOf(StringTable.LookupString(484530476)) > -1) {
          try {
            details.strOldVal = Repository_Utils.ParseDateTime(details.strOldVal).ToString();
          } catch (Exception) {}
          try {
            details.strNewVal = Repository_Utils.ParseDateTime(details.strNewVal).ToString();
          } catch (Exception) {}
        }

        // In the free version, properties whose name contains a certain lookup substring have
        // their values hidden.
        bool hidden = !Globals.m_bFullVersion && details.strPropName.ToLower().IndexOf(StringTable.LookupString(484530483)) != -1;
        string propName = WebUtility.HtmlEncode(details.strPropName);
        // Multi-valued properties list the values added and removed; when both are empty, the
        // no-details text is shown.
        if (details.bMulti) {
          if (!hidden) {
            if (details.strOldVal.Length > 0 && details.strNewVal.Length > 0) {
              string newValue = StringTable.LookupString(484530497) + PrepareValue(details.strNewVal) + StringTable.LookupString(484530497);
              string oldValue = StringTable.LookupString(484530497) + PrepareValue(details.strOldVal) + StringTable.LookupString(484530497);
              rows.Append(StringTable.LookupString(484530521) + propName + StringTable.LookupString(484530519) + LocalizedStrings.LocalizedText01() + StringTable.LookupString(484535756) + newValue
                + StringTable.LookupString(484530528) + LocalizedStrings.LocalizedText19() + StringTable.LookupString(484535756) + oldValue + StringTable.LookupString(484538725));
            } else if (details.strOldVal.Length > 0) {
              string oldValue = StringTable.LookupString(484530497) + PrepareValue(details.strOldVal) + StringTable.LookupString(484530497);
              rows.Append(StringTable.LookupString(484530521) + propName + StringTable.LookupString(484530519) + LocalizedStrings.LocalizedText19() + StringTable.LookupString(484535756) + oldValue + StringTable.LookupString(484538725));
            } else if (details.strNewVal.Length > 0) {
              string newValue = StringTable.LookupString(484530497) + PrepareValue(details.strNewVal) + StringTable.LookupString(484530497);
              rows.Append(StringTable.LookupString(484530521) + propName + StringTable.LookupString(484530519) + LocalizedStrings.LocalizedText01() + StringTable.LookupString(484535756) + newValue + StringTable.LookupString(484538725));
            } else {
              rows.Append(LocalizedStrings.LocalizedText15());
            }
          } else {
            rows.Append(string.Format(LocalizedStrings.LocalizedText04(), propName, Messages.NotAvailableHtml()));
          }
        } else {
          if (!hidden) {
            string oldValue = StringTable.LookupString(484530497) + PrepareValue(details.strOldVal) + StringTable.LookupString(484530497);
            string newValue = StringTable.LookupString(484530497) + PrepareValue(details.strNewVal) + StringTable.LookupString(484530497);
            // For a deleted property, whichever value is present is shown: the old one when only
            // it is set, otherwise the new one.
            if (details.ReportChangeType == ReportChangeType.Delete) {
              if (string.IsNullOrEmpty(details.strNewVal) && !string.IsNullOrEmpty(details.strOldVal)) {
                rows.Append(string.Format(StringTable.LookupString(484530553), propName, oldValue));
              } else {
                rows.Append(string.Format(StringTable.LookupString(484530553), propName, newValue));
              }
            } else {
              rows.Append(string.Format(LocalizedStrings.LocalizedText02(), propName, oldValue, newValue));
            }
          } else {
            rows.Append(string.Format(LocalizedStrings.LocalizedText04(), propName, Messages.NotAvailableHtml()));
          }
        }
      }
    } else {
      rows.Append(LocalizedStrings.LocalizedText15());
    }
    rows.Append(StringTable.LookupString(484530567));
  }

  /// <summary>
  /// Writes one CSV record with the same columns and fallbacks as the HTML row, but values are
  /// unescaped without PrepareValue and not HTML-encoded. All property details are joined into one
  /// last cell, each followed by a separator.
  /// </summary>
  private void AppendCsvChange(SQLChangeElem elem, long index) {
    switch (elem.ctChangeType) {
      case ChangeType.Added:
        CsvWriter.AppendValue(LocalizedStrings.LocalizedText01());
        break;
      case ChangeType.Deleted:
        CsvWriter.AppendValue(LocalizedStrings.LocalizedText19());
        break;
      case ChangeType.Modified:
        CsvWriter.AppendValue(LocalizedStrings.LocalizedText14());
        break;
    }

    string who = Messages.NotAvailable();
    string when = Messages.NotAvailable();
    string workstation = Messages.NotAvailable();
    if (Globals.m_bFullVersion) {
      if (SqlSnapshotFunction.IsOmitTraceServer(GetServerName())) {
        who = Messages.NotAudited();
        when = Messages.NotAudited();
        workstation = Messages.NotAudited();
      } else {
        who = string.IsNullOrEmpty(elem.who) ? StringTable.LookupString(484530411) : elem.who;
        if (elem.when != DateTime.MinValue) {
          when = elem.when.ToLocalTime().ToString();
        } else if (!string.IsNullOrEmpty(elem.WhenChanged)) {
          try {
            elem.when = Repository_Utils.ParseDateTime(elem.WhenChanged);
            when = elem.when.ToLocalTime().ToString();
          } catch {
            when = GetSnapshotsPeriod();
          }
        } else {
          when = GetSnapshotsPeriod();
        }
        workstation = elem.Workstation;
      }
    }

    string objectType = AD_Utils.UnescapeString(elem.strObjectType);
    if (string.IsNullOrEmpty(objectType)) {
      objectType = StringTable.LookupString(484530404);
    }
    string objectPath = AD_Utils.UnescapeString(elem.strObjectPath);
    int separator = objectPath.IndexOf(':');
    if (separator > -1) {
      SetServerName(objectPath.Substring(0, separator));
      objectPath = objectPath.Substring(separator + 1);
    }
    if (string.IsNullOrEmpty(objectPath)) {
      objectPath = StringTable.LookupString(484530404);
    }
    if (string.IsNullOrEmpty(workstation)) {
      workstation = GetServerName();
      elem.Workstation = GetServerName();
    }

    if (ContentType == default(ReportContentType)) {
      CsvWriter.AppendValue(objectType);
      CsvWriter.AppendValue(when);
      CsvWriter.AppendValue(who);
      CsvWriter.AppendValue(workstation);
      CsvWriter.AppendValue(GetServerName());
      CsvWriter.AppendValue(objectPath);
    } else {
      CsvWriter.AppendValue(when);
      CsvWriter.AppendValue(who);
      CsvWriter.AppendValue(workstation);
      CsvWriter.AppendValue(GetServerName());
      CsvWriter.AppendValue(objectPath);
    }

    string text = string.Empty;
    if (elem.arrDetails.Count > 0) {
      foreach (SQLChangeDetails details in elem.arrDetails) {
        details.strOldVal = details.strOldVal.Trim();
        details.strNewVal = details.strNewVal.Trim();
        if (details.strPropName.ToLower().IndexOf(StringTable.LookupString(484530456)) > -1 || details.strPropName.ToLower().IndexOf(StringTable.LookupString(484530476)) > -1) {
          try {
            details.strOldVal = Repository_Utils.ParseDateTime(details.strOldVal).ToString();
          } catch {}
          try {
            details.strNewVal = Repository_Utils.ParseDateTime(details.strNewVal).ToString();
          } catch {}
        }

        // Free-version hiding follows the same name test as in the HTML row.
        bool hidden = !Globals.m_bFullVersion && details.strPropName.ToLower().IndexOf(StringTable.LookupString(484530483)) != -1;
        if (details.bMulti) {
          if (!hidden) {
            if (details.strOldVal.Length > 0 && details.strNewVal.Length > 0) {
              string newValue = StringTable.LookupString(484530497) + AD_Utils.UnescapeString(details.strNewVal) + StringTable.LookupString(484530497);
              string oldValue = StringTable.LookupString(484530497) + AD_Utils.UnescapeString(details.strOldVal) + StringTable.LookupString(484530497);
              text = text + details.strPropName + StringTable.LookupString(484535756) + LocalizedStrings.LocalizedText01() + StringTable.LookupString(484535756) + newValue
                + StringTable.LookupString(484530528) + LocalizedStrings.LocalizedText19() + StringTable.LookupString(484535756) + oldValue + StringTable.LookupString(484530580);
            } else if (details.strOldVal.Length > 0) {
              string oldValue = StringTable.LookupString(484530497) + AD_Utils.UnescapeString(details.strOldVal) + StringTable.LookupString(484530497);
              text = text + details.strPropName + StringTable.LookupString(484535756) + LocalizedStrings.LocalizedText19() + StringTable.LookupString(484535756) + oldValue + StringTable.LookupString(484530580);
            } else if (details.strNewVal.Length > 0) {
              string newValue = StringTable.LookupString(484530497) + AD_Utils.UnescapeString(details.strNewVal) + StringTable.LookupString(484530497);
              text = text + details.strPropName + StringTable.LookupString(484535756) + LocalizedStrings.LocalizedText01() + StringTable.LookupString(484535756) + newValue + StringTable.LookupString(484530580);
            } else {
              text = text + LocalizedStrings.LocalizedText15() + StringTable.LookupString(484530580);
            }
          } else {
            text = text + string.Format(LocalizedStrings.LocalizedText05(), details.strPropName, Messages.NotAvailable()) + StringTable.LookupString(484530580);
          }
        } else {
          if (!hidden) {
            string oldValue = StringTable.LookupString(484530497) + AD_Utils.UnescapeString(details.strOldVal) + StringTable.LookupString(484530497);
            string newValue = StringTable.LookupString(484530497) + AD_Utils.UnescapeString(details.strNewVal) + StringTable.LookupString(484530497);
            if (details.ReportChangeType == ReportChangeType.Delete) {
              if (string.IsNullOrEmpty(details.strNewVal) && !string.IsNullOrEmpty(details.strOldVal)) {
                text = text + string.Format(StringTable.LookupString(484530605), details.strPropName, oldValue) + StringTable.LookupString(484530580);
              } else {
                text = text + string.Format(StringTable.LookupString(484530605), details.strPropName, newValue) + StringTable.LookupString(484530580);
              }
            } else {
              text = text + string.Format(LocalizedStrings.LocalizedText03(), details.strPropName, oldValue, newValue) + StringTable.LookupString(484530580);
            }
          } else {
            text = text + string.Format(LocalizedStrings.LocalizedText05(), details.strPropName, Messages.NotAvailable()) + StringTable.LookupString(484530580);
          }
        }
      }
    } else {
      // With no details, the last cell is the no-details text alone.
      text = LocalizedStrings.LocalizedText15();
    }
    CsvWriter.AppendValue(text);
    CsvWriter.InsertNewLine();
  }

  /// <summary>
  /// The notice is written only for HTML output.
  /// </summary>
  private void FillNotice() {
    if (CsvWriter == null) {
      notice.Append(StringTable.LookupString(484530620));
    }
  }

  /// <summary>
  /// When a first-snapshot message already set resultState, a line break separates it from the
  /// no-changes warning.
  /// </summary>
  private void ReportNoChanges() {
    this.nochanges = true;
    if (resultState != ReportResultState.None) {
      warning.Append(StringTable.LookupString(484538725));
    }
    warning.Append(string.Format(Messages.NoChangesFound()) + StringTable.LookupString(484538725));
  }

  private void FillSupportExpireInfo() {
    header.Append(Launcher.License.GenSupportExpireInfo(Launcher.JobName));
  }

  private void FillSupportExpireWarningInfo() {
    // Returns early unless the licence is commercial and not an evaluation and task names exist
    // and are not empty; when task names are null the first test already returns, so Count is not
    // read.
    if (!(Launcher.License.isCommercial && !Launcher.License.IsEval() && Launcher.GetTaskNames() != null) || Launcher.GetTaskNames().Count == 0)
      return;

    header.Append(StringTable.LookupString(484530639) + string.Format(LocalizedStrings.LocalizedText31(), Launcher.LicensedServerCount, Launcher.GetTaskNames().Count) + StringTable.LookupString(484530645));
    Trace.TraceError(Messages.MonitoredSystemsWarningFormat(), Launcher.LicensedServerCount);
  }

  /// <summary>
  /// With fewer than two dump files it writes the first-snapshot summary and status (plus the
  /// no-changes warning only when there is no baseline) and returns without rows or totals.
  /// Otherwise it renders each change in list; errors are recorded and rethrown.
  /// </summary>
  private void FormatReportOutput() {
    long index = 0;
    int progress = 0;
    int step = 1;
    try {
      if (CheckIsOneSnapshotOnlyExists(lastSnapshot)) {
        ReportFirstSnapshotSummary();
        ReportFirstSnapshotStatus();
        if (prevSnapshot.Length == 0) {
          ReportNoChanges();
        }
        return;
      }

      this.nochanges = list == null || list.Count == 0;
      if (list == null || list.Count == 0) {
        ReportNoChanges();
      } else {
        FillSummary();
        FillColumns();
        if (ProgressBar != null) {
          ProgressBar.min = 0;
          ProgressBar.max = list.Count;
          if (ProgressBar.max < 1) {
            ProgressBar.max = 1;
          }
          progress = ProgressBar.current;
          // Progress updates every 1% of the rows: with the bar starting at 0 and 250 changes,
          // step is 2, so it updates on every second row and on the last one.
          step = ProgressBar.max / 100;
          if (step < 1) {
            step = 1;
          }
        }

        foreach (SQLChangeElem elem in list) {
          CheckCancel();
          if (ProgressBar != null) {
            progress++;
            if (progress % step == 0 || progress == ProgressBar.max) {
              ProgressBar.ShowProgress(progress, string.Format(Messages.ProcessingProgressFormat(), ProgressBar.current.ToString()));
            }
          }
          AppendChange(elem, index);
          index++;
        }
      }

      // Totals need a baseline; without one the report has no totals line.
      if (!string.IsNullOrEmpty(prevSnapshot)) {
        CountTotals();
      }
    } catch (Exception ex) {
      GetErrors().Add(string.Format(Messages.BuildErrorFormat(), GetServerName(), ex.Message));
      throw;
    }
  }

  /// <summary>
  /// Without a ProgressBar, cancellation is never signalled, even if stopped is set.
  /// </summary>
  private void CheckCancel() {
    if (ProgressBar == null) {
      return;
    }
    if (IsStopped() || ProgressBar.doCancel) {
      Trace.TraceInformation(StringTable.LookupString(484530675));
      throw new ApplicationException(AbortMessage);
    }
  }

  /// <summary>
  /// Joins the sections in order: header, errors, summary, warning when incomplete, columns, rows,
  /// notice, a line break instead of totals when incomplete, and filter; evalInfo and status are
  /// not included.
  /// </summary>
  public string BuildReportText() {
    StringBuilder text = new StringBuilder();
    text.Append(GetHeaderText());
    if (GetErrors().Count > 0) {
      foreach (string error in GetErrors()) {
        text.Append(error + StringTable.LookupString(484538725));
      }
    }
    text.Append(GetSummaryText());
    if (IsIncomplete()) {
      text.Append(GetWarningText());
    }
    text.Append(GetColumnText());
    text.Append(GetRowsText());
    text.Append(GetNoticeText());
    if (IsIncomplete()) {
      text.Append(StringTable.LookupString(484538725));
    } else {
      text.Append(GetTotalsText());
    }
    text.Append(GetFilterText());
    return text.ToString();
  }

  /// <summary>
  /// Time range shown for changes with no time of their own, read from the baseline and last
  /// snapshot file names and converted to local time.
  /// </summary>
  private string GetSnapshotsPeriod() {
    string lastName = Path.GetFileName(lastSnapshot);
    string prevName = Path.GetFileName(prevSnapshot);
    string from = SqlSnapshotFunction.ParseDateTime(prevName).ToLocalTime().ToString();
    string to = SqlSnapshotFunction.ParseDateTime(lastName).ToLocalTime().ToString();
    return from + StringTable.LookupString(484535156) + to;
  }

  /// <summary>
  /// Unescapes a property value and then applies two string replacements before it goes into an
  /// HTML cell.
  /// </summary>
  private string PrepareValue(string value) {
    return AD_Utils.UnescapeString(value).Replace(StringTable.LookupString(484529704), StringTable.LookupString(484529696)).Replace(StringTable.LookupString(484529727), StringTable.LookupString(484529719));
  }
}
