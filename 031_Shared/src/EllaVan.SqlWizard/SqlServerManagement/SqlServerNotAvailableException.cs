/*
 * Builds the message for SqlServerNotAvailableException and throws it, with the original exception
 * kept as the inner exception. ThrowExceptionSqlServerNotAvailable never returns normally, and
 * IsWmiNameSpaceInvalidException decides whether the inner message appears.
 */
using EllaVan.SqlWizard.SharedData.Database.SqlServerManagement;
using System;
using System.Data.SqlClient;
using System.Management;
using System.Windows.Forms;

namespace EllaVan.SqlServerManagement
{
    public partial class SqlServerNotAvailableException : Exception
    {
        public static void ThrowExceptionSqlServerNotAvailable(string instanceName, Exception exc)
        {
            string content;

            // For a non-null exc whose message is M, content becomes two Environment.NewLine
            // values followed by M. It is placed after the instance name in the resource format.
            content = exc != null ? string.Format("{0}{0}{1}", Environment.NewLine, exc.Message) : string.Empty;

            if (IsWmiNameSpaceInvalidException(exc))
                content = string.Empty;

            string text = string.Format(SqlServerManagementResources.SqlServerNotAvailableException, instanceName, content);

            throw new SqlServerNotAvailableException(text, exc);
        }

        private static bool IsWmiNameSpaceInvalidException(Exception exc)
        {
            ManagementException mngExc = exc as ManagementException;

            // A null exc or any non-ManagementException fails the "as" cast and yields false.
            if (mngExc == null)
                return false;
            else
                return mngExc.ErrorCode == ManagementStatus.InvalidNamespace;
        }
    }
}
