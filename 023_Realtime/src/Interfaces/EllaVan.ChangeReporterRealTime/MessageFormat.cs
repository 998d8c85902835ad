/*
 * The formats an alert can be delivered in: HTML, plain text or SMS.
 */
namespace EllaVan.ChangeReporterRealTime
{
    public enum MessageFormat
    {
        Html,
        Text,
        SMS
    }    
}
