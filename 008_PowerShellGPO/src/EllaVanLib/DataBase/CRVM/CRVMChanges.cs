using System;
using System.Collections;
using System.Collections.Generic;
using EllaVanLib.DataBase;

namespace EllaVanLib.DataBase.CRVM
{
    /// <summary>
    /// What the comparison of two snapshots found: the changed objects, their counts, and the configuration of the newer
    /// snapshot (object type -> objects by guid).
    /// </summary>
    public class CRVMChanges
    {
        public ArrayList changes = new ArrayList();
        public Hashtable conf_info = new Hashtable();
        public int added;
        public int modified;
        public int removed;
    }

    /// <summary>One added, removed or changed object, with its changed properties.</summary>
    public class CRVMChangeElem
    {
        public ArrayList arrDetails = new ArrayList();
        public ChangeType ctChangeType;
        public Hashtable PropsTbl;
        public string strObjectGuid;
        public string strObjectPath;
        public string strObjectType;
        public DateTime when = DateTime.MinValue;
        public string who;

        /// <summary>When the object was changed, as far as the snapshot tells (the same as <see cref="when"/>).</summary>
        public DateTime WhenChanged
        {
            get { return when; }
            set { when = value; }
        }
    }

    /// <summary>One changed property: its name (as the report shows it and as VMware names it), old and new value.</summary>
    public class CRVMChangeDetails
    {
        public int num;
        public bool bDeleted;
        public string strPropName;
        public string strPropNameVMWare;
        public string strPropType;
        public string strOldVal;
        public string strNewVal;
    }

    /// <summary>The value of a snapshot object's property, escaped as in the snapshot.</summary>
    public class CRVMProp
    {
        public string m_value;

        public CRVMProp(string value)
        {
            m_value = value;
        }
    }

    /// <summary>A line of the dependent properties list: while Property has Value, changes of DependentProp are not reported.</summary>
    public class DependentProps
    {
        public string Property;
        public string Value;
        public string DependentProp;
    }

    /// <summary>The objects read ahead while the comparison looks for the next object both snapshots have.</summary>
    public class PaginatedList : List<CRVMObject>
    {
    }

    public enum OmitedElementType
    {
        Object,
        Property
    }
}
