/*
 * Maps session identifiers to item info, with add, lookup and remove operations.
 */
namespace UAVRServer
{
	#region Using Directives

	using Ellavan.UAVR.AuditArchive;
    using System;

	#endregion

	public interface ISessionsMap
	{
		void AddSession(Guid sessionId, ItemInfo itemInfo);

		ItemInfo GetItemInfo(Guid sessionId);

		void RemoveSession(Guid sessionId);
	}
}
