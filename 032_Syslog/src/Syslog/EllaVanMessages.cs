namespace EllaVan.ChangeReporterSnapIn
{
    /// <summary>
    /// Texts of the syslog screens; the event level names are constants because the rule editor switches on them.
    /// </summary>
    public static class EllaVanMessages
    {
        public const string MsgEventLogEntryType_Error = "Error";
        public const string MsgEventLogEntryType_FailureAudit = "Failure Audit";
        public const string MsgEventLogEntryType_Information = "Information";
        public const string MsgEventLogEntryType_SuccessAudit = "Success Audit";
        public const string MsgEventLogEntryType_Warning = "Warning";
        public const string MsgGeneral_OK = "OK";
        public const string MsgRuleEditor_HdrView = "View Syslog Rule";
        public const string MsgNode_Syslog = "Syslog Platforms";
    }

    /// <summary>
    /// What the syslog rule editor finds wrong with the rule typed in, if anything.
    /// </summary>
    public enum RuleValidationResult
    {
        OK,
        NameExists,
        NameContainsBrokenChars,
        EvtSourceContainsBrokenChars,
        NoRequiredData,
        NoEvtSource
    }
}
