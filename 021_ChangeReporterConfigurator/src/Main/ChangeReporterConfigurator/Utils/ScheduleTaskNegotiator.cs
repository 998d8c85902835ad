/*
 * Sets or clears the task flag that asks for user credentials at every start, following the group
 * policy that forbids storing passwords and credentials.
 */
using EllaVanLib;
using EllaVanLib.TaskScheduler;
using System;

namespace EllaVan.ChangeReporterConfigurator
{
    public static class ScheduleTaskWorkTimeController
    {
        public static void Check(Task task)
        {
            if (GroupPolicySettingsManager.DoNotAllowStorageOfPasswordsAndCredentials)
            {
                // With the policy on, the task cannot keep stored credentials, so credentials must
                // be supplied at each start.
                task.Flags |= TaskFlags.RequireProvideUserCredentialsEveryStart;
            }
            else
            {
                // Clears only that one flag and leaves every other flag as it was.
                task.Flags &= ~TaskFlags.RequireProvideUserCredentialsEveryStart;
            }
        }
    }
}
