/*
 * Returns raw configuration data, as a string, for a named property.
 */
namespace UAVR
{
	public interface IServerEngineConfigurationProvider
	{
		string GetRawData(string propertyName);
	}
}
