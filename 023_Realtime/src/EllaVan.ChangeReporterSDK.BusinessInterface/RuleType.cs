/*
 * Names the three kinds of rule: archiving, real-time alerts and database.
 */
namespace EllaVan.ChangeReporterRealTime
{
    public enum RuleType
    {
        Archiving,
        RealTimeAlerts,
        DataBase
    }
}
