/*
 * Plain data holders for serialization: LastError keeps one failure with its code, text, time,
 * server and log name, and the notifier-state classes keep completion times and lists of archive
 * files.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;

namespace ELMLib
{
	[Obfuscation(Feature = "renaming", ApplyToMembers = true)]
	public class LastError
	{
        public LastError() { }

		public int err_code = -1;
		public long date_notif;
		public string err_text;
		public string server;
		public string logname;

		/// <summary>
		/// Left out of XML output, so it is not saved.
		/// </summary>
		[XmlIgnore]
		public bool refresh;
	}

    public class StatesOfNotifier
    {
        public DateTime isToday3amNotificationCompl;
        public List<string> last_arc_files;
        public DateTime LastJunkMerge;
    }

    public class states_of_notifier
    {
        public DateTime is_today_3am_notification_compl;
        public List<String> last_arc_files;
    }



}
