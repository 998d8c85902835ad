/*
 * Mutable implementation of ISubscriptionMailParameters whose setters store values without
 * checking them. Whoever fills it must keep the interface's rule that every value except Header
 * and Footer is non-empty. The object can be built up step by step and then passed on as the
 * read-only contract.
 */
namespace sessioninterfaces
{
    public class SubscriptionMailParameters : ISubscriptionMailParameters
    {
        private string managedObjectName;
        private string subscriptionFilePath;
        private eSessionProvider provider;
        private string productName;
        private string sender;
        private string header;
        private string footer;

        public string ManagedObjectName
        {
            get { return managedObjectName; }
            set { managedObjectName = value; }
        }

        public string SubscriptionFilePath
        {
            get { return subscriptionFilePath; }
            set { subscriptionFilePath = value; }
        }

        public eSessionProvider Provider
        {
            get { return provider; }
            set { provider = value; }
        }

        public string ProductName
        {
            get { return productName; }
            set { productName = value; }
        }

        public string Sender
        {
            get { return sender; }
            set { sender = value; }
        }

        public string Header
        {
            get { return header; }
            set { header = value; }
        }

        public string Footer
        {
            get { return footer; }
            set { footer = value; }
        }
    }
}
