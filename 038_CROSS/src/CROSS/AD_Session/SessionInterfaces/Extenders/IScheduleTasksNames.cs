/*
 * Declares read-only parts of scheduled task names, with the provider and parameter style they
 * belong to.
 */
namespace sessioninterfaces
{
    public interface IScheduleTasksNames
    {
        string MiddlePart { get; }
        string OldTaskName { get; }
        string LongTaskNameSuffix { get; }
        ProviderParameterStyle providerParameterStyle { get; }
        eSessionProvider providerEnum { get; }
    }
}
