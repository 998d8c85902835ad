/*
 * Describes one event filter of a rule. It holds which log, source, user, computer, event IDs,
 * types, level, keywords and insertion strings the filter matches, plus whether matched events go
 * to the repository and the database. String criteria default to "*". A GUID serves as identity:
 * Equals compares only GUIDs, and Clone keeps the GUID while giving the copy its own lists.
 * Settable properties with a parameterless constructor suit the XML serializer, and
 * InsertionStrings is written under the element name "InsersionStrings".
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Reflection;
using RepositoryLib;

namespace ELMLib
{
    // Class represents filter information
    //
    [Serializable()]
    [System.Reflection.Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    public class Filter : System.IEquatable<Filter>, System.ICloneable
    {
        private bool _enabled = true;
        /// <summary>
        /// If the filter is enabled
        /// </summary>
        public bool Enabled 
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        /// <summary>
        /// Set here and again in the constructor; the field is private and has no setter, so apart
        /// from Clone every new filter gets a fresh value.
        /// </summary>
        private Guid _guid=Guid.NewGuid();

        /// <summary>
        /// Filter GUID
        /// </summary>
        public Guid GUID 
        {
            get { return _guid; }
        }

        private string _name = "New Filter";
        /// <summary>
        /// Filter name
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        // Filter description
        //
        private string _description = "Filter Description";
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        // Event Log name
        //
        private string _eventLog = "*";
        public string EventLog
        {
            get { return _eventLog; }
            set { _eventLog = value; }
        }

        private bool _saveToRepository = true;
        public bool SaveToRepository
        {
            get { return _saveToRepository; }
            set { _saveToRepository = value; }
        }


        private bool _saveToDataBase = true;
        public bool SaveToDataBase
        {
            get { return _saveToDataBase; }
            set { _saveToDataBase = value; }
        }

        private string _timeWritten = null;
        public string TimeWritten
        {
            get { return _timeWritten; }
            set { _timeWritten = value; }
        }

        private FilterFlags _flags = FilterFlags.NONE;
        public FilterFlags Flags
        {
            get { return _flags; }
            set { _flags = value; }
        }

        /// <summary>
        /// Not set at declaration; the constructor creates it, and Clone passes it to the List copy
        /// constructor, which throws on null, so assigning null through the setter makes Clone
        /// fail.
        /// </summary>
        List<int> _eventID;
        public List<int> EventID
        {
            get { return _eventID; }
            set { _eventID = value; }
        }

        private EventType _eventType;
        public EventType EventType
        {
            get { return _eventType; }
            set { _eventType = value; }
        }

        private int _eventCategory = 0;
        public int EventCategory
        {
            get { return _eventCategory; }
            set { _eventCategory = value; }
        }

        private string _source = "*";
        public string Source
        {
            get { return _source; }
            set { _source = value; }
        }

        private string _user = "*";
        public string User
        {
            get { return _user; }
            set { _user = value; }
        }

        private string _computer = "*";
        public string Computer
        {
            get { return _computer; }
            set { _computer = value; }
        }

        List<InsertionString> insertionStrings;
        [XmlArray("InsersionStrings")]
        public List<InsertionString> InsertionStrings
        {
            get { return insertionStrings; }
            set { insertionStrings = value; }
        }
        /// <summary>
        /// A bit mask; the upgrade code ORs single bits into it.
        /// </summary>
        private ulong _keywords;

        public ulong Keywords
        {
            get { return _keywords; }
            set { _keywords = value; }
        }
        /// <summary>
        /// Holds comma-separated level numbers, for example "4,5,3" as built during upgrade.
        /// </summary>
        private string _level = "";

        public string Level
        {
            get { return _level; }
            set { _level = value; }
        }
        /// <summary>
        /// A flags value; the upgrade code ORs several type bits into it.
        /// </summary>
        private RepositoryLib.NewEventLogRecord.EventTypeList _fullEventType;

        public RepositoryLib.NewEventLogRecord.EventTypeList FullEventType
        {
            get { return _fullEventType; }
            set { _fullEventType = value; }
        }
       
        /// <summary>
        /// Default constructor. Don't delete!
        /// (the class is Serializable)
        /// </summary>
        public Filter() 
        { 
            // Replaces the GUID from the field initializer with another new one; both lists start
            // empty so callers can add to them directly.
            _guid = Guid.NewGuid();            
            insertionStrings = new List<InsertionString>();
            EventID = new List<int>();
        }

        #region ICloneable Members

        /// <summary>
        /// Copies every field. The two lists become new List instances, and because int and
        /// InsertionString are value types their elements are independent copies too.
        /// </summary>
        public object Clone()
        {
            Filter f = new Filter();
            
            f._enabled = this._enabled;
            f._computer = this._computer;
            f._description = this._description;
            f._eventCategory = this._eventCategory;
            f._eventID = new List<int>(this._eventID);
            f._eventLog = this._eventLog;
            f._eventType = this._eventType;
            f._fullEventType = this._fullEventType;
            f._level = this._level;
            f._flags = this._flags;
            f._guid = this._guid;
            f.insertionStrings = new List<InsertionString>(this.insertionStrings);
            f._name = this._name;
            f._source = this._source;
            f._timeWritten = this._timeWritten;
            f._user = this._user;
            f._keywords = this._keywords;
            f._saveToDataBase = this._saveToDataBase;
            f._saveToRepository = this._saveToRepository;

            return f;
        }

        #endregion

        #region IEquatable<Filter> Members

        /// <summary>
        /// Name and criteria are ignored, so a clone that is edited afterwards still equals its
        /// source.
        /// </summary>
        public bool Equals(Filter other)
        {
            return other.GUID.Equals(GUID);
        }

        #endregion
    }

    /// <summary>
    /// A value type pairing a string with an index, so copies held in different lists never share
    /// state.
    /// </summary>
    [Serializable()]
    public struct InsertionString
    {
        public int Index;
        public string String;

        public InsertionString(string str, int index)
        {
            String = str;
            Index = index;
        }
    }
}
