/*
 * Writes several DataTables to their destination tables through SqlBulkCopy inside one
 * transaction, so either every table commits or the attempt is rolled back. Each attempt reopens
 * the connection if needed through TimeoutOpenSqlConnection. A failed attempt is retried only for
 * a SqlException, and only until the counted failures reach DeadLockErrorCount. Other exceptions
 * and SQL error 1105 are thrown at once.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Data.SqlClient;


namespace sessioninterfaces.SRSConfigurationReporting
{
    public class SQLBulkCopyManager
    {
        private SqlConnection connection;
        private bool deleteOldRecs = false;
        /// <summary>
        /// connectionRetryCount backs both OperationTimeout and BulkCopyTimeout, and it is applied
        /// as SqlBulkCopy.BulkCopyTimeout, which counts seconds.
        /// </summary>
        private int connectionRetryCount = 300, batchSize = 4000, deadLockErrorCount = 3;
        private int storeRecDays = -1;
        private int storeRecBlockSize = 50000;

        public SQLBulkCopyManager(SqlConnection connection)
        {
            this.connection = connection;
        }

        /// <summary>
        /// Uses the same field as BulkCopyTimeout, so setting either one changes both.
        /// </summary>
        public int OperationTimeout
        {
            get { return this.connectionRetryCount; }
            set { this.connectionRetryCount = value; }
        }

        public void WriteToDatabase(DataTable[] Tables, string[] destinations)
        {
            bool bPassedDeadLock = false;
            int deadLockCounter = 0;

            int rolbackErrorCounter = 0;
            // Created once per call. Its Open only opens a Closed or Broken connection, so later
            // attempts reuse a connection that was left open.
            IOpenConnectionOperation timeoutConnection = new TimeoutOpenSqlConnection(this.connection);
            while (!bPassedDeadLock)
            {
                timeoutConnection.Open();

                using (SqlTransaction transaction = this.connection.BeginTransaction("InsertTransaction"))
                {
                    using (SqlBulkCopy bc = new SqlBulkCopy(this.connection, SqlBulkCopyOptions.Default, transaction))
                        try
                        {
                            bc.BulkCopyTimeout = this.connectionRetryCount;

                            // Tables may not outnumber destinations, and extra destination names
                            // are ignored. Too few names throws a plain Exception, which is rolled
                            // back and rethrown without retry because it is not a SqlException.
                            if (Tables.GetLength(0) <= destinations.GetLength(0))
                            {
                                for (int i = 0; i < Tables.GetLength(0); i++)
                                {
                                    //rename destination table here:
                                    bc.DestinationTableName = destinations[i];

                                    bc.WriteToServer(Tables[i]);
                                }
                            }
                            else
                                throw new Exception("Incorrect number of destination table names passed");

                            // Commit is the last step of the try, so the loop ends only after
                            // every table was written and committed.
                            transaction.Commit();
                            bPassedDeadLock = true;
                        }
                        catch (Exception e)
                        {
                            // Every failure counts once here, and a deadlock (1205) counts again
                            // below. With the default limit of 3, a first deadlock reaches 2 and
                            // retries, and a second reaches 4 and throws. Other SQL errors throw
                            // on their third failure.
                            deadLockCounter++;
                            //right format first:
                            Trace.TraceError("DataBase, Exception: {0}___Message: {1}___DeadLockCounter {2}", e.GetType(), e.Message, deadLockCounter);

                            try
                            {
                                // A rollback that fails with InvalidOperationException is only
                                // counted, and after more than three such failures the original
                                // exception is thrown. Any other rollback failure is traced and
                                // thrown in place of the original.
                                transaction.Rollback();
                            }
                            catch (InvalidOperationException ie)
                            {
                                rolbackErrorCounter++;
                                Trace.TraceError("DataBase, rollback error Exception: {0}___Message: {1}", ie.GetType(), ie.Message);

                                if (rolbackErrorCounter > 3)
                                    throw e;
                            }
                            catch (Exception exc)
                            {
                                Trace.TraceError("uther error : {0}___Message: {1}", exc.GetType(), exc.Message);

                                if (exc.GetType().Name == "COMException")
                                    Trace.TraceError("Third DeadLock occured... DeadLockCounter:" + deadLockCounter.ToString() + "___COMExceptionn: " + ((System.Runtime.InteropServices.COMException)exc).ToString());
                                else
                                    Trace.TraceError("DeadLock occured... DeadLockCounter:" + deadLockCounter.ToString() + "___THROWING..." + exc.ToString());


                                if (exc.GetType().Name == "SqlException")
                                {
                                    Trace.TraceError("DataBase, Exception: {0}___DeadLockCounter {1}___SqlExc: {2}", ((SqlException)exc).Number, deadLockCounter.ToString(), ((SqlException)exc).ToString());
                                }

                                throw exc;
                            }

                            if (e.GetType().Name == "SqlException")
                            {
                                Trace.TraceError("DeadLock occured... DeadLockCounter:" + deadLockCounter.ToString() + "___SqlExc: " + ((SqlException)e).ToString() + "___Number:" + ((SqlException)e).Number);
                                if (((SqlException)e).Number == 1205) //deadlock detected
                                {
                                    deadLockCounter++;
                                    Trace.TraceError("1205___DeadLockCounter:" + deadLockCounter.ToString());
                                }

                                // Error 1105 is thrown at once, whatever the counter holds.
                                if (((SqlException)e).Number == 1105) //can't allocate space for object 'dbo.ReportTables'
                                {
                                    Trace.TraceError("App will be terminated___1105___TransactionLogFullSqlErrorHandler___" + ((SqlException)e).ToString());
                                    throw e;
                                }
                            }

                            // Only a SqlException is retried, and only while the counter stays
                            // below DeadLockErrorCount.
                            if (e.GetType().Name != "SqlException")
                                throw e;
                            else
                                if (this.deadLockErrorCount <= deadLockCounter)
                                    throw e;
                        }
                }
            }
        }

        public int BulkCopyTimeout
        {
            get { return this.connectionRetryCount; }
            set { this.connectionRetryCount = value; }
        }

        public int BatchSize
        {
            get { return batchSize; }
            set { this.batchSize = value; }
        }

        public int DeadLockErrorCount
        {
            get { return deadLockErrorCount; }
            set { this.deadLockErrorCount = value; }
        }

        public bool DeleteOldRecs
        {
            get { return deleteOldRecs; }
            set { deleteOldRecs = value; }
        }

        public int StoreRecDays { get { return storeRecDays; } set { storeRecDays = value; } }
        public int StoreRecBlockSize { get { return storeRecBlockSize; } set { storeRecBlockSize = value; } }
    }
}
