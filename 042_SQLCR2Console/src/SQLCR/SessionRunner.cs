/*
 * Runs one collection pass over every server registered in Globals.DataKeeper and saves what it
 * finds. Each server gets a ServerWorker, whose DumpServerInfo reads server-level, per-database
 * and, in the full version, per-object metadata through the Info classes and writes each list
 * through a SqlDumper. On the first run the workers are queued to the thread pool and RunSessions
 * polls each one until its done flag is set; on later runs the servers are processed one after
 * another on the calling thread. In the full version a worker also runs a server trace script
 * before collecting metadata, then gathers trace, history and DML audit data, saving the session
 * after each step. A failure inside one server's DumpServerInfo is written to that server's error
 * stream and does not stop the other servers.
 */
using EllaVan;
using SQLCRLib;
using SQLCRLib.DataObjects;
using SQLCRLib.DatabaseManagment;
using SQLCRLib.DMLAudit;
using SQLCRLib.RegistryManagment;
using SQLCRLib.SQLHistory;
using SQLCRLib.SQLSnapshot;
using SQLCRLib.SQLTrace;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using SQLCRLib.ServerSessions.Version1;
using SQLCRLib.ServerSessions;

/// <summary>
/// Defines implementation details of domain-specific task
/// </summary>
public sealed class SessionRunner
{
	/// <summary>
	/// Task settings that supply the server list, the local save path and the management object
	/// name. This instance is passed to every worker created on the first run.
	/// </summary>
	private CTaskInfo m_oTaskInfo;

	public SessionRunner(CTaskInfo oTaskInfo)
	{
		m_oTaskInfo = oTaskInfo;
	}

	/// <summary>
	/// Static and shared by all SessionRunner instances. It chooses between the parallel
	/// thread-pool path and the sequential path in RunSessions; this class only reads it.
	/// </summary>
	internal static bool isFirstRun = true;

	public void RunSessions()
	{
		// Setup steps come first and run in order on the calling thread. Any exception from them
		// or from the workers' constructors is traced and rethrown, so the closing trace at the
		// end is skipped and the caller sees the failure.
		Trace.TraceInformation(StringTable.LookupString(484527652));
		try
		{
			// DirectoryMap has to be ready before any worker calls DirectoryMap.ResolveDirectory
			// inside the trace-script methods.
			DirectoryMap.EnsureInitialized();
			// Registers the task's servers in DataKeeper. Its Keys are what both branches below
			// iterate, so a server added here gets a worker.
			Globals.DataKeeper.AddRange(m_oTaskInfo.GetServerList(), m_oTaskInfo.LocalSavePath, m_oTaskInfo.strManagmentObjectName);
			Globals.DataKeeper.CheckServersOnSessions();
			Globals.DataKeeper.FillNewTypesToFirstOmit();
			TraceManager.ManageCollectionTracing(m_oTaskInfo.LocalSavePath, m_oTaskInfo.strManagmentObjectName);
			DMLAuditManager.RemoveFromNoneAuditedServers(m_oTaskInfo.LocalSavePath, m_oTaskInfo.strManagmentObjectName);
			Trace.TraceInformation(string.Format(StringTable.LookupString(484527716), Globals.RegistryConfiguration.LSSEnabled));

			// First pass: one worker per server runs in parallel. Later passes: the same work runs
			// sequentially.
			if (isFirstRun)
			{
				List<ServerWorker> lWorkers = new List<ServerWorker>();
				foreach (string sServer in Globals.DataKeeper.Keys)
				{
					Trace.TraceInformation(StringTable.LookupString(484527750) + sServer + StringTable.LookupString(484527787) + DateTime.Now.ToLongTimeString());
					// The constructor already runs on this thread. It fetches or creates the
					// server's DataSaver and starts its session before the work item is queued, so
					// every session is started in key order.
					ServerWorker oWorker = new ServerWorker(sServer, m_oTaskInfo);
					lWorkers.Add(oWorker);
					// QueueUserWorkItem with only a callback passes null state, which
					// ExecuteWorker ignores.
					ThreadPool.QueueUserWorkItem(new WaitCallback(oWorker.ExecuteWorker));
				}

				// Waits for the workers in list order, checking each one every 50 ms. The loop
				// ends only after every worker reports done, so the total wait is set by the
				// slowest server. A worker that is already finished costs just the one initial
				// sleep.
				for (int i = 0; i < lWorkers.Count; i++)
				{
					Thread.Sleep(50);
					// IsDone turns true once DumpServerInfo's finally block has run, including
					// when collection threw, so a failed server still ends this wait.
					while (!lWorkers[i].IsDone())
						Thread.Sleep(50);
				}
				Trace.TraceInformation(StringTable.LookupString(484527782) + DateTime.Now.ToLongTimeString());
			}
			else
			{
				// Later passes call DumpServerInfo directly, one server at a time. The worker here
				// is built from Launcher.TaskInfo, not from m_oTaskInfo.
				foreach (string sServer in Globals.DataKeeper.Keys)
				{
					Trace.TraceInformation(StringTable.LookupString(484527750) + sServer + StringTable.LookupString(484527787) + DateTime.Now.ToLongTimeString());
					ServerWorker oWorker = new ServerWorker(sServer, Launcher.TaskInfo);
					oWorker.DumpServerInfo();
					Trace.TraceInformation(StringTable.LookupString(484527818) + DateTime.Now.ToLongTimeString());
				}
			}

			// Both branches block until every server is processed, so dump-file management sees
			// all of this pass's output.
			Globals.DataKeeper.ManageDumpFiles();
		}
		catch (Exception ex)
		{
			Trace.TraceInformation(StringTable.LookupString(484527833) + ex.ToString());
			// A bare throw rethrows with the original stack trace preserved.
			throw;
		}
		Trace.TraceInformation(StringTable.LookupString(484527882));
	}

	/// <summary>
	/// Does the work for one server in one pass. It owns the DataSaver taken from DataKeeper and a
	/// DMLAuditManager bound to that saver; both live as long as the worker.
	/// </summary>
	internal sealed class ServerWorker
	{
		#region variables

		CTaskInfo m_oTaskInfo = null;
		/// <summary>
		/// Completion flag. RunSessions polls it through IsDone; DumpServerInfo's finally block and
		/// ExecuteWorker both set it to true.
		/// </summary>
		bool m_bJobFinished = false;
		/// <summary>
		/// Per-server storage and session object. It carries the server name and type, the save
		/// paths, the LCID, the log path and the trace log version that the methods below read and
		/// write.
		/// </summary>
		DataSaver m_oDataSaver = null;
		/// <summary>
		/// Collects DML audit trigger data. The column and index steps feed it while databases are
		/// scanned, and SaveServerTrigersDML later saves and acts on it.
		/// </summary>
		DMLAuditManager m_oDMLAuditManager = null;

		#endregion

		#region constructor
		/// <summary>
		/// Order matters here: the saver's session is started before the audit manager is created
		/// over that saver. An exception from either call propagates to RunSessions.
		/// </summary>
		internal ServerWorker(string sServer, CTaskInfo oTaskInfo)
		{
			this.m_oTaskInfo = oTaskInfo;

			this.m_oDataSaver = Globals.DataKeeper.GetOrCreateDataServerByServer(
				sServer,
				oTaskInfo.LocalSavePath,
				oTaskInfo.strManagmentObjectName
				);
			this.m_oDataSaver.StartSession();
			this.m_oDMLAuditManager = new DMLAuditManager(
				this.m_oDataSaver,
				oTaskInfo
				);
		}
		#endregion

		#region public methods
		public bool IsDone()
		{
			return this.m_bJobFinished;
		}
		#endregion

		#region private methods

		/// <summary>
		/// Thread-pool entry point; param is unused. The flag is already set by DumpServerInfo's
		/// finally block, so setting it again here changes nothing.
		/// </summary>
		internal void ExecuteWorker(object param)
		{
			DumpServerInfo();
			this.m_bJobFinished = true;
		}

		/// <summary>
		/// Collection order: detect the server version, optionally prepare the trace script, dump
		/// the server-level categories, then per-database categories, then close the connection
		/// info, sort the dump and save the session. In the full version, trace, history, DML audit
		/// and server-tracing steps follow, each followed by a save. Any exception skips the
		/// remaining steps and goes to the catch block below.
		/// </summary>
		internal void DumpServerInfo()
		{
			SqlDumper sqldumper = new SqlDumper(m_oDataSaver);

			Info info = null;
			try
			{
				info = new Info(m_oDataSaver);
				info.DetectServerVersion();

				// A version problem aborts the whole collection for this server. The outer catch
				// writes the message to the error stream and calls ErrorDump.
				if (info.IsServerVersionProblem())
					throw new Exception(Messages.hp());

				// Failures while preparing the trace are swallowed so metadata collection still
				// runs. Only Server2K and Server2K5 servers get a trace script. That step also
				// fills the dumper's trace names, file count, Lcid and PathToLog, which
				// SaveTraceData reads later.
				try
				{
					if (Globals.m_bFullVersion
						&& !SqlSnapshotFunction.IsOmitTraceServer(m_oDataSaver.ServerName))
						if (m_oDataSaver.ServerType == ServerType.Server2K)
						{
							SaveTrace_Security_FixedServerRole_2k(sqldumper);
						}
						else if (m_oDataSaver.ServerType == ServerType.Server2K5)
						{
							SaveTrace_Security_FixedServerRole_2k5(sqldumper);
						}
				}
				catch { }

				// Each category follows the same steps: trace a start marker, build the Info
				// reader over the shared info, fetch the details, dump them, copy any invalid text
				// to the error stream, then trace the end marker. A category flagged isInvalid
				// does not stop the ones after it.
				Trace.TraceInformation(m_oDataSaver.ServerName + " SS:" + DateTime.Now.ToLongTimeString());
				Info.ServerInstance si = new Info.ServerInstance(info);
				List<Info.ServerInstance.Details> lServerInstance = si.GetDetails();
				sqldumper.SaveDump(lServerInstance);
				if (si.isInvalid)
					sqldumper.swErr.WriteLine(si.invalid);
				Trace.TraceInformation(StringTable.LookupString(484529787) + DateTime.Now.ToLongTimeString());

				Trace.TraceInformation(m_oDataSaver.ServerName + " DS:" + DateTime.Now.ToLongTimeString());
				// The database list is kept because the per-database loop below iterates it.
				Info.Database db = new Info.Database(info);
				List<Info.Database.Details> lDatabases = db.GetDetails();
				sqldumper.SaveDump(lDatabases);
				if (db.isInvalid)
					sqldumper.swErr.WriteLine(db.invalid);
				Trace.TraceInformation(StringTable.LookupString(484529787) + DateTime.Now.ToLongTimeString());

				Trace.TraceInformation(m_oDataSaver.ServerName + " Login:" + DateTime.Now.ToLongTimeString());
				Info.Login l = new Info.Login(info);
				List<Info.Login.Details> lLogin = l.GetDetails();
				sqldumper.SaveDump(lLogin);
				if (l.isInvalid)
					sqldumper.swErr.WriteLine(l.invalid);
				Trace.TraceInformation(StringTable.LookupString(484529787) + DateTime.Now.ToLongTimeString());

				Trace.TraceInformation(m_oDataSaver.ServerName + " SR:" + DateTime.Now.ToLongTimeString());
				Info.ServerRole sr = new Info.ServerRole(info);
				List<Info.ServerRole.Details> lSR = sr.GetDetails();
				sqldumper.SaveDump(lSR);
				if (sr.isInvalid)
					sqldumper.swErr.WriteLine(sr.invalid);
				Trace.TraceInformation(StringTable.LookupString(484529787) + DateTime.Now.ToLongTimeString());

				Trace.TraceInformation(m_oDataSaver.ServerName + " C:" + DateTime.Now.ToLongTimeString());
				Info.Credential c = new Info.Credential(info);
				List<Info.Credential.Details> lC = c.GetDetails();
				sqldumper.SaveDump(lC);
				if (c.isInvalid)
					sqldumper.swErr.WriteLine(c.invalid);
				Trace.TraceInformation(StringTable.LookupString(484529787) + DateTime.Now.ToLongTimeString());

				Trace.TraceInformation(m_oDataSaver.ServerName + " J&S:" + DateTime.Now.ToLongTimeString());
				Info.SQLAgentJobs sqljobs = new Info.SQLAgentJobs(info);
				List<Info.SQLAgentJobs.Details> lSqlJobs = sqljobs.GetDetails();
				sqldumper.SaveDump(lSqlJobs);
				if (sqljobs.isInvalid)
					sqldumper.swErr.WriteLine(sqljobs.invalid);
				Trace.TraceInformation(StringTable.LookupString(484529787) + DateTime.Now.ToLongTimeString());

				Trace.TraceInformation(m_oDataSaver.ServerName + " JS:" + DateTime.Now.ToLongTimeString());
				Info.SQLAgentJobSteps sqljobsteps = new Info.SQLAgentJobSteps(info);
				List<Info.SQLAgentJobSteps.Details> lSqlJobSteps = sqljobsteps.GetDetails();
				sqldumper.SaveDump(lSqlJobSteps);
				if (sqljobsteps.isInvalid)
					sqldumper.swErr.WriteLine(sqljobsteps.invalid);
				Trace.TraceInformation(StringTable.LookupString(484529787) + DateTime.Now.ToLongTimeString());

				Trace.TraceInformation(m_oDataSaver.ServerName + " JSc:" + DateTime.Now.ToLongTimeString());
				Info.SQLAgentJobsSchedules sqljobschedules = new Info.SQLAgentJobsSchedules(info);
				List<Info.SQLAgentJobsSchedules.Details> lSqlJobSchedules = sqljobschedules.GetDetails();
				sqldumper.SaveDump(lSqlJobSchedules);
				if (sqljobschedules.isInvalid)
					sqldumper.swErr.WriteLine(sqljobschedules.invalid);
				Trace.TraceInformation(StringTable.LookupString(484529787) + DateTime.Now.ToLongTimeString());

				// Only databases not flagged invalid get per-database details. For example, with
				// three databases where the second is invalid, users, roles and schemas are
				// collected for the first and third only.
				for (int i = 0; i < lDatabases.Count; i++)
					if (!lDatabases[i].isInvalid)
					{
						string sDatabaseName = lDatabases[i].name;

						Trace.TraceInformation(m_oDataSaver.ServerName + CommonResources.SPACE + sDatabaseName + CommonResources.USER_INFO_STR + DateTime.Now.ToLongTimeString());
						Info.DBUser u = new Info.DBUser(info, lDatabases[i].name);
						List<Info.DBUser.Details> lU = u.GetDetails();
						sqldumper.SaveDump(lU);
						if (u.isInvalid)
							sqldumper.swErr.WriteLine(u.invalid);
						Trace.TraceInformation(StringTable.LookupString(484529787) + DateTime.Now.ToLongTimeString());

						Trace.TraceInformation(m_oDataSaver.ServerName + CommonResources.SPACE + sDatabaseName + CommonResources.DB_ROLE_INFO_STR + DateTime.Now.ToLongTimeString());
						Info.DBDbRole dr = new Info.DBDbRole(info, lDatabases[i].name);
						List<Info.DBDbRole.Details> ldr = dr.GetDetails();
						sqldumper.SaveDump(ldr);
						if (dr.isInvalid)
							sqldumper.swErr.WriteLine(dr.invalid);
						Trace.TraceInformation(StringTable.LookupString(484529787) + DateTime.Now.ToLongTimeString());

						Trace.TraceInformation(m_oDataSaver.ServerName + CommonResources.SPACE + sDatabaseName + StringTable.LookupString(484530102) + DateTime.Now.ToLongTimeString());
						Info.DBAppRole ar = new Info.DBAppRole(info, lDatabases[i].name);
						List<Info.DBAppRole.Details> lar = ar.GetDetails();
						sqldumper.SaveDump(lar);
						if (ar.isInvalid)
							sqldumper.swErr.WriteLine(ar.invalid);
						Trace.TraceInformation(StringTable.LookupString(484529787) + DateTime.Now.ToLongTimeString());

						Trace.TraceInformation(m_oDataSaver.ServerName + CommonResources.SPACE + sDatabaseName + CommonResources.SCHEMA_INFO_STR + DateTime.Now.ToLongTimeString());
						Info.DBSchema schema = new Info.DBSchema(info, lDatabases[i].name);
						List<Info.DBSchema.Details> lschema = schema.GetDetails();
						sqldumper.SaveDump(lschema);
						if (schema.isInvalid)
							sqldumper.swErr.WriteLine(schema.invalid);
						Trace.TraceInformation(StringTable.LookupString(484529787) + DateTime.Now.ToLongTimeString());

						// Object-level details (tables, views, columns, procedures, indexes,
						// constraints, keys, triggers and functions) are gathered only when the
						// full-version flag is set.
						if (Globals.m_bFullVersion)
						{
							// Table descriptions in Enterprise Version only
							Trace.TraceInformation(m_oDataSaver.ServerName + CommonResources.SPACE + sDatabaseName + CommonResources.TABLE_INFO_STR + DateTime.Now.ToLongTimeString());
							Info.DBTable t = new Info.DBTable(info, lDatabases[i].name);
							List<Info.DBTable.Details> lT = t.GetDetails();
							sqldumper.SaveDump(lT);
							if (t.isInvalid)
								sqldumper.swErr.WriteLine(t.invalid);
							Trace.TraceInformation(StringTable.LookupString(484529787) + DateTime.Now.ToLongTimeString());

							Trace.TraceInformation(m_oDataSaver.ServerName + CommonResources.SPACE + sDatabaseName + StringTable.LookupString(484529196) + DateTime.Now.ToLongTimeString());
							Info.DBView v = new Info.DBView(info, lDatabases[i].name);
							List<Info.DBView.Details> lV = v.GetDetails();
							sqldumper.SaveDump(lV);
							if (v.isInvalid)
								sqldumper.swErr.WriteLine(v.invalid);
							Trace.TraceInformation(StringTable.LookupString(484529787) + DateTime.Now.ToLongTimeString());

							Trace.TraceInformation(m_oDataSaver.ServerName + CommonResources.SPACE + sDatabaseName + StringTable.LookupString(484529229) + DateTime.Now.ToLongTimeString());
							// Unlike the other steps, DBColumns receives the audit manager and the
							// dumper and writes its own output. It gets the table list from the
							// step above, so the table step must run first. It also fills the
							// audit manager's trigger list, whose count is traced below.
							Info.DBColumns col = new Info.DBColumns(info, lDatabases[i].name, m_oDMLAuditManager, sqldumper);
							col.GetDetails(lT);
							Trace.TraceInformation(string.Format(CommonResources.SERVER_TRIGGERS_COUNT_STR,
									m_oDataSaver.ServerName, m_oDMLAuditManager.dmlTriggersInfo.DMLAuditTriggers.Count));
							if (col.isInvalid)
								sqldumper.swErr.WriteLine(col.invalid);
							Trace.TraceInformation(StringTable.LookupString(484529787) + DateTime.Now.ToLongTimeString());

							Trace.TraceInformation(m_oDataSaver.ServerName + CommonResources.SPACE + sDatabaseName + CommonResources.STORED_PROCED_INFO_STR + DateTime.Now.ToLongTimeString());
							Info.DBStoredProcedure sp = new Info.DBStoredProcedure(info, lDatabases[i].name);
							List<Info.DBStoredProcedure.Details> lSP = sp.GetDetails();
							sqldumper.SaveDump(lSP);
							if (sp.isInvalid)
								sqldumper.swErr.WriteLine(sp.invalid);
							Trace.TraceInformation(StringTable.LookupString(484529787) + DateTime.Now.ToLongTimeString());

							Trace.TraceInformation(m_oDataSaver.ServerName + CommonResources.SPACE + sDatabaseName + CommonResources.VIEW_COLS_INFO_STR + DateTime.Now.ToLongTimeString());
							Info.DBViewColumn vcol = new Info.DBViewColumn(info, lDatabases[i].name);
							List<Info.DBViewColumn.Details> lVcol = vcol.GetDetails();
							sqldumper.SaveDump(lVcol);
							if (vcol.isInvalid)
								sqldumper.swErr.WriteLine(vcol.invalid);
							Trace.TraceInformation(StringTable.LookupString(484529787) + DateTime.Now.ToLongTimeString());

							Trace.TraceInformation(m_oDataSaver.ServerName + CommonResources.SPACE + sDatabaseName + CommonResources.VIEW_INDEXES_INFO_STR + DateTime.Now.ToLongTimeString());
							Info.DBViewIndex vind = new Info.DBViewIndex(info, lDatabases[i].name);
							List<Info.DBViewIndex.Details> lVind = vind.GetDetails();
							sqldumper.SaveDump(lVind);
							if (vind.isInvalid)
								sqldumper.swErr.WriteLine(vind.invalid);
							Trace.TraceInformation(StringTable.LookupString(484529787) + DateTime.Now.ToLongTimeString());

							Trace.TraceInformation(m_oDataSaver.ServerName + CommonResources.SPACE + sDatabaseName + CommonResources.VIEW_INDEX_COLS_INFO_STR + DateTime.Now.ToLongTimeString());
							Info.DBViewIndexColumn vincol = new Info.DBViewIndexColumn(info, lDatabases[i].name);
							List<Info.DBViewIndexColumn.Details> lVincol = vincol.GetDetails();
							sqldumper.SaveDump(lVincol);
							if (vincol.isInvalid)
								sqldumper.swErr.WriteLine(vincol.invalid);
							Trace.TraceInformation(StringTable.LookupString(484529787) + DateTime.Now.ToLongTimeString());

							Trace.TraceInformation(m_oDataSaver.ServerName + CommonResources.SPACE + sDatabaseName + CommonResources.TABLE_INDEXES_INFO_STR + DateTime.Now.ToLongTimeString());
							Info.DBTableIndexes tind = new Info.DBTableIndexes(info, lDatabases[i].name);
							List<Info.DBTableIndexes.Details> lTind = tind.GetDetails();
							// The audit manager's trigger info is updated from the index list
							// before that list is dumped.
							m_oDMLAuditManager.UpdateTriggersByIndexesInfo(lTind);
							sqldumper.SaveDump(lTind);
							if (tind.isInvalid)
								sqldumper.swErr.WriteLine(tind.invalid);
							Trace.TraceInformation(StringTable.LookupString(484529787) + DateTime.Now.ToLongTimeString());

							Trace.TraceInformation(m_oDataSaver.ServerName + CommonResources.SPACE + sDatabaseName + CommonResources.TABLE_CONSTAINTS_INFO_STR + DateTime.Now.ToLongTimeString());
							Info.DBTableConstraints tcon = new Info.DBTableConstraints(info, lDatabases[i].name);
							List<Info.DBTableConstraints.Details> lTcon = tcon.GetDetails();
							sqldumper.SaveDump(lTcon);
							if (tcon.isInvalid)
								sqldumper.swErr.WriteLine(tcon.invalid);
							Trace.TraceInformation(StringTable.LookupString(484529787) + DateTime.Now.ToLongTimeString());

							Trace.TraceInformation(m_oDataSaver.ServerName + CommonResources.SPACE + sDatabaseName + CommonResources.TABLE_KEYS_INFO_STR + DateTime.Now.ToLongTimeString());
							Info.DBTableKeys tk = new Info.DBTableKeys(info, lDatabases[i].name);
							List<Info.DBTableKeys.Details> lTk = tk.GetDetails();
							sqldumper.SaveDump(lTk);
							if (tk.isInvalid)
								sqldumper.swErr.WriteLine(tk.invalid);
							Trace.TraceInformation(StringTable.LookupString(484529787) + DateTime.Now.ToLongTimeString());

							Trace.TraceInformation(m_oDataSaver.ServerName + CommonResources.SPACE + sDatabaseName + CommonResources.TABLE_TRIGGERS_INFO_STR + DateTime.Now.ToLongTimeString());
							Info.DBTableTriggers tt = new Info.DBTableTriggers(info, lDatabases[i].name);
							List<Info.DBTableTriggers.Details> lTt = tt.GetDetails();
							sqldumper.SaveDump(lTt);
							if (tt.isInvalid)
								sqldumper.swErr.WriteLine(tt.invalid);
							Trace.TraceInformation(StringTable.LookupString(484529787) + DateTime.Now.ToLongTimeString());

							Trace.TraceInformation(m_oDataSaver.ServerName + CommonResources.SPACE + sDatabaseName + CommonResources.FUNCTIONS_INFO_STR + DateTime.Now.ToLongTimeString());
							Info.DBFuctions fucs = new Info.DBFuctions(info, lDatabases[i].name);
							List<Info.DBFuctions.Details> lfucs = fucs.GetDetails();
							sqldumper.SaveDump(lfucs);
							if (fucs.isInvalid)
								sqldumper.swErr.WriteLine(fucs.invalid);
							Trace.TraceInformation(StringTable.LookupString(484529787) + DateTime.Now.ToLongTimeString());
						}
					}
				// Connection info is closed before the dump is sorted and the session saved
				// without the flag.
				info.Close();
				sqldumper.SortDump();
				m_oDataSaver.SaveSession(false);

				// Each full-version step is followed by its own SaveSession(false), so a later
				// step that throws still leaves the earlier results saved. SaveTraceData relies on
				// values written by the trace-script method above.
				if (Globals.m_bFullVersion)
				{
					SaveTraceData(sqldumper, m_oDataSaver.ServerType);
					m_oDataSaver.SaveSession(false);
					SaveSQLHistoryData(sqldumper, m_oDataSaver.ServerType);
					m_oDataSaver.SaveSession(false);
					SaveServerTrigersDML(sqldumper);
					m_oDataSaver.SaveSession(false);
					TraceManager.ManageServerTracing(m_oDataSaver, m_oDataSaver.ServerType);
					m_oDataSaver.SaveSession(false);
				}
			}
			catch (Exception ex)
			{
				// Nested try: if writing the warning or ErrorDump fails, that second failure is
				// discarded, so the finally block still runs.
				try
				{
					string warning = DateTime.Now.ToString() + CommonResources.SPACE + m_oDataSaver.ServerName + CommonResources.SPACE + ex.Message;

					Trace.TraceInformation(warning + ex.StackTrace);

					sqldumper.swErr.WriteLine(warning);
					sqldumper.ErrorDump();
				}
				catch { }
			}
			finally
			{
				// Always runs, so RunSessions' polling ends even after an error. The dumper is
				// closed and released, and a full collection is forced after each server.
				m_bJobFinished = true;
				if (info != null)
					info.Close();

				sqldumper.CloseDump();
				sqldumper = null;

				GC.Collect();
			}
		}

		/// <summary>
		/// Saves the server trigger info, then tries to manage DML auditing on the server; a
		/// failure there is only logged, so audit and error info are still collected. Each
		/// collected DMLAuditError is logged separately. Any other exception is logged once by the
		/// outer catch and never reaches DumpServerInfo.
		/// </summary>
		void SaveServerTrigersDML(SqlDumper swDump)
		{
			try
			{
				m_oDMLAuditManager.SaveServerTriggersInfo();
				try
				{
					m_oDMLAuditManager.ManageDMLAuditingOnServer();
				}
				catch (Exception ex)
				{
					string sWarning = DateTime.Now.ToString() + CommonResources.SPACE + m_oDataSaver.ServerName + LocalizedStrings.LocalizedText08() + ex.Message;

					LogTypeWarning(sWarning, sWarning + ex.ToString(), swDump);
				}

				m_oDMLAuditManager.CollectAuditInfo();
				List<DMLAuditError> lErrors = m_oDMLAuditManager.CollectErrorInfo();
				if (lErrors.Count != 0)
				{
					foreach (DMLAuditError oError in lErrors)
						LogTypeWarning(oError.ToString(), oError.ToTrace(), swDump);
				}
			}
			catch (Exception ex)
			{
				string sWarning = DateTime.Now.ToString() + CommonResources.SPACE + m_oDataSaver.ServerName + LocalizedStrings.LocalizedText08() + ex.Message;

				LogTypeWarning(sWarning, sWarning + ex.ToString(), swDump);
			}
		}

		/// <summary>
		/// History is compared against the most recent earlier session that has a snapshot. Without
		/// one the method returns silently and nothing is logged.
		/// </summary>
		void SaveSQLHistoryData(SqlDumper dumper, ServerType serverType)
		{
			string Warning = string.Empty;

			ServerSession oPreviousSession = ServerSessionFunctions.GetPreviousSessionWithSnapshot(m_oDataSaver.SaveToDir, m_oDataSaver.Session);
			if (null == oPreviousSession)
				return;

			try
			{
				// Collects both table data and table structure changes since the previous
				// session's start time into the saver's history file.
				SQLHistoryChanges oSQLHistoryChanges = new SQLHistoryChanges(m_oDataSaver.ServerName, serverType);

				oSQLHistoryChanges.Add(SQLHistoryTypes.TableData);
				oSQLHistoryChanges.Add(SQLHistoryTypes.TableStructure);

				oSQLHistoryChanges.Collect(m_oDataSaver.HistoryFullName, oPreviousSession.StartTime);

				Warning = oSQLHistoryChanges.Warning;
				// A non-empty collector warning goes to the error stream, and to the trace
				// together with the fixed history warning text.
				if (!String.IsNullOrEmpty(Warning))
				{
					string sWarning = DateTime.Now.ToString() + CommonResources.SPACE + m_oDataSaver.ServerName + CommonResources.SPACE + Warning;

					LogTypeWarning(sWarning, sWarning + CommonResources.STR_SQL_HISTORY_WARNING, dumper);
				}
			}
			catch (Exception oException)
			{
				string sWarning = DateTime.Now.ToString() + CommonResources.SPACE + m_oDataSaver.ServerName + CommonResources.SPACE + oException.Message;

				LogTypeWarning(sWarning, sWarning + oException.StackTrace, dumper);
			}
		}

		/// <summary>
		/// Passes Run two versions: the trace version of the previous snapshot session, or the
		/// current TraceLogVersion when there is none, and the current TraceLogVersion. For
		/// example, previous 3 and current 4 gives Run(…, 3, 4); with no previous session it gives
		/// Run(…, 4, 4).
		/// </summary>
		void SaveTraceData(SqlDumper swDump, ServerType serverType)
		{
			TraceCollector tr = null;
			string Warning = string.Empty;

			ServerSession oPreviousSession = ServerSessionFunctions.GetPreviousSessionWithSnapshot(m_oDataSaver.SaveToDir, m_oDataSaver.Session);
			int iTraceVersion = oPreviousSession != null ? oPreviousSession.ServerTrace.Version : m_oDataSaver.TraceLogVersion;

			try
			{
				tr = new TraceCollector(m_oDataSaver.ServerName, serverType);
				tr.TraceFileName = m_oDataSaver.TraceLogFullName;

				tr.Lcid = m_oDataSaver.Lcid;
				tr.pathToLog = m_oDataSaver.PathToLog;
				// The trace name, filter names and file count come from the dumper fields that the
				// trace-script method filled from its result rows.
				tr.Run(swDump.traceName, swDump.traceFilterName, swDump.traceFilterStmtName, swDump.traceFileCount, iTraceVersion, m_oDataSaver.TraceLogVersion);
				Warning = tr.Warning;

				if (!String.IsNullOrEmpty(Warning))
				{
					string sWarning = DateTime.Now.ToString() + CommonResources.SPACE + m_oDataSaver.ServerName + CommonResources.SPACE + Warning;

					LogTypeWarning(sWarning, sWarning + CommonResources.STR_TRACE_WARNING_2005, swDump);
				}
			}
			catch (Exception ex)
			{
				string sWarning = DateTime.Now.ToString() + CommonResources.SPACE + m_oDataSaver.ServerName + CommonResources.SPACE;

				// Warning is assigned only after Run returns. If Run itself throws, Warning is
				// still empty and the exception message is logged instead.
				if (Warning.Length != 0)
					sWarning += Warning;
				else
					sWarning += ex.Message;


				LogTypeWarning(sWarning, sWarning + ex.StackTrace, swDump);
			}

		}

		/// <summary>
		/// Opens one connection and reuses it for every step. First it reads the server LCID into
		/// the saver. Next it resolves the log directory, using DirectoryMap and falling back to
		/// two queries. It then loads a script stored next to the executable, rewrites its
		/// trace-creation line to use that directory and reads the trace version from it. Finally
		/// it runs the script and copies the returned trace names and file count into the dumper.
		/// </summary>
		void SaveTrace_Security_FixedServerRole_2k5(SqlDumper swDump)
		{
			using (SqlConnection myConn = new SqlConnection(ScriptsDB.GetConnectionString(m_oDataSaver.ServerName)))
			{
				myConn.Open();

				SqlCommand myCmd = null;
				SqlDataReader myReader = null;

				Trace.TraceInformation(CommonResources.STR_GET_SQL_VERSION_SERVER + m_oDataSaver.ServerName);
				try
				{
					myCmd = new SqlCommand(AppInfo.mx(), myConn);

					// Each query here may run for up to 600 seconds.
					myCmd.CommandTimeout = 600;
					myReader = myCmd.ExecuteReader(System.Data.CommandBehavior.SingleRow);

					while (myReader.Read())
					{
						try
						{
							// If the LCID value will not parse, only that row is logged, and Lcid
							// keeps whatever value it had before.
							m_oDataSaver.Lcid = System.Convert.ToInt32(myReader["LCID"].ToString());
						}
						catch (Exception ex)
						{
							Trace.TraceInformation(CommonResources.STR_ERROR_UNEXPECTED_SQLEX + m_oDataSaver.ServerName + StringTable.LookupString(484528826) + ex.ToString());
						}

					}

					myCmd = null;
					myReader.Close();
				}
				catch (Exception e)
				{
					Trace.TraceInformation(CommonResources.STR_ERROR_UNEXPECTED_SQLEX + m_oDataSaver.ServerName + StringTable.LookupString(484528826) + e.ToString());
				}

				myCmd = null;
				if (myReader != null)
					myReader.Close();
				Trace.TraceInformation(CommonResources.STR_LCID + m_oDataSaver.ServerName + StringTable.LookupString(484528826) + m_oDataSaver.Lcid);
				// The DirectoryMap entry wins. The server is only queried for a log path when this
				// returns null or empty.
				m_oDataSaver.PathToLog = DirectoryMap.ResolveDirectory(m_oDataSaver.ServerName);
				if (string.IsNullOrEmpty(m_oDataSaver.PathToLog))
				{
					Trace.TraceInformation(CommonResources.STR_TRY_GET_LOGPATH + m_oDataSaver.ServerName);
					try
					{
						myCmd = new SqlCommand(AppInfo.mz(), myConn);
						myCmd.CommandTimeout = 600;
						myReader = myCmd.ExecuteReader(System.Data.CommandBehavior.SingleRow);

						while (myReader.Read())
						{
							// Keeps everything before the last backslash and adds one back. For
							// example, "D:\Data\LOG\ERRORLOG" becomes "D:\Data\LOG\". A value with
							// no backslash makes Remove throw, which the catch below logs.
							m_oDataSaver.PathToLog = myReader["log_directory"].ToString().Remove(myReader["log_directory"].ToString().LastIndexOf("\\")) + "\\";
						}

						myCmd = null;
						myReader.Close();

					}
					catch (Exception e)
					{
						Trace.TraceInformation(CommonResources.STR_SQL_EX_WHILE_OBTAIN_LOG_N_SER + m_oDataSaver.ServerName + StringTable.LookupString(484528826) + e.ToString());
					}

					myCmd = null;

					if (myReader != null)
						myReader.Close();
					Trace.TraceInformation(CommonResources.STR_LOG_N_ATTEMTP_SER + m_oDataSaver.ServerName + StringTable.LookupString(484528826) + m_oDataSaver.PathToLog);

					// Second fallback, used only when the first query left the path empty. It
					// appends "\LOG\" to the returned PathToLog; for example, "C:\Inst" becomes
					// "C:\Inst\LOG\".
					if (string.IsNullOrEmpty(m_oDataSaver.PathToLog))
					{
						try
						{
							myCmd = new SqlCommand(AppInfo.nb(), myConn);

							myCmd.CommandTimeout = 600;
							myReader = myCmd.ExecuteReader(System.Data.CommandBehavior.SingleRow);

							while (myReader.Read())
							{
								m_oDataSaver.PathToLog = myReader["PathToLog"].ToString() + "\\LOG\\";
							}

							myCmd = null;
							myReader.Close();
						}
						catch (Exception e)
						{
							Trace.TraceInformation(CommonResources.STR_SQL_EX_WHILE_OBTAIN_LOG_PATH + m_oDataSaver.ServerName + StringTable.LookupString(484528826) + e.ToString());
						}
						Trace.TraceInformation(CommonResources.STR_LOG_N_ATTEMT_2_SERV + m_oDataSaver.ServerName + StringTable.LookupString(484528826) + m_oDataSaver.PathToLog);
					}

					myCmd = null;
					if (myReader != null)
						myReader.Close();

				}

				Trace.TraceInformation("Creating of trace on server" + m_oDataSaver.ServerName);

				// extract file path
				string exeLocation = Process.GetCurrentProcess().MainModule.FileName;
				exeLocation = exeLocation.Remove(exeLocation.LastIndexOf("\\"));
				exeLocation += AppInfo.mu();

				// read multy-version script code from file 
				string sslogContent = string.Empty;
				if (File.Exists(exeLocation))
				{
					try
					{
						using (StreamReader sr = new StreamReader(exeLocation, Encoding.Default))
						{
							// Without a log path the script is used unchanged. With one, it is
							// rewritten line by line.
							if (!string.IsNullOrEmpty(m_oDataSaver.PathToLog))
							{
								// create log file for trace whith given path 
								string sPath = CommonResources.STR_LOG_PROC_EXE_PATH_2005 + m_oDataSaver.PathToLog + CommonResources.STR_LOG_PROC_EXE_NAME_2005;
								string drCurLine = string.Empty;
								// Each line is appended with CRLF. A trace-creation line that also
								// contains the marker is replaced whole by the prefix + PathToLog
								// + name line. Any line containing the trace-log marker sets
								// TraceLogVersion through InitTraceVersion.
								do
								{
									drCurLine = sr.ReadLine();
									if (!string.IsNullOrEmpty(drCurLine))
									{
										if (drCurLine.ToLower().Contains("exec sp_trace_create".ToLower()))
										{
											if (drCurLine.ToLower().Contains(AppInfo.mw().ToLower()))
											{
												drCurLine = sPath;
											}
										}
										if (drCurLine.ToLower().Contains(CommonResources.STR_INSERT_TRACE_LOG_INT_TSQL_2005.ToLower()))
										{
											InitTraceVersion(drCurLine);
										}
									}
									sslogContent += drCurLine + "\r\n";
								} while (!sr.EndOfStream);
							}
							else
							{
								sslogContent = sr.ReadToEnd();
							}
						}
					}
					catch (Exception ex)
					{
						swDump.swErr.WriteLine(DateTime.Now + CommonResources.SPACE + m_oDataSaver.ServerName + CommonResources.SPACE + ex.Message);
					}
				}
				else
					swDump.swErr.WriteLine(DateTime.Now + CommonResources.SPACE + m_oDataSaver.ServerName + CommonResources.STR_EXE_NOT_FOUND + Messages.fn());

				// The full script text is written to the trace before it runs.
				Trace.TraceInformation(m_oDataSaver.ServerName + CommonResources.STR_EXEC_TSQL + sslogContent);


				// Called before the script runs. CheckIfTraceShouldBeDisabled compares
				// TraceLogVersion, set while reading the script, with an earlier session, and may
				// apply a separate batch first. Its result only decides whether the error-stream
				// note below is written.
				bool bDisableTrace = CheckIfTraceShouldBeDisabled();
				try
				{
					if (!String.IsNullOrEmpty(sslogContent))
					{
						myCmd = new SqlCommand(sslogContent, myConn);

						myCmd.CommandTimeout = 600;
						myReader = myCmd.ExecuteReader(System.Data.CommandBehavior.SingleRow);

						// Every result row overwrites the dumper's trace fields, so the last row's
						// values are kept.
						while (myReader.Read())
						{
							swDump.traceName = myReader[CommonResources.Tracename].ToString();
							swDump.traceFilterName = myReader[CommonResources.Tracefiltername].ToString();
							swDump.traceFilterStmtName = myReader["TraceFilterStmt"].ToString();
							try
							{
								// A file count that will not parse is ignored, and the previous
								// traceFileCount stays.
								swDump.traceFileCount = System.Convert.ToInt32(myReader["TraceFileCount"].ToString());
							}
							catch { }

							//OPTIMIZATION is also added. 
							if (myReader["IsOverwrittenAllServers"].ToString() == CommonResources.DBCC_FREEPROCCACHE_SCRIPT
								|| myReader["IsOverwritten"].ToString() == CommonResources.DBCC_FREEPROCCACHE_SCRIPT)
							{
								Trace.TraceWarning(m_oDataSaver.ServerName + CommonResources.STR_OPTIMIZATION_DETECTION_SERVER_LEVEL_AUDIT_IS_ADDED);
								if (!bDisableTrace)
								{
									swDump.swErr.WriteLine(DateTime.Now + CommonResources.SPACE + m_oDataSaver.ServerName + CommonResources.SPACE + CommonResources.STR_AUDIT_TRACE_DISABLE, m_oDataSaver.ServerName);
								}
							}
							if (myReader["OverwrittenSqlText"].ToString() == CommonResources.DBCC_FREEPROCCACHE_SCRIPT)
							{
								Trace.TraceWarning(m_oDataSaver.ServerName + CommonResources.STR_OPTIMIZATION_DETECTION_DB_LEVEL_AUDIT_IS_ADDED);
							}
						}

						myCmd = null;
						myReader.Close();
						Trace.TraceInformation(m_oDataSaver.ServerName + CommonResources.STR_TRACE_COLLECTED_2005_SERVER);
					}
				}
				catch (Exception ex)
				{
					Trace.TraceError(string.Format(CommonResources.STR_ERROR_WHILE_TRACE2005_SERVER, m_oDataSaver.ServerName, ex.ToString()));
					swDump.swErr.WriteLine(DateTime.Now + CommonResources.SPACE + m_oDataSaver.ServerName + CommonResources.SPACE + ex.Message);
				}

				Trace.TraceInformation(m_oDataSaver.ServerName + CommonResources.STR_SS_TRACE_DETAILS + swDump.traceName + CommonResources.STR_TRACE_FILTER_NAME + swDump.traceFilterName + CommonResources.STR_TRACE_FILTER_STMT + swDump.traceFilterStmtName);
				myCmd = null;
				myReader.Close();
			}
		}


		/// <summary>
		/// Same flow as the 2005 variant, but with its own LCID and log-directory queries, a
		/// separate script file and its own path marker for the trace-creation line. This version
		/// does not check whether tracing should be disabled and does not read the overwrite
		/// columns from the result.
		/// </summary>
		void SaveTrace_Security_FixedServerRole_2k(SqlDumper swDump)
		{
			using (SqlConnection myConn = new SqlConnection(ScriptsDB.GetConnectionString(m_oDataSaver.ServerName)))
			{
				myConn.Open();

				SqlCommand myCmd = null;
				SqlDataReader myReader = null;

				Trace.TraceInformation(CommonResources.STR_GET_SQL_VERSION_SERVER + m_oDataSaver.ServerName);
				try
				{
					myCmd = new SqlCommand(AppInfo.my(), myConn);

					myCmd.CommandTimeout = 600;
					myReader = myCmd.ExecuteReader(System.Data.CommandBehavior.SingleRow);

					while (myReader.Read())
					{
						try
						{
							m_oDataSaver.Lcid = System.Convert.ToInt32(myReader["LCID"].ToString());
						}
						catch (Exception ex)
						{
							Trace.TraceInformation(CommonResources.STR_ERROR_UNEXPECTED_SQLEX + m_oDataSaver.ServerName + StringTable.LookupString(484528826) + ex.ToString());
						}

					}

					myCmd = null;
					myReader.Close();
				}
				catch (Exception e)
				{
					Trace.TraceInformation(CommonResources.STR_ERROR_UNEXPECTED_SQLEX + m_oDataSaver.ServerName + StringTable.LookupString(484528826) + e.ToString());
				}

				myCmd = null;
				if (myReader != null)
					myReader.Close();
				Trace.TraceInformation(CommonResources.STR_LCID + m_oDataSaver.ServerName + StringTable.LookupString(484528826) + m_oDataSaver.Lcid);
				m_oDataSaver.PathToLog = DirectoryMap.ResolveDirectory(m_oDataSaver.ServerName);
				if (string.IsNullOrEmpty(m_oDataSaver.PathToLog))
				{
					Trace.TraceInformation(CommonResources.STR_TRY_GET_LOGPATH + m_oDataSaver.ServerName);
					try
					{
						myCmd = new SqlCommand(AppInfo.na(), myConn);
						myCmd.CommandTimeout = 600;
						myReader = myCmd.ExecuteReader(System.Data.CommandBehavior.SingleRow);

						while (myReader.Read())
						{
							m_oDataSaver.PathToLog = myReader["log_directory"].ToString().Remove(myReader["log_directory"].ToString().LastIndexOf("\\")) + "\\";
						}

						myCmd = null;
						myReader.Close();

					}
					catch (Exception e)
					{
						Trace.TraceInformation(CommonResources.STR_SQL_EX_WHILE_OBTAIN_LOG_N_SER + m_oDataSaver.ServerName + StringTable.LookupString(484528826) + e.ToString());
					}

					myCmd = null;

					if (myReader != null)
						myReader.Close();
					Trace.TraceInformation(CommonResources.STR_LOG_N_ATTEMTP_SER + m_oDataSaver.ServerName + StringTable.LookupString(484528826) + m_oDataSaver.PathToLog);

					if (string.IsNullOrEmpty(m_oDataSaver.PathToLog))
					{
						try
						{
							myCmd = new SqlCommand(AppInfo.nb(), myConn);

							myCmd.CommandTimeout = 600;
							myReader = myCmd.ExecuteReader(System.Data.CommandBehavior.SingleRow);

							while (myReader.Read())
							{
								m_oDataSaver.PathToLog = myReader["PathToLog"].ToString() + "\\LOG\\";
							}

							myCmd = null;
							myReader.Close();
						}
						catch (Exception e)
						{
							Trace.TraceInformation(CommonResources.STR_SQL_EX_WHILE_OBTAIN_LOG_PATH + m_oDataSaver.ServerName + StringTable.LookupString(484528826) + e.ToString());
						}
						Trace.TraceInformation(CommonResources.STR_LOG_N_ATTEMT_2_SERV + m_oDataSaver.ServerName + StringTable.LookupString(484528826) + m_oDataSaver.PathToLog);
					}

					myCmd = null;
					if (myReader != null)
						myReader.Close();

				}

				Trace.TraceInformation("Creating of trace on server" + m_oDataSaver.ServerName);

				// extract file path
				string exeLocation = Process.GetCurrentProcess().MainModule.FileName;
				exeLocation = exeLocation.Remove(exeLocation.LastIndexOf("\\"));
				exeLocation += CommonResources.SqlcrDb2000Sql;

				// read multy-version script code from file 
				string sslogContent = string.Empty;
				if (File.Exists(exeLocation))
				{
					try
					{
						using (StreamReader sr = new StreamReader(exeLocation, Encoding.Default))
						{
							if (!string.IsNullOrEmpty(m_oDataSaver.PathToLog))
							{
								// create log file for trace whith given path 
								string sPath = CommonResources.STR_LOG_PROC_EXE_PATH_2005 + m_oDataSaver.PathToLog + CommonResources.STR_LOG_PROC_EXE_NAME_2005;
								string drCurLine = string.Empty;
								do
								{
									drCurLine = sr.ReadLine();
									if (!string.IsNullOrEmpty(drCurLine))
									{
										if (drCurLine.ToLower().Contains("exec sp_trace_create".ToLower()))
										{
											if (drCurLine.ToLower().Contains(CommonResources.STR_DEFAULT_PATH_LOG_2000.ToLower()))
											{
												drCurLine = sPath;
											}
										}
										if (drCurLine.ToLower().Contains(CommonResources.STR_INSERT_TRACE_LOG_INT_TSQL_2005.ToLower()))
										{
											InitTraceVersion(drCurLine);
										}
									}
									sslogContent += drCurLine + "\r\n";
								} while (!sr.EndOfStream);
							}
							else
							{
								sslogContent = sr.ReadToEnd();
							}
						}
					}
					catch (Exception ex)
					{
						swDump.swErr.WriteLine(DateTime.Now + CommonResources.SPACE + m_oDataSaver.ServerName + CommonResources.SPACE + ex.Message);
					}
				}
				else
					swDump.swErr.WriteLine(DateTime.Now + CommonResources.SPACE + m_oDataSaver.ServerName + CommonResources.STR_EXE_NOT_FOUND + Messages.fn());

				Trace.TraceInformation(m_oDataSaver.ServerName + CommonResources.STR_EXEC_TSQL + sslogContent);
				try
				{
					if (!String.IsNullOrEmpty(sslogContent))
					{
						myCmd = new SqlCommand(sslogContent, myConn);

						myCmd.CommandTimeout = 600;
						myReader = myCmd.ExecuteReader(System.Data.CommandBehavior.SingleRow);

						while (myReader.Read())
						{
							swDump.traceName = myReader[CommonResources.Tracename].ToString();
							swDump.traceFilterName = myReader[CommonResources.Tracefiltername].ToString();
							swDump.traceFilterStmtName = myReader["TraceFilterStmt"].ToString();
							try
							{
								swDump.traceFileCount = System.Convert.ToInt32(myReader["TraceFileCount"].ToString());
							}
							catch { }
						}

						myCmd = null;
						myReader.Close();
					}
				}
				catch (Exception ex)
				{
					swDump.swErr.WriteLine(DateTime.Now + CommonResources.SPACE + m_oDataSaver.ServerName + CommonResources.SPACE + ex.Message);
				}
				myCmd = null;
				myReader.Close();
			}
		}

		/// <summary>
		/// The short message, plus an extra newline, goes to the server's error stream; the longer
		/// message goes to the diagnostic trace.
		/// </summary>
		private void LogTypeWarning(string sWarning, string sTraceMessage, SqlDumper swDump)
		{
			swDump.swErr.WriteLine(sWarning + Environment.NewLine);
			Trace.TraceInformation(sTraceMessage);
		}

		/// <summary>
		/// init trace version from sLine
		/// </summary>
		/// <param name="sLine"></param>
		private void InitTraceVersion(string sLine)
		{
			// Removes "sp_trace_create" and the trace-log marker, then trims what is left and
			// parses it as an integer. For example, a line of the marker followed by " 7" gives 7.
			// If the remainder is not a number, TraceLogVersion is left unchanged, and any
			// exception is swallowed.
			try
			{
				// parsing version
				string sVersion = sLine.Replace("sp_trace_create", string.Empty).Replace(CommonResources.STR_INSERT_TRACE_LOG_INT_TSQL_2005, string.Empty).Trim();
				int VerIntValue;
				if (int.TryParse(sVersion, out VerIntValue))
					m_oDataSaver.TraceLogVersion = VerIntValue;
			}
			catch { }
		}

		/// <summary>
		/// Returns true only when the batch file was executed on the server during this call.
		/// </summary>
		private bool CheckIfTraceShouldBeDisabled()
		{
			List<ServerSession> lSessions = null;
			string sExeLocation = null;
			bool bBatchIsAppliedThisTime = false;
			bool bTraceWasImprovedThisTime = true;

			try
			{
				lSessions = ServerSessionFunctions.GetExistingServerSessions(m_oTaskInfo.LocalSavePath, m_oTaskInfo.strManagmentObjectName, m_oDataSaver.ServerName, Globals.Edition);
				// With at least two stored sessions, the trace counts as changed when the
				// next-to-last session's trace version differs from the current TraceLogVersion
				// and the server is not 2000. For example, an earlier version of 5 with a current
				// version of 6 on a 2005 server counts as changed. With fewer than two sessions it
				// never does.
				if (lSessions.Count >= 2)
				{
					bTraceWasImprovedThisTime = (lSessions[lSessions.Count - 2].ServerTrace.Version != m_oDataSaver.TraceLogVersion) &&
									   (m_oDataSaver.ServerType != ServerType.Server2K);
				}
				else
					bTraceWasImprovedThisTime = false;

				if (bTraceWasImprovedThisTime)
				{
					sExeLocation = Process.GetCurrentProcess().MainModule.FileName;
					sExeLocation = sExeLocation.Remove(sExeLocation.LastIndexOf("\\"));
					sExeLocation += CommonResources.WhatWasAppliedFileName;

					// The batch file sits next to the executable. If it is missing or empty,
					// nothing is executed and the result stays false.
					string sFileContent = File.Exists(sExeLocation) ? File.ReadAllText(sExeLocation) : string.Empty;
					if (!string.IsNullOrEmpty(sFileContent))
					{
						using (SqlConnection myConn = new SqlConnection(ScriptsDB.GetConnectionString(m_oDataSaver.ServerName)))
						{
							myConn.Open();

							SqlCommand cmd = new SqlCommand();
							cmd.Connection = myConn;
							// The batch runs as one text command with a 180-second timeout on its
							// own connection.
							cmd.CommandTimeout = 180;
							cmd.CommandType = CommandType.Text;
							cmd.CommandText = sFileContent;

							cmd.ExecuteNonQuery();
						}
						// Set only after ExecuteNonQuery returns. If the connection or the batch
						// throws, the catch below logs it and the method returns false.
						bBatchIsAppliedThisTime = true;
						Trace.TraceInformation(string.Format(CommonResources.STR_AUDITING_BATCH_WAS_APPLIED, m_oDataSaver.ServerName));
					}
					else
					{
						Trace.TraceInformation(string.Format(CommonResources.STR_AUDITING_BATCH_NOT_APPLIED, m_oDataSaver.ServerName));
					}
				}
				else
				{
					Trace.TraceInformation(string.Format(StringTable.LookupString(484528477), m_oDataSaver.ServerName));
				}
			}
			catch (Exception ex)
			{
				Trace.TraceError(string.Format(CommonResources.ERROR_CANT_OBTAIN_OLD_TRACE_REQUERE_DISABLING, m_oDataSaver.ServerName, ex.ToString()));
			}
			return bBatchIsAppliedThisTime;
		}

		#endregion
	}
}
