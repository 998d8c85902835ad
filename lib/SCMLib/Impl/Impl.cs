using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Security.Principal;
using Microsoft.Win32;
using EllaVanLib;
using EllaVanLib.DataBase.SC;
using SCMLib.EventAnalysis.Streams;
using SCMLib.ServerSessions;

namespace SCMLib.Impl
{
    /// <summary>Turns the SIDs in property values into account names, where the servers' accounts can be looked up.</summary>
    public sealed class SidTranslator
    {
        private readonly string[] servers;
        private readonly Dictionary<string, string> known = new Dictionary<string, string>();

        public SidTranslator(string[] servers)
        {
            this.servers = servers;
        }

        public string Translate(string value)
        {
            if (string.IsNullOrEmpty(value) || !value.StartsWith("S-1-", StringComparison.Ordinal))
                return value;
            string name;
            if (!known.TryGetValue(value, out name))
            {
                try
                {
                    name = new SecurityIdentifier(value).Translate(typeof(NTAccount)).Value;
                }
                catch (Exception)
                {
                    name = value;
                }
                known[value] = name;
            }
            return name;
        }
    }

    /// <summary>
    /// Leaves out of the report the changes that the omit list names. Each line of the list is
    /// profile, server, object class and object name separated by tabs; * stands for any.
    /// </summary>
    public sealed class OmitReportFilter : Filter<SCChangeElem>
    {
        private readonly List<string[]> entries = new List<string[]>();

        public OmitReportFilter(List<string[]> list, string profile, string server)
        {
            foreach (string[] entry in list)
                if (Matches(entry[0], profile) && Matches(entry[1], server))
                    entries.Add(entry);
        }

        /// <summary>Reads the omit list of that name from the program's folder.</summary>
        public static List<string[]> ReadFile(string fileName)
        {
            List<string[]> list = new List<string[]>();
            foreach (string line in File.ReadAllLines(Funcs.Combine(Funcs.GetProcessDirectory(), fileName)))
            {
                string[] fields = line.Split('\t');
                if (line.Trim().Length == 0 || line.StartsWith("#") || fields.Length < 4)
                    continue;
                list.Add(fields);
            }
            return list;
        }

        public override IEnumerable<SCChangeElem> Process(SCChangeElem item)
        {
            foreach (string[] entry in entries)
                if (Matches(entry[2], item.ObjectClass) && Matches(entry[3], item.ObjectName))
                    yield break;
            yield return item;
        }

        private static bool Matches(string pattern, string value)
        {
            return AD_Utils.IsInWildcards(value ?? string.Empty, pattern.Trim());
        }
    }

    /// <summary>Saves the changes of a session into the profile's SQL Server reporting database.</summary>
    public static class DataAnalyzer
    {
        public static void SaveChangesToDb(string host, string profile, DateTime sessionStart, IReader<SCChangeElem> reader, List<Error> errors)
        {
            SqlConnectionStringBuilder connection = ScDatabaseSettings.GetConnection(profile);
            Tracer.TraceFormatInfo("Saving the changes of {0} ({1}) at {2} to {3}", host, profile, sessionStart, connection.DataSource);
            using (SqlConnection db = new SqlConnection(connection.ConnectionString))
            {
                db.Open();
                using (SqlTransaction transaction = db.BeginTransaction())
                {
                    SCChangeElem change;
                    while ((change = reader.Read()) != null)
                    {
                        SqlCommand insert = new SqlCommand("INSERT INTO SCCRChanges (Profile, Server, SessionStart, ChangeTime, UserName, Action, ObjectClass, ObjectName, Property, OldValue, NewValue) VALUES (@p, @s, @st, @t, @u, @a, @c, @n, @pr, @o, @nv)", db, transaction);
                        insert.Parameters.AddWithValue("@p", profile);
                        insert.Parameters.AddWithValue("@s", host);
                        insert.Parameters.AddWithValue("@st", sessionStart);
                        insert.Parameters.AddWithValue("@t", change.Time);
                        insert.Parameters.AddWithValue("@u", (object)change.User ?? DBNull.Value);
                        insert.Parameters.AddWithValue("@a", change.Action);
                        insert.Parameters.AddWithValue("@c", change.ObjectClass);
                        insert.Parameters.AddWithValue("@n", change.ObjectName);
                        insert.Parameters.AddWithValue("@pr", (object)change.Property ?? DBNull.Value);
                        insert.Parameters.AddWithValue("@o", (object)change.OldValue ?? DBNull.Value);
                        insert.Parameters.AddWithValue("@nv", (object)change.NewValue ?? DBNull.Value);
                        insert.ExecuteNonQuery();
                    }
                    foreach (Error error in errors)
                    {
                        SqlCommand insert = new SqlCommand("INSERT INTO SCCRErrors (Profile, Server, SessionStart, ErrorTime, Message) VALUES (@p, @s, @st, @t, @m)", db, transaction);
                        insert.Parameters.AddWithValue("@p", profile);
                        insert.Parameters.AddWithValue("@s", host);
                        insert.Parameters.AddWithValue("@st", sessionStart);
                        insert.Parameters.AddWithValue("@t", error.Time);
                        insert.Parameters.AddWithValue("@m", error.Message);
                        insert.ExecuteNonQuery();
                    }
                    transaction.Commit();
                }
            }
        }
    }
}
