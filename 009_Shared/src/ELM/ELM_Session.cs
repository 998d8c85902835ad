/*
 * Models an event-log collection session as a list of computers, each holding one status entry per
 * event log read from it. AddRecord is the path that fills this model: it finds or creates the
 * computer by name, then appends an entry whose status is derived from the error code. Several
 * interface members return fixed values, and those marked XmlIgnore stay out of the serialized
 * session. Name is computed from DateTimeGenerated and discards assignments. Computer and
 * LogStatusString compare names ignoring case, but AddRecord matches computers with case-sensitive
 * equality.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Xml.Serialization;

using sessioninterfaces;
using EllaVanLib;

using EllaVan.ChangeReporterConfigurator;
using System.Reflection;

namespace ELMLib
{
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    public class Session : IChangeReporterSession
    {
        public Session()
        {
        }

        private List<Computer> computers = new List<Computer>();
        
        private DateTime dateTimeGenerated;
        private string managedObjectName = "";
        private string description;
        private string errorText;
        private bool isHiddenSession;
        private ELM_Methods.QuietReporingFile quietReportingParams;
        private SessionStatus status;

        public List<Computer> Computers
        {
            get { return computers; }
            set { computers = value; }
        }

        public bool IsHiddenSession
        {
            get { return isHiddenSession; }
            set { isHiddenSession = value; }
        }

        public ELM_Methods.QuietReporingFile QuietReportingParams
        {
            get { return quietReportingParams; }
            set { quietReportingParams = value; }
        }

        #region IChangeReporterSession Members

        public string ManagedObjectName
        {
            get { return managedObjectName; }
            set { managedObjectName = value; }
        }
        /// <summary>
        /// Computed display name: the local long date, the word at, then the local long time of
        /// DateTimeGenerated, in the current culture's formats. ToLocalTime treats a value of
        /// Unspecified kind as UTC.
        /// </summary>
        public string Name
        {
            get { return DateTimeGenerated.ToLocalTime().ToLongDateString() + " at " + DateTimeGenerated.ToLocalTime().ToLongTimeString(); }
            // Assignments, including ones made while reading XML, are discarded, so Name always
            // follows DateTimeGenerated.
            set { }
        }

        [XmlIgnore]
        public eSessionProvider Provider
        {
            get { return eSessionProvider.ELMVista; }
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        public SessionStatus Status
        {
            get { return status; }
            set { status = value; }
        }

        public string ErrorText
        {
            get { return errorText; }
            set { errorText = value; }
        }

        [XmlIgnore]
        public string ManagedObjectType
        {
            get { return "Server"; }
        }

        public DateTime DateTimeGenerated
        {
            get { return dateTimeGenerated; }
            set { dateTimeGenerated = value; }
        }

        /// <summary>
        /// The flags are combined with bitwise OR, so a caller testing for any of the host, IP or
        /// event-log parameters finds it set.
        /// </summary>
        [XmlIgnore]
        public ProviderParameterStyle ParameterStyle
        {
            get { return ProviderParameterStyle.ELM_Host | ProviderParameterStyle.ELM_IP | ProviderParameterStyle.ELM_EventLogs; }
        }

        /// <summary>
        /// Returns the session itself as its inner object; assigning throws, so code that sets it
        /// on this provider fails at run time.
        /// </summary>
        [XmlIgnore]
        public object ProviderInnerObject
        {
            get
            {
                return this;
            }
            set
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        #endregion // IChangeReporterSession Members

        /// <summary>
        /// Records the outcome of reading one event log from one computer. The computer is looked
        /// up by exact, case-sensitive name, so SRV1 and srv1 become two Computer entries. An
        /// unknown name creates one with a fixed description and no logs. The dump file path, error
        /// text and code are copied unchanged into the new entry.
        /// </summary>
        public void AddRecord(string strEventFileName, string errorTextDump, string computerName, string strEventLog, Int32 errorCode)
        {
            Computer comp = computers.Find(delegate(Computer comp1)
            {
                return comp1.Name == computerName;
            });
            if (comp == null)
            {
                comp = new Computer();
                comp.Name=computerName;
                comp.Description="temp comp des";
                computers.Add(comp);
            }

            LogStatusString logString = new LogStatusString();            
            logString.Name = strEventLog;
            logString.ErrorText = errorTextDump;
            logString.ErrorCode = errorCode;
            logString.DumpFile = strEventFileName;

            // Status comes from the code: 0 gives Completed, codes from 0x00001E14 through
            // 0x00001F40 inclusive give Warning, and every other value, negatives included, gives
            // Error. For example 0x00001F40 is Warning while 0x00001F41 is Error.
            if (logString.ErrorCode == 0)
                logString.Status = SessionStatus.Completed;
            else
                if (logString.ErrorCode >= 0x00001E14 && logString.ErrorCode <= 0x00001F40)
                    logString.Status = SessionStatus.Warning;
                else
                    logString.Status = SessionStatus.Error;
            // Appended without checking for an existing entry with the same log name, so repeated
            // calls add repeated entries.
            comp.LogsList.Add(logString);
            
        }
    }

    /// <summary>
    /// One computer of a session with its per-log results; AddRecord leaves Status and ErrorText at
    /// their defaults, so only other callers set them.
    /// </summary>
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    public class Computer
    {
        public Computer()
        {
        }

        #region Private members

        private string description = "";
        private SessionStatus status;
        private string errorText = "";
        private List<LogStatusString> eventLogs = new List<LogStatusString>();
        private string name = "";

        #endregion

        public List<LogStatusString> LogsList
        {
            get { return eventLogs; }
            set { eventLogs = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        public SessionStatus Status
        {
            get { return status; }
            set { status = value; }
        }

        public string ErrorText
        {
            get { return errorText; }
            set { errorText = value; }
        }

        public bool Equals(string other)
        {
            return Name.Equals(other, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Null or a non-Computer gives false, the same reference gives true, and otherwise the
        /// names are compared ordinally ignoring case.
        /// </summary>
        public bool Equals(object o)
        {
            if (o == null)
                return false;

            Computer comp = o as Computer;
            if (comp == null)
                return false;

            if (comp == this)
                return true;

            return name.Equals(comp.name, StringComparison.OrdinalIgnoreCase);
        }
    }

    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    public class LogStatusString : System.IComparable, IEquatable<LogStatusString>
    {
        public LogStatusString()
        {
        }

        #region Public Properties

        private string dumpFile = "";
        private string errorText = "";
        private int errorCode;
        private string name = "";
        private SessionStatus status;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string ErrorText
        {
            get { return errorText; }
            set { errorText = value; }
        }

        public int ErrorCode
        {
            get { return errorCode; }
            set { errorCode = value; }
        }

        public string DumpFile
        {
            get { return dumpFile; }
            set { dumpFile = value; }
        }

        public SessionStatus Status
        {
            get { return status; }
            set { status = value; }
        }
        #endregion

        #region IComparable Members

        /// <summary>
        /// Compares the argument's name to this one's, the reverse of the usual order, so a sort
        /// using this comparison puts names in descending order. With this named Application and
        /// obj named System the result is positive. An argument that is not a LogStatusString
        /// throws InvalidCastException.
        /// </summary>
        public int CompareTo(object obj)
        {
            return string.Compare(((LogStatusString)obj).Name, this.Name);
        }

        #endregion

        #region IEquatable<LogStatusString> Members

        /// <summary>
        /// Matches on name only, ordinal and ignoring case, so system equals System whatever the
        /// codes or statuses are.
        /// </summary>
        public bool Equals(LogStatusString other)
        {
            return other.Name.Equals(this.Name, StringComparison.OrdinalIgnoreCase);
        }

        #endregion

    }
}
