/*
 * Alert template contract that carries only the message format used for delivery.
 */
namespace EllaVan.ChangeReporterRealTime
{
    public interface ICustomAlertTemplate
    {
        MessageFormat DeliveryType
        {
            get;
            set;
        }
    }
}
