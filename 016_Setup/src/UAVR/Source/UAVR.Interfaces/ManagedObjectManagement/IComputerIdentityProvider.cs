/*
 * Contract that resolves a computer address into a ComputerIdentity.
 */
namespace UAVR.ManagedObjectManagement
{
	public interface IComputerIdentityProvider
	{
		ComputerIdentity Identify(string computerAddress);
	}
}
