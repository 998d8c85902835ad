/*
 * Holds one collection session: a date plus a dump result for each server. GetCompList turns those
 * results into a CompList, taking each computer's status from the dump path, a dump file next to
 * it and any recorded error text.
 */
using System;
using System.Xml.Serialization;

namespace FSCRLib
{
	/// <summary>
	/// Summary description for DateSession.
	/// </summary>
	/// 
	public class DateSession
	{
		public DateSession()
		{
		}

		private DateTime date;
		public DateTime Date
		{
			get { return date; }
			set { date = value; }
		}

        
		/// <summary>
		/// GetCompList emits one computer per entry, in list order, and does not merge duplicate
		/// servers.
		/// </summary>
		public System.Collections.Generic.List<DumpServer>my_servers = new System.Collections.Generic.List<DumpServer>();
        

        public class DumpServer
		{
			public string server = string.Empty;
			public string pathDump = string.Empty;
            public string errorText = string.Empty;

			public DumpServer()
			{
				
			}
		}


        public CompList GetCompList(string pathManagedObject)
        {
            CompList compList = new CompList();
            for (int i = 0; i < my_servers.Count; i++)
            {
                sessioninterfaces.IComputer c = new CompList.Computer();
                c.Name = my_servers[i].server;
                c.Description = LocalizedStrings.ResourceString10();
                c.ErrorText = my_servers[i].errorText;
                c.PathDump = my_servers[i].pathDump;

                // A path ending with the decoded suffix gets Unknown without any disk access. Any
                // other path has a different decoded string appended, and the file at that
                // location is checked.
                if (!c.PathDump.EndsWith(StringDecoder.DecodeString(1412861728)))
                {
                    System.IO.FileInfo fi = new System.IO.FileInfo(c.PathDump + StringDecoder.DecodeString(1412864743));

                    if (!fi.Exists)
                    {
                        c.Status = sessioninterfaces.SessionStatus.Error;
                        compList.ComputerList.Add(c);
                        // continue skips the shared add at the end of the loop, so the computer is
                        // listed only once.
                        continue;
                    }

                    // A non-empty file gives Sucess when there is no error text and Warning when
                    // there is.
                    if (fi.Exists && fi.Length != 0)
                    {
                        if (string.IsNullOrEmpty(c.ErrorText))
                        {
                            c.Status = sessioninterfaces.SessionStatus.Sucess;
                        }
                        else
                        {
                            c.Status = sessioninterfaces.SessionStatus.Warning;
                        }
                    }
                    else
                    {
                        // A zero-length file gives Sucess without error text but Error, not
                        // Warning, with it. For example, 0 bytes plus error text gives Error,
                        // while 500 bytes plus error text gives Warning.
                        if (string.IsNullOrEmpty(c.ErrorText))
                        {
                            c.Status = sessioninterfaces.SessionStatus.Sucess;
                        }
                        else
                        {
                            c.Status = sessioninterfaces.SessionStatus.Error;
                        }
                    }
                }
                else
                {
                    c.Status = sessioninterfaces.SessionStatus.Unknown;
                }

                compList.ComputerList.Add(c);
            }
            compList.PathManagedObject = pathManagedObject;
            return compList;
        }
	}    
}
