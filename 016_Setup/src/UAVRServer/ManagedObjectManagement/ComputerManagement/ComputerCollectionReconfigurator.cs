/*
 * Splits a proposed list of computers, compared with the current list, into new, unchanged and old
 * entries, which are exposed through three read-only properties set once in the constructor.
 * Entries of the proposed list with a valid identity are de-duplicated by UniqId and then compared
 * with the current set. Entries with an invalid identity are compared separately against the
 * removed output of the first comparison, and only one output of that second comparison becomes
 * OldItems.
 */
using System.Collections.Generic;
using System.Linq;
using UavrServer.lib;

namespace UAVRServer.ManagedObjectManagement.ComputerManagement
{
    public class ComputerCollectionReconfigurator
    {
        public ComputerCollectionReconfigurator(
            IEnumerable<ComputerDefinition> currentState, ComputerDefinition[] newState)
        {
            // Distinct with the UniqId comparer keeps the first entry for each UniqId, ignoring
            // case. Where and Distinct are deferred, so this runs only when the sequence is
            // enumerated.
            var currentStateUniq = newState.Where(x => x.ComputerIdentity.IsValid).
                Distinct(new ComputerDefinitionUniqEquality());

            var invalid = newState.Where(x => !x.ComputerIdentity.IsValid);

            IEnumerable<ComputerDefinition> same;
            IEnumerable<ComputerDefinition> removed, added;
            CollectionHelper.DetermineStringSetDifference(
                new HashSet<ComputerDefinition>(currentState), currentStateUniq,
                out removed, out same, out added, new ComputerDefinitionUniqEquality());
            
            IEnumerable<ComputerDefinition> currentItemsRemoved, wrongFormatAdded, wrongFormatRemoved;
            // Unlike the first call, this one passes no comparer.
            CollectionHelper.DetermineStringSetDifference(
                new HashSet<ComputerDefinition>(removed), invalid,
                out currentItemsRemoved, out wrongFormatAdded, out wrongFormatRemoved);

            SetNewItems(added);
            SetSameItems(same);
            SetOldItems(currentItemsRemoved);
        }

        private IEnumerable<ComputerDefinition> _newItems;
        public IEnumerable<ComputerDefinition> NewItems { get { return _newItems; } }
        private void SetNewItems(IEnumerable<ComputerDefinition> value) { _newItems = value; }

        private IEnumerable<ComputerDefinition> _sameItems;

        public IEnumerable<ComputerDefinition> SameItems { get { return _sameItems; } }
        private void SetSameItems(IEnumerable<ComputerDefinition> value) { _sameItems = value; }

        private IEnumerable<ComputerDefinition> _oldItems;
        public IEnumerable<ComputerDefinition> OldItems { get { return _oldItems; } }
        private void SetOldItems(IEnumerable<ComputerDefinition> value) { _oldItems = value; }
    }
}
