/*
 * Copies session records into SQL Server. For each session not yet stored, it inserts a session
 * row, reads back its identity, inserts a matching thread row and bulk-copies the session's action
 * log, all in one transaction. Both insert commands are built once from DbTable definitions and
 * reused for every session on a single open connection. Outcomes are reported through three events
 * rather than return values: already present, committed, or failed. A failure inside the
 * transaction is reported and the loop moves on, while a failure opening the connection or in the
 * existence check ends the method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Data.OleDb;
using UAVR.Common;

namespace UAVR.ServerLib.Database
{
    public class DbImporter
    {
        readonly DbSettings _dbSettings;

        /// <summary>
        /// The parameter order here is the order values must take in the array passed to
        /// SetParameterValues; column names come from the parameter names without the leading @.
        /// </summary>
        readonly DbTable sessionsTable = new DbTable(
            "UAVR_Sessions",
            new[]{
                new SqlParameter("@ProductId", System.Data.SqlDbType.Int),
                new SqlParameter("@CrId", System.Data.SqlDbType.NVarChar),
                new SqlParameter("@CrStartTime", System.Data.SqlDbType.DateTime),
                new SqlParameter("@MOName", System.Data.SqlDbType.NVarChar)
            });
         /// <summary>
         /// The ten parameters must line up one to one, in order, with sessionThreadValues built in
         /// ImportSessions.
         /// </summary>
         readonly DbTable sessionThreadTable = new DbTable(
            "UAVR_SessionThread",
            new[]{
                    new SqlParameter("@SessionId", System.Data.SqlDbType.UniqueIdentifier),
                    new SqlParameter("@AuditSessionId", System.Data.SqlDbType.Int),
                    new SqlParameter("@ProductId", System.Data.SqlDbType.Int),
                    new SqlParameter("@StartTime", System.Data.SqlDbType.DateTime),
                    new SqlParameter("@EndTime", System.Data.SqlDbType.DateTime) ,
                    new SqlParameter("@UserPath", System.Data.SqlDbType.NVarChar),
                    new SqlParameter("@AppServerName",System.Data.SqlDbType.NVarChar),
                    new SqlParameter("@UnixProcessId",System.Data.SqlDbType.NVarChar),
                    new SqlParameter("@ContainSessions", System.Data.SqlDbType.Int),
                    new SqlParameter("@SessionRecievedTime", System.Data.SqlDbType.DateTime)
                });
        /// <summary>
        /// Folder passed to GetServerFilePath to locate the action log file that is bulk-copied.
        /// </summary>
        readonly private string moStoragePath;
        /// <summary>
        /// Folder passed to GetServerFilePath to decide the ContainSessions flag of the thread row.
        /// </summary>
        readonly private string publicPath;
        readonly private string managedObjectName;

        public DbImporter(DbSettings db, string moStoragePath, string publicPath, string managedObjectName)
        {
            _dbSettings = db;
            this.moStoragePath = moStoragePath;
            this.publicPath = publicPath;
            this.managedObjectName = managedObjectName;
        }

        public void ImportSessions(IEnumerable<SessionInfo> sessions)
        {
            // Appending SELECT SCOPE_IDENTITY() makes ExecuteScalar return the identity created by
            // this insert in the same scope, which becomes AuditSessionId for the thread row and
            // the action log rows.
            var sessionCommand = new SqlCommand(sessionsTable.CmdInsert + "; SELECT SCOPE_IDENTITY();");
            // Each command gets its own parameter set built from its table definition; the values
            // are filled in per session.
            this.sessionsTable.SetParameters(sessionCommand.Parameters);
            var sessionThreadCommand = new SqlCommand(this.sessionThreadTable.CmdInsert);
            this.sessionThreadTable.SetParameters(sessionThreadCommand.Parameters);

            // Reused for every session: slots 0, 1 and 3 stay fixed, and slot 2 (CrStartTime) is
            // overwritten with the session's start time before each insert.
            var sessionValues = new object[] {
                _dbSettings.ProductId,
                   this.managedObjectName,
                   null,
                   this.managedObjectName,
                };


            using (SqlConnection connection = new SqlConnection(_dbSettings.ConnectionString))
            {
                connection.Open();
                sessionCommand.Connection = connection;
                sessionThreadCommand.Connection = connection;
                foreach (var sessionInfo in sessions)
                {
                    // Runs before any transaction is opened; an exception here is not caught and
                    // ends the whole import.
                    if (!this.SessionThereadExist(sessionInfo, connection))
                    {
                        sessionValues[2] = sessionInfo.startTime;
                        // If Commit is not reached, disposing the transaction rolls back the
                        // session row, the thread row and any bulk-copied action rows together.
                        using (SqlTransaction tr = connection.BeginTransaction())
                        {
                            bool raiseSuccessEvent = false;
                            try
                            {
                                // The commands are bound to the new transaction on each pass,
                                // because a command on a connection with a pending transaction
                                // must carry that transaction.
                                sessionCommand.Transaction = tr;
                                sessionThreadCommand.Transaction = tr;
                                this.sessionsTable.SetParameterValues(sessionCommand.Parameters, sessionValues);
                                // Convert.ToInt32 turns the decimal returned by SCOPE_IDENTITY
                                // into the int id.
                                int uavrSessionId = Convert.ToInt32(sessionCommand.ExecuteScalar());
                                // ContainSessions is 1 when a file exists under publicPath for
                                // CurrentAuditSessionId and 0 otherwise; sessionInfo.sessionId
                                // fills UnixProcessId.
                                var sessionThreadValues = new object[] {
                                       sessionInfo.id,
                                       uavrSessionId,
                                       _dbSettings.ProductId,
                                       sessionInfo.startTime,
                                       sessionInfo.EndTime,
                                       sessionInfo.FullUserName,
                                       sessionInfo.server,
                                       sessionInfo.sessionId,
                                       System.IO.File.Exists(sessionInfo.GetServerFilePath(this.publicPath,SessionInfo.CurrentAuditSessionId)) ? 1 : 0,
                                       sessionInfo.recievedTime
                                    };
                                                                                            
                                this.sessionThreadTable.SetParameterValues(sessionThreadCommand.Parameters, sessionThreadValues);
                                sessionThreadCommand.ExecuteNonQuery();

                                // Shares the connection and transaction, so the action log rows
                                // commit or roll back with the session rows.
                                this.ImportActionLog(connection, tr, uavrSessionId, sessionInfo);

                                tr.Commit();
                                raiseSuccessEvent = true;
                            }
                            catch (Exception ex)
                            {
                                // The transaction stays uncommitted and is rolled back on dispose;
                                // the loop then continues with the next session.
                                this.RaiseSessionUploadedError(sessionInfo, ex);
                            }
                            // Success is signalled only after Commit returns and outside the try,
                            // so an exception from a success handler is not caught here and is not
                            // reported as an upload error.
                            if (raiseSuccessEvent)
                            {
                                this.RaiseSessionUploadedSuccess(sessionInfo);
                            }
                        }
                    }
                    else
                    {
                        this.RaiseSessionAlreadyExist(sessionInfo);
                    }
                }
            }
        }

        public event Action<SessionInfo, Exception> SessionUploadedError;

        /// <summary>
        /// Copies the delegate to a local first, so a handler removed between the null check and
        /// the call cannot cause a null invocation; the other two raisers follow the same pattern.
        /// </summary>
        private void RaiseSessionUploadedError(SessionInfo session, Exception ex)
        {
            var tmp = SessionUploadedError;
            if (tmp != null)
            {
                tmp(session, ex);
            }
        }
        public event Action<SessionInfo> SessionUploadedSuccess;

        private void RaiseSessionUploadedSuccess(SessionInfo session)
        {
            var tmp = SessionUploadedSuccess;
            if (tmp != null)
            {
                tmp(session);
            }
        }
        public event Action<SessionInfo> SessionAlreadyExist;

        private void RaiseSessionAlreadyExist(SessionInfo session)
        {
            var tmp = SessionAlreadyExist;
            if (tmp != null)
            {
                tmp(session);
            }
        }

        /// <summary>
        /// Truncates to at most length characters: for example, a 1500-character text with length
        /// 1024 keeps its first 1024 characters, and shorter strings are returned unchanged.
        /// </summary>
        static private string Left(string str, int length)
        {
            if (str.Length > length)
            {
                return str.Substring(0, length);
            }
            return str;
        }

        /// <summary>
        /// Reads the session's action log file from moStoragePath and writes all its typed records
        /// to UAVR_ActionLog in one bulk copy inside the caller's transaction.
        /// </summary>
        private void ImportActionLog(SqlConnection connection, SqlTransaction transaction, int uavrSessionId, SessionInfo info)
        {
            using (SqlBulkCopy copy = new SqlBulkCopy(
                connection, 
                SqlBulkCopyOptions.Default, 
                transaction))
            {
                // The timeout is in seconds, so a bulk copy may run up to ten minutes before it
                // fails and the session rolls back.
                copy.BulkCopyTimeout = 600;
                copy.DestinationTableName = "UAVR_ActionLog";
                // No column mappings are set, so columns are matched to the destination table by
                // position; this column order must match UAVR_ActionLog.
                var dt = new System.Data.DataTable();
                dt.Columns.Add("ActionId", typeof(int));
                dt.Columns.Add("ProductId", typeof(int));
                dt.Columns.Add("AuditSessionId", typeof(int));
                dt.Columns.Add("ActionText", typeof(string));
                dt.Columns.Add("ActionType", typeof(string));
                dt.Columns.Add("ActionTypeId", typeof(int));
                dt.Columns.Add("UserPath", typeof(string));
                dt.Columns.Add("AppServerName", typeof(string));
                dt.Columns.Add("ActionTime", typeof(DateTime));
                using(ActionLogReader reader = new ActionLogReader(info.GetServerFilePath(this.moStoragePath,ActionLogReader.actionLogFileName)))
                    foreach (var rec in reader)
                    {
                        // Records whose Type is null are skipped; for the rest, Type is cast to
                        // int for ActionTypeId and rec.type is stored as ActionType.
                        if (rec.Type != null)
                        {
                            // ActionId is sent as null, and the action text is cut to 1024
                            // characters by Left.
                            dt.Rows.Add(
                                null,
                                this._dbSettings.ProductId,
                                uavrSessionId,
                                Left(rec.FullText, 1024),
                                rec.type,
                                (int)rec.Type,
                                info.FullUserName,
                                info.server,
                                rec.time
                                );
                        }
                    }
                // All rows are buffered in the DataTable before this single write, so the whole
                // log is held in memory at once.
                copy.WriteToServer(dt);
            }
        }

        /// <summary>
        /// Returns true when UAVR_SessionThread already has a row with this session's id;
        /// ImportSessions then skips the session and raises SessionAlreadyExist.
        /// </summary>
        private bool SessionThereadExist(SessionInfo session, SqlConnection connection)
        {
            var cmd = new SqlCommand("select top 1 SessionId from UAVR_SessionThread where SessionId=@SessionId", connection);
            cmd.Parameters.AddWithValue("@SessionId", session.id);
            var r = cmd.ExecuteScalar();
            // ExecuteScalar yields null when no row matches, and DBNull is also treated as absent.
            return r != null && r != DBNull.Value;
        }
    }
}
