/*
 * Holds a filter template's own name and description next to a copy of a filter's criteria: event
 * log, time written, flags, event IDs, type, category, source, user, computer and insertion
 * strings. One constructor sets only the template name and description and leaves every criterion
 * at its default. The other copies the criteria from a Filter and leaves the template name and
 * description null. Flags records which criteria are in effect. The properties are plain
 * read-write accessors with no checks.
 */
using System.Collections.Generic;


namespace ELMLib
{
    public class FilterTemplate
    {
        #region Variables
        private string _templateName;
        private string _templateDescription;
        private string _name;
        private string _description;
        private string _eventLog;
        private string _timeWritten;
        /// <summary>
        /// Bit flags saying which of the criteria below apply, e.g. FILTER_USE_EVENT_ID |
        /// FILTER_USE_SOURCE is 4 + 32 = 36.
        /// </summary>
        private FilterFlags _flags;
        private List<int> _eventID;
        private EventType _eventType;
        private int _eventCategory;
        private string _source;
        private string _user;
        private string _computer;
        private List<InsertionString> _insersionStrings;
        #endregion

        #region Properties
        public string TemplateName
        {
            get { return _templateName; }
            set { _templateName = value; }
        }

        public string TemplateDescription
        {
            get { return _templateDescription; }
            set { _templateDescription = value; }
        }


		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		/// <summary>
		/// Filter's text description.
		///
		/// </summary>
		public string Description
		{
			get { return _description; }
			set { _description = value; }
        }

        public string EventLog
        {
            get { return _eventLog; }
            set { _eventLog = value; }
        }

        public string TimeWritten
        {
            get { return _timeWritten; }
            set { _timeWritten = value; }
        }

        public FilterFlags Flags
        {
            get { return _flags; }
            set { _flags = value; }
        }

        public List<int> EventID
        {
            get { return _eventID; }
            set { _eventID = value; }
        }

        public EventType EventType
        {
            get { return _eventType; }
            set { _eventType = value; }
        }

        public int EventCategory
        {
            get { return _eventCategory; }
            set { _eventCategory = value; }
        }

        public string Source
        {
            get { return _source; }
            set { _source = value; }
        }

        public string User
        {
            get { return _user; }
            set { _user = value; }
        }

        public string Computer
        {
            get { return _computer; }
            set { _computer = value; }
        }

        public List<InsertionString> InsersionStrings
        {
            get { return _insersionStrings; }
            set { _insersionStrings = value; }
        }




        #endregion

        /// <summary>
        /// Only the template strings are set here: EventID and InsersionStrings stay null, Flags
        /// and EventType stay NONE, and EventCategory stays 0, so callers must assign the lists
        /// before use.
        /// </summary>
        public FilterTemplate(string name, string description)
        {
            this._templateName = name;
            this._templateDescription = description;
        }

        /// <summary>
        /// A null filter throws NullReferenceException on the first member access, and TemplateName
        /// and TemplateDescription are left unset.
        /// </summary>
        public FilterTemplate(Filter filter)
        {
            this._name = filter.Name;
            this._description = filter.Description;
            this._eventLog = filter.EventLog;
            this._timeWritten = filter.TimeWritten;
            this._flags = filter.Flags;
            // A new list is built from the filter's IDs, so adding or removing IDs in one list
            // leaves the other unchanged; a null EventID throws ArgumentNullException.
            this._eventID = new List<int>(filter.EventID);
            this._eventType = filter.EventType;
            this._eventCategory = filter.EventCategory;
            this._source = filter.Source;
            this._user = filter.User;
            this._computer = filter.Computer;
            // Unlike EventID, no new list is built here: the value the filter returns is stored as
            // it is.
            this._insersionStrings = filter.InsertionStrings;
        }
    }
}
