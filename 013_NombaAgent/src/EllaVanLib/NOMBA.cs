using System.Collections.Generic;

namespace EllaVanLib.NOMBA
{
    /// <summary>
    /// What a user did in a mailbox that is not their own; the value is the id of the event the agent writes for it.
    /// A negative value is not written.
    /// </summary>
    public enum ChangeType
    {
        Unknown = -1,
        MailboxLogon = 1,
        FolderBind = 2,
        MessageBind = 3,
        SendAs = 4,
        SendOnBehalf = 5,
        Update = 6,
        Move = 7,
        Copy = 8,
        SoftDelete = 9,
        HardDelete = 10
    }

    /// <summary>The agent's own warnings; the value is the id of the warning event.</summary>
    public enum NombaAgentWarning
    {
        ConfigurationNotLoaded = 100,
        NameNotResolved = 101
    }

    /// <summary>The fields of an access record that the event of each change type holds, in the order of its message.</summary>
    public static class EventFields
    {
        public static Dictionary<int, string> GetDataFields(ChangeType changeType)
        {
            List<string> fields = new List<string> { "LogonName", "MailboxOwner", "ClientAddress", "TimeGenerated" };
            if (changeType != ChangeType.MailboxLogon)
                fields.Add("Folder");
            if (changeType == ChangeType.Move || changeType == ChangeType.Copy)
                fields.Add("DestinationFolder");
            if (changeType != ChangeType.MailboxLogon && changeType != ChangeType.FolderBind)
                fields.Add("Subject");

            Dictionary<int, string> dataFields = new Dictionary<int, string>();
            for (int i = 0; i < fields.Count; i++)
                dataFields.Add(i, fields[i]);
            return dataFields;
        }
    }
}
