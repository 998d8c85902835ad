/*
 * Defines a syslog rule and the entry that enables and orders it. Rule carries the XML-serialized
 * description of a match: regular expression, event source, event level and ids. It compiles its
 * Regex only on the first read of RuleRegex. RuleInfo pairs a Rule with an enabled flag and an
 * order. Its ORule is not serialized, so the rule is linked through RuleGuid, which is held
 * locally until a Rule is attached and from then on is read from and written to that Rule.
 * RuleInfo sorts ascending by Order.
 */
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

namespace SyslogLib.Rules {
    public class Rule : ICloneable {
        private string rulefile;
        protected int ruleID;
        /// <summary>
        /// The owning rule, set and read only through SetOwner and GetOwner. Equals and Clone both
        /// ignore it.
        /// </summary>
        private Rule parent;
        private Regex regex;
        private int platformID;
        private Guid id;
        private string userName;

        protected string name;
        protected string description;
        protected string eventSource;
        protected EventLogEntryType entryType = EventLogEntryType.Information;
        protected string regExp;

        public Rule() {
        }

        [XmlIgnore]
        public string File {
            get { return rulefile; }
            set { rulefile = value; }
        }

        internal Rule GetOwner() {
            return parent;
        }

        internal void SetOwner( Rule rule ) {
            parent = rule;
        }

        [XmlIgnore]
        public Regex RuleRegex {
            get {
                // The compiled Regex is cached after the first read, so later reads reuse it. A
                // null or empty RegExp throws instead of compiling.
                if ( regex == null ) {
                    if ( string.IsNullOrEmpty( regExp ) ) {
                        throw new ArgumentNullException( "Rule does not have a regular expression to parse. Please set RegExp field correctly." );
                    }
                    regex = new Regex( regExp );
                }
                return regex;
            }
            set { regex = value; }
        }

        public int PlatformID {
            get { return platformID; }
            set { platformID = value; }
        }

        public Guid RuleGuid {
            get { return id; }
            set { id = value; }
        }

        public int RuleID {
            get { return ruleID; }
            set { ruleID = value; }
        }

        public string UserName {
            get { return userName; }
            set { userName = value; }
        }

        [XmlIgnore]
        public int EventID {
            // Another name for RuleID over the same field. XmlIgnore keeps the value from being
            // written to XML twice.
            get { return ruleID; }
            set { ruleID = value; }
        }

        public EventLogEntryType EventLevel {
            get { return entryType; }
            set { entryType = value; }
        }

        public string Name {
            get { return name; }
            set { name = value; }
        }

        public string Description {
            get { return description; }
            set { description = value; }
        }

        public string EventSource {
            get { return eventSource; }
            set { eventSource = value; }
        }

        public string RegExp {
            get { return regExp; }
            set { regExp = value; }
        }

        public override bool Equals( object obj ) {
            if ( obj is Rule ) {
                Rule rule = (Rule)obj;
                // Compares the text fields, entry type, file, Guid, RuleID and UserName. It does
                // not compare PlatformID, the owner or the cached Regex, so two rules that differ
                // only in PlatformID are equal.
                if ( description == rule.description &&
                                        entryType == rule.entryType &&
                                        eventSource == rule.eventSource &&
                                        rulefile == rule.rulefile &&
                                        id == rule.id &&
                                        name == rule.name &&
                                        regExp == rule.regExp &&
                                        ruleID == rule.ruleID &&
                                        userName == rule.userName )
                    return true;
                else
                    return false;
            } else
                return false;
        }

        public override int GetHashCode() {
            // Hashes only the Guid. Rules that are equal under Equals share a Guid, and so they
            // share a hash.
            return id.GetHashCode();
        }

        public object Clone() {
            // Copies the field values, including PlatformID, which Equals ignores. It does not
            // copy the owner or the cached Regex, so the copy compiles its own Regex on first use
            // of RuleRegex.
            Rule rule = new Rule();
            rule.description = this.description;
            rule.entryType = this.entryType;
            rule.eventSource = this.eventSource;
            rule.rulefile = this.rulefile;
            rule.name = this.name;
            rule.platformID = this.platformID;
            rule.regExp = this.regExp;
            rule.id = this.id;
            rule.ruleID = this.ruleID;
            rule.userName = this.userName;
            return rule;
        }
    }

    #region other
    public class RuleInfo : IComparable<RuleInfo> {
        private Rule rule;
        private bool enabled;
        private int order;
        private Guid ruleGuid;

        [XmlIgnore]
        public Rule ORule {
            get { return rule; }
            set { rule = value; }
        }

        public bool Enabled {
            get { return enabled; }
            set { enabled = value; }
        }

        public int Order {
            get { return order; }
            set { order = value; }
        }

        public Guid RuleGuid
        {
            get {
                // With no attached rule, the value lives in ruleGuid. Once ORule is set, reads and
                // writes go to that Rule, and the locally held value is not copied into it.
                if ( rule == null ) 
                    return ruleGuid; 
                else
                    return rule.RuleGuid; 
            }
            set { 
                if ( rule == null ) 
                    ruleGuid = value;
                else
                    rule.RuleGuid = value; 
            }
        }

        public int CompareTo( RuleInfo other ) {
            // A null other sorts before this entry. Otherwise entries compare by Order, so sorting
            // a list of RuleInfo puts Order 1 before Order 2.
            if ( other == null ) return 1;
            return order.CompareTo( other.order );
        }
    }
    #endregion
}
