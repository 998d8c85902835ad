/*
 * Declares a contract exposing a list of shared object types.
 */
using System.Collections.Generic;

namespace EllaVan.ComputerCollectionCRProviderType
{
	public interface ISharedObjectTypes
	{
		List<ISharedObjectType> SharedObjectTypes { get; }
	}
}
