using System;

namespace sessioninterfaces
{
    public static class SubscriptionAssemblyInfo
    {
        public static string AssemblyName
        {
            get { return "EllaVan.Modules.Subscriptions"; }
        }

        public static string SubscriptionMailerType
        {
            get 
            {
                return String.Format("{0}.{1}", AssemblyName, "SubscriptionMailer");
            }
        }

    }
}
