using sessioninterfaces;

namespace CRVMLib
{
    /// <summary>The names of the VMware change reporter's tasks: one task a vCenter/ESX server.</summary>
    public class SheduleTaskNames : ProductTaskNames
    {
        public SheduleTaskNames()
            : base("VMware Change Reporter", eSessionProvider.spVM)
        {
        }
    }
}
