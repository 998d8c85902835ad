using sessioninterfaces;

namespace FSCRLib
{
    /// <summary>The names of the file server change reporter's tasks: one task a managed object.</summary>
    public class ScheduleTaskNames : ProductTaskNames
    {
        public ScheduleTaskNames()
            : base("File Server Change Reporter", eSessionProvider.FS)
        {
        }
    }
}
