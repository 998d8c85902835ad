/*
 * Declares a contract that returns a sequence of shared object source types.
 */
using System.Collections.Generic;

namespace EllaVan.ComputerCollectionCRProviderType
{
	public interface ISupportedRenviDex
	{
		IEnumerable<SharedObjectSourceType> RenviDex();
	}
}
