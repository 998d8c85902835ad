/*
 * Describes one table as an ordered array of SQL parameters, from which it builds an INSERT
 * statement and then creates and fills matching parameters on a command.
 */
using System;
using System.Linq;
using System.Data.SqlClient;

namespace UAVR.ServerLib.Database
{
    public class DbTable
    {
        readonly SqlParameter[] _parameters;
        readonly string _command;
        public DbTable(string tableName, SqlParameter[] param)
        {
            this._parameters = param;
            var clm = new string[param.Length];
            var p = new string[param.Length];
            for (var i = 0; i < param.Length; i++)
            {
                p[i] = param[i].ParameterName;
                clm[i] = string.Format("[{0}]", p[i].Substring(1));
            }
            this._command = string.Format("insert into [{0}] ({1}) values ({2})", tableName, string.Join(",", clm), string.Join(",", p));
        }

        public void SetParameters(SqlParameterCollection prm)
        {
            foreach (var par in this._parameters)
            {
                // Only the name and type are copied from the template parameters; call this once
                // per command before SetParameterValues.
                prm.Add(par.ParameterName, par.SqlDbType);
            }
        }

        public void SetParameterValues(SqlParameterCollection prm, object[] values)
        {
            // The check compares against the collection's count, so the collection must hold only
            // this table's parameters; values are positional, in constructor order.
            if (prm.Count != values.Length)
            {
                throw new IndexOutOfRangeException();
            }

            for (var i = 0; i < this._parameters.Length; i++)
            {
                prm[this._parameters[i].ParameterName].Value = values[i];
            }
        }

        public string CmdInsert
        {
            get { return this._command; }
        }
    }
}
