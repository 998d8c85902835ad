/*
 * Treats two computer definitions as equal when their identities' UniqIDs match ignoring case,
 * whatever their names or sources.
 */
using System;
using System.Collections.Generic;

namespace UAVR.ManagedObjectManagement.ComputerManagement
{
	public class ComputerDefinitionUniqEquality : IEqualityComparer<ComputerDefinition>
	{
		#region IEqualityComparer<ComputerDefinition> Members

		public bool Equals(ComputerDefinition x, ComputerDefinition y)
		{
			// A null on either side, including both sides null, counts as not equal.
			return x != null && y != null && StringComparer.InvariantCultureIgnoreCase.Compare(x.ComputerIdentity.UniqID, y.ComputerIdentity.UniqID) == 0;
		}

		public int GetHashCode(ComputerDefinition obj)
		{
			return StringComparer.InvariantCultureIgnoreCase.GetHashCode(obj.ComputerIdentity.UniqID);
		}

		#endregion
	}
}
