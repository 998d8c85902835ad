/*
 * Builds and serves the collection sessions of one managed object in a repository. Initialize must
 * run first: it reads the dated sessions, may trim them by the object's profile, turns each into a
 * OneSession whose status sums up its computers, and sorts the list. Sessions and
 * get_session_by_name read that list, and the delete methods pass the repository path saved by
 * Initialize to FSCRSessions.
 */
using System;
using System.Collections.Generic;

using EllaVanLib;

namespace FSCRLib
{
	public class CollectionSession : sessioninterfaces.IChangeReporterSessionProvider
	{
		#region public properties
		
		public sessioninterfaces.ProviderInitStatus Status
		{
			get { return m_Status; }
			set { m_Status = value; }
		}
		
		/// <summary>
		/// Get session by name
		/// </summary>
		/// <param name="session_name">session name</param>
		/// <returns>object session or NULL</returns>
		public OneSession get_session_by_name(string session_name)
		{
			foreach (OneSession o in m_Sessions)
				if (o.Name == session_name)
					return o;
			return null;
		}
		#endregion
		#region private fields

		private List<OneSession> m_Sessions;
        private string reposPath;
		private sessioninterfaces.ProviderInitStatus m_Status;					// provider status	
		#endregion
		#region private properties
		#endregion
		#region private methodes

		#endregion
		#region public Methodes
		public void Initialize(string ReposPath, string strManagedObject, sessioninterfaces.eSessionProvider pt)
		{
			// The list is rebuilt on every call, so a repeated or failed Initialize leaves no
			// earlier sessions behind.
			m_Sessions = new List<OneSession>();
			reposPath = ReposPath;

			// Sets shared static state as a side effect.
			Globals.m_bFullVersion = AD_Utils.IsFullVersion( LocalizedMessages.Message06() );

			string strPathManagedObject = ReposPath + Funcs.GetChangesName() + strManagedObject;
			
			List<DateSession> sessions = new List<DateSession>();
			sessions = FSCRSessions.GetSessions(ReposPath, strManagedObject);
			// With no sessions the list stays empty and Status reports ERROR_NO_DATA.
			if (sessions.Count == 0)
			{
				m_Status = sessioninterfaces.ProviderInitStatus.ERROR_NO_DATA;
				return;
			}

            try
            {
                CTaskInfo taskInfo = new CTaskInfo();
                CmdLineParser.ParseParamsProfile(Globals.m_strDirTemplates + strManagedObject, ref taskInfo);
                // Without history saving, only the final two entries of the returned list are
                // kept. Any exception while reading the profile or trimming is swallowed, and the
                // list is left whole.
                if (!taskInfo.bSaveHistory)
                    sessions.RemoveRange(0, sessions.Count - 2);
            }
            catch { }
			
			foreach (DateSession d in sessions)
			{
				DateTime generated = d.Date;
				OneSession os = new OneSession();
				os.DateTimeGenerated = generated;
				os.Provider = pt;
				os.ProviderInnerObject = d.GetCompList(strPathManagedObject);

				CompList objectList = d.GetCompList(strPathManagedObject);
				if (objectList.ComputerList.Count > 0)
				{
					int countNoDump = 0;
					int countOk = 0;

					foreach (sessioninterfaces.IComputer comp in objectList.ComputerList)
					{
						switch (comp.Status)
						{
							case (sessioninterfaces.SessionStatus.NODUMP):
							case (sessioninterfaces.SessionStatus.TIMEOUT):
								countNoDump++;
								break;
							case (sessioninterfaces.SessionStatus.OK):
								countOk++;
								break;
						}
					}
					// Example: three computers with two OK and one TIMEOUT give countOk 2 and
					// countNoDump 1, so ERROR. Two computers that are both NODUMP or TIMEOUT give
					// NODUMP. Only all-OK gives OK.
					if (countOk == objectList.ComputerList.Count)
						os.Status = sessioninterfaces.SessionStatus.OK;
					else
					if (countNoDump != objectList.ComputerList.Count)
						os.Status = sessioninterfaces.SessionStatus.ERROR;
					else
						os.Status = sessioninterfaces.SessionStatus.NODUMP;
					
					if (os.Status != sessioninterfaces.SessionStatus.OK)
						os.ErrorText = LocalizedStrings.ResourceString25();
				}
				else
				{
					os.Status = sessioninterfaces.SessionStatus.NODUMP;
					os.ErrorText = LocalizedStrings.ResourceString20();
				}

				os.Description = LocalizedStrings.ResourceString11();

				// The display name is the generation time in local time, as long date and long
				// time, placed into a localized format string.
				os.Name = string.Format(LocalizedMessages2.GetMessageGd(),
					os.DateTimeGenerated.ToLocalTime().ToLongDateString(),
					os.DateTimeGenerated.ToLocalTime().ToLongTimeString());

				m_Sessions.Add(os);
			}
			// The order comes from OneSession's own comparison.
			m_Sessions.Sort();
		}
		
		private string toString(string[] strs)
		{
			string str = string.Empty;
			for (int i = 0; i < strs.Length; ++i)
				str += strs[i] + System.Environment.NewLine;
			return str;
		}

		#endregion

		/// <summary>
		/// A new list is built on each read, so changes to it do not touch the stored sessions.
		/// </summary>
		public List<sessioninterfaces.IChangeReporterSession> Sessions
		{
			get
			{
				List<sessioninterfaces.IChangeReporterSession> ssns = new List<sessioninterfaces.IChangeReporterSession>();

				foreach (OneSession o in m_Sessions)
					ssns.Add(o);
				return ssns;
			}
		}

		#region IChangeReporterSessionProvider Members

		/// <summary>
		/// The repositoryPath argument is not used; the path saved by Initialize is passed instead.
		/// </summary>
		public void DeleteSession(string repositoryPath, string managedObject, sessioninterfaces.IChangeReporterSession session)
		{
			FSCRSessions.DeleteSession(this.reposPath, managedObject, session.DateTimeGenerated);
		}

		public void DeleteOldSessions(string managedObject, DateTime date)
		{
			FSCRSessions.DeleteOldSessions(this.reposPath, managedObject, date);
		}
		#endregion
	}
}
