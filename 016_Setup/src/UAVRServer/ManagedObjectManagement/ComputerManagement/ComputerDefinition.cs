/*
 * Describes one managed computer (identity, initial name, source type, last refresh time, account
 * and source object id) and builds a ComputerState snapshot on demand. There are two kinds of
 * equality. Equals and GetHashCode match on the initial name, ignoring case, plus the source type.
 * ComputerDefinitionUniqEquality matches only on the identity's UniqId. A hash set or Distinct
 * therefore groups entries differently depending on which of the two it uses.
 */
using System;
using System.Collections.Generic;
using ComputerCollectionManagement.Interfaces;
using Ellavan.UAVR.ConfigServer;
using UAVR.ServerLib.AgentStatuses;

namespace UAVRServer.ManagedObjectManagement.ComputerManagement
{
    public class ComputerDefinition
    {
        private ComputerIdentity _objectId;
        private string _initialName;
        private ComputerSourceType _sourceType;
        private DateTime _lastRefresh;
        private SecuredAccount _account;
        private string _sourceObjectId;

        public ComputerIdentity ComputerIdentity
        {
            get { return _objectId; }
            set { _objectId = value; }
        }

        public string InitialName
        {
            get { return _initialName; }
            set { _initialName = value; }
        }

        public ComputerSourceType SourceType
        {
            get { return _sourceType; }
            set { _sourceType = value; }
        }

        public DateTime LastRefreshTime
        {
            get { return _lastRefresh; }
            set { _lastRefresh = value; }
        }

        public SecuredAccount Account
        {
            get { return _account; }
            set { _account = value; }
        }

        public string ComputerSource
        {
            get { return _sourceObjectId; }
            set { _sourceObjectId = value; }
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            var other = obj as ComputerDefinition;
            if (other == null)
                return false;

            // Identity, account, refresh time and source object id are ignored, so "PC1" and "pc1"
            // with the same source type are equal.
            return StringComparer.InvariantCultureIgnoreCase.Equals(InitialName, other.InitialName) &&
                   SourceType.Equals(other.SourceType);
        }

        public override int GetHashCode()
        {
            // This uses the same case-insensitive comparer as Equals, so equal objects hash alike.
            // A null InitialName makes StringComparer.GetHashCode throw ArgumentNullException.
            return StringComparer.InvariantCultureIgnoreCase.GetHashCode(InitialName) ^ SourceType.GetHashCode();
        }

        public override string ToString()
        {
            return string.Format("{0};{1};{2};{3}",
                                 LastRefreshTime, ComputerIdentity.UniqId, InitialName, SourceType);
        }

        public ComputerState State
        {
            get
            {
                // A fresh snapshot is built on each read, and the source type is carried as its
                // ToString text.
                return new ComputerState
                           {
                               UniqId = ComputerIdentity.UniqId, 
                               LastRefreshTime = LastRefreshTime,
                               InitialName = InitialName,
                               ComputerSourceDescription = SourceType.ToString()
                           };

            }
        }
    }

    /// <summary>
    /// Compares definitions by ComputerIdentity.UniqId, ignoring case under the invariant culture.
    /// A null on either side compares unequal, even when both are null.
    /// </summary>
    public class ComputerDefinitionUniqEquality : IEqualityComparer<ComputerDefinition>
    {

        public bool Equals(ComputerDefinition x, ComputerDefinition y)
        {
            if(x != null && y != null)
                return StringComparer.InvariantCultureIgnoreCase.Compare(x.ComputerIdentity.UniqId, y.ComputerIdentity.UniqId) == 0;
            return false;
        }

        public int GetHashCode(ComputerDefinition obj)
        {
            // Hashes with the same comparer, so ids that differ only in case hash alike. obj must
            // be non-null, because its ComputerIdentity is read.
            return StringComparer.InvariantCultureIgnoreCase.GetHashCode(obj.ComputerIdentity.UniqId);
        }
    }
}
