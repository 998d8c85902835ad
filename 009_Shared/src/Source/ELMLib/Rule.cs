/*
 * Models an event-log rule as a serializable bundle of name, type, e-mail recipients and lists of
 * including and excluding Filter objects, and builds the stock rules a setup can start from.
 * GetDefaultArchivingRule assembles one archiving rule whose filter set depends on
 * AD_Utils.IsFullVersion. GetDefaultAlertRules returns two disabled real-time alert rules. Rules
 * deep-copy themselves through binary serialization, which skips the reference to the owning
 * RuleCollection, and compare equal by name alone. SheduleTaskNames reads scheduled-task naming
 * values from the project resources.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using EllaVanLib;
using RepositoryLib;

namespace ELMLib
{
	[Serializable]
	public class Rule: ICloneable, IEquatable<Rule>
	{
		#region Static vars
		
		/// <summary>
		/// Public, static and not read-only, so any code can change the entries seen by every user
		/// of the class.
		/// </summary>
		public static string[] DefaultLogNames = new string[] 
			{ 
				"Application", 
				"Security", 
				"System", 
				"Setup", 
				"DFS Replication",
                "HardwareEvents",
                "DNS Server",
                "Internet Explorer",
                "Key Management Service",
                "Directory Service",
			};

		#endregion

		#region Private vars

        /// <summary>
        /// Defaults give a new rule an empty recipient list, one alert per message, a placeholder
        /// name and description, real-time alert type, enabled state, use of the default admin and
        /// no filters.
        /// </summary>
        List<String> _adminEmails = new List<String>();
        int _alertsPerMessage = 1;
        CustomAlertTemplate _customTemplate = new CustomAlertTemplate();
        String _description = "Alert Description";
        Boolean _enabled = true;
        List<Filter> _excludingFilters = new List<Filter>();
        List<Filter> _includingFilters = new List<Filter>();
        String _name = "New Alert";
        /// <summary>
        /// Not initialized, so a new rule starts with SendAlerts false; the factory methods below
        /// set it explicitly.
        /// </summary>
        Boolean _sendAlerts;
        RuleType _type = RuleType.RealTimeAlerts;
        Boolean _useDefaultAdmin = true;

		#endregion

		#region Public properties

		/// <summary>
		/// NonSerialized keeps BinaryFormatter, and therefore Clone, from copying this reference,
		/// so a clone's RuleCollection is null until set again. XmlIgnore likewise keeps it out of
		/// XML serialization.
		/// </summary>
		[NonSerialized]
		[XmlIgnore]
		private RuleCollection _ruleCollection;
		[XmlIgnore]
		public RuleCollection RuleCollection
		{
			get { return _ruleCollection; }
			set { _ruleCollection = value; }
		}

		/// <summary>
		/// Backed by _alertsPerMessage with a default of 1. The public spelling is the name
		/// XmlSerializer writes by default, so renaming the property changes the stored element
		/// name.
		/// </summary>
		public Int32 AlertsPerMassage
		{
			get { return _alertsPerMessage; }
			set { _alertsPerMessage = value; }
		}

		public String Name
		{
			get { return _name; }
			set { _name = value; }
		}

		public String Description
		{
			get { return _description; }
			set { _description = value; }
		}

		/// <summary>
		/// Returns the stored list itself, not a copy, so adding an address through it changes this
		/// rule directly. GetDefaultAlertRules assigns one list instance to two rules.
		/// </summary>
		public List<String> AdminEmails
		{
			get { return _adminEmails; }
			set { _adminEmails = value; }
		}

		public RuleType Type
		{
			get { return _type; }
			set { _type = value; }
		}

		/// <summary>
		/// Returned by reference like AdminEmails; GetDefaultArchivingRule fills it with Add calls
		/// through this getter.
		/// </summary>
		public List<Filter> IncludingFilters
		{
			get { return _includingFilters; }
			set { _includingFilters = value; }
		}

		public List<Filter> ExcludingFilters
		{
			get { return _excludingFilters; }
			set { _excludingFilters = value; }
		}

		public Boolean UseDefaultAdmin
		{
			get { return _useDefaultAdmin; }
			set { _useDefaultAdmin = value; }
		}

		public Boolean Enabled
		{
			get { return _enabled; }
			set { _enabled = value; }
		}

		public Boolean SendAlerts
		{
			get { return _sendAlerts; }
			set { _sendAlerts = value; }
		}

		public CustomAlertTemplate CustomTemplate
		{
			get { return _customTemplate; }
			set { _customTemplate = value; }
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Makes a deep copy by writing the whole object graph into memory with BinaryFormatter and
		/// reading it back, so the copy shares no lists or Filter objects with the original. Every
		/// object reachable from the rule must be serializable, or Serialize throws
		/// SerializationException.
		/// </summary>
		public Object Clone()
		{
			// Save a copy of this object
			MemoryStream stream = new MemoryStream();
			BinaryFormatter formatter = new BinaryFormatter();
			formatter.Serialize(stream, this);

			// Load the copy of this object
			stream.Position = 0;
			// Reads from position 0, set just above; without that rewind the stream would sit at
			// its end after Serialize and the read would fail.
			Object result = formatter.Deserialize(stream);

			// Clean up and return the object's copy
			stream.Close();
			return (result);
		}

		/// <summary>
		/// Identity is the name alone, compared ordinally and ignoring case: "System Errors" equals
		/// "SYSTEM ERRORS" whatever the filters hold. A null or empty name on either side gives
		/// false, so an unnamed rule is not equal even to itself.
		/// </summary>
		public bool Equals(Rule other)
		{
			return (other != null &&
				!String.IsNullOrEmpty(other.Name) &&
				!String.IsNullOrEmpty(this.Name) &&
				this.Name.Equals(other.Name, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Builds a new archiving rule and new Filter objects on each call, so editing the result
		/// does not affect later calls. The first filter, a disabled catch-all over every log, is
		/// added in both editions. IsFullVersion then chooses between three enabled whole-log
		/// filters and a catalogue of 32 named filters.
		/// </summary>
		public static Rule GetDefaultArchivingRule()
		{
			Rule result = new Rule();

			// Archiving type with SendAlerts false sets this rule apart from the alert rules built
			// further down, which use RealTimeAlerts with SendAlerts true.
			result.Type = RuleType.Archiving;
			result.Name = "ELM_archiving";
			result.SendAlerts = false;
			result.Enabled = true;
			result.Description = "Internal ELM rule for audit archiving";

			// Read at call time, unlike CmdLineParser.m_bFullVersion, which is computed once when
			// that class is first used.
			bool isFV = AD_Utils.IsFullVersion("Event Log Manager");
			Filter filterAll = new Filter();
			// The "*" log name, together with FullEventType All, makes this the catch-all filter.
			// It is added with Enabled false in both editions.
			filterAll.EventLog = "*";
			filterAll.Name = "All Windows Logs";
			filterAll.Description = "Collects all events except Information/Verbose events";
			// Sets the type and level flags that go with the EventType and Level values below. In
			// this method each criterion given to a filter is paired with its FILTER_USE_ flag in
			// this way.
			filterAll.Flags |= FilterFlags.FILTER_USE_EVENT_TYPE | FilterFlags.FILTER_USE_LEVEL;
			filterAll.EventType = EventType.EVENTLOG_ERROR_TYPE | EventType.EVENTLOG_WARNING_TYPE | EventType.EVENTLOG_AUDIT_SUCCESS | EventType.EVENTLOG_AUDIT_FAILURE;
			filterAll.Keywords = 0x0030000000000000;
			// Levels are held as one comma-separated string, here three levels.
			filterAll.Level = "1,2,3";
			filterAll.Enabled = false;
			filterAll.FullEventType = NewEventLogRecord.EventTypeList.All;
			filterAll.SaveToRepository = true;
			filterAll.SaveToDataBase = false;
			result.IncludingFilters.Add(filterAll);

			// Without the full version only the three core Windows logs get enabled filters. None
			// sets criteria flags, so each names a whole log, and all keep SaveToDataBase false
			// like the catch-all.
			if (!isFV)
			{
				Filter fMs1 = new Filter();
				fMs1.EventLog = "Application";
				fMs1.Name = "Application";
				fMs1.Description = "Collects all events from Application event log";
				fMs1.SaveToDataBase = false;
				fMs1.Enabled = true;
				result.IncludingFilters.Add(fMs1);

				Filter fMs2 = new Filter();
				fMs2.EventLog = "Security";
				fMs2.Name = "Security";
				fMs2.Description = "Collects all events from Security event log";
				fMs2.SaveToDataBase = false;
				fMs2.Enabled = true;
				result.IncludingFilters.Add(fMs2);

				Filter fMs3 = new Filter();
				fMs3.EventLog = "System";
				fMs3.Name = "System";
				fMs3.Description = "Collects all events from System event log";
				fMs3.SaveToDataBase = false;
				fMs3.Enabled = true;
				result.IncludingFilters.Add(fMs3);
			}
			else
			{
				// Full-version catalogue: every filter below is enabled except the two whole-log
				// ones near the end, and 25 of the 32 narrow one log by an explicit EventID list.
				Filter filterSec004 = new Filter();
				filterSec004.Enabled = true;
				filterSec004.EventLog = "Security";
				filterSec004.Name = "User Account Management";
				filterSec004.Description = "Shows changes to users’ accounts.";
				// Each filter in this method that is given an EventID list also gets
				// FILTER_USE_EVENT_ID on the following line; the list and the flag are kept
				// together.
				filterSec004.EventID = new List<int>() { 624, 626, 629, 630, 642, 4720, 4722, 4725, 4726, 4738 };
				filterSec004.Flags |= FilterFlags.FILTER_USE_EVENT_ID;
				if (!isFV)
				{
					filterSec004.SaveToDataBase = false;
				}
				result.IncludingFilters.Add(filterSec004);

				Filter filterSec005 = new Filter();
				filterSec005.Enabled = true;
				filterSec005.EventLog = "Security";
				filterSec005.Name = "Group Management";
				filterSec005.Description = "Shows creation, deletion or modification of groups.";
				// The list is unsorted, and some IDs also occur in other filters, for example
				// 4781, which appears here and in Computer Account Changes. The same event can
				// therefore be picked up by more than one filter of the rule.
				filterSec005.EventID = new List<int>() { 631, 634, 635, 638, 639, 641, 658, 659, 662, 648, 649, 652, 653, 654, 657, 663, 664, 667, 685, 668, 685, 4727, 4730, 4731, 4734, 4735, 4737, 4754, 4755, 4758, 4744, 4745, 4748, 4749, 4750, 4753, 4759, 4760, 4763, 4781, 4764 };
				filterSec005.Flags |= FilterFlags.FILTER_USE_EVENT_ID;
				if (!isFV)
				{
					filterSec005.SaveToDataBase = false;
				}
				result.IncludingFilters.Add(filterSec005);

				Filter filterSec006 = new Filter();
				filterSec006.Enabled = true;
				filterSec006.EventLog = "Security";
				filterSec006.Name = "Group Membership Management";
				filterSec006.Description = "Shows group membership changes.";
				filterSec006.EventID = new List<int>() { 632, 633, 636, 637, 650, 651, 655, 656, 660, 661, 665, 666, 4728, 4729, 4732, 4733, 4746, 4747, 4751, 4752, 4756, 4757, 4761, 4762 };
				filterSec006.Flags |= FilterFlags.FILTER_USE_EVENT_ID;
				if (!isFV)
				{
					filterSec006.SaveToDataBase = false;
				}
				result.IncludingFilters.Add(filterSec006);

				Filter filterSec009 = new Filter();
				filterSec009.Enabled = true;
				filterSec009.EventLog = "Security";
				filterSec009.Name = "Administrative Password Resets";
				filterSec009.Description = "Shows when account passwords were reset and which administrative account reset them.";
				filterSec009.EventID = new List<int>() { 628, 4724 };
				filterSec009.Flags |= FilterFlags.FILTER_USE_EVENT_ID;
				if (!isFV)
				{
					filterSec009.SaveToDataBase = false;
				}
				result.IncludingFilters.Add(filterSec009);

				Filter filterSec010 = new Filter();
				filterSec010.Enabled = true;
				filterSec010.EventLog = "Security";
				filterSec010.Name = "Password Changes by User";
				// Description text is stored as given; it is not checked against the IDs that
				// follow.
				filterSec010.Description = "Lists all password changes initiated by users. Password resets performed by administrators are not reflected in this report (except for Windows 2000).";
				filterSec010.EventID = new List<int>() { 627, 4723 };
				filterSec010.Flags |= FilterFlags.FILTER_USE_EVENT_ID;
				if (!isFV)
				{
					filterSec010.SaveToDataBase = false;
				}
				result.IncludingFilters.Add(filterSec010);

				Filter filterSec011 = new Filter();
				filterSec011.Enabled = true;
				filterSec011.EventLog = "Security";
				filterSec011.Name = "Computer Account Changes";
				filterSec011.Description = "Shows computer accounts changes.";
				filterSec011.EventID = new List<int>() { 645, 647, 685, 4741, 4743, 4781, 646, 4742 };
				filterSec011.Flags |= FilterFlags.FILTER_USE_EVENT_ID;
				if (!isFV)
				{
					filterSec011.SaveToDataBase = false;
				}
				result.IncludingFilters.Add(filterSec011);

				// The only full-version filter on the Application log; every other Windows filter
				// here targets Security or System.
				Filter filterApp012 = new Filter();
				filterApp012.Enabled = true;
				filterApp012.EventLog = "Application";
				filterApp012.Name = "Software Installation and Removal";
				filterApp012.Description = "Shows events related to software installation and removal.";
				filterApp012.EventID = new List<int>() { 1033, 1036, 11707, 1022, 1034, 1037, 11724, 1013 };
				filterApp012.Flags |= FilterFlags.FILTER_USE_EVENT_ID;
				if (!isFV)
				{
					filterApp012.SaveToDataBase = false;
				}
				result.IncludingFilters.Add(filterApp012);


				Filter filterSec016 = new Filter();
				filterSec016.Enabled = true;
				filterSec016.EventLog = "Security";
				filterSec016.Name = "Service Installation Attempts";
				filterSec016.Description = "Shows service installation attempts.";
				filterSec016.EventID = new List<int>() { 601, 4697 };
				filterSec016.Flags |= FilterFlags.FILTER_USE_EVENT_ID;
				if (!isFV)
				{
					filterSec016.SaveToDataBase = false;
				}
				result.IncludingFilters.Add(filterSec016);

				Filter filterSec017 = new Filter();
				filterSec017.Enabled = true;
				filterSec017.EventLog = "Security";
				filterSec017.Name = "Audit Log Cleared";
				filterSec017.Description = "Shows audit trail cleanup operations. Such operations should never be done without good justification and must be carefully reviewed for security and compliance purposes.";
				filterSec017.EventID = new List<int>() { 517, 1102 };
				filterSec017.Flags |= FilterFlags.FILTER_USE_EVENT_ID;
				if (!isFV)
				{
					filterSec017.SaveToDataBase = false;
				}
				result.IncludingFilters.Add(filterSec017);

				Filter filterSec018 = new Filter();
				filterSec018.Enabled = true;
				filterSec018.EventLog = "Security";
				filterSec018.Name = "Audit Policy Changes";
				filterSec018.Description = "Shows changes to audit policy settings. Audit policy shall be clearly defined in every organization and change only after explicit approval by management.";
				filterSec018.EventID = new List<int>() { 612, 4719 };
				filterSec018.Flags |= FilterFlags.FILTER_USE_EVENT_ID;
				if (!isFV)
				{
					filterSec018.SaveToDataBase = false;
				}
				result.IncludingFilters.Add(filterSec018);

				Filter filterSec019 = new Filter();
				filterSec019.Enabled = true;
				filterSec019.EventLog = "Security";
				filterSec019.Name = "System Time Changes";
				filterSec019.Description = "Shows changes to system time.";
				filterSec019.EventID = new List<int>() { 520, 4616 };
				filterSec019.Flags |= FilterFlags.FILTER_USE_EVENT_ID;
				if (!isFV)
				{
					filterSec019.SaveToDataBase = false;
				}
				result.IncludingFilters.Add(filterSec019);

				Filter filterSec020 = new Filter();
				filterSec020.Enabled = true;
				filterSec020.EventLog = "Security";
				filterSec020.Name = "User Account Locks and Unlocks";
				filterSec020.Description = "Shows user accounts lock and unlock events.";
				filterSec020.EventID = new List<int>() { 644, 671, 4740, 4767 };
				filterSec020.Flags |= FilterFlags.FILTER_USE_EVENT_ID;
				if (!isFV)
				{
					filterSec020.SaveToDataBase = false;
				}
				result.IncludingFilters.Add(filterSec020);

				Filter filterSys021 = new Filter();
				filterSys021.Enabled = true;
				filterSys021.EventLog = "System";
				filterSys021.Name = "All Planned Shutdowns";
				filterSys021.Description = "Shows planned shutdowns.";
				// A single-ID list still needs the flag on the next line, like the longer lists.
				filterSys021.EventID = new List<int>() { 1074 };
				filterSys021.Flags |= FilterFlags.FILTER_USE_EVENT_ID;
				if (!isFV)
				{
					filterSys021.SaveToDataBase = false;
				}
				result.IncludingFilters.Add(filterSys021);

				Filter filterSys022 = new Filter();
				filterSys022.Enabled = true;
				filterSys022.EventLog = "System";
				filterSys022.Name = "All Unexpected Shutdowns";
				filterSys022.Description = "Shows unexpected shutdowns.";
				filterSys022.EventID = new List<int>() { 1076 };
				filterSys022.Flags |= FilterFlags.FILTER_USE_EVENT_ID;
				if (!isFV)
				{
					filterSys022.SaveToDataBase = false;
				}
				result.IncludingFilters.Add(filterSys022);

				Filter filterSys023 = new Filter();
				filterSys023.Enabled = true;
				filterSys023.EventLog = "System";
				filterSys023.Name = "All DHCP Service Errors";
				filterSys023.Description = "Shows all DHCP service errors, filtered by date range, computer name and user name.";
				// Combines three criteria: the error type, levels 1 and 2, and a Source pattern
				// with an asterisk on each side. filterSys024 below uses the same pattern with
				// only FILTER_USE_SOURCE set, so it asks for less.
				filterSys023.Flags |= FilterFlags.FILTER_USE_EVENT_TYPE | FilterFlags.FILTER_USE_SOURCE | FilterFlags.FILTER_USE_LEVEL;
				filterSys023.EventType = EventType.EVENTLOG_ERROR_TYPE;
				filterSys023.Level = "1,2";
				filterSys023.Source = "*DHCP*";
				filterSys023.FullEventType = NewEventLogRecord.EventTypeList.Service;
				if (!isFV)
				{
					filterSys023.SaveToDataBase = false;
				}
				result.IncludingFilters.Add(filterSys023);

				Filter filterSys024 = new Filter();
				filterSys024.Enabled = true;
				filterSys024.EventLog = "System";
				filterSys024.Name = "All DHCP Service Events";
				filterSys024.Description = "Shows all DHCP service events, filtered by date range, computer and user name.";
				// Same pattern as filterSys023 but without the type and level tests.
				filterSys024.Source = "*DHCP*";
				filterSys024.Flags |= FilterFlags.FILTER_USE_SOURCE;
				if (!isFV)
				{
					filterSys024.SaveToDataBase = false;
				}
				result.IncludingFilters.Add(filterSys024);

				Filter filterSec029 = new Filter();
				filterSec029.Enabled = true;
				filterSec029.EventLog = "Security";
				filterSec029.Name = "Failed Logon Attempts";
				filterSec029.Description = "Shows failed authentication attempts in the Active Directory. This report is crucial to every organization’s security and compliance.";
				// Several IDs from this list also appear in no other filter; the list mixes the
				// low and high ID ranges used throughout this method.
				filterSec029.EventID = new List<int>() { 529, 530, 531, 532, 533, 534, 535, 536, 537, 539, 548, 549, 680, 681, 4625, 4776, 4777 };
				filterSec029.Flags |= FilterFlags.FILTER_USE_EVENT_ID;
				if (!isFV)
				{
					filterSec029.SaveToDataBase = false;
				}
				result.IncludingFilters.Add(filterSec029);

				Filter filterSec030 = new Filter();
				filterSec030.Enabled = true;
				filterSec030.EventLog = "Security";
				filterSec030.Name = "Remote Desktop Sessions";
				filterSec030.Description = "Shows remote desktop sessions, initiated, terminated, and reconnected.";
				// 4624 also appears in Successful User Logons, and 538 in User Logoffs, so one
				// event ID can be picked up by several filters of this rule.
				filterSec030.EventID = new List<int>() { 528, 538, 4624, 4634 };
				filterSec030.Flags |= FilterFlags.FILTER_USE_EVENT_ID;
				if (!isFV)
				{
					filterSec030.SaveToDataBase = false;
				}
				result.IncludingFilters.Add(filterSec030);

				Filter filterSec032 = new Filter();
				filterSec032.Enabled = true;
				filterSec032.EventLog = "Security";
				filterSec032.Name = "Successful User Logons";
				filterSec032.Description = "Shows user logons. This report is one of the most important security reports and can be used to track user activity during security and compliance reviews.";
				// Shares 528 and 4624 with Remote Desktop Sessions above.
				filterSec032.EventID = new List<int>() { 540, 528, 4624 };
				filterSec032.Flags |= FilterFlags.FILTER_USE_EVENT_ID;
				if (!isFV)
				{
					filterSec032.SaveToDataBase = false;
				}
				result.IncludingFilters.Add(filterSec032);

				Filter filterSec033 = new Filter();
				filterSec033.Enabled = true;
				filterSec033.EventLog = "Security";
				filterSec033.Name = "User Logoffs";
				filterSec033.Description = "Shows user logoffs filtered by user name. User logoff information can be analyzed to detect the exact time users stopped using the system in order to exclude certain users from security investigations related to unauthorized access.";
				// Shares 538 and 4634 with Remote Desktop Sessions.
				filterSec033.EventID = new List<int>() { 551, 538, 4647, 4634 };
				filterSec033.Flags |= FilterFlags.FILTER_USE_EVENT_ID;
				if (!isFV)
				{
					filterSec033.SaveToDataBase = false;
				}
				result.IncludingFilters.Add(filterSec033);

				Filter filterSys037 = new Filter();
				filterSys037.Enabled = true;
				filterSys037.EventLog = "System";
				filterSys037.Name = "All Service Errors";
				filterSys037.Description = "Shows all service errors, filtered by date range, computer and user name.";
				filterSys037.Level = "1,2";
				filterSys037.EventType = EventType.EVENTLOG_ERROR_TYPE;
				// Flags is assigned here rather than OR-ed as elsewhere, so it holds exactly these
				// three flags whatever the Filter constructor set.
				filterSys037.Flags = FilterFlags.FILTER_USE_EVENT_TYPE | FilterFlags.FILTER_USE_SOURCE | FilterFlags.FILTER_USE_LEVEL;
				filterSys037.Source = "Service Control Manager*";
				filterSys037.FullEventType = NewEventLogRecord.EventTypeList.Service;
				if (!isFV)
				{
					filterSys037.SaveToDataBase = false;
				}
				result.IncludingFilters.Add(filterSys037);

				Filter filterSys038 = new Filter();
				filterSys038.Enabled = true;
				filterSys038.EventLog = "System";
				filterSys038.Name = "All Service Events";
				filterSys038.Description = "Shows all service events, filtered by date range, computer and user name.";
				// Same Source pattern as filterSys037 but without the error and level tests.
				filterSys038.Source = "Service Control Manager*";
				filterSys038.Flags |= FilterFlags.FILTER_USE_SOURCE;
				if (!isFV)
				{
					filterSys038.SaveToDataBase = false;
				}
				result.IncludingFilters.Add(filterSys038);

				Filter filterSys039 = new Filter();
				filterSys039.Enabled = true;
				filterSys039.EventLog = "System";
				// The C# escape yields one backslash, so the stored name reads Starts\Stops.
				filterSys039.Name = "All Service Starts\\Stops";
				filterSys039.Description = "Shows all started and stopped services, filtered by date range, computer and user name.";
				filterSys039.EventID = new List<int>() { 7035, 7036 };
				// Unlike the two filters above, the Source has no asterisk and is combined with
				// two event IDs.
				filterSys039.Flags |= FilterFlags.FILTER_USE_EVENT_ID | FilterFlags.FILTER_USE_SOURCE;
				filterSys039.Source = "Service Control Manager";
				if (!isFV)
				{
					filterSys039.SaveToDataBase = false;
				}
				result.IncludingFilters.Add(filterSys039);

				// Added disabled and with no EventID, Source, type or level set; filterSys042
				// below does the same for the System log.
				Filter filterSec041 = new Filter();
				filterSec041.Enabled = false;
				filterSec041.EventLog = "Security";
				filterSec041.Name = "All Security Events by User";
				filterSec041.Description = "Shows all security events.";
				if (!isFV)
				{
					filterSec041.SaveToDataBase = false;
				}
				result.IncludingFilters.Add(filterSec041);

				Filter filterSys042 = new Filter();
				filterSys042.Enabled = false;
				filterSys042.EventLog = "System";
				filterSys042.Name = "All System Events by User";
				filterSys042.Description = "Shows all system events.";
				if (!isFV)
				{
					filterSys042.SaveToDataBase = false;
				}
				result.IncludingFilters.Add(filterSys042);


				// From here on the filters target the "Syslog" log instead of a Windows log. They
				// tell platforms apart only by the text inside their Source pattern.
				Filter filterSL043 = new Filter();
				filterSL043.Enabled = true;
				filterSL043.EventLog = "Syslog";
				filterSL043.Name = "All Generic Events";
				filterSL043.Description = "The report shows all syslog events of the Generic platform. The events are filtered by date range, computer and user name.";
				filterSL043.Source = "*Generic*";
				filterSL043.Flags |= FilterFlags.FILTER_USE_SOURCE;
				if (!isFV)
				{
					filterSL043.SaveToDataBase = false;
				}
				result.IncludingFilters.Add(filterSL043);

				Filter filterSL044 = new Filter();
				filterSL044.Enabled = true;
				filterSL044.EventLog = "Syslog";
				filterSL044.Name = "RHEL5 Session Authentication Failures";
				filterSL044.Description = "Shows failed attempts to open a session for Red Hat Enterprise Linux 5.";
				// filterSL045 uses the same five IDs with a different Source pattern, and the
				// pairs SL178/SL046 and SL179/SL047 repeat this. The Source test is what separates
				// the platforms.
				filterSL044.EventID = new List<int>() { 1080, 1090, 1000, 1010, 1050 };
				filterSL044.Source = "*RHEL5*";
				filterSL044.Flags |= FilterFlags.FILTER_USE_EVENT_ID | FilterFlags.FILTER_USE_SOURCE;
				if (!isFV)
				{
					filterSL044.SaveToDataBase = false;
				}
				result.IncludingFilters.Add(filterSL044);

				// The variable numbering is not in sequence and has no effect; only the order of
				// the Add calls sets a filter's position in the list.
				Filter filterSL178 = new Filter();
				filterSL178.Enabled = true;
				filterSL178.EventLog = "Syslog";
				filterSL178.Name = "RHEL5 Multiple Session Authentication Failures";
				filterSL178.Description = "Shows events generated after multiple failed attempts to open a session for Red Hat Enterprise Linux 5 in a row.";
				filterSL178.EventID = new List<int>() { 1120, 1040 };
				filterSL178.Source = "*RHEL5*";
				filterSL178.Flags |= FilterFlags.FILTER_USE_EVENT_ID | FilterFlags.FILTER_USE_SOURCE;
				if (!isFV)
				{
					filterSL178.SaveToDataBase = false;
				}
				result.IncludingFilters.Add(filterSL178);

				Filter filterSL179 = new Filter();
				filterSL179.Enabled = true;
				filterSL179.EventLog = "Syslog";
				filterSL179.Name = "RHEL5 Sessions";
				filterSL179.Description = "Shows opening and closing of a session for Red Hat Enterprise Linux 5.";
				filterSL179.EventID = new List<int>() { 1100, 1110, 1020, 1030, 1060, 1070 };
				filterSL179.Source = "*RHEL5*";
				filterSL179.Flags |= FilterFlags.FILTER_USE_EVENT_ID | FilterFlags.FILTER_USE_SOURCE;
				if (!isFV)
				{
					filterSL179.SaveToDataBase = false;
				}
				result.IncludingFilters.Add(filterSL179);

				// Mirrors filterSL044 with a different Source pattern.
				Filter filterSL045 = new Filter();
				filterSL045.Enabled = true;
				filterSL045.EventLog = "Syslog";
				filterSL045.Name = "Ubuntu Session Authentication Failures";
				filterSL045.Description = "Shows failed attempts to open a session for Ubuntu.";
				filterSL045.EventID = new List<int>() { 1080, 1090, 1000, 1010, 1050 };
				filterSL045.Source = "*UBUNTU*";
				filterSL045.Flags |= FilterFlags.FILTER_USE_EVENT_ID | FilterFlags.FILTER_USE_SOURCE;
				if (!isFV)
				{
					filterSL045.SaveToDataBase = false;
				}
				result.IncludingFilters.Add(filterSL045);

				// Mirrors filterSL178 with the Source pattern of filterSL045.
				Filter filterSL046 = new Filter();
				filterSL046.Enabled = true;
				filterSL046.EventLog = "Syslog";
				filterSL046.Name = "Ubuntu Multiple Session Authentication Failures";
				filterSL046.Description = "Shows events generated after multiple failed attempts to open a session for Ubuntu in a row.";
				filterSL046.EventID = new List<int>() { 1120, 1040 };
				filterSL046.Source = "*UBUNTU*";
				filterSL046.Flags |= FilterFlags.FILTER_USE_EVENT_ID | FilterFlags.FILTER_USE_SOURCE;
				if (!isFV)
				{
					filterSL046.SaveToDataBase = false;
				}
				result.IncludingFilters.Add(filterSL046);

				// Mirrors filterSL179; it is the last filter added, so it ends the list.
				Filter filterSL047 = new Filter();
				filterSL047.Enabled = true;
				filterSL047.EventLog = "Syslog";
				filterSL047.Name = "Ubuntu Sessions";
				filterSL047.Description = "Shows opening and closing of a session for Ubuntu.";
				filterSL047.EventID = new List<int>() { 1100, 1110, 1020, 1030, 1060, 1070 };
				filterSL047.Source = "*UBUNTU*";
				filterSL047.Flags |= FilterFlags.FILTER_USE_EVENT_ID | FilterFlags.FILTER_USE_SOURCE;
				if (!isFV)
				{
					filterSL047.SaveToDataBase = false;
				}
				result.IncludingFilters.Add(filterSL047);
			}

			// IncludingFilters follows the order of the Add calls: the catch-all first, then the
			// edition-specific filters.
			return result;
		}

		/// <summary>
		/// Gives the rules a new empty recipient list, which both rules then share.
		/// </summary>
		public static List<Rule> GetDefaultAlertRules()
		{
			return GetDefaultAlertRules(new List<String>());
		}
		
		/// <summary>
		/// Returns two rules in a fixed order, System then Application, each created disabled with
		/// SendAlerts true and holding one disabled error filter. Both rules are handed the same
		/// mailRecipients object, so an address added through one rule's AdminEmails also shows up
		/// in the other rule and in the caller's list.
		/// </summary>
		public static List<Rule> GetDefaultAlertRules(List<String> mailRecipients)
		{
			List<Rule> result = new List<Rule>();
			Rule errorAlert = new Rule();

			errorAlert.Type = RuleType.RealTimeAlerts;
			errorAlert.Name = "System Errors";
			errorAlert.SendAlerts = true;
			errorAlert.Enabled = false;
			errorAlert.Description = "Alert on errors in the System event log";
			errorAlert.AdminEmails = mailRecipients;

			Filter systemErrorFilter = new Filter();
			systemErrorFilter.EventLog = "System";
			systemErrorFilter.Name = "System Errors";
			systemErrorFilter.Description = "Error events from the System event log";
			systemErrorFilter.EventType = EventType.EVENTLOG_ERROR_TYPE;
			// Assigned outright, like filterSys037: error type with levels 1 and 2 and
			// FullEventType Service. These are the settings filterSys023 uses, minus its Source
			// test.
			systemErrorFilter.Flags = FilterFlags.FILTER_USE_EVENT_TYPE | FilterFlags.FILTER_USE_LEVEL;
			systemErrorFilter.Level = "1,2";
			systemErrorFilter.FullEventType = NewEventLogRecord.EventTypeList.Service;
			systemErrorFilter.Enabled = false;

			errorAlert.IncludingFilters.Add(systemErrorFilter);
			result.Add(errorAlert);

			// A separate Rule object, so only its AdminEmails list is shared with errorAlert.
			Rule errorAlert2 = new Rule();

			errorAlert2.Type = RuleType.RealTimeAlerts;
			errorAlert2.Name = "Application Errors";
			errorAlert2.SendAlerts = true;
			errorAlert2.Enabled = false;
			errorAlert2.Description = "Alert on errors in the Application event log";
			errorAlert2.AdminEmails = mailRecipients;

			Filter appErrorFilter = new Filter();
			appErrorFilter.EventLog = "Application";
			appErrorFilter.Name = "Application Errors";
			appErrorFilter.Description = "Error events from the Application event log";
			appErrorFilter.EventType = EventType.EVENTLOG_ERROR_TYPE;
			// Same criteria as systemErrorFilter; only the log name, the texts and the owning rule
			// differ.
			appErrorFilter.Flags = FilterFlags.FILTER_USE_EVENT_TYPE | FilterFlags.FILTER_USE_LEVEL;
			appErrorFilter.Level = "1,2";
			appErrorFilter.FullEventType = NewEventLogRecord.EventTypeList.Service;
			appErrorFilter.Enabled = false;

			errorAlert2.IncludingFilters.Add(appErrorFilter);
			result.Add(errorAlert2);

			return result;
		}

		#endregion
       
	}

    /// <summary>
    /// Supplies the parts of scheduled-task names from the project's resource strings. Each
    /// property reads the resources again on every access.
    /// </summary>
    public class SheduleTaskNames : sessioninterfaces.IScheduleTasksNames
    {
        /// <summary>
        /// Leaves a literal {0} placeholder at the end of LongTaskNameSuffix.
        /// </summary>
        private const string _mask = " - {0}";
        private const string prefix = "EllaVan Management Console";

        public string OldTaskName => Properties.Resources.OldTaskName;
        /// <summary>
        /// If the LongTaskSuffix resource were "X", the result would be the prefix followed by " -
        /// X - {0}".
        /// </summary>
        public string LongTaskNameSuffix => prefix + " - " + Properties.Resources.LongTaskSuffix + _mask;
        /// <summary>
        /// int.Parse throws FormatException when the resource text is not an integer. The cast
        /// accepts any integer, including values no enum member defines; providerEnum below behaves
        /// the same way.
        /// </summary>
        public sessioninterfaces.ProviderParameterStyle providerParameterStyle => (sessioninterfaces.ProviderParameterStyle)int.Parse(Properties.Resources.ProviderEnumStyle);
        public sessioninterfaces.eSessionProvider providerEnum => (sessioninterfaces.eSessionProvider)int.Parse(Properties.Resources.ProviderEnumInt);
        /// <summary>
        /// The same resource that forms the middle of LongTaskNameSuffix, without the prefix,
        /// separators or placeholder.
        /// </summary>
        public string MiddlePart => Properties.Resources.LongTaskSuffix;
    }
}
