using sessioninterfaces;

namespace ADCRLib
{
    /// <summary>The names of the AD change reporter's tasks: one task a domain.</summary>
    public class SheduleTaskNames : ProductTaskNames
    {
        public SheduleTaskNames()
            : base("Active Directory Change Reporter", eSessionProvider.Active_Directory)
        {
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
