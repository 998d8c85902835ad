/*
 * Describes one repository description file by the computer, event log, record-number range and
 * time range encoded in its name, and builds new names in that format.
 */
using System;
using System.IO;
using RepositoryLib;

namespace RepositoryLib
{
	public class DescriptionFile : IEquatable<DescriptionFile>, IComparable<DescriptionFile>
	{
		public String ComputerName = String.Empty;
		public String EventLogName = String.Empty;
		public DateTime StartDateTime;
		public DateTime EndDateTime;
		public UInt32 StartRecordNumber;
		public UInt32 EndRecordNumber;
		
		public DescriptionFile(){}

		public DescriptionFile(String fileName)
		{
			this.ComputerName = String.Empty;
			this.EventLogName = String.Empty;
			// A slash in the log name becomes %4 before Path.GetFileName, which would otherwise
			// treat it as a directory separator. The slash is restored after parsing.
			fileName = fileName.Replace("/", "%4");
			fileName = fileName.Replace("adevt", "descr");
			fileName = Path.GetFileName(fileName);
			RepositoryLib.Repository.ParseDescFileName(fileName, ref this.ComputerName, ref this.EventLogName, 
				ref this.StartRecordNumber, ref this.StartDateTime, ref this.EndRecordNumber, ref this.EndDateTime);
			this.EventLogName = this.EventLogName.Replace("%4", "/");
		}

		/// <summary>
		/// Orders by StartDateTime alone, so two files with equal start times compare as 0 even
		/// when Equals returns false.
		/// </summary>
		public int CompareTo(DescriptionFile other)
		{
			return this.StartDateTime.CompareTo(other.StartDateTime);
		}

		public static string CreateNewFileName(string eventLogHex, uint startRecordNumber, DateTime startDateTime, uint endRecordNumber, DateTime endDateTime)
		{
			// Record numbers and times are written as lowercase hex, each DateTime after
			// conversion by Repository.TimeToDWORD.
			return String.Format("{0}_{1:x}_{2:x}_{3:x}_{4:x}.descr", eventLogHex, startRecordNumber, Repository.TimeToDWORD(startDateTime),
				endRecordNumber, Repository.TimeToDWORD(endDateTime));
		}

		public bool Equals(DescriptionFile other)
		{
            return ComputerName.Equals(other.ComputerName, StringComparison.CurrentCultureIgnoreCase) && EventLogName.Equals(other.EventLogName, StringComparison.CurrentCultureIgnoreCase) &&
				StartDateTime.Equals(other.StartDateTime) && EndDateTime.Equals(other.EndDateTime) && StartRecordNumber == other.StartRecordNumber &&
				EndRecordNumber == other.EndRecordNumber;
		}
	}
}
