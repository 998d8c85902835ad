namespace EllaVan.SubscriptionHelper
{
    /// <summary>
    /// Implemented by a class that SubscriptionDeliveryHelper loads by name from a separate
    /// assembly at run time.
    /// </summary>
    public interface ISubscriptionDeliveryController
    {
        /// <summary>
        /// Sends subscriptions based on parameters.
        /// </summary>
        /// <param name="smtpSettings">SMTP settings to be used to send subscription.</param>
        /// <param name="deliveryParameters">Delivery parameters.</param>
        /// <param name="warnings">Warnings, that were produced during sending.</param>
        void DeliverySubscriptions(SMTPSettings smtpSettings, SubscriptionDeliveryParameters deliveryParameters, out string[] warnings);
    }
}
