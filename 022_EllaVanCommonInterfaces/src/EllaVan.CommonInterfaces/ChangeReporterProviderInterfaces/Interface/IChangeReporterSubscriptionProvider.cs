/*
 * Returns the subscription data path for a given client proxy.
 */
namespace EllaVan.ChangeReporterProviderInterfaces
{
    public interface IChangeReporterSubscriptionProvider
    {
        string GetSubscriptionDataPath(
            IChangeReporterProviderClientProxy clientProxy);
    }
}
