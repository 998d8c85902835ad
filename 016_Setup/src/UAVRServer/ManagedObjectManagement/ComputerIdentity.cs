/*
 * Pairs a computer's network name with its unique id. Equality and hashing use only the unique id,
 * compared ignoring case under the invariant culture, so two identities with different names but
 * the same id are equal.
 */
using System;
using System.Collections.Generic;

namespace UAVRServer.ManagedObjectManagement
{
    /// <summary>
    /// Uses for comproise computer original name (id like domain name) and it uniq identification (id like guid)
    /// </summary>
    public class ComputerIdentity
    {
        private string originalName;

        private string uniqId;

        public ComputerIdentity(string originalName, string uniqId)
        {
            this.SetOriginalName(originalName);
            this.SetUniqId(uniqId);
        }

        /// <summary>
        /// Valid only when both the id and the name are non-empty, which fails for the empty id
        /// returned when identification fails.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return !string.IsNullOrEmpty(this.UniqId) && !string.IsNullOrEmpty(this.OriginalName);
            }
        }

        public string OriginalName
        {
            get
            {
                return this.originalName;
            }
        }

        private void SetOriginalName(string value)
        {
            this.originalName = value;
        }

        public string UniqId
        {
            get
            {
                return this.uniqId;
            }
        }

        private void SetUniqId(string value)
        {
            this.uniqId = value;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            ComputerIdentity other = obj as ComputerIdentity;

            if (other == null)
            {
                return false;
            }

            // For example "ABC-1" and "abc-1" compare equal, and OriginalName is ignored.
            return StringComparer.InvariantCultureIgnoreCase.Compare(this.UniqId, other.UniqId) == 0;
        }

        public override int GetHashCode()
        {
            return StringComparer.InvariantCultureIgnoreCase.GetHashCode(this.UniqId);
        }

        /// <summary>
        /// Returns false if either argument is null and otherwise defers to the instance Equals and
        /// GetHashCode.
        /// </summary>
        public class ComputerIdentityEqualityComparer : IEqualityComparer<ComputerIdentity>
        {
            public bool Equals(ComputerIdentity x, ComputerIdentity y)
            {
                if (x == null || y == null)
                {
                    return false;
                }

                return x.Equals(y);
            }

            public int GetHashCode(ComputerIdentity obj)
            {
                return obj.GetHashCode();
            }
        }
    }
}
