using System;
using System.Collections;

namespace EllaVanLib.DataBase.SQLCR
{
    /// <summary>The changes found between two snapshots of a SQL server, with their counts by kind.</summary>
    public class SQLChanges
    {
        public ArrayList changes = new ArrayList();
        public long added;
        public long removed;
        public long modified;
    }

    /// <summary>One changed object of a SQL server: what it is, how it changed, who changed it and when.</summary>
    public class SQLChangeElem
    {
        public ChangeType ctChangeType;
        public string strObjectGuid = string.Empty;
        public string strObjectPath = string.Empty;
        public string strObjectType = string.Empty;
        public string ObjectId = string.Empty;
        public string WhenChanged = string.Empty;
        public DateTime when = DateTime.MinValue;
        public string who = string.Empty;
        public string Workstation = string.Empty;
        public string SecurityDescriptor = string.Empty;
        public ArrayList arrDetails = new ArrayList();
    }

    /// <summary>A changed property of an object: its old and new value.</summary>
    public class SQLChangeDetails
    {
        public string strPropName = string.Empty;
        public string strOldVal = string.Empty;
        public string strNewVal = string.Empty;
        public bool bMulti;
        public ReportChangeType ReportChangeType = ReportChangeType.Modify;
    }

    /// <summary>How a property shows in a report: a new value, a changed one, or one that was removed.</summary>
    public enum ReportChangeType
    {
        Modify = 0,
        Add = 1,
        Delete = 2
    }
}
