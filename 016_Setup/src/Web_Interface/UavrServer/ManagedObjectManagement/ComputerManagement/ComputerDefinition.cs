/*
 * Describes one computer in a collection: its identity, the name it was first added under, where
 * it came from, and when it was last refreshed. Its own equality ignores the identity. Two
 * definitions are equal when InitialName matches case-insensitively and SourceType is the same.
 * ComputerDefinitionUniqEquality compares by UniqID instead, and the reconfigurator uses both
 * kinds of equality.
 */
using System;
using ComputerCollectionManagement.Interfaces;
using UAVR.ServerLib.AgentStatuses;

namespace UAVR.ManagedObjectManagement.ComputerManagement
{
	public class ComputerDefinition
	{
		private ComputerIdentity xComputerIdentity;
		private string xInitialName;
		private ComputerSourceType xSourceType;
		private DateTime xLastRefreshTime;

		public ComputerIdentity ComputerIdentity
		{
			get { return xComputerIdentity; }
			set { xComputerIdentity = value; }
		}

		public string InitialName
		{
			get { return xInitialName; }
			set { xInitialName = value; }
		}

		public ComputerSourceType SourceType
		{
			get { return xSourceType; }
			set { xSourceType = value; }
		}

		public DateTime LastRefreshTime
		{
			get { return xLastRefreshTime; }
			set { xLastRefreshTime = value; }
		}

		public override bool Equals(object obj)
		{
			if(obj == null)
				return false;

			var definition = obj as ComputerDefinition;
			if (definition == null)
				return false;

			return StringComparer.InvariantCultureIgnoreCase.Compare(InitialName, definition.InitialName) == 0 &&
				SourceType == definition.SourceType;
		}

		/// <summary>
		/// Uses the same case-insensitive name comparison as Equals, so "PC1" and "pc1" with the
		/// same source type hash alike. Hashing throws when InitialName is null.
		/// </summary>
		public override int GetHashCode()
		{
			return StringComparer.InvariantCultureIgnoreCase.GetHashCode(InitialName) ^
				SourceType.GetHashCode();
		}

		public override string ToString()
		{
            return string.Format("{0} ({1}) {2} at {3}", ComputerIdentity.UniqID, InitialName, SourceType, LastRefreshTime);
		}

        /// <summary>
        /// Builds a new snapshot on every read; ComputerIdentity must be set, or the read throws.
        /// </summary>
        public ComputerState State
        {
            get
            {
                return new ComputerState()
                           {
                               UniqID = ComputerIdentity.UniqID,
                               LastRefreshTime = LastRefreshTime,
                               InitialName = InitialName,
                               ComputerSourceDescription = SourceType.ToString()
                           };
            }
        }
	}
}
