/*
 * Serializable state holding the last mailing and session times, both null until set.
 */
namespace UAVR.Tasks.Reporting
{
    #region Using Directives

    using System;

    #endregion

    [Serializable]
    public class ReporterState
    {
        #region Public Fields

        public DateTime? lastMailingTime = null;

        public DateTime? lastSessionTime = null;

        #endregion
    }
}
