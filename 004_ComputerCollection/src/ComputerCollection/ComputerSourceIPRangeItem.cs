using sessioninterfaces.ComputerCollectionTypes;
using ComputerCollectionManagement.Interfaces;

/// <summary>
/// The computer items of an IP range: each address of the range stands for the computer that has it.
/// </summary>
sealed partial class IpAddressComputerSource
{
    static IComputerItem MakeItem(DiscoverySharedObject discoveryObject, IP address)
    {
        return new ComputerItem(address.ToString());
    }
}
