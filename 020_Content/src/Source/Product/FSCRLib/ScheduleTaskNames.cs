using sessioninterfaces;

namespace FSCRLib
{
    /// <summary>
    /// The names of the file server change reporter's tasks: one task a managed object, named
    /// "EllaVan Management Console - File Server Change Reporter - [managed object]"; the free edition's task has the old name.
    /// </summary>
    public class ScheduleTaskNames : IScheduleTasksNames
    {
        private const string prefix = "EllaVan Management Console";
        private const string productName = "File Server Change Reporter";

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
            get { return eSessionProvider.FS; }
        }
    }
}
