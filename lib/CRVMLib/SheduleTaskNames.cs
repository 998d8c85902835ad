using sessioninterfaces;

namespace CRVMLib
{
    /// <summary>
    /// The names of the VMware change reporter's tasks: one task a vCenter/ESX server, named
    /// "EllaVan Management Console - VMware Change Reporter - [server]"; the free edition's single task has the old name.
    /// </summary>
    public class SheduleTaskNames : IScheduleTasksNames
    {
        private const string prefix = "EllaVan Management Console";
        private const string productName = "VMware Change Reporter";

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
            get { return eSessionProvider.spVM; }
        }
    }
}
