/*
 * Contract for building the command line that a scheduled task runs for a provider client proxy
 * and its task parameters.
 */
using EllaVan.ChangeReporterProviderInterfaces;

namespace EllaVan.ChangeReporterConfigurator
{
    public interface IScheduleTaskCommandLineCreator
    {
       string CreateTaskScheduleCommandLine(IChangeReporterProviderClientProxy clientProxy, string strTaskParameters);
    }
}
