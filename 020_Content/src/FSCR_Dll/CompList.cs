/*
 * Plain data holders for the computers of one collection session: the list, its selection and path
 * strings, and a nested record for each computer.
 */
using System;
using System.Collections.Generic;
using sessioninterfaces;

namespace FSCRLib
{
	public class CompList : IComputerList
	{
		#region IComputerList Members

		/// <summary>
		/// Starts as an empty list; the setter stores the given list itself, not a copy.
		/// </summary>
		public List<IComputer> ComputerList
		{
			get
			{
				return complist;
			}
			set
			{
				complist = value;
			}
		}
		/// <summary>
		/// SelectServer, SelectDump and PathManagedObject all start as empty strings.
		/// </summary>
		public string SelectServer
		{
			get
			{
				return selectserver;
			}
			set
			{
				selectserver = value;
			}

		}

		public string SelectDump
		{
			get
			{
				return selectdump;
			}
			set
			{
				selectdump = value;
			}
		}

		public string PathManagedObject
		{
			get
			{
				return pathManagedObject;
			}
			set
			{
				pathManagedObject = value;
			}
		}


		#endregion

		List<IComputer> complist = new List<IComputer>();
		string selectserver = String.Empty;
		string pathManagedObject = String.Empty;
		string selectdump = String.Empty;

		/// <summary>
		/// Every field starts at its default: the strings are null and Status is the enum's zero
		/// value until a caller sets it.
		/// </summary>
		public class Computer : IComputer
		{
			#region IComputer Members


			#region props
			string pathdump;
			public string PathDump
			{
				get
				{
					return pathdump;
				}
				set
				{
					pathdump = value;
				}
			}

			string pathMO;
			public string PathManagedObject
			{
				get
				{
					return pathMO; 
				}
				set
				{
					pathMO = value;
				}
			}

			string name;
			public string Name
			{
				get
				{
					return name;
				}
				set
				{
					name = value;
				}
			}

			string description;
			public string Description
			{
				get
				{
					return description;
				}
				set
				{
					description = value;
				}
			}

			SessionStatus status;
			public SessionStatus Status
			{
				get
				{
					return status;
				}
				set
				{
					status = value;
				}
			}

			string errortext;
			public string ErrorText
			{
				get
				{
					return errortext;
				}
				set
				{
					errortext = value;
				}
			}
			#endregion
			#endregion
		}
	}
}
