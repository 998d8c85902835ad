/*
 * Walks a network share breadth-first, one folder per NextDir call. A queue that starts with
 * \\server\share supplies the next folder. For that folder, each subfolder and file gets a Details
 * record holding its times, attributes and its explicit access and audit rules as SDDL, and
 * subfolders not excluded by OmitStoreList join the end of the queue. Each call replaces the
 * record list, so callers read GetDetails after every NextDir. Failures are handled per item:
 * access denials are written to the caller's StringBuilder and missing-file errors go to the trace
 * log, each up to a limit that spans the whole walk.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Security.AccessControl;
using System.Diagnostics;
using System.IO;
using FSCRLib;
using FSCRLib.ShareAnalysis;
using System.Security.Principal;
using Win32Unicode;

namespace FSCRLib
{
    public class ShareContent
    {
		public bool IsUseLocalPath = true;

		/// <summary>
		/// Checked with folder paths that end in a backslash and with file paths that do not.
		/// </summary>
		OmitStoreList omitServ = new OmitStoreList();
		
		/// <summary>
		/// name of server
		/// </summary>
        private string server;

        /// <summary>
        /// name of share
        /// </summary>
        private string share;

        /// <summary>
        /// local share path
        /// </summary>
        private string localSharePath;

		/// <summary>
        /// Folders that was scaned in the first second scanning iteration - with exception processing
        /// </summary>
        private List<string> dirListsc = new List<string>();
		
		/// <summary>
        /// Object FileInfo,with info about every file in the folder
        /// </summary>
        private List<Details> lst = new List<Details>();

		/// <summary>
		/// Counts every folder and file entry visited, and is reset to zero once it reaches
		/// Globals.GC_PERIOD_TIMES at the end of a folder.
		/// </summary>
		public int counter_for_gc;
		/// <summary>
		/// These counters are shared by BuildNewLst and both Fill methods, so the
		/// Tracer.AccessErrorLimit cap applies to the whole walk, not to each folder.
		/// </summary>
		private ExceptionCounter<UnauthorizedAccessException> lastUaException;
		private ExceptionCounter<FileNotFoundException> lastFileNotFoundException;

		public ShareContent(string server, string share, string localSharePath)
        {
            this.server = server;
            this.share = share;
            this.localSharePath = localSharePath;
            // The queue is seeded with the share root, so the first NextDir call lists the root's
            // own subfolders and files.
            string dir = @"\\" + server + @"\" + share;
            dirListsc.Add(dir);
			lastUaException = new ExceptionCounter<UnauthorizedAccessException>(Tracer.AccessErrorLimit);
			lastFileNotFoundException = new ExceptionCounter<FileNotFoundException>(Tracer.AccessErrorLimit);
        }

        /// <summary>
        /// Trasers all folders of the share and files in them.
        /// </summary>
        /// <returns>true - successfully</returns>
        public bool NextDir(System.Text.StringBuilder err)
        {
            bool res = false;
            // A new list rather than a cleared one, so a list returned earlier by GetDetails keeps
            // its contents.
            lst = new List<Details>();
            if (dirListsc.Count > 0)
            {
				// The head is processed before it is removed, and BuildNewLst appends subfolders
				// to the end of the queue, which gives breadth-first order. The call returns true
				// even when listing that folder failed; false means only that the queue was empty.
				BuildNewLst(dirListsc[0], err);
                dirListsc.RemoveAt(0);
                res = true;
            }
            else
            {
                res = false;
            }
			return res;
        }

        /// <summary>
        /// Method transer all folders and files in share
        /// </summary>
        /// <param name="path">path of the share</param>
    	private void BuildNewLst(string path, StringBuilder err)
    	{
    		int nullInt = default(int);
    		FileInfoU fisL = null;
    		FileInfoU[] dirs = null;
    		FileInfoU[] files2 = null;
    		// The index for the loop that is running counts entries and the other is held at -1,
    		// so the general catch knows whether a file or a folder was last. For example, a
    		// failure on the third file leaves currFileIdx at 2 and currFolderIdx at -1.
    		int currFolderIdx = -1;
    		int currFileIdx = -1;
    		try
    		{
    			FileInfoU fis = new FileInfoU(path);
				fisL = fis;
				FileInfoU[] currDirs = fisL.GetDirectories();
				dirs = currDirs;
    			for (int i = 0; i < dirs.Length; i++)
    			{
					counter_for_gc++;
					currFolderIdx++;
    				currFileIdx = -1;
					string currDirectory = Funcs.Combine(path, dirs[i].Name);
					// A trailing backslash is added before the omit check for folders, unlike the
					// file check further down.
					if (!omitServ.IsOmit(currDirectory + "\\"))
					{
						// A folder's own Details record is made while its parent is listed, and
						// its contents are listed later when it reaches the head of the queue.
						FillLstByFolders(dirs[i], path, err);
						dirListsc.Add(currDirectory);
					}
    			}

				// Files are listed only after the folder loop ends, so an exception thrown in the
				// folder loop skips every file of this folder.
				FileInfoU[] files = fisL.GetFiles();
				files2 = files;
				for (int i = 0; i < files2.Length; i++)
				{
					counter_for_gc ++;
    				currFileIdx++;
    				currFolderIdx = -1;

    				string currFile = Funcs.Combine(path, files2[i].Name);
					if (!omitServ.IsOmit(currFile))
					{
						FillLstByFiles(files2[i], path, err);
					}
				}
    		}
    		catch (UnauthorizedAccessException)
    		{
				// Once the counter is full, further access denials are dropped without a message.
				if (!lastUaException.IsFilled)
				{
					string tmpStr = string.Format(LocalizedMessages2.GetMessageHk(), path);
					err.AppendLine(tmpStr);
					lastUaException++;
				}
			}
			catch (FileNotFoundException fe)
			{
				if (!lastFileNotFoundException.IsFilled)
				{
					Trace.TraceWarning("BuildNewLst(FileNotFoundException) caught for folder: " + path);
					Trace.TraceInformation(fe.ToString());
					lastFileNotFoundException++;
				}
			}
			catch (PathTooLongException pathLongEx)
    		{
    			Trace.TraceWarning("PathTooLongException for folder: " + path);
    			Trace.TraceInformation(pathLongEx.ToString());
    		}
    		catch (Exception e)
			{
                // we write last file that caused problem
				try
				{
					if (currFileIdx >= 0)
					{
						Trace.TraceWarning("last file in try: " + path + "\\" + files2[currFileIdx]);
					}
					else if (currFolderIdx >= 0)
					{
						Trace.TraceWarning("last folder in try: " + path + "\\" + dirs[currFolderIdx]);
					}
				}
				catch (Exception)
				{
					Trace.TraceWarning(e.ToString());
				}
				// Logged for every general exception, whether or not the last entry could be named
				// above.
				Trace.TraceWarning("exception in BuildNewLst: " + e.Message + e.StackTrace + "path: " + path);
			}
			finally
    		{
				// we dispose DirectoryInfo objects immediatly to avoid further problems with obsolete handles
				if (fisL != null)
				{
					fisL.Dispose();
					fisL = null;
				}
    			// Every listed entry is disposed even when the walk stopped partway, because the
    			// arrays are assigned before their loops begin.
    			if (files2 != null)
    			{
    				foreach (FileInfoU fi in files2)
    				{
						if (fi != null)
						{
							fi.Dispose();
						}
    				}
    				files2 = null;
    			}
				if (dirs != null)
				{
					foreach (FileInfoU fi in dirs)
					{
						if (fi != null)
						{
							fi.Dispose();
						}
					}
					dirs = null;
				}
    		}
			// nullInt holds default(int), so this puts the counter back to zero.
			if (counter_for_gc >= Globals.GC_PERIOD_TIMES)
			{
				counter_for_gc = nullInt;
			}
    	}
		
		/// <summary>
		/// Gets data about file rights (sddlall) and suits it in list
		/// </summary>
		/// <param name="fi">the file</param>
		/// <param name="pathDir">folder of the file</param>
		public void FillLstByFiles(FileInfoU fi, string pathDir, StringBuilder err)
		{
			// Created outside the try so the outer catch blocks can set size on it, though those
			// paths never add it to lst.
			Details info = new Details();
			try
			{
				info.detailsType = DetailsType.File;
				info.name = fi.Name;
				info.dir = pathDir;
				info.lastCreated = fi.CreationTimeUtc;
				info.lastModified = fi.LastWriteTimeUtc;
				info.attributes = fi.Attributes;
				
				FileSecurityU nameInfo = null;
				try
				{
					// Owner, group and rule identities are requested as SecurityIdentifier, so the
					// SDDL built below holds SIDs before FSSnapFunctions.SddlAccountNameParse
					// processes it.
					Type wellKnown = typeof (SecurityIdentifier);
					FileSecurity security = new FileSecurity();
					AccessControlSections acl = AccessControlSections.Access | AccessControlSections.Owner | AccessControlSections.Group;
					nameInfo = new FileSecurityU(fi.FullName, fi.Attributes, acl);					
					IdentityReference owner = nameInfo.GetOwner(wellKnown);
					security.SetOwner(owner);
					IdentityReference group = nameInfo.GetGroup(wellKnown);
					security.SetGroup(group);
					// Only rules that are not inherited and have no propagation flags are copied
					// into the new FileSecurity, so the stored SDDL reflects rules set on this
					// file alone.
					foreach (FileSystemAccessRuleU accessRule in nameInfo.GetAccessRules(true, false, wellKnown))
					{
						if (!accessRule.IsInherited && accessRule.PropagationFlags == PropagationFlags.None)
						{
							security.AddAccessRule(new FileSystemAccessRule(accessRule.IdentityReference, accessRule.FileSystemRights, accessRule.InheritanceFlags, accessRule.PropagationFlags, accessRule.AccessControlType));
						}
					}
					acl = AccessControlSections.Audit;
					foreach (FileSystemAuditRuleU auditRule in nameInfo.GetAuditRules(true, false, wellKnown))
					{
						if (!auditRule.IsInherited && auditRule.PropagationFlags == PropagationFlags.None)
						{
							security.AddAuditRule(new FileSystemAuditRule(auditRule.IdentityReference, auditRule.FileSystemRights, auditRule.InheritanceFlags, auditRule.PropagationFlags, auditRule.AuditFlags));
						}
					}
					
					// All sections are written out, and these include the owner, the group, the
					// copied access rules and the copied audit rules.
					info.sddlAll = FSSnapFunctions.SddlAccountNameParse(security.GetSecurityDescriptorSddlForm(AccessControlSections.All));
					// Size is read only after the security data succeeds, so any failure caught
					// below except FileNotFoundException leaves size at -1.
					info.size = fi.Length;
				}
				catch (PathTooLongException)
				{
					// A path that is too long marks the size as unknown and is not logged.
					info.size = -1;
				}
				catch (FileNotFoundException se)
				{
					if (!lastFileNotFoundException.IsFilled)
					{
						Trace.TraceWarning("FillLstByFiles(FileNotFoundException) caught for folder: " + pathDir);
						Trace.TraceInformation(se.ToString());
						lastFileNotFoundException++;
					}
				}
				catch (UnauthorizedAccessException)
				{
					info.size = -1;
					if (!lastUaException.IsFilled)
					{
						string tmpStr = string.Format(LocalizedMessages2.GetMessageHk(), pathDir + "\\" + fi.Name);
						err.AppendLine(tmpStr);
						lastUaException++;
					}
				}
				catch (Exception ee)
				{
					info.size = -1;
					Trace.TraceInformation("Exception in FillLstByFiles: file:" + pathDir + @"\" + fi.Name);
					Trace.TraceInformation(ee.ToString());
				}
				finally
				{
					// we dispose FileInfoU used in FileSecurityU
					if (nameInfo != null)
					{
						nameInfo.Dispose();
						nameInfo = null;
					}
				}
				
				// Reached after any failure in the security block, so such a file is still
				// recorded, with sddlAll not set.
				lst.Add(info);
			}
			catch (FileNotFoundException fe)
			{
				if (!lastFileNotFoundException.IsFilled)
				{
					Trace.TraceWarning("FillLstByFiles(FileNotFoundException) caught for folder: " + pathDir);
					Trace.TraceInformation(fe.ToString());
					lastFileNotFoundException++;
				}
			}
			catch (UnauthorizedAccessException)
			{
				info.size = -1;
				if (!lastUaException.IsFilled)
				{
					string tmpStr = string.Format(LocalizedMessages2.GetMessageHk(), pathDir + "\\" + fi.Name);
					err.AppendLine(tmpStr);
					lastUaException++;
				}
			}
			catch (Exception ee)
			{
				info.size = -1;
				Trace.TraceInformation("Exception in FillLstByFiles: file:" + pathDir + @"\" + fi.Name);
				Trace.TraceInformation(ee.ToString());
			}
		}
        
        /// <summary>
        /// Gets other data about folder rights and suits it in list
        /// </summary>
        /// <param name="di">the folder</param>
        public void FillLstByFolders(FileInfoU di, string pathDir, StringBuilder err)
        {
			try
			{
				// Built inside the try, so a failure while reading name, times or attributes
				// leaves this folder without a record, even though BuildNewLst still queues it for
				// listing.
				Details info = new Details();
				info.detailsType = DetailsType.Directory;
				info.name = di.Name;
				info.dir = pathDir;
				info.lastCreated = di.CreationTimeUtc;
				info.lastModified = di.LastWriteTimeUtc;
				info.attributes = di.Attributes;

				DfsHelper dfs = new DfsHelper();

				FileSecurityU dirt = null;
				try
				{
					DirectorySecurity security = new DirectorySecurity();
					AccessControlSections acl = AccessControlSections.Access | AccessControlSections.Owner | AccessControlSections.Group;
					// Reads the same owner, group, access and audit sections as FillLstByFiles,
					// but copies the rules into a DirectorySecurity.
					dirt = new FileSecurityU(di.FullName, di.Attributes, acl);					
					Type wellKnown = typeof(SecurityIdentifier);
					IdentityReference owner = dirt.GetOwner(wellKnown);
					security.SetOwner(owner);
					IdentityReference group = dirt.GetGroup(wellKnown);
					security.SetGroup(group);
					foreach (FileSystemAccessRuleU accessRule in dirt.GetAccessRules(true, false, wellKnown))
					{
						if (!accessRule.IsInherited && accessRule.PropagationFlags == PropagationFlags.None)
						{
							security.AddAccessRule(new FileSystemAccessRule(accessRule.IdentityReference, accessRule.FileSystemRights, accessRule.InheritanceFlags, accessRule.PropagationFlags, accessRule.AccessControlType));
						}
					}
					acl = AccessControlSections.Audit;
					foreach (FileSystemAuditRuleU auditRule in dirt.GetAuditRules(true, false, wellKnown))
					{
						if (!auditRule.IsInherited && auditRule.PropagationFlags == PropagationFlags.None)
						{
							security.AddAuditRule(new FileSystemAuditRule(auditRule.IdentityReference, auditRule.FileSystemRights, auditRule.InheritanceFlags, auditRule.PropagationFlags, auditRule.AuditFlags));
						}
					}
					// Folders get only security data here; the size is never set for them.
					info.sddlAll = FSSnapFunctions.SddlAccountNameParse(security.GetSecurityDescriptorSddlForm(AccessControlSections.All));
				}
				catch (UnauthorizedAccessException)
				{
					// A failure to read security still records the folder, with an empty SDDL
					// string.
					info.sddlAll = string.Empty;
					if (!lastUaException.IsFilled)
					{
						string tmpStr = string.Format(LocalizedMessages2.GetMessageHk(), pathDir + "\\" + di.Name);
						err.AppendLine(tmpStr);
						lastUaException++;
					}
				}
				catch (Exception ee)
				{
					info.sddlAll = string.Empty;
					Trace.TraceInformation("Exception in FillLstByFolders(while accessing directory security information): folder:" + pathDir + @"\" + di.Name);
					Trace.TraceInformation(ee.ToString());
				}
				finally
				{
					// we dispose FileInfoU used in FileSecurityU
					if (dirt != null)
					{
						dirt.Dispose();
						dirt = null;
					}
				}

				lst.Add(info);
				return;
			}
			catch (FileNotFoundException fe)
			{
				if (!lastFileNotFoundException.IsFilled)
				{
					// This trace text is the same as in FillLstByFiles, so the message alone does
					// not show which method caught the exception.
					Trace.TraceWarning("FillLstByFiles(FileNotFoundException) caught for folder: " + pathDir);
					Trace.TraceInformation(fe.ToString());
					lastFileNotFoundException++;
				}
			}
			catch (UnauthorizedAccessException)
			{
				if (!lastUaException.IsFilled)
				{
					string tmpStr = string.Format(LocalizedMessages2.GetMessageHk(), pathDir + "\\" + di.Name);
					err.AppendLine(tmpStr);
					lastUaException++;
				}
			}
			catch (PathTooLongException pathLongEx)
			{
				Trace.TraceInformation("Exception in FillLstByFolders (PathTooLong): folder:" + pathDir + @"\" + di.Name);
				Trace.TraceInformation(pathLongEx.ToString());
			}
			catch (Exception ee)
			{
				Trace.TraceInformation("Exception in FillLstByFolders: folder:" + pathDir + @"\" + di.Name);
				Trace.TraceInformation(ee.ToString());
			}
        }

        /// <summary>
        /// Getter of lst, with all about folder. It have to be used after method NextDir()
        /// </summary>
        public List<Details> GetDetails()
        {
            // Returns the live list for the folder handled by the last NextDir call; before the
            // first call it is empty.
            return lst;
        }
    }
}
