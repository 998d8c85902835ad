using sessioninterfaces;

namespace ADCRLib
{
    /// <summary>
    /// The names of the AD change reporter's tasks: one task a domain, named
    /// "EllaVan Management Console - Active Directory Change Reporter - [domain]"; the free edition's task has the old name.
    /// </summary>
    public class SheduleTaskNames : IScheduleTasksNames
    {
        private const string prefix = "EllaVan Management Console";
        private const string productName = "Active Directory Change Reporter";

        public string MiddlePart
        {
            get { return productName; }
        }

        public string OldTaskName
        {
            get { return "EllaVan " + productName; }
        }

        public string LongTaskNameSuffix
        {
            get { return prefix + " - " + productName + " - {0}"; }
        }

        public ProviderParameterStyle providerParameterStyle
        {
            get { return ProviderParameterStyle.Raw; }
        }

        public eSessionProvider providerEnum
        {
            get { return eSessionProvider.Active_Directory; }
        }
    }
}

namespace ADCRLib.ChangeReporterProviderLib
{
    /// <summary>The names the console knows the AD change reporter's providers by, and the form of its task names.</summary>
    public static class Constants
    {
        public static class ST_ProdNames
        {
            public const string strADCharReportName = "Active Directory Reporter";
            public const string strADCRGPProviderName = "Group Policy Reporter";
            public const string strADCRExchProviderName = "Exchange Reporter";
        }

        public static class Scheduling
        {
            /// <summary>A task name (SheduleTaskNames.LongTaskNameSuffix): group 3 is the encoded managed object name.</summary>
            public const string strTaskNameExp = @"^(EllaVan Management Console) - (Active Directory Change Reporter) - (.+?)(\.job)?$";
        }
    }
}
