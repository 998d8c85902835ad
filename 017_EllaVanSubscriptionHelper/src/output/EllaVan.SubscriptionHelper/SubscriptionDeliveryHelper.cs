using EllaVan.CommonHelper.Configuration.Paths;
using System;
using System.IO;
using System.Runtime.Remoting;

namespace EllaVan.SubscriptionHelper
{
    public static class SubscriptionDeliveryHelper
    {
        /// <summary>
        /// Sends all subscriptions between parameter's ranges.
        /// </summary>
        /// <param name="smtpSettings">SMTP settings to be used to send subscription.</param>
        /// <param name="deliveryParameters">Delivery parameters.</param>
        /// <param name="warnings">Warnings, that were produced during sending.</param>
        public static void SendSubscriptions(SMTPSettings smtpSettings, SubscriptionDeliveryParameters deliveryParameters, out string[] warnings)
        {
          // A new controller is loaded and created on every call. Nothing is cached between sends.
          ISubscriptionDeliveryController subscriptionDelivery = GetSubscriptionDelivery();
          subscriptionDelivery.DeliverySubscriptions(smtpSettings, deliveryParameters, out warnings);
        }

        /// <summary>
        /// Searches and instantiate subscription's delivery controller. 
        /// </summary>
        /// <returns>Instance of subscription delivery controller</returns>
        private static ISubscriptionDeliveryController GetSubscriptionDelivery()
        {
            string assemblyName = InvocationObjectInformation.SubscriptionDeliveryHelperAssemblyName;
            string emcFolder = EMCInstallationFolder.Path;
            // The assembly is looked up only in the installation folder, not on the normal probing
            // path.
            string assemblyPath = Path.Combine(emcFolder, assemblyName);
            string className = InvocationObjectInformation.SubscriptionDeliveryHelperClassName;

            // Checked before loading so the exception message carries the full path that was
            // tried.
            if (!File.Exists(assemblyPath)) { 
                throw new FileNotFoundException(string.Format(ResourceStringCache.l(1819278865), ResourceStringCache.l(1819278899), assemblyPath));
            }

            ObjectHandle objectHandle = Activator.CreateInstanceFrom(assemblyPath, className);
            // "as" yields null when the created type does not implement
            // ISubscriptionDeliveryController, and that null is returned to the caller unchanged.
            return objectHandle.Unwrap() as ISubscriptionDeliveryController;
        }
    }
}
