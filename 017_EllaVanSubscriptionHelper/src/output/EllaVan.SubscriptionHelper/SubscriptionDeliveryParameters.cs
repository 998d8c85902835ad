/*
 * Carries the values for one delivery, which SubscriptionDeliveryHelper.SendSubscriptions passes
 * unchanged to the delivery controller it loads. The constructor assigns every value once through
 * a private setter, and the class has no other member that writes them. Nothing outside the class
 * can change an instance after it is created, so a caller can hand the same instance on without it
 * being altered.
 */
namespace EllaVan.SubscriptionHelper
{
    public class SubscriptionDeliveryParameters
    {
        private string _productDisplayName;
        private string _providerName;
        private string _managedObjectName;
        private string _subscriptionFilePath;
        private string _sender;
        private string _header;
        private string _footer;

        /// <summary>
        /// Assigns the arguments in the order given, without validation. Nothing here rejects null
        /// or empty strings, so they are stored and later returned exactly as passed.
        /// </summary>
        public SubscriptionDeliveryParameters(string productDisplayName, string providerName, string managedObjectName, string subscriptionFilePath, string sender, string header, string footer)
        {
            ProductDisplayName = productDisplayName;
            ProviderName = providerName;
            ManagedObjectName = managedObjectName;
            SubscriptionFilePath = subscriptionFilePath;
            Sender = sender;
            Header = header;
            Footer = footer;
        }

        public string ProductDisplayName
        {
            get
            {
                return _productDisplayName;
            }
            private set
            {
                _productDisplayName = value;
            }
        }

        public string ProviderName
        {
            get
            {
                return _providerName;
            }
            private set
            {
                _providerName = value;
            }
        }

        public string ManagedObjectName
        {
            get
            {
                return _managedObjectName;
            }
            private set
            {
                _managedObjectName = value;
            }
        }

        /// <summary>
        /// Kept as a plain string. The constructor does not check that the path exists or is well
        /// formed.
        /// </summary>
        public string SubscriptionFilePath
        {
            get
            {
                return _subscriptionFilePath;
            }
            private set
            {
                _subscriptionFilePath = value;
            }
        }

        public string Sender
        {
            get
            {
                return _sender;
            }
            private set
            {
                _sender = value;
            }
        }

        /// <summary>
        /// Header and Footer are stored verbatim, including null or empty values. Nothing here adds
        /// separators or trims whitespace.
        /// </summary>
        public string Header
        {
            get
            {
                return _header;
            }
            private set
            {
                _header = value;
            }
        }

        public string Footer
        {
            get
            {
                return _footer;
            }
            private set
            {
                _footer = value;
            }
        }
    }
}
