/*
 * Serializable owner record holding a name, a secured account, a computer name and the computer's
 * source type.
 */
namespace UAVRServer.Persistence
{
	#region Using Directives

	using System;

	using Ellavan.UAVR.ConfigServer;
	using global::ComputerCollectionManagement.Interfaces;

	#endregion

	[Serializable]
	public class OwnerRecord
	{
		#region Public Fields

		public string Name;
		
		public SecuredAccount Account;
		
		public string ComputerName;
		
		public ComputerSourceType SourceType;

		#endregion
	}
}
