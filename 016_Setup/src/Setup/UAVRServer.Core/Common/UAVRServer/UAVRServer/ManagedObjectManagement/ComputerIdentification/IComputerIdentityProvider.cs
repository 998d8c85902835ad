namespace UAVRServer.ManagedObjectManagement.ComputerIdentification
{
	/// <summary>
	/// Provides UAVR computer identification service.
	/// </summary>
	public interface IComputerIdentityProvider
	{
		/// <summary>
		/// Resolves a computer identity from a managed object name, an item value and an address.
		/// </summary>
		ComputerIdentity Identify(string managedObject, string itemValue, string computerAddress);
	}
}
