using System;
using System.Collections.Generic;

namespace sessioninterfaces.SRSConfigurationReporting
{
    public interface IConfRepSession
    {
        DateTime SessionDate { get; set; }
    }

    public interface IConfRepObjectType
    {
        string ObjectTypeName { get; set; }
    }

    public interface IConfRepObjectProperty
    {
        string ObjectOriginalPropertyName { get; set; }
        string ObjectPropertyName { get; set; }
    }

    public interface IConfRepPropertyValue
    {
        IConfRepSession Session { get; set; }
        IConfRepObjectType ObjectType { get; set; }
        IConfRepObjectProperty ObjectProperty { get; set; }
        string ObjectGUID { get; set; }
        string Value { get; set; }
        string BeforeValue { get; set; }
    }

    public interface IConfRepObjectPropertyValue
    {
        IConfRepObjectProperty ObjectProperty { get; set; }
        string Value { get; set; }
        string BeforeValue { get; set; }
    }

    public interface IConfRepObject
    {
    }

    public interface IConfRepObjectValue
    {
        IConfRepObject ConfRepObject { get; set; }
        List<IConfRepObjectPropertyValue> PropertyValues { get; set; }
        IConfRepSecurityValue DACLValue { get; set; }
        IConfRepSecurityValue SACLValue { get; set; }
    }

    public interface IConfRepObjectChanges
    {
        EllaVanLib.DataBase.ChangeType ObjectChangeType { get; set; }
        IConfRepObjectValue Value { get; set; }
    }

    public interface IConfRepSecurityValue
    {
        bool Inherited { get; set; }
        string BaseACL { get; set; }
        List<IConfRepSecurityEntry> SecurityEntries { get; set; }
    }

    public interface IConfRepSecurityEntry
    {
        int PropertyFlagValue { get; set; }
        Guid ObjectGUID { get; set; }
        string SID { get; set; }
        ConfRepSecurityEntryType Type { get; set; }
        bool Calculated { get; set; }
    }

    public interface IConfRepSecurityName
    {
        string Name { get; set; }
        string SID { get; set; }
        ConfRepSecurityNameType Type { get; set; }
    }

    /// <summary>Kind of an access control entry.</summary>
    public enum ConfRepSecurityEntryType
    {
        Allow = 0,
        Deny = 1
    }

    /// <summary>Kind of a security principal.</summary>
    public enum ConfRepSecurityNameType
    {
        User = 0,
        Group = 1
    }

    /// <summary>Opens a database connection.</summary>
    public interface IOpenConnectionOperation
    {
        void Open();
    }

    /// <summary>Database timeouts, in seconds.</summary>
    public interface IDatabaseTimeout
    {
        int ConnectionTimeout { get; }
        int OperationTimeout { get; }
    }
}
