/*
 * Base for parsers that turn one snapshot text line into a list of property value records. It
 * carries a fixed domain name and a session date that can be reset between files.
 */
using System;
using System.Collections.Generic;

namespace sessioninterfaces.SRSConfigurationReporting
{
    public abstract class SnapshotParser
    {
        protected DateTime sessionDt;
        protected string domainName;

        public SnapshotParser(string domain, DateTime session)
        {
            this.domainName = domain;
            this.sessionDt = session;
        }

        public string Domain { get { return this.domainName; } }
        public abstract List<IConfRepPropertyValue> GetParsedObjectList(string s);

        public DateTime SessionDate { get { return this.sessionDt; } set { this.sessionDt = value; } }
    }
}
