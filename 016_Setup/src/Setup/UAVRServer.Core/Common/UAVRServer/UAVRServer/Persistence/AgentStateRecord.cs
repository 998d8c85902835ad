/*
 * Serializable record of an agent's last connection, configuration update and session download
 * times, each nullable.
 */
namespace UAVRServer.Persistence
{
	#region Using Directives

	using System;

	#endregion

	[Serializable]
	public class AgentStateRecord
	{
		#region Public Fields

		public DateTime? LastConnectionTime;
		
		public DateTime? LastConfigurationUpdateTime;
		
		public DateTime? LastSessionDownloadTime;

		#endregion
	}
}
