/*
 * Holds one file-system or domain entry in public fields: size, timestamps, attributes, SDDL
 * strings and share settings. It has no logic of its own.
 */
using System;
using EllaVanLib;

namespace FSCRLib
{
	/// <summary>
	/// Summary description for Details.
	/// </summary>
	public class Details
	{
		public Details()
		{
		}
        public bool isDomain;
        public string name = string.Empty;

        public string dir = string.Empty;

        public DetailsType detailsType;

        public long size;

        /// <summary>
        /// Both timestamps stay at DateTime.MinValue unless a caller assigns them.
        /// </summary>
        public DateTime lastCreated = DateTime.MinValue;
        public DateTime lastModified = DateTime.MinValue;

        public System.IO.FileAttributes attributes;

        public bool sharing;

        public DetailsFileSystem fileSystem = DetailsFileSystem.NTFS5;

        public string localPath = string.Empty;

        public string sddlAll = string.Empty;

        public string sddlShare = string.Empty;

        public FSCRLib.ShareAnalysis.ShareType shareType;
        public int userLimit;
	}

    
}
