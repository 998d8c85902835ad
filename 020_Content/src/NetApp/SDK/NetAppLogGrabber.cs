/*
 * Collects a NetApp filer's CIFS audit event log files and prepares them for reading.
 * VerifyNetAppConfig and DetectTransportType probe the filer's settings through naConfig.
 * EnumerateEventLogs runs cifs.audit.autosave file clean on naBasePath and then lists the saved
 * log files next to LogSharePath. ProcessLogFiles picks out the files newer than a stored read
 * position and marks those past a retention date, and DeleteOldFiles removes the marked ones.
 * naConfig, naBasePath and LogSharePath must be set before these calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FSCRLib.NetAppFunctions.Helper.NonSDK;
using System.Security.Principal;
using System.Security.AccessControl;
using System.IO;
using System.Threading;

namespace FSCRLib.NetAppFunctions
{
	public class NetAppLogGrabber
	{
		private NetAppConfig naConfig;
		private string naBasePath;
		private string logSharePath;

		public string NaBasePath
		{
			get { return this.naBasePath; }

			set { this.naBasePath = value; }
		}

		public string LogSharePath
		{
			get { return this.logSharePath; }

			set { this.logSharePath = value; }
		}

		public NetAppConfig NaConfig
		{
			get { return this.naConfig; }

			set { this.naConfig = value; }
		}

		/// <summary>
		/// Verification fails only on an explicit false from the CIFS audit or file access event
		/// check; an exception in either is traced and treated as passing. The remaining checks are
		/// traced together as one report, one line per check, without affecting the result.
		/// </summary>
		public bool VerifyNetAppConfig()
		{
			StringBuilder sb;

			try
			{
				if (!this.naConfig.CheckCifsAudit())
				{
					Tracer.TraceInfo(Tracer.Level.DefaultLevel, "CIFS auditing is disabled");
					return false;
				}
			}
			catch (Exception ex)
			{
				Tracer.TraceInfo(Tracer.Level.DefaultLevel, "An error occurred while performing VerifyNetAppConfig.CheckCifsAudit(): " + ex.ToString());
			}

			try
			{
				if (!this.naConfig.CheckCifsAuditFae())
				{
					Tracer.TraceInfo(Tracer.Level.DefaultLevel, "File Access Events are disabled");
					return false;
				}
			}
			catch (Exception ex)
			{
				Tracer.TraceInfo(Tracer.Level.DefaultLevel, "An error occurred while performing VerifyNetAppConfig.CheckCifsAuditFae(): " + ex.ToString());
			}

			try
			{

				sb = new StringBuilder();

				sb.Append(this.naConfig.CheckAutoSaveFileExtension());
				sb.AppendLine();

				sb.Append(this.naConfig.CheckAutoSaveFileLimit());
				sb.AppendLine();

				sb.Append(this.naConfig.CheckAutoSaveOnSize());
				sb.AppendLine();

				sb.Append(this.naConfig.CheckAutoSaveOnSizeThreshold());
				sb.AppendLine();

				sb.Append(this.naConfig.CheckAutoSaveOnTime());
				sb.AppendLine();

				sb.Append(this.naConfig.CheckAutoSaveOnTimeInterval());
				sb.AppendLine();

				sb.Append(this.naConfig.CheckHttpAdmin());
				sb.AppendLine();

				sb.Append(this.naConfig.CheckHttpAdminAccess());
				sb.AppendLine();

				sb.Append(this.naConfig.CheckHttpAdminSsl());
				sb.AppendLine();

				sb.Append(this.naConfig.CheckLogSize());
				sb.AppendLine();

				Tracer.TraceInfo(Tracer.Level.DefaultLevel, sb.ToString());
			}
			catch (Exception ex)
			{
				Tracer.TraceInfo(Tracer.Level.DefaultLevel, "An error occurred while calling NetApp API methods: " + ex.ToString());
			}

			return true;
		}

		/// <summary>
		/// Probes HTTPS first, then HTTP, on a new NetAppConfig built from naConfig, so naConfig's
		/// own Transport is not set here; only WebException triggers the fallback, and other
		/// exceptions propagate.
		/// </summary>
		public NetAppTransportType DetectTransportType()
		{
			var tmpConfig = new NetAppConfig(this.naConfig);
			try
			{
				tmpConfig.Transport = NetAppTransportType.Https;
				tmpConfig.CheckHttpAdminSsl();
			}
			catch (System.Net.WebException)
			{
				try
				{
							
					tmpConfig.Transport = NetAppTransportType.Http;
					tmpConfig.CheckHttpAdmin();
				}
							
				catch (System.Net.WebException)
				{
					throw new Exception("NetApp filer can't be accessed via both HTTP and HTTPS protocols");
				}
			}
							
			return tmpConfig.Transport;
		}

		/// <summary>
		/// Returns the files newer than lastPos (as local copies or converted files) and appends to
		/// oldLogs every sorted input from the first file at or before retention onward.
		/// </summary>
		public List<string> ProcessLogFiles(List<string> input, EvtFunctions.Position lastPos, DateTime retention, string localDir, AutosaveExtension ext, List<string> oldLogs)
		{
			List<string> result = new List<string>();
			List<string> f_local = new List<string>(input);

			int firstRecord = -1;
			int retFile = -1;

			EvtFunctions ef = new EvtFunctions();

			// On OS major version 6 or later each file is first converted into localDir; on
			// earlier versions matching files are copied there instead.
			bool isEvtx = System.Environment.OSVersion.Version.Major >= 6;

			// Ordinal case-insensitive sort; for time-stamped names the list is reversed, so names
			// that sort later are visited first.
			f_local.Sort(StringComparer.OrdinalIgnoreCase); 
			if (ext == AutosaveExtension.Time)
			{
				f_local.Reverse();
			}

			for (int i = 0; i < f_local.Count; i++)
			{
				string f = f_local[i];


				if (isEvtx)
				{
					// The converted file goes into localDir with ".evt." replaced by ".evtx." in
					// its name; a failed conversion deletes any partial output and skips the file,
					// so it can become neither a result nor the retention boundary.
					string tf = Funcs.Combine(localDir,Path.GetFileName(f).Replace(".evt.",".evtx."));
					try
					{
						ef.ConvertEvtxToEvt(f, tf);
					}
					catch (Exception ex)
					{
						Tracer.TraceFormatInfo("An exception occured during {0} file conversion to {1}: {2}", f, tf, ex);
						try
						{
							if (File.Exists(tf))
							{
								File.Delete(tf);
							}
						}
						catch
						{
							Tracer.TraceFormatInfo("File {0} deletion failed. Exception: {1}", tf, ex);
						}
						continue;
					}
					f = tf;
				}

				var curPos = new EvtFunctions.Position();
				// If reading the last record fails, these MaxValue defaults stay in place, so the
				// file never counts as at or before retention.
				curPos.TimeWritten = DateTime.MaxValue;
				curPos.RecordNumber = ulong.MaxValue;

				try
				{
					curPos = ef.GetLastRecordPosition(f);
				}
				catch (Exception ex)
				{
					Tracer.TraceFormatInfo("An exception occured during GetLastRecordPosition on a file {0}: {1}", f, ex);
				}

				// retFile is the first visited file whose last record was written at or before
				// retention.
				if ((retFile == -1) && (curPos.TimeWritten <= retention))
				{
					retFile = i;
				}

				// Every visited file is collected until one whose last record equals lastPos is
				// met; that matching file is not returned, and no later file is collected.
				if (firstRecord == -1)
				{
					if (curPos != lastPos)
					{
						
						if (!isEvtx)
						{
							string tf = Funcs.Combine(localDir, Path.GetFileName(f));
							try 
							{
								File.Copy(f, tf, true);
							}
							catch (Exception ex)
							{
								Tracer.TraceFormatInfo("An exception occured during copy {0} file to {1} : {2}", f, tf, ex);
								// A failed copy skips the file without adding it to the result.
								continue;
							}

							result.Add(tf);							
						} else 
						{
						 result.Add(f);
						}
					}
					else
					{
						firstRecord = i;
						Tracer.TraceFormatInfo("First required record was found in file {0}", f);
					}
				}

				// Example: sorted A, B, C, D, with B matching lastPos and C older than retention.
				// A is returned, firstRecord becomes 1 and retFile 2, the loop stops at C, and C
				// and D go to oldLogs.
				if ((retFile != -1) && (firstRecord != -1))
				{
					break;
				}
			}

			if (retFile > -1)
			{
				for (int i = 0; i < f_local.Count; i++)
				{
					if (i >= retFile)
					{
						// oldLogs receives the sorted input paths, not converted copies, and
						// includes files the loop never reached.
						oldLogs.Add(f_local[i]);
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Each deletion failure is traced and the rest of the list is still processed.
		/// </summary>
		public void DeleteOldFiles(List<string> oldLogs)
		{
			foreach (var log in oldLogs)
			{
				var evtx = log;
				try
				{
					File.Delete(evtx);
					Tracer.TraceFormatInfo("{0} file was deleted.", evtx);
				}
				catch (Exception ex)
				{
					Tracer.TraceFormatInfo("An exception occured during {0} file deletion: {1}", evtx, ex);
				}
			}
		}

		public AutosaveExtension GetAutoSaveFileExtension()
		{
			return this.naConfig.GetAutoSaveFileExtension();
		}

		public List<string> EnumerateEventLogs()
		{
			var evtFiles = new List<string>();

			var helper = new NetAppHelper(this.naConfig);

			var cleanRes = helper.InvokeSystemCommand("cifs.audit.autosave", "file", "clean", this.naBasePath);

			// A failed clean is only traced; enumeration still goes on.
			if (cleanRes.status != NetAppResultStatus.Passed)
			{
				Tracer.TraceFormatInfo("An exception occured during cleaning auto save log folder from files not currently being written. Exception details: {0} code {1} reason",cleanRes.errno,cleanRes.reason);
			}

			// Blocks the calling thread for 60 seconds after the clean command before listing
			// files.
			Thread.Sleep(60000);

			// With time- or size-based autosave, the logs are the files matching
			// GetLogBackupPattern in LogSharePath's parent directory, filtered by extension type;
			// otherwise only LogSharePath itself is returned, if it exists.
			if (this.naConfig.CheckAutoSaveOnTime() || this.naConfig.CheckAutoSaveOnSize())
			{
				DirectoryInfo di = Directory.GetParent(this.LogSharePath);
				var fileInfos = di.GetFiles(this.naConfig.GetLogBackupPattern());

				foreach (var fileInfo in fileInfos)
				{
					evtFiles.Add(fileInfo.FullName);
				}

				var psFile = this.naConfig.GetAutoSaveFileExtension();

				if (psFile == AutosaveExtension.Counter)
				{
					evtFiles = this.naConfig.FilterLogsWithCounterExt(evtFiles);
				}
				else if (psFile == AutosaveExtension.Time)
				{
					evtFiles = this.naConfig.FilterLogsWithTimestampExt(evtFiles);
				}
			}
			else
			{
				if (File.Exists(this.LogSharePath))
				{
					evtFiles.Add(this.LogSharePath);
				}
			}

			return evtFiles;
		}
	}
}
