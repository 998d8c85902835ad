/*
 * Contract for registering and unregistering a server facade handler.
 */
namespace UAVR.Facades.Interfaces
{
	internal interface IServerFacadeHandler
	{
		void Register();
		void UnRegister();
	}
}
