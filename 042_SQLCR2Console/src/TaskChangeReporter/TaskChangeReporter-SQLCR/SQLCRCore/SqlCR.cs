/*
 * Runs one change-report task: it parses the arguments into the shared task info, runs the server
 * sessions, builds a snapshot report and, when enabled, a DML report from each saved data set, and
 * mails them. Execute drives the main path: ParseParams, then ProcessSessions, then
 * AskAndSendReports once per content type. AskAndSendReports calls AskReportMessage or AskDML,
 * then SendAskedReportMessage, and each data set may go through WriteChangesToDB. The three alert
 * methods take a shorter path and mail a fixed notice with a link instead of a report. The methods
 * share the static CTaskInfo.strError text and the global DataKeeper collection of data savers,
 * which the session run fills.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Text;


using SQLCRLib;
using SQLCRLib.ServerSessions.Version1;


using SQLChanges = EllaVanLib.DataBase.SQLCR.SQLChanges;
using DB_Utils = EllaVanLib.DB_Utils;
using ServerSessionFunctions = SQLCRLib.ServerSessions.ServerSessionFunctions;
using Funcs = SQLCRLib.Funcs;
using Zipper = SQLCRLib.Zipper;
using SQLCRSessions = SQLCRLib.SQLCRSessions;
using ReportContentType = SQLCRLib.ReportContentType;
using DBSaver = EllaVanLib.DBSaver;
using CEventLog = EllaVanLib.CEventLog;
using CmdLineParser = SQLCRLib.CmdLineParser;

/// <summary>
/// Every public entry point calls ParseParams first, so the methods that follow read a PipeInfo the
/// parser has already filled.
/// </summary>
internal sealed class ReportTask
{
	/// <summary>
	/// Passed by ref to CmdLineParser.ParseParams, so the parser may replace this instance as well
	/// as fill it.
	/// </summary>
	private CTaskInfo PipeInfo;
	/// <summary>
	/// Reassigned for each data set in AskReportMessage and AskDML. After each try block it is read
	/// again to fetch that data set's changes for the database write.
	/// </summary>
	private ChangeReportBuilder digger = null;

	public ReportTask(CTaskInfo Info)
	{
		PipeInfo = Info;
	}

	/// <summary>
	/// Mails a fixed notice instead of a report. The body is built by plain concatenation:
	/// greeting, intro, a link, a separator, a line naming the server, footer and signature. The
	/// admin list gets it as a snapshots report, and the DML admin list gets it only when DML is
	/// enabled.
	/// </summary>
	public void SendServerAlert(string[] args)
	{
		CEventLog.GetInstance().LogEvent(StringTable.LookupString(484539347), Messages.TaskStartedText());
		bool isparsed = ParseParams(args);
		if (isparsed)
		{
			string strMessage = Messages.MailGreeting();
			strMessage = strMessage + Messages.MailIntro();
			string strpath = Messages.ServerAlertPath();
			// The suffix placed after the path depends on how the path ends. Both branches use the
			// same prefix and format.
			if (strpath.EndsWith(StringTable.LookupString(484539374)))
			{
				strMessage = strMessage + string.Format(Messages.LinkFormat(), StringTable.LookupString(484539366) + strpath + StringTable.LookupString(484538372));
			}
			else
			{
				strMessage = strMessage + string.Format(Messages.LinkFormat(), StringTable.LookupString(484539366) + strpath + StringTable.LookupString(484538410));
			}
			strMessage = strMessage + StringTable.LookupString(484538425);
			strMessage = strMessage + string.Format(LocalizedStrings.LocalizedText28(), EllaVanLib.AD_Utils.GetServer());
			strMessage = strMessage + Messages.MailFooter();
			strMessage = strMessage + Messages.MailSignature();
			// One mailer holds the body, and it is sent up to twice with different address lists
			// and content types.
			ReportMailer e = new ReportMailer(PipeInfo, strMessage);
			e.SendMails(PipeInfo.lstAdminAddrs, ReportContentType.SnapshotsReport);
			if (PipeInfo.DMLConfig.Enabled)
			{
				e.SendMails(PipeInfo.DMLConfig.AdminAddrs, ReportContentType.DML_Transactions);
			}
		}
	}

	/// <summary>
	/// Same steps as SendServerAlert. Only the path differs, since it comes from
	/// Messages.DatabaseAlertPath.
	/// </summary>
	public void SendDatabaseAlert(string[] args)
	{
		CEventLog.GetInstance().LogEvent(StringTable.LookupString(484539347), Messages.TaskStartedText());
		bool isparsed = ParseParams(args);
		if (isparsed)
		{
			string strMessage = Messages.MailGreeting();
			strMessage = strMessage + Messages.MailIntro();
			string strpath = Messages.DatabaseAlertPath();
			if (strpath.EndsWith(StringTable.LookupString(484539374)))
			{
				strMessage = strMessage + string.Format(Messages.LinkFormat(), StringTable.LookupString(484539366) + strpath + StringTable.LookupString(484538372));
			}
			else
			{
				strMessage = strMessage + string.Format(Messages.LinkFormat(), StringTable.LookupString(484539366) + strpath + StringTable.LookupString(484538410));
			}
			strMessage = strMessage + StringTable.LookupString(484538425);
			strMessage = strMessage + string.Format(LocalizedStrings.LocalizedText28(), EllaVanLib.AD_Utils.GetServer());
			strMessage = strMessage + Messages.MailFooter();
			strMessage = strMessage + Messages.MailSignature();
			ReportMailer e = new ReportMailer(PipeInfo, strMessage);
			e.SendMails(PipeInfo.lstAdminAddrs, ReportContentType.SnapshotsReport);
			if (PipeInfo.DMLConfig.Enabled)
			{
				e.SendMails(PipeInfo.DMLConfig.AdminAddrs, ReportContentType.DML_Transactions);
			}
		}
	}

	/// <summary>
	/// Same steps as the other alerts, except that the path text comes from the license helper and
	/// the link uses a different prefix string.
	/// </summary>
	public void SendLicenseAlert(string[] args)
	{
		CEventLog.GetInstance().LogEvent(StringTable.LookupString(484539347), Messages.TaskStartedText());
		bool isparsed = ParseParams(args);
		if (isparsed)
		{
			string strMessage = Messages.MailGreeting();
			strMessage = strMessage + Messages.MailIntro();
			string strpath = EllaVanLib.LicenseHelper.GetOldLicenseGenerationText(true, StringTable.LookupString(484538440));
			if (strpath.EndsWith(StringTable.LookupString(484539374)))
			{
				strMessage = strMessage + string.Format(Messages.LinkFormat(), StringTable.LookupString(484538436) + strpath + StringTable.LookupString(484538372));
			}
			else
			{
				strMessage = strMessage + string.Format(Messages.LinkFormat(), StringTable.LookupString(484538436) + strpath + StringTable.LookupString(484538410));
			}
			strMessage = strMessage + StringTable.LookupString(484538425);
			strMessage = strMessage + string.Format(LocalizedStrings.LocalizedText28(), EllaVanLib.AD_Utils.GetServer());
			strMessage = strMessage + Messages.MailFooter();
			strMessage = strMessage + Messages.MailSignature();
			ReportMailer e = new ReportMailer(PipeInfo, strMessage);
			e.SendMails(PipeInfo.lstAdminAddrs, ReportContentType.SnapshotsReport);
			if (PipeInfo.DMLConfig.Enabled)
			{
				e.SendMails(PipeInfo.DMLConfig.AdminAddrs, ReportContentType.DML_Transactions);
			}
		}
	}

	/// <summary>
	/// Order matters here. Parsing must come first because everything reads PipeInfo, and the error
	/// check comes after reporting because both the session run and the report builders record
	/// failures in CTaskInfo.strError. When parsing fails, only an error is logged and traced.
	/// </summary>
	public void Execute(string[] args)
	{
		CEventLog.GetInstance().LogEvent(StringTable.LookupString(484539347), Messages.TaskStartedText());
		Trace.TraceInformation(StringTable.LookupString(484538470));
		bool isparsed = ParseParams(args);
		if (isparsed)
		{
			Watcher w = Watcher.GetWatcher();
			w.Start();

			SessionRunner runner = ProcessSessions();

			// Ask for reports
			AskAndSendReports(runner, ReportContentType.SnapshotsReport);

			if (PipeInfo.DMLConfig.Enabled)
			{
				AskAndSendReports(runner, ReportContentType.DML_Transactions);
			}

			// check for analysis error
			if (!string.IsNullOrEmpty(CTaskInfo.strError))
			{
				CEventLog.GetInstance().LogEvent(StringTable.LookupString(484538498), string.Format(Messages.AnalysisErrorFormat(), CTaskInfo.strError));
				Trace.TraceError(string.Format(Messages.AnalysisErrorFormat(), CTaskInfo.strError));
			}
			else
			{
				CEventLog.GetInstance().LogEvent(StringTable.LookupString(484539347), Messages.AnalysisCompletedText());
				Trace.TraceInformation(Messages.AnalysisCompletedText());
			}

			// Runs only on the parsed path, after both reports have been built.
			Globals.DataKeeper.CleanNewTypesToFirstOmit();
		}
		else
		{
			CEventLog.GetInstance().LogEvent(StringTable.LookupString(484538498), Messages.InvalidParametersText());
			Trace.TraceError(Messages.InvalidParametersText());
		}
		Trace.TraceInformation(StringTable.LookupString(484538526));
	}

	/// <summary>
	/// A CSV builder is created only for the IN_BODY_AND_CSV result type, in a randomly named
	/// folder under the system temp path. If that setup throws, the error is traced and the builder
	/// stays null, so the report text is still built and mailed without the CSV.
	/// </summary>
	private void AskAndSendReports(SessionRunner runner, ReportContentType contentType)
	{
		string tempDir = string.Empty;
		string zipFullName = string.Empty;
		string reportText = string.Empty;
		IList origAddrs = null;
		SQLCRLib.ReportBuilding.CsvBuilder builder = null;

		if (PipeInfo.AdvancedConfig.ReportResultType == ReportResultType.IN_BODY_AND_CSV)
		{
			try
			{
				tempDir = Path.Combine( Path.GetTempPath (), Path.GetRandomFileName () );
				Funcs.CreateDirectory(tempDir);
				zipFullName = Path.Combine ( tempDir, AppInfo.GetCsvFileName () );
				builder = new SQLCRLib.ReportBuilding.CsvBuilder(zipFullName);
			}
			catch (System.Exception exTrace)
			{
				Trace.TraceError(string.Format(StringTable.LookupString(484538532)
					, tempDir, exTrace.ToString()));
			}
		}

		if (contentType == ReportContentType.SnapshotsReport)
		{
			origAddrs = PipeInfo.lstAdminAddrs;
			reportText = AskReportMessage(runner, builder);
		}
		else
		{
			origAddrs = PipeInfo.DMLConfig.AdminAddrs;
			reportText = AskDML(runner, builder);
		}

		// Disposed before the file is zipped or attached, because both of those steps read the
		// file from disk.
		if (builder != null)
		{
			builder.Dispose();
			builder = null;
		}

		// Zipping needs the archive option and an existing file. Afterwards zipFullName names the
		// archive, so the archive is attached in place of the plain CSV.
		if (PipeInfo.AdvancedConfig.IsArchiveAttach && !string.IsNullOrEmpty(zipFullName) && File.Exists(zipFullName))
		{
			Zipper.ZipFile(zipFullName, zipFullName + StringTable.LookupString(484538587), Path.GetFileName(zipFullName));
			zipFullName += StringTable.LookupString(484538587);
		}

		SendAskedReportMessage ( reportText, origAddrs, contentType, zipFullName );

		// The whole temp folder, with the CSV and any archive, is removed only after the mail has
		// been sent. A failure here is traced and not rethrown.
		try
		{
			if (!string.IsNullOrEmpty(tempDir) && Directory.Exists(tempDir))
				Directory.Delete(tempDir, true);
		}
		catch (System.Exception exTrace)
		{
			Trace.TraceError(string.Format(StringTable.LookupString(484538582)
				, tempDir, exTrace.ToString()));
		}
	}

	/// <summary>
	/// Returns the runner even when running sessions throws. Any failure outside the cleanup step
	/// sets strError and saves error sessions. Cleanup of old sessions has its own catch, so a
	/// cleanup failure does not stop the sessions from being saved.
	/// </summary>
	private SessionRunner ProcessSessions()
	{
		SessionRunner runner = new SessionRunner(PipeInfo);
		try
		{
			runner.RunSessions();
			try
			{
				foreach (DataSaver ds in Globals.DataKeeper.Values)
				{
					// Retention in days is iMonthsToSave times 31, or 0 when history saving is
					// off. For example, 3 months gives 93 days.
					ServerSessionFunctions.ManageOldSessions(ds.SaveToDir, ds.Edition, PipeInfo.bSaveHistory ? PipeInfo.iMonthsToSave * 31 : 0);
				}
			}
			catch (Exception ex)
			{
				CEventLog.GetInstance().LogEvent(StringTable.LookupString(484538498), string.Format(Messages.SessionCleanupErrorFormat(), ex.Message));
				Trace.TraceError(string.Format(Messages.SessionCleanupErrorFormat(), ex.Message));
			}

			if (Globals.m_bFullVersion)
				SQLCRSessions.SaveSessions(new List<DataSaver>(Globals.DataKeeper.Values));

			// When the run produced no data savers, one empty-session path is recorded. It is
			// built from the local save path, the changes name, the management object name and two
			// fixed segments. strError is also set, so Execute logs the run as failed.
			if (Globals.DataKeeper.Count == 0)
			{
				List<string> emptySessions = new List<string>();
				string sessionPath = Launcher.TaskInfo.LocalSavePath;
				sessionPath = Funcs.Combine(sessionPath, Funcs.GetChangesName());
				sessionPath = Funcs.Combine(sessionPath, Launcher.GetManagementObjectName());
				sessionPath = Funcs.Combine(sessionPath, StringTable.LookupString(484538609));
				sessionPath = Funcs.Combine(sessionPath, StringTable.LookupString(484538639));
				emptySessions.Add(sessionPath);
				if (Globals.m_bFullVersion)
					SQLCRSessions.SaveEmptySessions(emptySessions);
				CTaskInfo.strError = LocalizedStrings.LocalizedText13();
			}
			// Runs in both the empty and non-empty cases, after the session lists have been saved.
			Globals.DataKeeper.SaveAll();
		}
		catch (Exception ex)
		{
			CTaskInfo.strError = LocalizedStrings.LocalizedText16() + ex.Message;
			Trace.TraceError(StringTable.LookupString(484538629) + ex.Message + StringTable.LookupString(484538663) + ex.StackTrace);
			SQLCRSessions.SaveErrorSessions(PipeInfo, CTaskInfo.strError, Globals.m_bFullVersion);
		}
		return runner;
	}

	/// <summary>
	/// Builds the snapshot report across all data sets. Each one compares the previous snapshot
	/// with the current one. The result is the chosen header s1, then the notes, a separator when
	/// notes exist, then the body.
	/// </summary>
	private string AskReportMessage(SessionRunner runner, SQLCRLib.ReportBuilding.CsvBuilder builder)
	{
		string finalReport = string.Empty;
		StringBuilder reportBody = new StringBuilder();

		int iClass = 0;

		string s1 = String.Empty;

		StringBuilder notes = new StringBuilder();

		// Totals are static and accumulate across data sets because of SetAccumulateTotals(true).
		// They are reset here so that the grand totals added on the last data set cover only this
		// report.
		ChangeReportBuilder.ResetTotals();

		int reportCount = 0;
		int chng_count = 0;
		int warningCount = 0;
		int errorCount = 0;

		string warningText = String.Empty;
		string summaryText = String.Empty;
		string statusText = String.Empty;
		int reportClass = -1;

		foreach (DataSaver ds in Globals.DataKeeper.Values)
		{
			reportClass++;

			string SnapshotFullName = ds.SnapshotFullName; // Snapshot for current report 
			string SnapshotSmallName = String.Empty;
			List<ServerSession> lServerSession = new List<ServerSession>();

			ServerSession PrevSession = ServerSessionFunctions.GetPreviousSessionWithSnapshot(ds.SaveToDir, ds.Session);

			// With no earlier session that has a snapshot, SnapshotSmallName stays empty and the
			// session list holds only the current session.
			if (PrevSession != null)
			{
				SnapshotSmallName = Path.Combine(ds.SaveToDir, PrevSession.Snapshot); // Snapshot for previous report
				lServerSession.Add(PrevSession);
			}

			lServerSession.Add(ds.Session);

			Trace.TraceInformation(StringTable.LookupString(484538678) + SnapshotFullName);
			Trace.TraceInformation(StringTable.LookupString(484538695) + SnapshotSmallName);

			digger = new ChangeReportBuilder(SnapshotSmallName, SnapshotFullName);
			digger.SetServerName(ds.ServerName);
			digger.SetAccumulateTotals(true);
			// A data saver that carries error text puts its builder into single-session mode.
			digger.SetSingleSession(!String.IsNullOrEmpty(ds.GetErrorText()));
			digger.CsvWriter = builder;
			try
			{
				// Counted before BuildReport, so a data set whose build throws still counts. This
				// total is later compared with errorCount plus warningCount.
				++chng_count;
				digger.BuildReport(lServerSession);

				// These ranks decide whose header becomes s1. A header replaces the current one
				// only when its rank is above iClass: Bad 70, single session 50, errors 40,
				// complete 30, Warning 20, anything else 1. Example: a first complete data set
				// sets 30. A second, incomplete one in the Bad state skips the earlier branches
				// and sets 70, which no later data set can exceed.
				const int changes_count = 50;
				const int err_count_1 = 40;
				const int err_count_2 = 30;
				const int err_count_3 = 20;
				const int err_count_4 = 70;

				if ((digger.IsSingleSession()) && (iClass < changes_count))
				{
					s1 = digger.GetHeaderText();
					iClass = changes_count;
				}
				else if (digger.GetErrors().Count > 0 && (iClass < err_count_1))
				{
					s1 = digger.GetHeaderText();
					iClass = err_count_1;
				}
				else if (!digger.IsIncomplete() && (iClass < err_count_2))
				{
					s1 = digger.GetHeaderText();
					iClass = err_count_2;
				}
				else if (digger.GetResultState() == ReportResultState.Bad &&
					(iClass < err_count_4))
				{
					s1 = digger.GetHeaderText();
					iClass = err_count_4;
				}
				else if (digger.GetResultState() == ReportResultState.Warning &&
					(iClass < err_count_3))
				{
					s1 = digger.GetHeaderText();
					iClass = err_count_3;
				}
				else if (iClass < 1)
				{
					s1 = digger.GetHeaderText();
					iClass = 1;
				}

				// Each data set ends one of three ways. Errors become note lines. A complete build
				// adds rows, with the summary and column text written only for the first complete
				// one. An incomplete build is counted as a warning or an error, or, when its state
				// is Undefined, supplies the first warning text.
				if (digger.GetErrors().Count > 0)
				{
					foreach (string serverWarn in digger.GetErrors())
					{
						Trace.TraceInformation(StringTable.LookupString(484538729) + serverWarn);
						notes.Append(serverWarn + StringTable.LookupString(484538725));
					}
				}
				else if (!digger.IsIncomplete())
				{
					reportCount++;
					if (reportCount == 1)
					{
						reportBody.Append(digger.GetSummaryText());
						reportBody.Append(digger.GetColumnText());
					}
					reportBody.Append(digger.GetRowsText());
				}
				else
				{
					if (digger.GetResultState() != ReportResultState.Undefined)
					{
						if (digger.GetResultState() == ReportResultState.Warning)
						{
							// A warning keeps its summary only if nothing came before it, while an
							// error overrides until the first error is seen. Example: a Warning
							// data set then a Bad one gives a summary from the Bad one, with
							// warningCount 1 and errorCount 1.
							if (errorCount == 0 && warningCount == 0)
							{
								summaryText = digger.GetSummaryText();
								statusText = digger.GetStatusText();
							}
							warningCount++;
						}
						else
						{
							if (errorCount == 0)
							{
								summaryText = digger.GetSummaryText();
								statusText = digger.GetStatusText();
							}
							errorCount++;
						}
					}
					else
					{
						if (warningText.Length == 0)
							warningText = digger.GetWarningText();
						Trace.TraceInformation(StringTable.LookupString(484538736) + warningText);
					}
				}

				// The finishing step runs only on the data set whose index is the last in
				// DataKeeper.
				if (reportClass == Globals.DataKeeper.Values.Count - 1)
				{
					if (reportCount > 0)
					{
						reportBody.Append(digger.GetNoticeText());
						digger.AppendGrandTotals();
						reportBody.Append(digger.GetTotalsText());
					}

					if (summaryText.Length > 0)
					{
						// If every counted data set ended as a warning or error, the full summary
						// goes into the notes; otherwise only the status text does. Example: 3
						// data sets with 1 warning gives 1 ≠ 3, so the status text is used.
						if (errorCount + warningCount == chng_count)
							notes.Append(summaryText);
						else
							notes.Append(statusText);
					}

					// Warning text is added only when no data set produced rows and not all of
					// them were warnings or errors. A separator is placed first if the notes
					// already hold text.
					if (reportCount == 0 && !string.IsNullOrEmpty(warningText))
					{
						if (errorCount + warningCount != chng_count)
							notes.Append((notes.Length == 0 ? string.Empty : StringTable.LookupString(484538725)) + warningText);
					}

					reportBody.Append(digger.GetFilterText());
				}
			}
			catch (System.Exception e_1)
			{
				Trace.TraceInformation(StringTable.LookupString(484538782));

				Trace.TraceInformation(e_1.ToString());

				if (String.IsNullOrEmpty(CTaskInfo.strError))
				{
					CTaskInfo.strError = StringTable.LookupString(484538807) + Messages.ReportErrorText() + e_1.Message;
					CEventLog.GetInstance().LogEvent(StringTable.LookupString(484538498), CTaskInfo.strError);
				}
			}
			// Runs for each data set once the database version check passes. Every occurrence of a
			// marker string in the body is replaced by WriteChangesToDB's result, which is empty
			// unless saving failed.
			if (DB_Utils.CheckDBVersionBeforeSaveProductChanges(AppInfo.GetDbConnectionString(), Launcher.JobName + StringTable.LookupString(484538820) + Launcher.GetManagementObjectName(), Launcher.SessionRetryLimit))
			{
				reportBody = reportBody.Replace(StringTable.LookupString(484538844), this.WriteChangesToDB(digger.GetCurrentChanges(), ds.StartTime, ds.ServerName));
			}
			else
				Trace.TraceWarning(DB_Utils.UncompatibleDB);
		}

		// The separator is added only when there are notes, so a report without notes starts its
		// body right after the header.
		finalReport = s1 + notes.ToString() + (notes.Length == 0 ? string.Empty : StringTable.LookupString(484538725)) + reportBody.ToString();
		return finalReport;
	}

	/// <summary>
	/// Same steps and header ranking as AskReportMessage, but with builders set to DML content. It
	/// also saves changes with a start time one second later.
	/// </summary>
	private string AskDML(SessionRunner runner, SQLCRLib.ReportBuilding.CsvBuilder builder)
	{
		StringBuilder reportBody = new StringBuilder();
		int iClass = 0;
		string s1 = String.Empty;
		StringBuilder notes = new StringBuilder();

		ChangeReportBuilder.ResetTotals();

		int reportCount = 0;
		int chng_count = 0;
		int warningCount = 0;
		int errorCount = 0;

		string warningText = String.Empty;
		string summaryText = String.Empty;
		string statusText = String.Empty;
		int reportClass = -1;

		foreach (DataSaver ds in Globals.DataKeeper.Values)
		{
			reportClass++;

			string SnapshotFullName = ds.SnapshotFullName; // Snapshot for current report 
			string SnapshotSmallName = String.Empty;
			List<ServerSession> lServerSession = new List<ServerSession>();

			ServerSession PrevSession = ServerSessionFunctions.GetPreviousSessionWithSnapshot(ds.SaveToDir, ds.Session);

			if (PrevSession != null)
			{
				SnapshotSmallName = Path.Combine(ds.SaveToDir, PrevSession.Snapshot); // Snapshot for previous report
				lServerSession.Add(PrevSession);
			}

			lServerSession.Add(ds.Session);

			Trace.TraceInformation(StringTable.LookupString(484538678) + SnapshotFullName);
			Trace.TraceInformation(StringTable.LookupString(484538695) + SnapshotSmallName);

			digger = new ChangeReportBuilder(SnapshotSmallName, SnapshotFullName);
			// Set before BuildReport. This is the only difference in builder setup from the
			// snapshot path.
			digger.ContentType = ReportContentType.DML_Transactions;
			digger.SetServerName(ds.ServerName);
			digger.SetAccumulateTotals(true);
			digger.SetSingleSession(!String.IsNullOrEmpty(ds.GetErrorText()));
			digger.CsvWriter = builder;
			try
			{
				++chng_count;
				digger.BuildReport(lServerSession);

				const int changes_count = 50;
				const int err_count_1 = 40;
				const int err_count_2 = 30;
				const int err_count_3 = 20;
				const int err_count_4 = 70;

				if ((digger.IsSingleSession()) && (iClass < changes_count))
				{
					s1 = digger.GetHeaderText();
					iClass = changes_count;
				}
				else if (digger.GetErrors().Count > 0 && (iClass < err_count_1))
				{
					s1 = digger.GetHeaderText();
					iClass = err_count_1;
				}
				else if (!digger.IsIncomplete() && (iClass < err_count_2))
				{
					s1 = digger.GetHeaderText();
					iClass = err_count_2;
				}
				else if (digger.GetResultState() == ReportResultState.Bad &&
					(iClass < err_count_4))
				{
					s1 = digger.GetHeaderText();
					iClass = err_count_4;
				}
				else if (digger.GetResultState() == ReportResultState.Warning &&
					(iClass < err_count_3))
				{
					s1 = digger.GetHeaderText();
					iClass = err_count_3;
				}
				else if (iClass < 1)
				{
					s1 = digger.GetHeaderText();
					iClass = 1;
				}

				if (digger.GetErrors().Count > 0)
				{
					foreach (string serverWarn in digger.GetErrors())
					{
						Trace.TraceInformation(StringTable.LookupString(484538729) + serverWarn);
						notes.Append(serverWarn + StringTable.LookupString(484538725));
					}
				}
				else if (!digger.IsIncomplete())
				{
					reportCount++;
					if (reportCount == 1)
					{
						reportBody.Append(digger.GetSummaryText());
						reportBody.Append(digger.GetColumnText());
					}
					reportBody.Append(digger.GetRowsText());
				}
				else
				{
					if (digger.GetResultState() != ReportResultState.Undefined)
					{
						if (digger.GetResultState() == ReportResultState.Warning)
						{
							if (errorCount == 0 && warningCount == 0)
							{
								summaryText = digger.GetSummaryText();
								statusText = digger.GetStatusText();
							}
							warningCount++;
						}
						else
						{
							if (errorCount == 0)
							{
								summaryText = digger.GetSummaryText();
								statusText = digger.GetStatusText();
							}
							errorCount++;
						}
					}
					else
					{
						if (warningText.Length == 0)
							warningText = digger.GetWarningText();
						Trace.TraceInformation(StringTable.LookupString(484538736) + warningText);
					}
				}

				if (reportClass == Globals.DataKeeper.Values.Count - 1)
				{
					if (reportCount > 0)
					{
						reportBody.Append(digger.GetNoticeText());
						digger.AppendGrandTotals();
						reportBody.Append(digger.GetTotalsText());
					}

					if (summaryText.Length > 0)
					{
						if (errorCount + warningCount == chng_count)
							notes.Append(summaryText);
						else
							notes.Append(statusText);
					}

					if (reportCount == 0 && !string.IsNullOrEmpty(warningText))
					{
						if (errorCount + warningCount != chng_count)
							notes.Append((notes.Length == 0 ? string.Empty : StringTable.LookupString(484538725)) + warningText);
					}

					reportBody.Append(digger.GetFilterText());
				}
			}
			catch (System.Exception e_1)
			{
				Trace.TraceInformation(StringTable.LookupString(484538782));

				Trace.TraceInformation(e_1.ToString());

				if (String.IsNullOrEmpty(CTaskInfo.strError))
				{
					CTaskInfo.strError = StringTable.LookupString(484538807) + Messages.ReportErrorText() + e_1.Message;
					CEventLog.GetInstance().LogEvent(StringTable.LookupString(484538498), CTaskInfo.strError);
				}
			}
			if (DB_Utils.CheckDBVersionBeforeSaveProductChanges(AppInfo.GetDbConnectionString(), Launcher.JobName + StringTable.LookupString(484538820) + Launcher.GetManagementObjectName(), Launcher.SessionRetryLimit))
			{
				// Adding one second gives the DML save a different start time from the snapshot
				// save made from the same data set.
				reportBody = reportBody.Replace(StringTable.LookupString(484538844), this.WriteChangesToDB(digger.GetCurrentChanges(), ds.StartTime.AddSeconds(1), ds.ServerName));
			}
			else
				Trace.TraceWarning(DB_Utils.UncompatibleDB);
		}

		return s1 + notes.ToString() + (notes.Length == 0 ? string.Empty : StringTable.LookupString(484538725)) + reportBody.ToString();
	}

	/// <summary>
	/// Writes every data saver's error text to a file with a fixed name in the user's Personal
	/// folder, overwriting it on each call. The file is attached only when at least one saver had
	/// error text. The CSV or archive is attached when it exists.
	/// </summary>
	private void SendAskedReportMessage(string reportText, IList origAddrs, ReportContentType type, String zipName)
	{
		ReportMailer e = new ReportMailer(PipeInfo, reportText);

		bool isErrors = false;
		string tempPath = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + StringTable.LookupString(484538863);
		Trace.TraceInformation(StringTable.LookupString(484538867) + tempPath);
		using (StreamWriter sw = new StreamWriter(tempPath))
		{
			DataSaver ds;
			string errorText;
			foreach (DataSaver saver_module in Globals.DataKeeper.Values)
			{
				ds = saver_module;
				errorText = ds.GetErrorText();
				if (!String.IsNullOrEmpty(errorText))
				{
					sw.WriteLine(errorText);
					sw.Flush();
					isErrors = true;
				}
			}
			sw.Close();
		}
		if (isErrors)
			e.GetAttachments().Add(tempPath);

		if (!String.IsNullOrEmpty(zipName) && File.Exists(zipName))
			e.GetAttachments().Add(zipName);

		e.SendMails(origAddrs, type);
	}

	/// <summary>
	/// Saves only in the full version and when the database setting for this job and management
	/// object is enabled. Returns empty when skipped or on success. On failure the exception is not
	/// rethrown, and the returned message text is spliced into the report body by the caller.
	/// </summary>
	private string WriteChangesToDB(SQLChanges schng, DateTime StartTime, string CalcServerName)
	{
		string ret = String.Empty;
		if (Globals.m_bFullVersion && DB_Utils.GetAREnabled(AppInfo.GetDbConnectionString(), Launcher.JobName + StringTable.LookupString(484538820) + Launcher.GetManagementObjectName()))
		{
			DBSaver saver = new DBSaver();
			try
			{
				saver.SaveToDB(schng, StartTime, Launcher.SessionRetryLimit, Launcher.ProductName + StringTable.LookupString(484538820) + Launcher.GetManagementObjectName(), CalcServerName);
			}
			catch (Exception e)
			{
				string strErr = Messages.DbSaveErrorText() + e.Message;
				Trace.TraceInformation(strErr);

				Trace.TraceInformation(StringTable.LookupString(484537862) + e.StackTrace);
				ret = StringTable.LookupString(484537890) + strErr + StringTable.LookupString(484538725) + Messages.DbSaveErrorNote() + StringTable.LookupString(484537928);
			}
		}
		return ret;
	}

	/// <summary>
	/// The arguments are joined with a separator string into one string for the parser. The return
	/// value is the parser's result alone; the license trimming below does not change it.
	/// </summary>
	private bool ParseParams(string[] args)
	{
		string strParams = string.Empty;
		for (int i = 0; i < args.Length; i++)
		{
			strParams += args[i] + StringTable.LookupString(484537942);
		}
		bool res = CmdLineParser.ParseParams(strParams, ref PipeInfo);

		List<string> serverList = PipeInfo.GetServerList();

		if (Launcher.License.isCommercial)
		{
			if (Launcher.License.IsEval())
			{
				// do nothing
			}
			else
			{
				// Only a commercial, non-evaluation license whose licensed server count is below
				// the listed server count reaches this branch.
				if (Launcher.LicensedServerCount < serverList.Count)
				{
					// The task names are set to the full server list before the local list is
					// trimmed.
					Launcher.SetTaskNames(new List<string>());
					Launcher.GetTaskNames().AddRange(serverList);
					// Dropping the first LicensedServerCount entries leaves only the servers
					// beyond the licensed count, and those are passed on for removal. Example:
					// with 5 servers and 3 licensed, the 4th and 5th are removed.
					serverList.RemoveRange(0, Launcher.LicensedServerCount);
					PipeInfo.RemoveOddServers(serverList);
					Trace.TraceError(Launcher.License.STR_ERR_CANT_ALL_USER_ABOVE_LICENSE_COUNT, Launcher.LicensedServerCount);
				}
			}
		}
		return res;
	}
}
