using System;
using System.IO;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Text.RegularExpressions;

namespace FSCRLib
{
    /// <summary>
    /// Helpers of the snapshot collection: where a server's dump goes, and the accounts in a security descriptor.
    /// </summary>
    public static class FSSnapFunctions
    {
        /// <summary>
        /// Accepts the file server's certificate: the FSCR web service of a file server usually has a self-signed one.
        /// </summary>
        public static bool ApproveServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return true;
        }

        /// <summary>
        /// The dump of one server for the current collection: [repository]\[Changes]\[task]\[server]\[server]_[UTC time][ext].
        /// </summary>
        public static string GetDumpPath(string repositoryPath, string profileName, string server)
        {
            return Path.Combine(Path.Combine(repositoryPath, Funcs.GetChangesName(), profileName, server),
                server + "_" + DateTime.UtcNow.ToString("yyyyMMdd_HHmmss") + Globals.DumpFileExt());
        }

        /// <summary>The server of a dump: the name of the folder that holds it.</summary>
        public static string GetServerNameByPathDump(string pathDump)
        {
            return Path.GetFileName(Path.GetDirectoryName(pathDump));
        }

        /// <summary>
        /// Writes the accounts of an SDDL string by name where their SIDs can be resolved, so that a dump reads the
        /// same on every machine; the SIDs that can't be resolved stay.
        /// </summary>
        public static string SddlAccountNameParse(string sddl)
        {
            if (string.IsNullOrEmpty(sddl))
                return sddl;
            return Regex.Replace(sddl, @"S-1-[0-9]+(-[0-9]+)+", delegate(Match m)
            {
                try
                {
                    return ((NTAccount)new SecurityIdentifier(m.Value).Translate(typeof(NTAccount))).Value;
                }
                catch (Exception)
                {
                    return m.Value;
                }
            });
        }
    }

    /// <summary>
    /// Writes the details of a share's folders and files into a server's dump, one line a file or folder, and the
    /// errors met into the dump's error file.
    /// </summary>
    public class FSDumper : IDisposable
    {
        private TextWriter swDump;
        public TextWriter swErr;

        public FSDumper(string pathDump)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(pathDump));
            swDump = new StreamWriter(pathDump, true, Globals.EncodingDumpFile);
            swErr = new StreamWriter(pathDump + Globals.DumpErrorFileExt, true, Globals.EncodingDumpErrorFile);
        }

        public void SaveDump(System.Collections.Generic.List<Details> details)
        {
            foreach (Details d in details)
            {
                swDump.WriteLine(string.Join(Globals.DUMP_DELIM_FIELD.ToString(), new string[] {
                    Funcs.Combine(d.dir, d.name), d.detailsType.ToString(), d.size.ToString(),
                    d.lastCreated.ToFileTimeUtc().ToString(), d.lastModified.ToFileTimeUtc().ToString(),
                    ((int)d.attributes).ToString(), d.sddlAll }));
            }
            swDump.Flush();
        }

        public void Dispose()
        {
            swDump.Close();
            swErr.Close();
        }
    }
}
