namespace UAVRServer.Tasks.Reporting
{
    // The half of MailSender that the tree lacks: the names of the nodes and attributes of the report handed to the
    // Auditor's e-mail notification client, and the texts of its send results.
    partial class MailSender
    {
        private const string NormalReportName = "UAVR Activity Report";
        private const string LicenseExpiredReportName = "UAVR License Expired Report";

        private const string RootAEC = "AEC";
        private const string Program = "Program";
        private const string MoName = "ReportName";
        private const string ActionLogDirectory = "ManagedObject";

        private const string ReportRoot = "Report";
        private const string Encoding = "Encoding";
        private const string Unicode = "Unicode";
        private const string EmailComment = "EmailComment";
        private const string SessionReportNarrativeForMultipleSessions = "User activity recorded up to {0}.";
        private const string SessionEndFormat = "yyyy-MM-dd HH:mm:ss";
        private const string AttachDetailsAsCSV = "AttachDetailsAsCSV";
        private const string CompressAttachments = "CompressAttachments";
        private const string AttachUsersActivityDetailsAsHTML = "AttachUsersActivityDetailsAsHTML";
        private const string WorkflowState = "WorkflowState";

        private const string CollectorRole = "Collector";
        private const string CRVersionKey = "Version";
        private const string CRVersionValue = "6.0";
        private const string CRAppTitleKey = "AppTitle";
        private const string CRAppTitleValue = "User Activity Video Reporter";
        private const string CRIsUsingSMTPKey = "IsUsingSMTP";
        private const string CRComputerKey = "Computer";

        private const string ActivityRecordsInfo = "ActivityRecordsInfo";
        private const string LicenseTypeAttrName = "LicenseType";
        private const string LicenseDaysLeftString = "LicenseDaysLeft";
        private const string OutOfComplianceString = "OutOfCompliance";

        private const string ArElement = "ARInfo";
        private const string SessionsCountAndWindowsCount = "SessionsAndWindows";
        private const string ManagedObject = "Counter";
        private const string Name = "Name";
        private const string Value = "Value";
        private const string SessionsViewedAttributeName = "Windows";
        private const string SessionStarted = "SessionsStarted";
        private const string SessionEnded = "SessionsEnded";

        private const string Changes = "Changes";
        private const string WindowElement = "Change";
        private const string ActionType = "ActionType";
        private const string ObjectType = "ObjectType";
        private const string FullText = "What";
        private const string Computer = "Where";
        private const string SubjectDashUser = "Who";
        private const string AeTime = "When";
        private const string SubjectDashComputer = "WhoComputer";
        private const string SubjectDashComputerName = "Computer";
        private const string NETBIOSDomainName = "NETBIOSName";
        private const string ElevatedWindowElem = "Elevated";
        private const string ElevatedObjectElem = "ElevatedObject";
        private const string ElevatedObjectAttrValue = "RunAs";
        private const string AccountName = "AccountName";

        private const string IACSendResult = "SendResult";
        private const string AcSendException = "Exception";
        private const string AcSendFailure = "Failure";
        private const string AcSendFailureDescription = "the Auditor could not deliver the message";
        private const string AcSendError = "Error";
        private const string SendErrorInvalidRecipientString = "InvalidRecipient";
        private const string IACErrorCode = "ErrorCode";
    }
}
