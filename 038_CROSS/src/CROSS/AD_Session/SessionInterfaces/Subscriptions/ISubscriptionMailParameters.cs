namespace sessioninterfaces
{
    /// <summary>
    /// Read-only view passed to ISubscriptionMailer; only Header and Footer may be empty, every
    /// other member must be set.
    /// </summary>
    public interface ISubscriptionMailParameters
    {
        /// <summary>
        /// Name of managed object.
        /// Cannot be empty.
        /// </summary>
        string ManagedObjectName { get; }

        /// <summary>
        /// Full path of Subscription xml file.
        /// </summary>
        /// Cannot be empty.
        string SubscriptionFilePath { get; }

        /// <summary>
        /// Reports Providet type.
        /// </summary>
        /// Cannot be empty.
        eSessionProvider Provider { get; }

        /// <summary>
        /// Name of product.
        /// </summary>
        /// Cannot be empty.
        string ProductName { get; }

        /// <summary>
        /// Sender from field of mail message.
        /// </summary>
        /// Cannot be empty.
        string Sender { get; }

        /// <summary>
        /// Header of generated mail message.
        /// </summary>
        /// May be empty.
        string Header { get; }

        /// <summary>
        /// Footer of generated mail message.
        /// </summary>
        /// May be empty.
        string Footer { get; }
    }
}
