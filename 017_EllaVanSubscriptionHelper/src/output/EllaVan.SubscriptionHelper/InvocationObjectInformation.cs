namespace EllaVan.SubscriptionHelper
{
    /// <summary>
    /// Where the Management Console's subscription delivery controller is: an assembly in the console's install folder and its class.
    /// </summary>
    public static class InvocationObjectInformation
    {
        public static string SubscriptionDeliveryHelperAssemblyName
        {
            get { return "EllaVan.SubscriptionDelivery.dll"; }
        }

        public static string SubscriptionDeliveryHelperClassName
        {
            get { return "EllaVan.SubscriptionDelivery.SubscriptionDeliveryController"; }
        }
    }
}
